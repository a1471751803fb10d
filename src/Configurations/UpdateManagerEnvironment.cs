/*
 * Resolves the folders and files the update manager works with: well-known system folders, product
 * folders under common program files and application data, and an install root read from a setup
 * INI file. The INI is parsed by loadInstalledPath, and the result, empty or not, is cached in
 * installedPath. Both GetBasePath(MicomToolProgramFiles) and GetInstalledFilePath use that cache,
 * so whichever runs first triggers the read. The class also lists installed products from the XML
 * files of an install-information folder, reports whether its own install-information file exists,
 * and hands out a named mutex that processes using the same name share for exclusive execution.
 */
namespace CaltaTor.MicomTool.Update.Configurations
{
    using System;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Security.AccessControl;
    using System.Security.Principal;
    using System.Threading;

    /// <summary>
    /// Update Managerの環境を提供します。
    /// </summary>
    public static class UpdateManagerEnvironment
    {
        // NOTE: ローカライズしない文字列
        #region Constant fields

        /// <summary>
        /// Update Manager ディレクトリ名を示します。このフィールドは定数です。
        /// </summary>
        private const string UPDATE_MANAGER_DIRECTORY_NAME = "UpdateManager";

        /// <summary>
        /// Micom Car Tool ディレクトリ名を示します。このフィールドは定数です。
        /// </summary>
        private const string MICOMTOOL_DIRECTORY_NAME = "CaltaTor CubeSuite+";

        /// <summary>
        /// インストール情報ファイルの相対パスを示します。このフィールドは定数です。
        /// </summary>
        private const string INSTALL_INFORMATION_FILE_PATH = "InstallInfo\\(CS+ Update Manager).xml";

        /// <summary>
        /// Update Manager が格納された実行ファイルの相対パスを示します。このフィールドは定数です。
        /// </summary>
        private const string UPDATE_MANAGER_FILE_PATH = "CS+\\UpdateManager.exe";

        /// <summary>
        /// Update Library が格納された実行ファイルの相対パスを示します。このフィールドは定数です。
        /// </summary>
        private const string UPDATE_LIBRARY_FILE_PATH = "CS+\\UpdateLib.dll";

        /// <summary>
        /// Update Manager Updater 実行ファイルの相対パスを示します。このフィールドは定数です。
        /// </summary>
        private const string UPDATE_MANAGER_UPDATER_FILE_PATH = "CS+\\UpdateManagerUpdater.exe";

        /// <summary>
        /// ヘルプの相対パスを示します。このフィールドは定数です。
        /// </summary>
        private const string HELP_URL_CC = "CS+\\CC\\Help\\UpdateManager.chm";

        /// <summary>
        /// ヘルプの相対パスを示します。このフィールドは定数です。
        /// </summary>
        private const string HELP_URL_CA_CX = "CS+\\CACX\\Help\\Start.chm";

        /// <summary>
        /// インストール情報ファイル検索パターンを示します。このフィールドは定数です。
        /// </summary>
        private const string INSTALL_INFORMATION_SEARCH_PATTERN = "*.xml";

        /// <summary>
        /// インストール情報ディレクトリ名を示します。このフィールドは定数です。
        /// </summary>
        private const string INSTALL_INFORMATION_DIRECTORY_NAME = "Installinfo";

        /// <summary>
        /// 製品情報ファイルの相対パスを示します。このフィールドは定数です。
        /// </summary>
        private const string SETUP_FILE_PATH = "InstallInfo\\QSsetup.ini";

        /// <summary>
        /// セクション開始を表す文字列を示します。このフィールドは定数です。
        /// </summary>
        private const string SETUP_SECTION_START = "[";

        /// <summary>
        /// セクション終了を表す文字列を示します。このフィールドは定数です。
        /// </summary>
        private const string SETUP_SECTION_END = "]";

        /// <summary>
        /// 製品情報ファイルの対象セクション名を示します。このフィールドは定数です。
        /// </summary>
        private const string SETUP_SECTION = "[SETTING]";

        /// <summary>
        /// 対象キーを示します。このフィールドは定数です。
        /// </summary>
        private const string SETUP_KEY = "RootDir=";
        #endregion

        #region Private static fields

