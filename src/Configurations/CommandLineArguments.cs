/*
 * Parses the launcher's command-line arguments into a read-only CommandLineArguments instance and
 * builds the argument strings used to launch it again. ParseUpdateManagerArguments chooses a
 * launch mode from the first token and hands any device options to parseDevice.
 * ParseUpdateManagerUpdaterArguments reads only the post-installation flag. The static builders
 * produce strings that these parsers read back. For example, GetBackgroundArguments output is
 * taken by the "-bg" branch, and GetUpdateManagerUpdaterArguments output is taken by the updater
 * parser. Instances are filled only by the two static parse methods, because every property is
 * get-only.
 */
using System;
using System.Linq;
using System.Text;

using CaltaTor.MicomTool.Update.Entity;

namespace CaltaTor.MicomTool.Update.Configurations
{
    /// <summary>
    /// LaunchMicomToolUpdateの
    /// コマンドラインオプションを扱うクラスです。
    /// </summary>
    public class CommandLineArguments
    {
        /// <summary>
        /// [LaunchOption.Background]扱っているコマンドラインオプション。
        /// </summary>
        private const string ARGUMENT_BACKGROUND = "-bg";

        /// <summary>
        /// [LaunchOption.Foreground, LaunchOption.Background]扱っているコマンドラインオプション。
        /// </summary>
        private const string ARGUMENT_MICROCONTROLLERS_NAME = "-microcontrollers";

        /// <summary>
        /// [LaunchOption.Foreground, LaunchOption.Background]扱っているコマンドラインオプション。
        /// </summary>
        private const string ARGUMENT_DEVICE_NICKNAME = "-nickname";

        /// <summary>
        /// [LaunchOption.Foreground, LaunchOption.Background]扱っているコマンドラインオプション。
        /// </summary>
        private const string ARGUMENT_DEVICE_PRODUCT_NAME = "-product";

        /// <summary>
        /// [LaunchOption.ResumeInstallation]扱っているコマンドラインオプション。
        /// </summary>
        private const string ARGUMENT_RESUME_INSTALLATION = "-install";

        /// <summary>
        /// [LaunchOption.ResumeInstallation]扱っているコマンドラインオプション。
        /// </summary>
        private const string ARGUMENT_RESTART_INSTALLATION = "-restart";

        /// <summary>
        /// [PrivilegedInstallation]扱っているコマンドラインオプション。
        /// </summary>
        private const string ARGUMENT_PRIVILEGED_INSTALLATION = "-privileged";

        /// <summary>
        /// MicomToolUpdateを起動するオプションです。
        /// </summary>
        private enum PostInstallationOption
        {
            /// <summary>
            /// 何もしない
            /// </summary>
            DoNoting = 0,

            /// <summary>
            /// 保留していたベースツール後アップデートを残りのインストールを行う
            /// </summary>
            RestartPendingTool = 1,

            /// <summary>
            /// 続けてインストールを行う。
            /// </summary>
            ResumeInstallation = 2
        }
        
        /// <summary>
        /// マイコンやデバイスの情報
        /// </summary>
        private DeviceFilter device;

        /// <summary>
        /// 起動オプション
        /// </summary>
        private LaunchOption launchOption;

        /// <summary>
        /// ポストインストールのオプション
        /// </summary>
        private PostInstallationOption postInstallationOption;

		/// <summary>
		/// クライアント プロセスの SDDL 識別子
		/// </summary>
        private string clientSddl = "";

        /// <summary>
        /// <see cref="CommandLineArguments"/>の新しいインスタンスを初期化します。
        /// </summary>
        public CommandLineArguments()
        {
        }

        /// <summary>
        /// 処理対象となるデバイスの情報を表す<see cref="DeviceFilter"/>を取得します。
        /// </summary>
        public DeviceFilter Device
        {
            get
            {
                // This is null when ParseUpdateManagerArguments took the "-install" branch or the
                // "-privileged <value>" branch, or when the instance came from
                // ParseUpdateManagerUpdaterArguments, because only the other branches assign
                // device.
                return this.device;
            }
        }

