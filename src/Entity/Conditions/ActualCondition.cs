using System;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using CaltaTor.MicomTool.Update.Configurations;
using CaltaTor.MicomTool.Update.Entity.Conditions;
using CaltaTor.MicomTool.Update.Messaging;
using Microsoft.Win32;

namespace CaltaTor.MicomTool.Update.Entity.Conditions
{
	/// <summary>アップデートに必要な外部環境情報の実条件構造体の実装クラスです。</summary>
	public class ActualCondition : IActualCondition
	{
		#region Read-only property implementations.
		/// <summary>現在のユーザカルチャーのロケール識別子を格納している<see cref="int"/>値を返します。</summary>
		public int CultureLCID
		{
			get
			{
				return System.Globalization.CultureInfo.CurrentCulture.LCID;
			}
		}

		/// <summary>現在のユーザカルチャー名を格納している<see cref="string"/>値を返します。</summary>
		public string CultureName
		{
			get
			{
				return System.Globalization.CultureInfo.CurrentCulture.Name;
			}
		}

		/// <summary>現在のユーザインターフェースカルチャーのロケール識別子を格納している<see cref="int"/>値を返します。</summary>
		public int UICultureLCID
		{
			get
			{
				return System.Globalization.CultureInfo.CurrentUICulture.LCID;
			}
		}

		/// <summary>現在のユーザインターフェースカルチャー名を格納している<see cref="string"/>値を返します。</summary>
		public string UICultureName
		{
			get
			{
				return System.Globalization.CultureInfo.CurrentUICulture.Name;
			}
		}

		/// <summary>タイムゾーンのIDを格納している<see cref="string"/>値を返します。</summary>
		public string TimeZoneId
		{
			get
			{
				return TimeZoneInfo.Local.Id;
			}
		}

		/// <summary>タイムゾーンの基準オフセットを表す<see cref="TimeSpan"/>値を返します。</summary>
		public TimeSpan TimeZoneBaseUtcOffset
		{
			get
			{
				return TimeZoneInfo.Local.BaseUtcOffset;
			}
		}

		/// <summary>タイムゾーンがDaylightSavingTimeを含んでいるかを格納している<see cref="bool"/>値を返します。</summary>
		public bool TimeZoneSupportsDaylightSavingTime
		{
			get
			{
				return TimeZoneInfo.Local.SupportsDaylightSavingTime;
			}
		}
		#endregion

