using System;
using System.Globalization;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using System.Xml.Serialization;

using CaltaTor.MicomTool.Update.Messaging;

namespace CaltaTor.MicomTool.Update
{
    /// <summary>
    /// シリアライズ関連のユーティリティメソッドをまとめたクラスです。
    /// </summary>
    public static class Serializer
    {
        /// <summary>
        /// ファイル書き込み時に排他を待機するタイムアウト値(ミリ秒)。
        /// </summary>
        private const int FILE_WRITE_TIMEOUT = 3000;

        /// <summary>
        /// 指定されたオブジェクトのXML表現を取得します。
        /// </summary>
        /// <param name="target">XML表現を取得するオブジェクト。</param>
        /// <returns>指定されたオブジェクトのXML表現。指定されたオブジェクトが
        /// 空参照の場合、空文字列 <see cref="String.Empty" /> が返されます。</returns>
		public static string Serialize(object target)
		{
			// A null target is serialized as type object, so the result is XML for a nil object
			// element, not an empty string as the summary says.
			var type = target == null ? typeof(object) : target.GetType();

			// The invariant culture keeps numbers and dates in the XML the same whatever the
			// user's regional settings are.
			using (var writer = new StringWriter(CultureInfo.InvariantCulture))
			{
				var serializer = new XmlSerializer(type);
				serializer.Serialize(writer, target);
				return writer.ToString();
			}
		}

        /// <summary>
        /// 指定されたXML表現からオブジェクトを取得します。
        /// </summary>
        /// <param name="type">取得するオブジェクトの型。</param>
        /// <param name="target">オブジェクトのXML表現。</param>
        /// <returns>デシリアライズされたオブジェクト。</returns>
		/// <exception cref="System.InvalidOperationException">
		/// XML表現が正しくない場合
		/// </exception>
		public static object Deserialize(Type type, string target)
		{
			using (var reader = new StringReader(target))
			{
				// An XML shape that does not fit the type makes Deserialize throw
				// InvalidOperationException; Load depends on that exception to rebuild the file.
				var serializer = new XmlSerializer(type);
                return serializer.Deserialize(reader);
			}
		}

		/// <summary>
		/// 指定されたオブジェクトのXML表現をファイルに保存します。
		/// </summary>
		/// <param name="path">ファイルのパス。</param>
		/// <param name="target">XML表現を取得するオブジェクト。</param>
		/// <exception cref="System.ArgumentNullException">
		/// <paramref name="path" />で指定された値が空参照の場合
		/// </exception>
		/// <exception cref="System.ArgumentException">
		/// <paramref name="path" />で指定された値が不正な場合
		/// </exception>
		/// <exception cref="CaltaTor.MicomTool.Update.FileModifyException">
		/// ファイルの書き込みに失敗した場合
		/// </exception>
		public static void Save(string path, object target)
		{
			Save(path, target, false);
		}

		/// <summary>
		/// 指定されたオブジェクトのXML表現をファイルに保存します。
		/// </summary>
		/// <param name="path">ファイルのパス。</param>
		/// <param name="target">XML表現を取得するオブジェクト。</param>
        /// <param name="createDirectory">
        /// <paramref name="path"/>で指定されたディレクトリーが存在しない場合にディレクトリーを作成する場合は
        /// <see langword="true"/>、
        /// ディレクトリーを作成しない場合は<see langword="false"/>。
        /// </param>
		/// <exception cref="System.ArgumentNullException">
		/// <paramref name="path" />で指定された値が空参照の場合
		/// </exception>
		/// <exception cref="System.ArgumentException">
		/// <paramref name="path" />で指定された値が不正な場合
		/// </exception>
		/// <exception cref="CaltaTor.MicomTool.Update.FileModifyException">
		/// ファイルの書き込みに失敗した場合
		/// </exception>
		public static void Save(string path, object target, bool createDirectory)
		{
			try
			{
				if (createDirectory)
				{
					var dir = Path.GetDirectoryName(path);
					if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
				}

				// 他プロセスからの排他をかけるために使用
				// If the wait runs past 3000 ms, FileModifyException is thrown before the file is
				// touched.
				var mutex = lockFile(path);
				if (mutex == null)
				{
					throwFileModifyException(path, null);
				}
				
				try
				{
					// The write happens while the mutex is held, and the finally block releases it
					// even when serialization or the write fails.
					File.WriteAllText(path, Serialize(target));
				}
				finally
				{
					mutex.ReleaseMutex();
					mutex.Close();
				}
			}
			catch (InvalidOperationException e)
			{
				// InvalidOperationException can come from XmlSerializer for a type it cannot
				// serialize, and is reported as a write failure.
				throwFileModifyException(path, e);
			}
			catch (IOException e)
			{
				throwFileModifyException(path, e);
			}
			catch (UnauthorizedAccessException e)
			{
				throwFileModifyException(path, e);
			}
			catch (System.Security.SecurityException e)
			{
				throwFileModifyException(path, e);
			}
		}

		/// <summary>
		/// 指定されたファイルからオブジェクトを取得します。
		/// </summary>
		/// <param name="path">ファイルのパス。</param>
		/// <param name="type">取得するオブジェクトの型。</param>
		/// <returns>デシリアライズされたオブジェクト。</returns>
		/// <exception cref="System.ArgumentNullException">
		/// <paramref name="path" />で指定された値が空参照の場合
		/// </exception>
		/// <exception cref="System.ArgumentException">
		/// <paramref name="path" />で指定された値が不正な場合
		/// </exception>
		/// <exception cref="CaltaTor.MicomTool.Update.FileReadException">
		/// ファイルの読み込みに失敗した場合
		/// </exception>
		public static object Load(string path, Type type)
		{
			return Load(path, type, false);
		}