        /// <summary>
        /// 起動オプションを取得します。
        /// </summary>
        public LaunchOption Launch
        {
            get
            {
                // ParseUpdateManagerUpdaterArguments never assigns launchOption, so its instances
                // keep the enum's default value.
                return launchOption;
            }
        }

        /// <summary>
        /// 保留していたアップデートを続けてインストールすることの必要有無を返却します。
        /// </summary>
        public bool NeedsResumeAgain
        {
            get
            {
                // Only ParseUpdateManagerUpdaterArguments given the single argument "-install"
                // sets ResumeInstallation. ParseUpdateManagerArguments never does.
                return (this.postInstallationOption == PostInstallationOption.ResumeInstallation);
            }
        }

        /// <summary>
        /// 保留していたベースツール後アップデートを続けてインストールすることの必要有無を返却します。
        /// </summary>
        public bool NeedsRestartPendingTool
        {
            get
            {
                // This becomes true for "-install -restart" passed to ParseUpdateManagerArguments,
                // or for a lone "-restart" passed to ParseUpdateManagerUpdaterArguments.
                return (this.postInstallationOption == PostInstallationOption.RestartPendingTool);
            }
        }

		/// <summary>
		/// クライアント プロセスの SDDL 識別子を取得します。
		/// </summary>
		/// <value>
		/// クライアント プロセスの SDDL 識別子が格納された<see cref="System.String"/>。
		/// </value>
        public string ClientSddl
        {
			// Stays empty unless ParseUpdateManagerArguments saw "-privileged" followed by at
			// least one more argument. It then holds that second argument verbatim.
			get { return clientSddl; }
        }

        /// <summary>
        /// 保留していた変更を再度, ベースツール後にインストールを続けるための起動オプションを取得します。
        /// </summary>
        public static string ResumeInstallationArguments
        {
            get
            {
                // Produces "-install -restart". ParseUpdateManagerArguments maps this to
                // LaunchOption.ResumeInstallation with RestartPendingTool.
                return ARGUMENT_RESUME_INSTALLATION + " " + ARGUMENT_RESTART_INSTALLATION;
            }
        }

		/// <summary>
		/// 管理者権限で起動するための起動オプションを取得します。
		/// </summary>
        public static string PrivilegedInstallArguments
        {
			// The quotes keep an account name that contains spaces together as one argument, so
			// the "-privileged" case reads the whole name as args[1].
			get
			{
				// Adds the current user's account, for example "-privileged "DOMAIN\user"", which
				// the privileged server lets alone call it. The parser stores it in ClientSddl. (The
				// user's SID is not available in Mono.)
				return ARGUMENT_PRIVILEGED_INSTALLATION + " \"" 
					+ System.Security.Principal.WindowsIdentity.GetCurrent().Name + "\"";
			}
        }