        /// <summary>
        /// Evaluated once during type initialization, so an install-information file created or
        /// removed later in the process is not reflected; the path comes from the
        /// installInformation helper, which resolves through GetBasePath at that moment.
        /// </summary>
        private static readonly bool isInstalled = File.Exists(installInformation);

        /// <summary>
        /// Update Manager の排他権を示します。
        /// </summary>
        private static Mutex executionRight;

        /// <summary>
        /// Update Manager がインストールされている場所を示します。
        /// </summary>
        private static string installedPath;
        #endregion

        // NOTE: Commonで観る場合もあれば、Local（ユーザ毎にデータ保存）で観る場合もある
        #region Path

        /// <summary>
        /// Update Manager がインストールされていればTrue
        /// </summary>
        public static bool IsInstalled
        {
            get { return isInstalled; }
        }

        /// <summary>
        /// Update Manager の排他権を示す <see cref="Mutex"/> を取得します。
        /// 初回参照時に作成されます。
        /// </summary>
        public static Mutex ExecutionRight
        {
            get
            {
                // Created lazily on first access and then reused; the field is static, so every
                // caller in the process shares one Mutex object.
                if (executionRight == null)
                {
                    bool existsAlready;
                    MutexSecurity security = new MutexSecurity();
                    // Grants authenticated users Modify and Synchronize so processes under other
                    // accounts can also wait on and release the same named mutex, not only the
                    // account that created it.
                    security.AddAccessRule(new MutexAccessRule(new SecurityIdentifier(WellKnownSidType.AuthenticatedUserSid, null), MutexRights.Modify | MutexRights.Synchronize, AccessControlType.Allow));
                    // initiallyOwned is false, so this call only creates or opens the mutex and a
                    // caller still has to wait on it to gain ownership; if a mutex with this name
                    // already exists, the existing one is opened rather than created.
                    executionRight = new Mutex(false, ExecutionRightName, out existsAlready, security);
                }

                return executionRight;
            }
        }

        /// <summary>
        /// Mutex オブジェクトの名前.
        /// </summary>
        public static string ExecutionRightName
        {
            // The full type name serves as the mutex name, so every process that loads this type
            // agrees on the same name without extra configuration.
            get { return typeof(UpdateManagerEnvironment).FullName; }
        }

        /// <summary>
        /// インストールされている製品の一覧を取得します。
        /// </summary>
        public static Collection<InstalledProduct> InstalledProducts
        {
            get
            {
                // A new collection is built on each read, so the folder is rescanned every time
                // and each caller gets its own list.
                Collection<InstalledProduct> products = new Collection<InstalledProduct>();

                try
                {
                    // A missing folder yields an empty collection rather than an exception.
                    if (Directory.Exists(installInformationDirectory))
                    {
                        // SearchOption.AllDirectories includes XML files in nested subfolders as
                        // well as the top level.
                        string[] installFiles = Directory.GetFiles(installInformationDirectory, INSTALL_INFORMATION_SEARCH_PATTERN, SearchOption.AllDirectories);

                        foreach (string installFile in installFiles)
                        {
                            // Files for which Load returns null are skipped, so the count can be
                            // lower than the number of XML files found.
                            InstalledProduct product = InstalledProduct.Load(installFile);
                            if (product != null)
                            {
                                products.Add(product);
                            }
                        }
                    }
                }
                catch (IOException)
                {
                    // NOTE: インストール情報が読めなかった場合は、読み込めた分だけを返す
                }
                catch (UnauthorizedAccessException)
                {
                    // NOTE: 以下同文
                }

                // If an IOException or UnauthorizedAccessException interrupts the scan, products
                // already added are still returned; the failing file and any after it are left
                // out.
                return products;
            }
        }