		/// <summary>
		/// 指定されたファイルからオブジェクトを取得します。
		/// </summary>
		/// <param name="path">ファイルのパス。</param>
		/// <param name="type">取得するオブジェクトの型。</param>
		/// <param name="createDirectory">
        /// <paramref name="path"/>で指定されたディレクトリーが存在しない場合にディレクトリーを作成する場合は
		/// <see langword="true" />、
		/// ディレクトリーを作成しない場合は<see langword="false" />。
		/// </param>
		/// <returns>デシリアライズされたオブジェクト。</returns>
		/// <exception cref="System.ArgumentNullException">
		/// <paramref name="path" />で指定された値が空参照の場合
		/// </exception>
		/// <exception cref="System.ArgumentException">
		/// <paramref name="path" />で指定された値が不正な場合
		/// </exception>
		/// <exception cref="CaltaTor.MicomTool.Update.FileReadException">
		/// ファイルの読み込みに失敗した場合
		/// </exception>
		public static object Load(string path, Type type, bool createDirectory)
		{
			object target = null;

			try
			{
				if (createDirectory)
				{
					var dir = Path.GetDirectoryName(path);
					if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
				}
				// A missing file is not an error; target stays null and a default instance is
				// created below.
				if (File.Exists(path))
				{
					// The file is read under the lock that Save writes it under, so a write in progress
					// is not read half done.
					var mutex = lockFile(path);
					if (mutex == null)
					{
						throwFileReadException(path, null);
					}
					try
					{
						target = Deserialize(type, File.ReadAllText(path));
					}
					finally
					{
						mutex.ReleaseMutex();
						mutex.Close();
					}
				}
			}
			catch (IOException ioe)
			{
				throwFileReadException(path, ioe);
			}
			catch (UnauthorizedAccessException uae)
			{
				throwFileReadException(path, uae);
			}
			catch (System.Security.SecurityException se)
			{
				throwFileReadException(path, se);
			}
			catch (InvalidOperationException)
			{
				// ファイルが正しくない場合なので、新規作成するため無視
			}

			// Both a missing file and a file that cannot be parsed reach this point with target
			// null, and the file is replaced with default contents.
			if (target == null)
			{
				// A type without a public parameterless constructor cannot be rebuilt, so this
				// becomes a read failure with no inner exception.
				var constructor = type.GetConstructor(System.Type.EmptyTypes);
				if (constructor == null)
				{
					throwFileReadException(path, null);
				}
				else
				{
					try
					{
						target = constructor.Invoke(null);
						// The new default object is written back at once, so the next load finds a
						// valid file.
						Save(path, target, createDirectory);
					}
					catch (FileModifyException ex)
					{
						// A failure to write the default file is reported to the caller as a read
						// failure, which keeps Load's documented exception type.
						throwFileReadException(path, ex);
					}
				}
			}

			return target;
		}

		/// <summary>
		/// 指定されたファイルの排他を取得します。
		/// </summary>
		/// <param name="path">ファイルのパス。</param>
		/// <returns>取得したミューテックス。待機がタイムアウトした場合は空参照。</returns>
		private static Mutex lockFile(string path)
		{
			var security = new MutexSecurity();
			// The access rule lets any authenticated user wait on and release the mutex, so
			// processes of different users share one lock.
			security.AddAccessRule(new MutexAccessRule(
				new SecurityIdentifier(WellKnownSidType.AuthenticatedUserSid, null),
				MutexRights.Modify | MutexRights.Synchronize, 
				AccessControlType.Allow));

			bool isMutexFromNew;
			// The name depends only on the file name, without its directory, so files with the
			// same name in different folders share one lock.
			var mutex = new Mutex(
				false, 
				typeof(Serializer).FullName + "_" + Path.GetFileName(path),
				out isMutexFromNew,
				security
			);

			try
			{
				if (!mutex.WaitOne(FILE_WRITE_TIMEOUT))
				{
					mutex.Close();
					return null;
				}
			}
			catch (AbandonedMutexException)
			{
				// ハンドルを放棄してからmutexを解放したら発生する
				// この場合でもmutexはシグナル状態にあるため
				// 再び状態を取得してもエラーにはならない
			}
			return mutex;
		}

		/// <summary>
		/// ファイル読み込み例外をスローします。
		/// </summary>
		/// <param name="path">読み込みに失敗したファイルのパス。</param>
		/// <param name="innerException">発生した例外。</param>
		private static void throwFileReadException(string path, Exception innerException)
		{
			var parameters = new string[] { path };
			// The exception is always thrown, so callers never return from here even though the
			// signature is void.
			throw new FileReadException(
					LibraryMessage.GetInlineMessage(LibraryMessageNumbers.FileReadException, parameters),
					innerException)
			{
				MessageBody = LibraryMessage.GetMessageBody(
						LibraryMessageNumbers.FileReadException, parameters),
				MessageTitle = LibraryMessage.GetMessageTitle(
						LibraryMessageNumbers.FileReadException)
			};
		}

        /// <summary>
		/// ファイル更新例外をスローします。
		/// </summary>
		/// <param name="path">更新に失敗したファイルのパス。</param>
		/// <param name="innerException">発生した例外。</param>
		private static void throwFileModifyException(string path, Exception innerException)
		{
			var parameters = new string[] { path };
			throw new FileModifyException(
					LibraryMessage.GetInlineMessage(LibraryMessageNumbers.FileModifyException, parameters),
					innerException)
			{
				MessageBody = LibraryMessage.GetMessageBody(
						LibraryMessageNumbers.FileModifyException, parameters),
				MessageTitle = LibraryMessage.GetMessageTitle(
						LibraryMessageNumbers.FileModifyException)
			};
		}
	}
}