        /// <summary>
        /// Update Managerに指定されたコマンドラインオプションを
        /// 解析し、オブジェクトに格納します。
        /// </summary>
        /// <param name="args">アップデートライブラリに指定されたコマンドラインオプション
        /// (コマンドラインに、LaunchMicomToolUpdate.exeで始まる部分を省略したもの)
        /// </param>
        /// <returns>解析した結果コマンドラインオプションを格納した<see cref="CommandLineArguments"/>。</returns>
        /// <exception cref="ArgumentNullException">
        /// 引数<paramref name="args"/>がnullです。
        /// </exception>
        public static CommandLineArguments ParseUpdateManagerArguments(string[] args)
        {
            if (args == null)
            {
                throw new ArgumentNullException("args");
            }

            var ret = new CommandLineArguments();

            // With no arguments the launch is Foreground and the filter is a fresh DeviceFilter
            // with no criteria assigned.
            if (args.Length == 0)
            {
                // 引数なし
                ret.launchOption = LaunchOption.Foreground;
                ret.device = new DeviceFilter();
                return ret;
            }

            // Only args[0] picks the mode. Any other first token, including a device option such
            // as "-nickname", falls to the default branch, where device parsing starts at index 0.
            switch (args[0])
            {
                case ARGUMENT_BACKGROUND:
                    ret.launchOption = LaunchOption.Background;
                    // Device options are read after "-bg". For example, {"-bg",
                    // "-microcontrollers", "M", "-nickname", "N"} gives MicrocontrollerName "M"
                    // and Nickname "N".
                    ret.device = parseDevice(args, 1);
                    break;

                case ARGUMENT_RESUME_INSTALLATION:
                    ret.launchOption = LaunchOption.ResumeInstallation;

                    // "-restart" counts only in the second position, and anything after it is
                    // ignored. Without it, postInstallationOption stays DoNoting.
                    if (args.Length >= 2 && args[1] == ARGUMENT_RESTART_INSTALLATION)
                    {
                        ret.postInstallationOption = PostInstallationOption.RestartPendingTool;
                    }
                    break;

				case ARGUMENT_PRIVILEGED_INSTALLATION:
					// A bare "-privileged" with no value is not treated as privileged. It drops to
					// Foreground parsing from index 0, where "-privileged" matches no device
					// option, so the filter stays empty.
					if (args.Length >= 2)
					{
						ret.launchOption = LaunchOption.PrivilegedInstallation;
						ret.clientSddl = args[1];
						// This break leaves the switch, so a valid privileged launch never reaches
						// the Foreground assignment below.
						break;
					}

                    ret.launchOption = LaunchOption.Foreground;
                    ret.device = parseDevice(args, 0);
                    break;

                default:
                    ret.launchOption = LaunchOption.Foreground;
                    ret.device = parseDevice(args, 0);
                    break;
            }

            return ret;
        }

        /// <summary>
        /// UpdateManagerUpdaterに指定されたコマンドラインオプションを
        /// 解析し, オブジェクトに格納します。
        /// </summary>
        /// <param name="args">アップデートライブラリに指定されたコマンドラインオプション
        /// (コマンドラインに、LaunchMicomToolUpdate.exeで始まる部分を省略したもの)
        /// </param>
        /// <returns>解析した結果コマンドラインオプションを格納した<see cref="CommandLineArguments"/>。</returns>
		/// <exception cref="ArgumentNullException">
		/// 引数<paramref name="args"/>がnullです。
		/// </exception>
        public static CommandLineArguments ParseUpdateManagerUpdaterArguments(string[] args)
        {
            if (args == null)
            {
				throw new ArgumentNullException("args");
            }

            // Only a call with exactly one argument is examined. Zero arguments, two or more, or
            // an unknown token leave postInstallationOption at DoNoting.
            var ret = new CommandLineArguments();

            // ベースツール後に保留していた更新を行う旨のコマンドライン引数
            if (args.Length == 1)
            {
                // This mirrors GetUpdateManagerUpdaterArguments: "-restart" maps to
                // RestartPendingTool and "-install" maps to ResumeInstallation.
                if (args[0] == ARGUMENT_RESTART_INSTALLATION)
                {
                    ret.postInstallationOption = PostInstallationOption.RestartPendingTool;
                }
                else if (args[0] == ARGUMENT_RESUME_INSTALLATION)
                {
                    ret.postInstallationOption = PostInstallationOption.ResumeInstallation;
                }
            }

            return ret;
        }

        /// <summary>
        /// Foregroundキーで起動時に使用する起動オプションを取得します。
        /// </summary>
        /// <param name="microcontrollerName">マイコン名</param>
        /// <param name="deviceNickname">デバイスのニックネーム</param>
        /// <param name="deviceProductName">デバイスの製品名</param>
        /// <returns>起動オプションを表す<see cref="System.String"/>。</returns>
        public static string GetForegroundArguments(string microcontrollerName, string deviceNickname, string deviceProductName)
        {
            // Foreground arguments carry no mode flag, so ParseUpdateManagerArguments reads them
            // in its default branch starting at index 0.
            return createDeviceArguments(microcontrollerName, deviceNickname, deviceProductName);
        }

