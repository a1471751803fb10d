namespace CaltaTor.MicomTool.Update.Configurations
{
    /// <summary>
    /// The folders that <see cref="UpdateManagerEnvironment.GetBasePath"/> resolves.
    /// </summary>
    public enum BasePath
    {
        UpdateManagerCommonApplicationData,
        UpdateManagerLocalApplicationData,
        MicomToolProgramFiles,
        MicomToolCommonProgramFiles,
        MicomToolCommonApplicationData,
        MicomToolLocalApplicationData,
        ProgramFiles,
        CommonProgramFiles,
        CommonApplicationData,
        ApplicationData,
        LocalApplicationData,
        DesktopDirectory,
        Personal,
        MyDocuments,
        MyPictures,
        MyMusic,
        StartMenu,
        Programs,
        Startup,
        System
    }
}
