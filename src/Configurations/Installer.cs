namespace CaltaTor.MicomTool.Update.Configurations
{
    using System.Collections.ObjectModel;
    using System.Diagnostics;
    using System.IO;
    using Win32;

    /// <summary>
    /// Micom Car Tool のインストーラ プロパティおよびメソッドを提供します。
    /// </summary>
    public static class Installer
    {
        #region Constant fields
        /// <summary>
        /// サイレントインストール引数のパスを示します。このフィールドは定数です。
        /// </summary>
        public const string SILENT_INSTALL_ARGUMENTS = "/s /v\"/qn /norestart\"";

        /// <summary>
        /// 自動インストール引数のパスを示します。このフィールドは定数です。
        /// </summary>
        public const string AUTO_INSTALL_ARGUMENTS = "/s /v\"/qb /norestart\"";

        /// <summary>
        /// インストーラの拡張子を示します。このフィールドは定数です。
        /// </summary>
        public const string EXTENSION = ".exe";

        /// <summary>
        /// パスを指定する際のバージョン表記の区切り文字列を示します。このフィールドは定数です。
        /// </summary>
        public const string VERSION_SEPARATOR_STRING = "__";

        /// <summary>
        /// 十分にインストールが行われて再起動待ち状態であることを示す終了コードを示します。このフィールドは定数です。
        /// </summary>
        private const int ERROR_SUCCESS_REBOOT_INITIATED = 1641;

        /// <summary>
        /// 再起動が必要であることを示す終了コードを示します。このフィールドは定数です。
        /// </summary>
        private const int ERROR_SUCCESS_REBOOT_REQUIRED = 3010;
        #endregion

        #region Private static fields/properties

        /// <summary>
        /// Trusted 発行者名のファイルパスを示します。このフィールドは読み込み専用です。
        /// </summary>
        private static readonly string trustedOganizationNamesFilePath = Path.Combine(UpdateManagerEnvironment.GetBasePath(BasePath.MicomToolProgramFiles), @"CS+\UpdateManager\TrustedInstaller.xml");

        /// <summary>
        /// 認証機関の名前が格納されているコレクションを示します。
        /// </summary>
        private static Collection<string> trustedOganizationNames;

        #endregion

        #region Public static members

        /// <summary>
        /// インストーラが成功したか否かを返します。
        /// </summary>
        /// <param name="exitCode">終了コード。</param>
        /// <returns>インストーラが成功したか否かを戻り値とします。</returns>
        public static bool IsSuccessful(int exitCode)
        {
            // Only exit code 0 counts as success. The reboot codes 1641 and 3010 are reported
            // separately by IsRebootRequired.
            return exitCode == 0;
        }

        /// <summary>
        /// 再起動が必要か否かを返します。
        /// </summary>
        /// <param name="exitCode">終了コード。</param>
        /// <returns>再起動が必要か否かを戻り値とします。</returns>
        public static bool IsRebootRequired(int exitCode)
        {
            // 1641 means the installer has started a reboot, and 3010 means a reboot is still
            // required. Both mean the install itself finished.
            return exitCode == ERROR_SUCCESS_REBOOT_INITIATED || exitCode == ERROR_SUCCESS_REBOOT_REQUIRED;
        }

        /// <summary>
        /// 信頼できる認証機関で署名されているか否かを返します。
        /// </summary>
        /// <param name="filePath">ファイルパス。</param>
        /// <returns>信頼できる認証機関で署名されているか否かを戻り値とします。</returns>
        public static bool IsTrusted(string filePath)
        {
            // The trusted signer list is loaded once and cached. If loading throws, nothing is
            // cached, so the next call tries to load it again.
            if (trustedOganizationNames == null)
            {
                try
                {
                    // If the file deserializes to some other type, the as-cast leaves the list
                    // null and the null list is passed on.
                    trustedOganizationNames = Serializer.Load(trustedOganizationNamesFilePath, typeof(Collection<string>)) as Collection<string>;
                }
                catch (FileReadException)
                {
                    // NOTE: 認証機関のファイルが読み込めなかった
                    throw;
                }
            }
            return UpdateVerification.IsTrusted(filePath, trustedOganizationNames);
        }

        /// <summary>
        /// Runs an installer silently and waits for it to end.
        /// </summary>
        /// <param name="filePath">The installer's path.</param>
        /// <returns>The installer's exit code.</returns>
        /// <exception cref="System.ComponentModel.Win32Exception">The installer cannot be launched.</exception>
        internal static int Run(string filePath)
        {
            using (Process installer = Process.Start(new ProcessStartInfo(filePath, SILENT_INSTALL_ARGUMENTS) { UseShellExecute = false }))
            {
                installer.WaitForExit();
                return installer.ExitCode;
            }
        }
        #endregion
    }
}