        /// <summary>
        /// 指定された基準ディレクトリのパスを取得します。
        /// </summary>
        /// <param name="basePath">ディレクトリを示す <see cref="BasePath"/> オブジェクト。</param>
        /// <returns>指定された基準ディレクトリのパスを戻り値とします。</returns>
        public static string GetBasePath(BasePath basePath)
        {
            // The cases are independent except the two update-manager cases, which recurse once
            // into the matching product application-data case and append the UpdateManager folder
            // name.
            switch (basePath)
            {
                case BasePath.UpdateManagerCommonApplicationData:
                    // For example, a common application data folder of C:\ProgramData gives
                    // C:\ProgramData\<product folder>\UpdateManager.
                    return Path.Combine(GetBasePath(BasePath.MicomToolCommonApplicationData), UPDATE_MANAGER_DIRECTORY_NAME);

                case BasePath.UpdateManagerLocalApplicationData:
                    return Path.Combine(GetBasePath(BasePath.MicomToolLocalApplicationData), UPDATE_MANAGER_DIRECTORY_NAME);

                case BasePath.MicomToolProgramFiles:
                    // An empty result is cached too, because it is not null, so a missing or
                    // unreadable INI is not read again in this process and callers keep getting an
                    // empty string.
                    if (installedPath == null)
                    {
                        installedPath = loadInstalledPath();
                    }

                    // When non-empty, the value ends with a directory separator, added by
                    // loadInstalledPath.
                    return installedPath;

                case BasePath.MicomToolCommonProgramFiles:
                    return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles), MICOMTOOL_DIRECTORY_NAME);