        /// <summary>
        /// Backgroundキーで起動時に使用する起動オプションを取得します。
        /// </summary>
        /// <param name="microcontrollerName">マイコン名</param>
        /// <param name="deviceNickname">デバイスのニックネーム</param>
        /// <param name="deviceProductName">デバイスの製品名</param>
        /// <returns>起動オプションを表す<see cref="System.String"/>。</returns>
        public static string GetBackgroundArguments(string microcontrollerName, string deviceNickname, string deviceProductName)
        {
            // Example: ("M", null, "") gives "-bg -microcontrollers \"M\" " with a trailing space.
            // With all three names empty, only "-bg " remains, which parses back to an empty
            // filter.
            var argument = new StringBuilder(ARGUMENT_BACKGROUND);
            argument.Append(" ");
            argument.Append(createDeviceArguments(microcontrollerName, deviceNickname, deviceProductName));
            return argument.ToString();
        }

        /// <summary>
        /// UpdateManagerUpdater起動時に使用する起動オプションを構築します。
        /// </summary>
        /// <param name="hasOtherInstallation">pendingを含め、起動すべきアップデートが1つでもあるならtrue、
        /// ベースツール自体のアップデートのみ適用するならfalse。</param>
        /// <returns>起動オプションを表す<see cref="System.String"/>。</returns>
        public static string GetUpdateManagerUpdaterArguments(bool hasOtherInstallation)
        {
            // true yields "-install", which the updater parser maps to ResumeInstallation. false
            // yields "-restart", which maps to RestartPendingTool.
            if (hasOtherInstallation)
            {
                return ARGUMENT_RESUME_INSTALLATION;
            }
            else
            {
                return ARGUMENT_RESTART_INSTALLATION;
            }
        }

        /// <summary>
        /// コマンドラインオプションに指定されたデバイスの情報を
        /// 解析し<see cref="DeviceFilter"/>に格納します。
        /// </summary>
        /// <param name="args">コマンドラインオプションの配列</param>
        /// <param name="startIndex">デバイスの情報を解析する開始の引数のインデックス</param>
        /// <returns>解析した結果を格納した<see cref="DeviceFilter"/>。</returns>
        /// <exception cref="ArgumentNullException">
        /// 引数<paramref name="args"/>がnullです。
        /// </exception>
        private static DeviceFilter parseDevice(string[] args, int startIndex)
        {
            if (args == null)
            {
                throw new ArgumentNullException("args");
            }

            // 起動引数から処理対象情報(デバイス）取得
            var device = new DeviceFilter();
            // index is a cursor that moves forward by two past each option/value pair it consumes.
            var index = startIndex;

            // Options are matched only in the fixed order microcontrollers, nickname, product, and
            // each needs its value inside the array (index + 2 <= Length). The ordinal comparison
            // is case-sensitive. For example, {"-nickname", "N", "-microcontrollers", "M"} yields
            // only Nickname "N", because the microcontrollers check has already passed by then.
            if (index + 2 <= args.Length &&
                String.CompareOrdinal(ARGUMENT_MICROCONTROLLERS_NAME, args[index]) == 0)
            {
                device.MicrocontrollerName = args[index + 1];
                index += 2;
            }

            if (index + 2 <= args.Length &&
                String.CompareOrdinal(ARGUMENT_DEVICE_NICKNAME, args[index]) == 0)
            {
                device.Nickname = args[index + 1];
                index += 2;
            }

            if (index + 2 <= args.Length &&
                String.CompareOrdinal(ARGUMENT_DEVICE_PRODUCT_NAME, args[index]) == 0)
            {
                device.ProductName = args[index + 1];
                index += 2;
            }

            // Unmatched or leftover arguments are dropped without error, and properties with no
            // match stay unassigned.
            return device;
        }

