namespace CaltaTor.MicomTool.Update.Gui
{
    /// <summary>
    /// How the execution of an update ended.
    /// </summary>
    public enum ResultType
    {
        Succeed,
        Suspended,
        Failed
    }
}