		#region Public method implementations.
		/// <summary>指定した製品がインストールされている場合に<see langword="true"/>を返します。</summary>
		/// <param name="productName">存在を確認する製品の名称。</param>
		/// <returns>引数<paramref name="productName"/>に指定した製品の情報が<see cref="UpdateManagerEnvironment.InstalledProducts"/>より取得可能な場合は<see langword="true"/>、それ以外の場合は<see langword="false"/>。</returns>
		public bool InstalledProductExists(string productName)
		{
			if (!String.IsNullOrEmpty(productName))
			{
				// Names are matched ordinally and case-sensitively, and the first matching entry
				// wins when names repeat.
				foreach (InstalledProduct installedProduct in UpdateManagerEnvironment.InstalledProducts)
				{
					if (productName.Equals(installedProduct.ProductName, StringComparison.Ordinal))
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>指定した製品のバージョンが引数<paramref name="productVersion"/>に格納された<see cref="bool"/>値<see langword="true"/>を返します。</summary>
		/// <param name="productName">バージョンの取得を試みる製品の名称。</param>
		/// <param name="productVersion">指定した製品の<see cref="System.Version"/>が格納されていた場合の変数。</param>
		/// <returns>引数<paramref name="productName"/>に指定した製品の<see cref="System.Version"/>が<paramref name="productVersion"/>に格納されていた場合は<see langword="true"/>、それ以外の場合は<see langword="false"/>。</returns>
		/// <exception cref="InvalidInstallInformationException"><paramref name="productName"/>に指定した製品の情報が正しく取得できない場合に発生します。</exception>
		public bool GetInstalledProductVersion(string productName, out Version productVersion)
		{
			if (!String.IsNullOrEmpty(productName))
			{
				foreach (InstalledProduct installedProduct in UpdateManagerEnvironment.InstalledProducts)
				{
					if (productName.Equals(installedProduct.ProductName, StringComparison.Ordinal))
					{
						try
						{
							// Version parsing needs two to four numeric parts, for example
							// "1.2.3". Any other text stops condition evaluation with
							// InvalidInstallInformationException rather than returning false.
							productVersion = new Version(installedProduct.ProductVersion);
							return true;
						}
						catch (Exception ex)
						{
							// The product name and the parser's message are inserted into the
							// user-facing text.
							string messageNumber = LibraryMessageNumbers.InvalidProductVersion;
							string[] values = new string[] { installedProduct.ProductName, ex.Message };

							// Set the values to be stored in the InvalidInstallInformationException.
							InvalidInstallInformationException invalidInstallInformationException = new InvalidInstallInformationException(
								LibraryMessage.GetInlineMessage(messageNumber, values), ex);
							invalidInstallInformationException.MessageBody = LibraryMessage.GetMessageBody(messageNumber, values);
							invalidInstallInformationException.MessageTitle = LibraryMessage.GetMessageTitle(messageNumber);
							throw (invalidInstallInformationException);
						}
					}
				}
			}
			// Set a initial value to the out variable.
			productVersion = null;

			// If the version of target product could not be read, return false.
			return false;
		}

		/// <summary>指定したファイルがベースパスから相対的に存在する場合に<see langword="true"/>を返します。</summary>
		/// <param name="basePath"><paramref name="relativePath"/>の起点となるベースパス。</param>
		/// <param name="relativePath"><paramref name="basePath"/>から指定ファイルの相対パス。</param>
		/// <returns>指定ファイル<paramref name="relativePath"/>がベースパス<paramref name="basePath"/>から相対的に存在する場合は<see langword="true"/>、それ以外の場合は<see langword="false"/>。</returns>
		public bool FileExists(BasePath basePath, string relativePath)
		{
			// InvalidUpdateConditionException from path building is deliberately let through, so a
			// malformed condition stays distinguishable from a missing file, which returns false.
			string fullPath;
			try
			{
				fullPath = getFullPath(basePath, relativePath);
			}
			catch (InvalidUpdateConditionException)
			{
				throw;
			}
			// The empty-path check comes first, so File.Exists is never asked about an empty
			// string.
			return ((0 < fullPath.Length) && File.Exists(fullPath));
		}

		/// <summary>指定したファイルがベースパスから相対的に存在する場合、指定したファイルのバージョン情報が<see cref="Version"/>型として<paramref name="fileVersion"/>に格納された<see cref="bool"/>値<see langword="true"/>を返します。</summary>
		/// <param name="basePath"><paramref name="relativePath"/>の起点になるベースパス。</param>
		/// <param name="relativePath"><paramref name="basePath"/>から指定ファイルの相対パス。</param>
		/// <param name="fileVersion">指定ファイル<paramref name="relativePath"/>がベースパス<paramref name="basePath"/>から相対的に存在する場合、ファイルバージョンが格納された<see cref="Version"/>が格納されていた場合の変数。</param>
		/// <returns>指定ファイル<paramref name="relativePath"/>がベースパス<paramref name="basePath"/>から相対的に存在する場合は<see langword="true"/>、それ以外の場合は<see langword="false"/>。</returns>
		public bool GetFileVersion(BasePath basePath, string relativePath, out Version fileVersion)
		{
			string fullPath;
			try
			{
				fullPath = getFullPath(basePath, relativePath);
			}
			catch (InvalidUpdateConditionException)
			{
				throw;
			}
			if ((0 < fullPath.Length) && File.Exists(fullPath))
			{
				try
				{
					string stringFileVersion = FileVersionInfo.GetVersionInfo(fullPath).FileVersion;
					if (!String.IsNullOrEmpty(stringFileVersion))
					{
						FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo(fullPath);
						if (!String.IsNullOrEmpty(fileVersionInfo.FileVersion))
						{
							// The numeric fields are used rather than the string, because the
							// FileVersion text may carry extra wording that Version cannot parse.
							fileVersion = new Version(
								fileVersionInfo.FileMajorPart,
								fileVersionInfo.FileMinorPart,
								fileVersionInfo.FileBuildPart,
								fileVersionInfo.FilePrivatePart);
							return true;
						}
					}
				}
				catch (Exception)
				{
					// Do nothing.
				}
			}
			// Set a initial value to the out variable.
			fileVersion = null;
			return false;
		}

		/// <summary>指定したファイルがベースパスから相対的に存在する場合、指定したファイルの最終更新日時が<see cref="DateTime"/>型として<paramref name="fileLastWriteTime"/>に格納された<see cref="bool"/>値<see langword="true"/>を返します。</summary>
		/// <param name="basePath"><paramref name="relativePath"/>の起点になるベースパス。</param>
		/// <param name="relativePath"><paramref name="basePath"/>から指定ファイルの相対パス。</param>
		/// <param name="fileLastWriteTime">指定ファイル<paramref name="relativePath"/>がベースパス<paramref name="basePath"/>から相対的に存在する場合、ファイルの最終更新日時が格納された<see cref="DateTime"/>が格納されていた場合の変数。</param>
		/// <returns>指定ファイル<paramref name="relativePath"/>がベースパス<paramref name="basePath"/>から相対的に存在し、ファイルの最終更新日時を正しく取得できた場合は<see langword="true"/>、それ以外の場合は<see langword="false"/>。</returns>
		public bool GetFileLastWriteTime(BasePath basePath, string relativePath, out DateTime fileLastWriteTime)
		{
			string fullPath;
			try
			{
				fullPath = getFullPath(basePath, relativePath);
			}
			catch (InvalidUpdateConditionException)
			{
				throw;
			}

			if ((0 < fullPath.Length) && File.Exists(fullPath))
			{
				try
				{
					// File.GetLastWriteTime returns 1601-01-01 UTC converted to local time when
					// the file cannot be read. Such a result is treated as failure, and the out
					// value is reset to default.
					fileLastWriteTime = File.GetLastWriteTime(fullPath);
					// If the date time precedes 1 January 1601.
					DateTime earliestFileTime = new DateTime(1601, 1, 1, 0, 0, 0, DateTimeKind.Utc).ToLocalTime();
					// The comparison is strict, so a timestamp exactly at the sentinel is also
					// rejected.
					if (earliestFileTime < fileLastWriteTime)
					{
						return true;
					}
				}
				catch (Exception)
				{
					// Do nothing.
				}
			}
			// Set a initial value to the out variable.
			fileLastWriteTime = new DateTime();
			return false;
		}

		/// <summary>指定したファイルがベースパスから相対的に存在する場合、指定したファイルのサイズが<see cref="long"/>型として<paramref name="fileLength"/>に格納された<see cref="bool"/>値<see langword="true"/>を返します。</summary>
		/// <param name="basePath"><paramref name="relativePath"/>の起点になるベースパス。</param>
		/// <param name="relativePath"><paramref name="basePath"/>から指定ファイルの相対パス。</param>
		/// <param name="fileLength">指定ファイル<paramref name="relativePath"/>がベースパス<paramref name="basePath"/>から相対的に存在する場合、ファイルのバイト数が格納された<see cref="long"/>が格納されていた場合の変数。</param>
		/// <returns>指定ファイル<paramref name="relativePath"/>がベースパス<paramref name="basePath"/>から相対的に存在し、ファイルのサイズを正しく取得できた場合は<see langword="true"/>、それ以外の場合は<see langword="false"/>。</returns>
		public bool GetFileLength(BasePath basePath, string relativePath, out long fileLength)
		{
			string fullPath;
			try
			{
				fullPath = getFullPath(basePath, relativePath);
			}
			catch (InvalidUpdateConditionException)
			{
				throw;
			}
			if ((0 < fullPath.Length) && File.Exists(fullPath))
			{
				try
				{
					FileInfo fileInfo = new FileInfo(fullPath);
					// A zero-byte file succeeds with 0. Failure is signalled by long.MinValue,
					// which a real length never takes.
					fileLength = fileInfo.Length;
					return true;
				}
				catch (Exception)
				{
					// Do nothing.
				}
			}
			// Set a initial value to the out variable.
			fileLength = long.MinValue;
			return false;
		}

		/// <summary>
		/// Returns true if the SHA-256 hash of the file specified by <paramref name="relativePath"/> 
		/// relative to <paramref name="basePath"/> is computed.
		/// </summary>
		/// <remarks>
		/// Note the computed hash value is attached to fileHash parameter.
		/// </remarks>
		/// <param name="basePath">We specify whether fullPath is a path relative to the current directory or the Application base directory.</param>
		/// <param name="relativePath">A relative path to the BasePath pointed to basePath from the target file for which we have to calculate the SHA-256 hash.</param>
		/// <param name="fileHash">Computed SHA-256 hash of Byte type</param>
		/// <returns>True in case of success, false in case of failure.</returns>
		public bool GetFileHash(BasePath basePath, string relativePath, out byte[] fileHash)
		{
			string fullPath;
			try
			{
				fullPath = getFullPath(basePath, relativePath);
			}
			catch (InvalidUpdateConditionException)
			{
				throw;
			}
			if ((0 < fullPath.Length) && File.Exists(fullPath))
			{
				try
				{
					// The whole stream is hashed, and the result is always 32 bytes. A locked or
					// unreadable file is caught below and reported as false.
					using (FileStream fs = File.OpenRead(fullPath))
					{
						HashAlgorithm algorithm = new SHA256Managed();
						fileHash = algorithm.ComputeHash(fs);
					}
					return true;
				}
				catch (Exception)
				{
					// Do nothing.
				}
			}
			// Set a initial value to the out variable.
			fileHash = null;
			return false;
		}

		/// <summary>指定したディレクトリがベースパスから相対的に存在する場合に<see langword="true"/>を返します。</summary>
		/// <param name="basePath"><paramref name="relativePath"/>の起点になるベースパス。</param>
		/// <param name="relativePath"><paramref name="basePath"/>から指定フォルダまでの相対パス。</param>
		/// <returns>指定ディレクトリ<paramref name="relativePath"/>がベースパス<paramref name="basePath"/>から相対的に存在する場合は<see langword="true"/>、それ以外の場合は<see langword="false"/>。</returns>
		public bool DirectoryExists(BasePath basePath, string relativePath)
		{
			string fullPath;
			try
			{
				fullPath = getFullPath(basePath, relativePath);
			}
			catch (InvalidUpdateConditionException)
			{
				throw;
			}
			return ((0 < fullPath.Length) && Directory.Exists(fullPath));
		}

		/// <summary>
		/// Indicates if the path obtained from the registry plus <paramref name="relativePath"/> points to an existing file. 
		/// </summary>
		/// <param name="registryPath">An absolute registry value path specified.</param>
		/// <param name="relativePath">An relative path from the directory specified by registryPath.</param>
		/// <returns>
		/// True if the file specified by relativePath 
		/// concatenated to the directory specified by the registry exists. False if the file doesn't exist.
		/// </returns>
		public bool RegistrySpecifiedFileExists(string registryPath, string relativePath)
		{
			string fullPath;
			try
			{
				fullPath = getRegistrySpecifiedFullPath(registryPath, relativePath);
			}
			catch (InvalidUpdateConditionException)
			{
				throw;
			}
			return ((0 < fullPath.Length) && File.Exists(fullPath));
		}

		/// <summary>
		/// Returns true which indicates if the version of the file to which the file 
		/// specified by <paramref name="relativePath"/> is concatenated by the path 
		/// obtained from the registry is successfully obtained or not.
		/// </summary>
		/// <remarks>
		/// Note the obtained version is attached to fileVersion parameter.
		/// </remarks>
		/// <param name="registryPath">An absolute registry value path specified.</param>
		/// <param name="relativePath">An relative path from the directory specified by registryPath.</param>
		/// <param name="fileVersion">File version information.</param>
		/// <returns>True in case of success, false in case of failure.</returns>
		public bool GetRegistrySpecifiedFileVersion(string registryPath, string relativePath, out Version fileVersion)
		{
			string fullPath;
			try
			{
				fullPath = getRegistrySpecifiedFullPath(registryPath, relativePath);
			}
			catch (InvalidUpdateConditionException)
			{
				throw;
			}
			if ((0 < fullPath.Length) && File.Exists(fullPath))
			{
				try
				{
					FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo(fullPath);
					if (!String.IsNullOrEmpty(fileVersionInfo.FileVersion))
					{
						fileVersion = new Version(
							fileVersionInfo.FileMajorPart,
							fileVersionInfo.FileMinorPart,
							fileVersionInfo.FileBuildPart,
							fileVersionInfo.FilePrivatePart);
						return true;
					}
				}
				catch (Exception)
				{
					// Do nothing.
				}
			}
			// Set a initial value to the out variable.
			fileVersion = null;
			return false;
		}

		/// <summary>
		/// Returns true which indicates if the last write time of the file to which the file 
		/// specified by <paramref name="relativePath"/> is concatenated by the path 
		/// obtained from the registry is successfully obtained or not.
		/// </summary>
		/// <remarks>Note the obtained value is attached to fileLastWriteTime parameter.</remarks>
		/// <param name="registryPath">An absolute registry value path specified.</param>
		/// <param name="relativePath">An relative path from the directory specified by registryPath.</param>
		/// <param name="fileLastWriteTime">Last write time of the target file.</param>
		/// <returns>True in case of success, false in case of failure.</returns>
		public bool GetRegistrySpecifiedFileLastWriteTime(string registryPath, string relativePath, out DateTime fileLastWriteTime)
		{
			string fullPath;
			try
			{
				fullPath = getRegistrySpecifiedFullPath(registryPath, relativePath);
			}
			catch (InvalidUpdateConditionException)
			{
				throw;
			}

			if ((0 < fullPath.Length) && File.Exists(fullPath))
			{
				try
				{
					fileLastWriteTime = File.GetLastWriteTime(fullPath);
					// If the date time precedes 1 January 1601.
					DateTime earliestFileTime = new DateTime(1601, 1, 1, 0, 0, 0, DateTimeKind.Utc).ToLocalTime();
					if (earliestFileTime < fileLastWriteTime)
					{
						return true;
					}
				}
				catch (Exception)
				{
					// Do nothing.
				}
			}
			// Set a initial value to the out variable.
			fileLastWriteTime = new DateTime();
			return false;
		}
		/// <summary>
		/// Returns true which indicates if the file length (an index of the file size) of the file to which the file 
		/// specified by <paramref name="relativePath"/> is concatenated by the path 
		/// obtained from the registry is successfully obtained or not.
		/// </summary>
		/// <remarks>Note the obtained value is attached to fileLength parameter.</remarks>
		/// <param name="registryPath">An absolute registry value path specified.</param>
		/// <param name="relativePath">An relative path from the directory specified by registryPath.</param>
		/// <param name="fileLength">Length of the target file in bytes.</param>
		/// <returns>True in case of success, false in case of failure.</returns>
		public bool GetRegistrySpecifiedFileLength(string registryPath, string relativePath, out long fileLength)
		{
			string fullPath;
			try
			{
				fullPath = getRegistrySpecifiedFullPath(registryPath, relativePath);
			}
			catch (InvalidUpdateConditionException)
			{
				throw;
			}
			if ((0 < fullPath.Length) && File.Exists(fullPath))
			{
				try
				{
					FileInfo fileInfo = new FileInfo(fullPath);
					fileLength = fileInfo.Length;
					return true;
				}
				catch (Exception)
				{
					// Do nothing.
				}
			}
			// Set a initial value to the out variable.
			fileLength = long.MinValue;
			return false;
		}

		/// <summary>
		/// Returns true if the SHA-256 hash of the file specified by <paramref name="relativePath"/> 
		/// concatenated to the path obtained from the registry is computed.
		/// </summary>
		/// <remarks>
		/// Note the computed hash value is attached to fileHash parameter.
		/// </remarks>
		/// <param name="registryPath">An absolute registry value path specified.</param>
		/// <param name="relativePath">An relative path from the directory specified by registryPath.</param>
		/// <param name="fileHash">Standard hash value computed by SHA.</param>
		/// <returns>True in case of success, false in case of failure.</returns>
		public bool GetRegistrySpecifiedFileHash(string registryPath, string relativePath, out byte[] fileHash)
		{
			string fullPath;
			try
			{
				fullPath = getRegistrySpecifiedFullPath(registryPath, relativePath);
			}
			catch (InvalidUpdateConditionException)
			{
				throw;
			}
			if ((0 < fullPath.Length) && File.Exists(fullPath))
			{
				try
				{
					using (FileStream fs = File.OpenRead(fullPath))
					{
						HashAlgorithm algorithm = new SHA256Managed();
						fileHash = algorithm.ComputeHash(fs);
					}
					return true;
				}
				catch (Exception)
				{
					// Do nothing.
				}
			}
			// Set a initial value to the out variable.
			fileHash = null;
			return false;
		}

		/// <summary>
		/// Returns true which indicates if the directory specified by <paramref name="relativePath"/> 
		/// concatenated by the path obtained from the registry exists or not.
		/// </summary>
		/// <param name="registryPath">An absolute registry value path specified.</param>
		/// <param name="relativePath">An relative path from the directory specified by registryPath.</param>
		/// <returns>True if the directory exists, false otherwise.</returns>
		public bool RegistrySpecifiedDirectoryExists(string registryPath, string relativePath)
		{
			string fullPath;
			try
			{
				fullPath = getRegistrySpecifiedFullPath(registryPath, relativePath);
			}
			catch (InvalidUpdateConditionException)
			{
				throw;
			}
			return ((0 < fullPath.Length) && Directory.Exists(fullPath));
		}

		/// <summary>
		/// Returns true which indicates if the registry key specified by <paramref name="registryPath"/> 
		/// is successfully obtained or not.
		/// </summary>
		/// <remarks>Note the registry key path is specified by <paramref name="registryPath"/>.</remarks>
		/// <param name="registryPath">An absolute registry key path specified.</param>
		/// <returns>True if the sub key specified by registry path specified successfully is obtained, False on failed to obtain.</returns>
		public bool RegistryKeyExists(string registryPath)
		{
			// Null or empty string is error.
			if (String.IsNullOrEmpty(registryPath))
			{
				string messageNumber = LibraryMessageNumbers.InvalidRegistryPath;

				// Set the values to be stored in the InvalidUpdateConditionException.
				InvalidUpdateConditionException invalidUpdateConditionException = new InvalidUpdateConditionException(
					LibraryMessage.GetInlineMessage(messageNumber), null);
				invalidUpdateConditionException.MessageBody = LibraryMessage.GetMessageBody(messageNumber);
				invalidUpdateConditionException.MessageTitle = LibraryMessage.GetMessageTitle(messageNumber);
				throw (invalidUpdateConditionException);
			}
			//  '\\' must be attached to the end of registryPath when Registry has exact registry key and requested to open.
			try
			{
				using (RegistryKey registryKey = openRegistryKey(registryPath + '\\'))
				{
					// If the registry key is got from registry, return true.
					return (registryKey != null);
				}
			}
			catch (InvalidUpdateConditionException)
			{
				throw;
			}
		}

		/// <summary>
		/// Determines whether the registry value specified by the registry path exists.
		/// </summary>
		/// <remarks>
		/// The registry path is necessary to carry out the process. Otherwise, an exception is thrown.
		/// </remarks>
		/// <param name="registryPath">The full registry path in which registry values are stored.</param>
		/// <returns>True if the registry value exists; false otherwise.</returns>
		/// <exception cref="InvalidUpdateConditionException">Invalid Registry Key</exception>
		public bool RegistryValueExists(string registryPath)
		{
			try
			{
				// An empty or null path is not checked here the way RegistryKeyExists checks it.
				// Instead it reaches openRegistryKey and surfaces there as an
				// InvalidUpdateConditionException.
				using (RegistryKey registryKey = openRegistryKey(registryPath))
				{
					string valueName = getRegistryValueName(registryPath);
					if (registryKey != null && valueName != null)
					{
						try
						{
							// A value that exists but holds data of any kind counts as present.
							// Only a missing value gives null.
							return (registryKey.GetValue(valueName) != null);
						}
						catch (Exception)
						{
							// Do nothing.
						}
					}
					return false;
				}
			}
			catch (InvalidUpdateConditionException)
			{
				throw;
			}
		}

		/// <summary>
		/// Returns true which indicates if the value under in the registry key specified by registryPath 
		/// is successfully obtained or not.
		/// </summary>
		/// <remarks>
		/// Note the registry key is specified by registryPath and its value obtained is of DWord type.
		/// The obtained value is attached to dWordValue parameter.
		/// </remarks>
		/// <param name="registryPath">An absolute registry key path specified.</param>
		/// <param name="dWordValue">The value of the key is of DWord type.</param>
		/// <returns>True in case of success, false in case of failure.</returns>
		public bool GetDWordValue(string registryPath, out int dWordValue)
		{
			try
			{
				using (RegistryKey registryKey = openRegistryKey(registryPath))
				{
					string valueName = getRegistryValueName(registryPath);
					if (registryKey != null && valueName != null)
					{
						try
						{
							// The kind is checked before the cast, so a QWord or a string that
							// happens to look numeric yields false rather than an
							// InvalidCastException.
							if (registryKey.GetValueKind(valueName) == RegistryValueKind.DWord)
							{
								dWordValue = (int)registryKey.GetValue(valueName);
								return true;
							}
						}
						catch (Exception)
						{
							// Do nothing.
						}
					}
				}
			}
			catch (InvalidUpdateConditionException)
			{
				throw;
			}
			// Set a initial value to the out variable.
			dWordValue = int.MinValue;
			return false;
		}

		/// <summary>
		/// Returns true which indicates if the value under in the registry key specified by registryPath 
		/// is successfully obtained or not.
		/// </summary>
		/// <remarks>
		/// Note the registry key is specified by registryPath and its value obtained is of QWord type.
		/// The obtained value is attached to qWordValue parameter.
		/// </remarks>
		/// <param name="registryPath">An absolute registry key path specified.</param>
		/// <param name="qWordValue">The value of the key is of QWord type.</param>
		/// <returns>True in case of success, false in case of failure.</returns>
		public bool GetQWordValue(string registryPath, out long qWordValue)
		{
			try
			{
				using (RegistryKey registryKey = openRegistryKey(registryPath))
				{
					string valueName = getRegistryValueName(registryPath);
					if (registryKey != null && valueName != null)
					{
						try
						{
							if (registryKey.GetValueKind(valueName) == RegistryValueKind.QWord)
							{
								qWordValue = (long)registryKey.GetValue(valueName);
								return true;
							}
						}
						catch (Exception)
						{
							// Do nothing.
						}
					}
				}
			}
			catch (InvalidUpdateConditionException)
			{
				throw;
			}
			// Set a initial value to the out variable.
			qWordValue = long.MinValue;
			return false;
		}

		/// <summary>
		/// Returns true which indicates if the value under in the registry key specified by registryPath 
		/// is successfully obtained or not.
		/// </summary>
		/// <remarks>
		/// Note the registry key is specified by registryPath and its value obtained is of String type.
		/// The obtained value is attached to stringValue parameter.
		/// </remarks>
		/// <param name="registryPath">An absolute registry key path specified.</param>
		/// <param name="stringValue">The value of the key is of String type.</param>
		/// <returns>True in case of success, false in case of failure.</returns>
		public bool GetStringValue(string registryPath, out string stringValue)
		{
			try
			{
				using (RegistryKey registryKey = openRegistryKey(registryPath))
				{
					string valueName = getRegistryValueName(registryPath);
					if (registryKey != null && valueName != null)
					{
						try
						{
							if (registryKey.GetValueKind(valueName) == RegistryValueKind.String)
							{
								// REG_SZ only. An ExpandString value yields false here and is read
								// by GetExpandedStringValue or GetUnexpandedStringValue instead.
								stringValue = registryKey.GetValue(valueName) as string;
								return true;
							}
						}
						catch (Exception)
						{
							// Do nothing.
						}
					}
				}
			}
			catch (InvalidUpdateConditionException)
			{
				throw;
			}
			// Set a initial value to the out variable.
			stringValue = null;
			return false;
		}

		/// <summary>
		/// Returns true which indicates if the value under in the registry key specified by registryPath 
		/// is successfully obtained or not.
		/// </summary>
		/// <remarks>
		/// Note the registry key is specified by registryPath and its value obtained is of ExpandString type.
		/// The obtained value is attached to expandedStringValue parameter and the environment variable is expanded.
		/// </remarks>
		/// <param name="registryPath">An absolute registry key path specified.</param>
		/// <param name="expandedStringValue">Inflated environment variable of the value of the key that contains it is a string type.</param>
		/// <returns>True in case of success, false in case of failure.</returns>
		public bool GetExpandedStringValue(string registryPath, out string expandedStringValue)
		{
			try
			{
				using (RegistryKey registryKey = openRegistryKey(registryPath))
				{
					string valueName = getRegistryValueName(registryPath);
					if (registryKey != null && valueName != null)
					{
						try
						{
							if (registryKey.GetValueKind(valueName) == RegistryValueKind.ExpandString)
							{
								// GetValue without options expands environment references in
								// REG_EXPAND_SZ data. For example, "%SystemRoot%\x" is read back
								// as the expanded directory path.
								expandedStringValue = registryKey.GetValue(valueName) as string;
								return true;
							}
						}
						catch (Exception)
						{
							// Do nothing.
						}
					}
				}
			}
			catch (InvalidUpdateConditionException)
			{
				throw;
			}
			// Set a initial value to the out variable.
			expandedStringValue = null;
			return false;
		}

		/// <summary>
		/// Returns true which indicates if the value under in the registry key specified by registryPath 
		/// is successfully obtained or not.
		/// </summary>
		/// <remarks>
		/// Note the registry key is specified by registryPath and its value obtained is of ExpandString type.
		/// The obtained value is attached to unexpandedStringValue parameter and the environment variable isn't 
		/// expanded.
		/// </remarks>
		/// <param name="registryPath">An absolute registry key path specified.</param>
		/// <param name="unexpandedStringValue">Environment variables of the value of the key containing it as a string type is not expanded.</param>
		/// <returns>True in case of success, false in case of failure.</returns>
		public bool GetUnexpandedStringValue(string registryPath, out string unexpandedStringValue)
		{
			try
			{
				using (RegistryKey registryKey = openRegistryKey(registryPath))
				{
					string valueName = getRegistryValueName(registryPath);
					if (registryKey != null && valueName != null)
					{
						try
						{
							if (registryKey.GetValueKind(valueName) == RegistryValueKind.ExpandString)
							{
								// DoNotExpandEnvironmentNames returns the raw stored text with the
								// %NAME% tokens left intact.
								unexpandedStringValue = registryKey.GetValue(valueName, null, RegistryValueOptions.DoNotExpandEnvironmentNames) as string;
								return true;
							}
						}
						catch (Exception)
						{
							// Do nothing.
						}
					}
				}
			}
			catch (InvalidUpdateConditionException)
			{
				throw;
			}
			// Set a initial value to the out variable.
			unexpandedStringValue = null;
			return false;
		}

		/// <summary>
		/// Returns true which indicates if the operating system of the computer is obtained or not.
		/// </summary>
		/// <param name="platformID">The operating system platform.</param>
		/// <returns>True in case of success, false in case of failure.</returns>
		public bool GetOperationgSystemPlatformID(out PlatformID platformID)
		{
			try
			{
				// Only InvalidOperationException is caught. The PlatformID.Unix default is a
				// marker meaning failure, not a detected platform.
				platformID = Environment.OSVersion.Platform;
				return true;
			}
			catch (InvalidOperationException)
			{
				// Do nothing.
			}
			// Set a initial value to the out variable.
			platformID = PlatformID.Unix;
			return false;
		}

		/// <summary>
		/// Returns true which indicates if the version of the operating system currently 
		/// running on the computer is obtained or not.
		/// </summary>
		/// <remarks>
		/// Note the version of the operating system currently running on the computer is 
		/// obtained and attached to operatingSystemVersion parameter.
		/// </remarks>
		/// <param name="operatingSystemVersion">The version of the operating system currently running.</param>
		/// <returns>True in case of success, false in case of failure.</returns>
		public bool GetOperationgSystemVersion(out Version operatingSystemVersion)
		{
			try
			{
				operatingSystemVersion = Environment.OSVersion.Version;
				return true;
			}
			catch (InvalidOperationException)
			{
				// Do nothing.
			}
			// Set a initial value to the out variable.
			operatingSystemVersion = null;
			return false;
		}

		/// <summary>
		/// Returns true which indicates if the version string of the operating system currently 
		/// running on the computer is obtained or not.
		/// </summary>
		/// <remarks>
		/// Note the version string of the operating system currently running on the computer is 
		/// obtained and attached to operatingSystemVersionString parameter.
		/// </remarks>
		/// <param name="operatingSystemVersionString"> Version string of the operating system currently running.</param>
		/// <returns>True in case of success, false in case of failure.</returns>
		public bool GetOperationgSystemVersionString(out string operatingSystemVersionString)
		{
			try
			{
				operatingSystemVersionString = Environment.OSVersion.VersionString;
				return true;
			}
			catch (InvalidOperationException)
			{
				// Do nothing.
			}
			// Set a initial value to the out variable.
			operatingSystemVersionString = null;
			return false;
		}

		/// <summary>
		/// Returns true which indicates if the service pack version of the operating system currently 
		/// running on the computer is obtained or not.
		/// </summary>
		/// <remarks>
		/// Note the service pack version of the operating system currently 
		/// running on the computer is obtained and attached to operatingSystemServicePack parameter.
		/// </remarks>
		/// <param name="operatingSystemServicePack">Service pack version of the operating system currently running.</param>
		/// <returns>True in case of success, false in case of failure.</returns>
		public bool GetOperationgSystemServicePack(out string operatingSystemServicePack)
		{
			try
			{
				operatingSystemServicePack = Environment.OSVersion.ServicePack;
				return true;
			}
			catch (InvalidOperationException)
			{
				// Do nothing.
			}
			// Set a initial value to the out variable.
			operatingSystemServicePack = null;
			return false;
		}

		/// <summary>
		/// Returns true which indicates if the environment variable is obtained or not.
		/// </summary>
		/// <remarks>
		/// Note the targetted environment variable's value is obtained 
		/// and attached to environmentVariable parameter.
		/// </remarks>
		/// <param name="name">
		/// The name of the environment variable is restricted as follows.
		/// Neither the length of Name nor Value may exceed 32,767 characters.
		/// Name cannot be null.
		/// </param>
		/// <param name="environmentVariableTarget">
		/// One of the System.EnvironmentVariableTarget values that represents the location 
		/// of the environment variable to obtain.
		/// Value == Process	 Value of the environment variable of the current process.
		/// Value == Machine	 Value of the environment variable determined by 
		///						 the registry value specified by HKEY_LOCAL_MACHINE.
		/// Value == User		 Value of the environment variable determined by 
		///						 the registry value of the current HKEY_CURRENT_USER unit.
		/// </param>
		/// <param name="environmentVariable">
		/// The value of the environment variable specified by name and environmentVariableTarget. 
		/// If the environment variable is not found, null is returned.
		/// </param>
		/// <returns>True in case of success, false in case of failure.</returns>
		/// <see cref="EnvironmentVariableTarget">EnvironmentVariableTarget</see>
		public bool GetEnvironmentVariable(string name, EnvironmentVariableTarget environmentVariableTarget, out string environmentVariable)
		{
			try
			{
				// An undefined variable yields null and false. The value is still null, so callers
				// cannot tell "absent" apart from "failed".
				environmentVariable = Environment.GetEnvironmentVariable(name, environmentVariableTarget);
				return (environmentVariable != null);
			}
			catch (ArgumentException ex)
			{
				string messageNumber = LibraryMessageNumbers.InvalidEnvironmentVariable;

				// Set the values to be stored in the InvalidUpdateConditionException.
				InvalidUpdateConditionException invalidUpdateConditionException = new InvalidUpdateConditionException(
					LibraryMessage.GetInlineMessage(messageNumber), ex);
				invalidUpdateConditionException.MessageBody = LibraryMessage.GetMessageBody(messageNumber);
				invalidUpdateConditionException.MessageTitle = LibraryMessage.GetMessageTitle(messageNumber);
				throw (invalidUpdateConditionException);
			}
			catch (Exception)
			{
				// Do nothing.
			}
			// Set a initial value to the out variable.
			environmentVariable = null;
			return false;
		}
		#endregion

		#region Private methods.
		/// <summary>
		/// Private method for making full path from two arguments.
		/// </summary>
		/// <remarks>
		/// Element relativePath is not restricted and the full path not always points to 
		/// existing object.
		/// Note that this method not checks any file and directory.
		/// </remarks>
		/// <param name="basePath">We specify whether fullPath is a path relative to the current directory or the Application base directory.</param>
		/// <param name="relativePath">Relative path from the path of fullPath basePath.</param>
		/// <returns>Result string value which should be the combined full path or a empty string.</returns>
		private static string getFullPath(BasePath basePath, string relativePath)
		{
			// An empty base path is passed on as an empty result, so callers answer false instead
			// of probing a relative path.
			string fullPath = UpdateManagerEnvironment.GetBasePath(basePath);
			if (fullPath.Length <= 0)
			{
				return String.Empty;
			}
			try
			{
				// As with the registry variant, a rooted relativePath overrides the base entirely.
				return (Path.Combine(fullPath, relativePath));
			}
			catch (Exception ex)
			{
				string messageNumber = LibraryMessageNumbers.InvalidRelativePath;

				// Set the values to be stored in the InvalidUpdateConditionException.
				InvalidUpdateConditionException invalidUpdateConditionException = new InvalidUpdateConditionException(
					LibraryMessage.GetInlineMessage(messageNumber), ex);
				invalidUpdateConditionException.MessageBody = LibraryMessage.GetMessageBody(messageNumber);
				invalidUpdateConditionException.MessageTitle = LibraryMessage.GetMessageTitle(messageNumber);
				throw (invalidUpdateConditionException);
			}
		}

		/// <summary>
		/// Private method for making full path from two arguments.
		/// </summary>
		/// <remarks>
		/// Element relativePath is not restricted and the full path not always points to 
		/// existing object.
		/// Note that this method not checks any file and directory.
		/// </remarks>
		/// <param name="registryPath">An absolute registry value path specified.</param>
		/// <param name="relativePath">Relative path from the path stored in the registry value.</param>
		/// <returns>Result string value which should be the combined full path or a empty string.</returns>
		private static string getRegistrySpecifiedFullPath(string registryPath, string relativePath)
		{
			string registryPathSpecifiedPath = null;
			try
			{
				using (RegistryKey registryKey = openRegistryKey(registryPath))
				{
					string valueName = getRegistryValueName(registryPath);
					if (registryKey != null && valueName != null)
					{
						try
						{
							// Only string kinds are used as a directory. Numeric or binary values
							// leave the path null, so the result is an empty string.
							RegistryValueKind valueKind = registryKey.GetValueKind(valueName);
							if (valueKind == RegistryValueKind.String || valueKind == RegistryValueKind.ExpandString)
							{
								string retrievedPath = registryKey.GetValue(valueName) as string;
								// Relative registry data is ignored, so a registry value cannot
								// resolve against the process's current directory. A null string
								// also fails this check.
								if (Path.IsPathRooted(retrievedPath))
								{
									// GetFullPath normalises "..", "." and mixed separators before
									// the relative part is appended.
									registryPathSpecifiedPath = Path.GetFullPath(retrievedPath);
								}
							}
						}
						catch (Exception)
						{
							// Do nothing.
						}
					}
				}
			}
			catch (InvalidUpdateConditionException)
			{
				throw;
			}
			// An empty return means "no usable base". Callers test Length for this and report
			// false instead of throwing.
			if (String.IsNullOrEmpty(registryPathSpecifiedPath))
			{
				return String.Empty;
			}
			try
			{
				// If relativePath is itself rooted, Path.Combine returns it unchanged and the
				// registry directory is ignored. Invalid path characters or a null relativePath
				// raise the exception that is wrapped below.
				return Path.Combine(registryPathSpecifiedPath, relativePath);
			}
			catch (Exception ex)
			{
				string messageNumber = LibraryMessageNumbers.InvalidRelativePath;

				// Set the values to be stored in the InvalidUpdateConditionException.
				InvalidUpdateConditionException invalidUpdateConditionException = new InvalidUpdateConditionException(
					LibraryMessage.GetInlineMessage(messageNumber), ex);
				invalidUpdateConditionException.MessageBody = LibraryMessage.GetMessageBody(messageNumber);
				invalidUpdateConditionException.MessageTitle = LibraryMessage.GetMessageTitle(messageNumber);
				throw (invalidUpdateConditionException);
			}
		}

		/// <summary>
		/// Private method for opening a registry key specified.
		/// </summary>
		/// <remarks>
		/// If the base key is not recognized or the key cannot be opened, null is returned.
		/// </remarks>
		/// <param name="registryPath">An absolute registry key path specified.</param>
		/// <returns>
		/// Opened registry key of which type is RegistryKey, or null.
		/// </returns>
		private static RegistryKey openRegistryKey(string registryPath)
		{
			try
			{
				// Both separators come from the same path, so a path with one backslash gives
				// keyIndex equal to lastKeyIndex and the sub key is a single character. A path
				// without any backslash makes Substring throw ArgumentOutOfRangeException, which
				// is rethrown below as InvalidUpdateConditionException.
				int keyIndex = registryPath.IndexOf('\\');
				int lastKeyIndex = registryPath.LastIndexOf('\\');
				string baseKey = registryPath.Substring(0, keyIndex);
				// The length lastKeyIndex - keyIndex keeps the trailing backslash and drops the
				// last segment, because that segment is the value name. For
				// "HKEY_CURRENT_USER\Software\App\Ver", keyIndex is 17 and lastKeyIndex is 30, so
				// the sub key is the 13 characters "Software\App\".
				string subKey = registryPath.Substring((keyIndex + 1), (lastKeyIndex - keyIndex));
				// Hive names are compared ordinally and only in their full upper-case form.
				// Abbreviations such as HKLM, or a different case, fall through and return null
				// rather than throwing.
				if ("HKEY_CLASSES_ROOT".Equals(baseKey, StringComparison.Ordinal))
				{
					return Registry.ClassesRoot.OpenSubKey(subKey);
				}
				else if ("HKEY_CURRENT_USER".Equals(baseKey, StringComparison.Ordinal))
				{
					return Registry.CurrentUser.OpenSubKey(subKey);
				}
				else if ("HKEY_LOCAL_MACHINE".Equals(baseKey, StringComparison.Ordinal))
				{
					return Registry.LocalMachine.OpenSubKey(subKey);
				}
				else if ("HKEY_USERS".Equals(baseKey, StringComparison.Ordinal))
				{
					return Registry.Users.OpenSubKey(subKey);
				}
				else if ("HKEY_PERFORMANCE_DATA".Equals(baseKey, StringComparison.Ordinal))
				{
					return Registry.PerformanceData.OpenSubKey(subKey);
				}
				else if ("HKEY_CURRENT_CONFIG".Equals(baseKey, StringComparison.Ordinal))
				{
					return Registry.CurrentConfig.OpenSubKey(subKey);
				}
			}
			catch (ArgumentException ex)
			{
				string messageNumber = LibraryMessageNumbers.InvalidRegistryPath;

				// Set the values to be stored in the InvalidUpdateConditionException.
				InvalidUpdateConditionException invalidUpdateConditionException = new InvalidUpdateConditionException(
					LibraryMessage.GetInlineMessage(messageNumber), ex);
				invalidUpdateConditionException.MessageBody = LibraryMessage.GetMessageBody(messageNumber);
				invalidUpdateConditionException.MessageTitle = LibraryMessage.GetMessageTitle(messageNumber);
				throw (invalidUpdateConditionException);
			}
			catch (NullReferenceException ex)
			{
				string messageNumber = LibraryMessageNumbers.InvalidRegistryPath;

				// Set the values to be stored in the InvalidUpdateConditionException.
				InvalidUpdateConditionException invalidUpdateConditionException = new InvalidUpdateConditionException(
					LibraryMessage.GetInlineMessage(messageNumber), ex);
				invalidUpdateConditionException.MessageBody = LibraryMessage.GetMessageBody(messageNumber);
				invalidUpdateConditionException.MessageTitle = LibraryMessage.GetMessageTitle(messageNumber);
				throw (invalidUpdateConditionException);
			}
			catch (Exception)
			{
				// Do nothing.
			}
			return null;
		}

		/// <summary>
		/// Private method for extracting registry value key name from a specified registry key path.
		/// </summary>
		/// <remarks>
		/// The last portion of the registry key path is taken as the value key name.
		/// </remarks>
		/// <param name="registryPath">An absolute registry key path specified.</param>
		/// <returns>The value key name, or null if it cannot be extracted.</returns>
		private static string getRegistryValueName(string registryPath)
		{
			// Values cannot be named from a path that starts with a backslash or has none. In both
			// cases null is returned and every registry reader answers false.
			if (!String.IsNullOrEmpty(registryPath))
			{
				int keyIndex = registryPath.LastIndexOf('\\');
				if (0 < keyIndex)
				{
					return registryPath.Substring((keyIndex + 1));
				}
			}
			return null;
		}
		#endregion

	}
}
