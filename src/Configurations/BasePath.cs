namespace CaltaTor.MicomTool.Update.Configurations
{
    /// <summary>
    /// The folders that <see cref="UpdateManagerEnvironment.GetBasePath"/> resolves.
    /// </summary>
    public enum BasePath
    {
        /// <summary>
        /// The update manager's folder in the suite's common application data folder.
        /// </summary>
        UpdateManagerCommonApplicationData,
        /// <summary>
        /// The update manager's folder in the suite's local application data folder.
        /// </summary>
        UpdateManagerLocalApplicationData,
        /// <summary>
        /// The folder the suite is installed in, as its setup file says.
        /// </summary>
        MicomToolProgramFiles,
        /// <summary>
        /// The suite's folder in the common program files folder.
        /// </summary>
        MicomToolCommonProgramFiles,
        /// <summary>
        /// The suite's folder in the common application data folder.
        /// </summary>
        MicomToolCommonApplicationData,
        /// <summary>
        /// The suite's folder in the local application data folder.
        /// </summary>
        MicomToolLocalApplicationData,
        /// <summary>
        /// The program files folder.
        /// </summary>
        ProgramFiles,
        /// <summary>
        /// The common program files folder.
        /// </summary>
        CommonProgramFiles,
        /// <summary>
        /// The application data folder shared by all users.
        /// </summary>
        CommonApplicationData,
        /// <summary>
        /// The roaming application data folder of the current user.
        /// </summary>
        ApplicationData,
        /// <summary>
        /// The local application data folder of the current user.
        /// </summary>
        LocalApplicationData,
        /// <summary>
        /// The desktop folder of the current user.
        /// </summary>
        DesktopDirectory,
        /// <summary>
        /// The documents folder of the current user.
        /// </summary>
        Personal,
        /// <summary>
        /// The documents folder of the current user, the same as <see cref="Personal"/>.
        /// </summary>
        MyDocuments,
        /// <summary>
        /// The pictures folder of the current user.
        /// </summary>
        MyPictures,
        /// <summary>
        /// The music folder of the current user.
        /// </summary>
        MyMusic,
        /// <summary>
        /// The Start menu folder of the current user.
        /// </summary>
        StartMenu,
        /// <summary>
        /// The programs folder of the Start menu of the current user.
        /// </summary>
        Programs,
        /// <summary>
        /// The startup folder of the current user.
        /// </summary>
        Startup,
        /// <summary>
        /// The Windows system folder.
        /// </summary>
        System
    }
}