                case BasePath.MicomToolCommonApplicationData:
                    return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), MICOMTOOL_DIRECTORY_NAME);

                case BasePath.MicomToolLocalApplicationData:
                    return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), MICOMTOOL_DIRECTORY_NAME);

                case BasePath.ProgramFiles:
                    return Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);

                case BasePath.CommonProgramFiles:
                    return Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles);

                case BasePath.CommonApplicationData:
                    return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

                case BasePath.ApplicationData:
                    return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

                case BasePath.LocalApplicationData:
                    return Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

                case BasePath.DesktopDirectory:
                    return Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);

                case BasePath.Personal:
                    return Environment.GetFolderPath(Environment.SpecialFolder.Personal);

                // MyDocuments maps to the same special folder as Personal.
                case BasePath.MyDocuments:
                    return Environment.GetFolderPath(Environment.SpecialFolder.Personal);

                case BasePath.MyPictures:
                    return Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);

                case BasePath.MyMusic:
                    return Environment.GetFolderPath(Environment.SpecialFolder.MyMusic);

                case BasePath.StartMenu:
                    return Environment.GetFolderPath(Environment.SpecialFolder.StartMenu);

                case BasePath.Programs:
                    return Environment.GetFolderPath(Environment.SpecialFolder.Programs);

                case BasePath.Startup:
                    return Environment.GetFolderPath(Environment.SpecialFolder.Startup);

                case BasePath.System:
                    return Environment.GetFolderPath(Environment.SpecialFolder.System);

                // Unlisted enum values return an empty string rather than throwing, so callers
                // must check for empty before combining paths.
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// インストールされたファイルのパスを取得します。
        /// </summary>
        /// <param name="executableFilePath">ファイルを示す <see cref="InstalledFilePath"/> オブジェクト。</param>
        /// <returns>インストールされたファイルのパスを戻り値とします。</returns>
        public static string GetInstalledFilePath(InstalledFilePath executableFilePath)
        {
            // Shares the cache with GetBasePath(MicomToolProgramFiles).
            if (installedPath == null)
            {
                installedPath = loadInstalledPath();
            }

            // With no install root, every request returns an empty string instead of a path that
            // would resolve relative to the current directory.
            if (0 < installedPath.Length)
            {
                // The constants are relative paths combined with the install root; an
                // InstalledFilePath value not listed here falls through to the empty string below.
                switch (executableFilePath)
                {
                case InstalledFilePath.UpdateLibrary:
                    return Path.Combine(installedPath, UPDATE_LIBRARY_FILE_PATH);

                case InstalledFilePath.UpdateManager:
                    return Path.Combine(installedPath, UPDATE_MANAGER_FILE_PATH);

                case InstalledFilePath.UpdateManagerUpdater:
                    return Path.Combine(installedPath, UPDATE_MANAGER_UPDATER_FILE_PATH);

                case InstalledFilePath.HelpForCc:
                    return Path.Combine(installedPath, HELP_URL_CC);

                case InstalledFilePath.HelpForCaCx:
                    return Path.Combine(installedPath, HELP_URL_CA_CX);
                }
            }

            return string.Empty;
        }
        #endregion

        #region HelperProperty

        /// <summary>
        /// インストール情報ファイルのパスを示します。このプロパティは読み込み専用です。
        /// </summary>
        private static string installInformation
        {
            // Built from the common program files product folder; read by the isInstalled
            // initializer.
            get { return Path.Combine(GetBasePath(BasePath.MicomToolCommonProgramFiles), INSTALL_INFORMATION_FILE_PATH); }
        }

        /// <summary>
        /// Update Manager が配置されている場所を示すファイルのパスを示します。このプロパティは読み込み専用です。
        /// </summary>
        private static string installedPathInformation
        {
            // Location of the setup INI that loadInstalledPath scans for the RootDir key.
            get { return Path.Combine(GetBasePath(BasePath.MicomToolCommonProgramFiles), SETUP_FILE_PATH); }
        }

        /// <summary>
        /// インストール情報が格納されたディレクトリのパスを示します。このプロパティは読み込み専用です。
        /// </summary>
        private static string installInformationDirectory
        {
            // The leading .\ segment stays in the combined string; file system calls resolve it to
            // the InstallInfo folder directly below the product folder.
            get { return Path.Combine(GetBasePath(BasePath.MicomToolCommonProgramFiles), ".\\InstallInfo"); }
        }
        #endregion

        #region HelperMethod

        /// <summary>
        /// Update Manager がインストールされている場所を、製品情報ファイルから読み込みます。
        /// </summary>
        /// <returns>製品情報ファイルから読み込んだ Update Manager がインストールされている場所を示すパスの文字列。</returns>
        private static string loadInstalledPath()
        {
            // Stays empty unless a RootDir line is found in the target section; empty is what
            // callers receive on every failure path.
            string path = string.Empty;

            try
            {
                if (File.Exists(installedPathInformation))
                {
                    // Tracks whether the scan is currently inside the [SETTING] section.
                    bool targetSection = false;

                    foreach (string line in File.ReadAllLines(installedPathInformation))
                    {
                        // A line counts as a section header only if it starts with [ and ends with
                        // ], compared ordinally, so indented headers or headers with trailing text
                        // are treated as ordinary lines.
                        if (line.StartsWith(SETUP_SECTION_START, StringComparison.Ordinal) && line.EndsWith(SETUP_SECTION_END, StringComparison.Ordinal))
                        {
                            // Entering any other section turns the flag off, so RootDir keys
                            // elsewhere are ignored; the match is case-sensitive, so [setting]
                            // does not count.
                            targetSection = line.Equals(SETUP_SECTION, StringComparison.Ordinal);
                        }
                        else if (targetSection && line.StartsWith(SETUP_KEY, StringComparison.Ordinal))
                        {
                            // Everything after RootDir= is kept, including spaces; if the key
                            // appears more than once in the section, the last occurrence wins.
                            path = line.Substring(SETUP_KEY.Length);
                        }
                    }
                }
            }
            catch (UnauthorizedAccessException)
            {
                // NOTE: ファイル・ディレクトリにアクセスする権利がない
            }
            catch (IOException)
            {
                // NOTE: 入出力エラーが発生した
            }
            catch (System.Security.SecurityException)
            {
                // NOTE: ファイルを操作するアクセス権がない
            }

            // An empty or missing RootDir skips normalization and ends in the empty return below.
            if (!string.IsNullOrEmpty(path))
            {
                // NOTE: 製品情報ファイルには絶対パスが記されているがクライアント使用前に正規化
                string normalizedPath;
                try
                {
                    // For example, RootDir=C:\Tools\Product stays C:\Tools\Product after
                    // GetFullPath and becomes C:\Tools\Product\ in the next step; a relative value
                    // would be resolved against the current directory.
                    normalizedPath = Path.GetFullPath(path);
                    // The trailing separator lets callers treat the value as a directory prefix
                    // for relative file names.
                    if (normalizedPath[normalizedPath.Length - 1] != Path.DirectorySeparatorChar)
                    {
                        normalizedPath += Path.DirectorySeparatorChar;
                    }

                    return normalizedPath;
                }
                catch (ArgumentException)
                {
                    // NOTE: パスが不正な場合は空文字列を返す
                }
                catch (System.Security.SecurityException)
                {
                  // NOTE: 以下同文
                }
                catch (NotSupportedException)
                {
                  // NOTE: 以下同文
                }
                catch (IOException)
                {
                  // NOTE: 以下同文
                }
            }

            // Reached when the INI is absent or unreadable, lacks the key, or holds a value that
            // GetFullPath rejects.
            return string.Empty;
        }
        #endregion
    }
}