        /// <summary>
        /// マイコン情報から起動オプションを作成する
        /// </summary>
        /// <param name="microcontrollerName">マイコン名</param>
        /// <param name="deviceNickname">デバイスのニックネーム</param>
        /// <param name="deviceProductName">デバイスの製品名</param>
        /// <returns>作成した起動オプション</returns>
        private static string createDeviceArguments(string microcontrollerName, string deviceNickname, string deviceProductName)
        {
            // Each non-empty value adds flag, space, quoted value, space, so a non-empty result
            // ends in a space. If all three values are null or empty, the result is empty.
            var arguments = string.Empty;

            // 指定なし(検索しない)場合は引数に含めない
            if (!string.IsNullOrEmpty(microcontrollerName))
            {
                arguments += ARGUMENT_MICROCONTROLLERS_NAME + " ";
                // The value is escaped before it is quoted so that quotes inside it survive. For
                // example, a"b becomes a\"b after escaping and "a\"b" after quoting, which parses
                // back to a"b.
                arguments += quoteArgument(escapeArgument(microcontrollerName)) + " ";
            }

            // それぞれ指定されていた場合のみ引数にセット
            if (!string.IsNullOrEmpty(deviceNickname))
            {
                arguments += ARGUMENT_DEVICE_NICKNAME + " ";
                arguments += quoteArgument(escapeArgument(deviceNickname)) + " ";
            }

            if (!string.IsNullOrEmpty(deviceProductName))
            {
                arguments += ARGUMENT_DEVICE_PRODUCT_NAME + " ";
                arguments += quoteArgument(escapeArgument(deviceProductName)) + " ";
            }

            return arguments;
        }

        /// <summary>
        /// ダブルクォートを含むコマンドライン引数のエスケープ対象の文字列を作ります。
        /// </summary>
        /// <remarks>"\"を"\\"にする、""を"\""にするのは、.Netが行います。
        /// その分を考慮して、"\"+"\\"を"\\\\"、"\"+"\""は"\""にしています。</remarks>
		/// <param name="argument">引数" "で囲われた全体をエスケープ文字で囲う文字列。</param>
		/// <returns>"で囲われた部分のエスケープ対象の文字列。</returns>
        private static string escapeArgument(string argument)
        {
            var ret = new StringBuilder();
            // Counts backslashes not yet written, because how many to emit depends on the next
            // character: doubled before a quote, unchanged otherwise.
            var backslashCount = 0;

            foreach (char c in argument.ToCharArray())
            {
                if (c.Equals('\\'))
                {
                    // "\"を"\\"にする、""を"\""にするのは、.Netが行う
                    backslashCount++;
                }
                else if (c.Equals('"'))
                {
                    // Before a quote, each pending backslash is written twice and the quote is
                    // then escaped. For example, x\"y (one backslash) becomes x\\\"y (three
                    // backslashes), which parses back to x\"y.
                    for (int i = 0; i < backslashCount; i++)
                    {
                        ret.Append("\\\\");
                    }
                    backslashCount = 0;

                    ret.Append('\\');
                    ret.Append(c);
                }
                else
                {
                    // Backslashes before an ordinary character carry no special meaning, so the
                    // run is written unchanged. For example, C:\dir stays C:\dir.
                    for (int i = 0; i < backslashCount; i++)
                    {
                        ret.Append('\\');
                    }
                    backslashCount = 0;

                    ret.Append(c);
                }
            }

            // Trailing backslashes are written doubled, since the caller then adds the closing
            // quote after them.
            for (int i = 0; i < backslashCount; i++)
            {
                // Example: C:\dir\ becomes C:\dir\\, so the quoted "C:\dir\\" parses back to
                // C:\dir\ with the final quote still closing the argument.
                ret.Append("\\\\");
            }

            return ret.ToString();
        }

        /// <summary>
        /// 複数のコマンドライン引数を一つの文字列にするため、
        /// 引数をダブルクォートで括ります。
        /// </summary>
        /// <param name="argument">括る(quote)対象の文字列。</param>
        /// <returns>"で囲まれた文字列。</returns>
        private static string quoteArgument(string argument)
        {
            // Only wraps the value in quotes so that spaces keep it as one argument. Any escaping
            // must already be done by the caller.
            return "\"" + argument + "\"";
        }
    }
}
