/*
 * Stores the update manager's options, meaning the auto-update collection and the window size, in
 * Option.xml under the local application data base path. Load deserializes the whole file and then
 * calls SetDefault on the auto-update collection. Each save method reads and changes the file: it
 * loads the current file, replaces one field and writes the whole object back, so the value it
 * does not touch is kept. A read failure during a save, and an IO or access error while writing,
 * are both raised as FileModifyException naming the file path.
 */
using System;
using System.Drawing;
using System.IO;
using System.Xml.Serialization;

using CaltaTor.MicomTool.Update.Messaging;
using CaltaTor.MicomTool.Update.Properties;

namespace CaltaTor.MicomTool.Update.Configurations
{
	/// <summary>
	/// アップデートマネージャのオプションを表します。
	/// </summary>
	[Serializable]
	public class UpdateManagerOption
	{
		/// <summary>
		/// Exposed only through a getter; SaveAutoUpdateOption replaces it, and only on a copy that
		/// has just been loaded.
		/// </summary>
		private AutoUpdateOptionCollection autoUpdate = new AutoUpdateOptionCollection();
		// デフォルトウィンドウサイズはアップデートマネージャに設計時に指定しています。
		// Formの設計を変えた場合はここのデフォルトウィンドウサイズは適宜変更する必要があります。
		private static readonly Size updateManagerDefaultWindowSize = new Size(800, 600);
		/// <summary>
		/// Starts at the shared 800×600 default, so an instance uses that size until a stored or
		/// assigned size replaces it.
		/// </summary>
		private Size updateManagerWindowSize = updateManagerDefaultWindowSize;

		/// <summary>
		/// アップデートアクションを取得します。
		/// </summary>
		public AutoUpdateOptionCollection AutoUpdate
		{
			get { return this.autoUpdate; }
		}

		/// <summary>
		/// アップデートマネージャの大きさを取得、設定します。
		/// </summary>
		public Size UpdateManagerWindowSize
		{
			get { return this.updateManagerWindowSize; }
			set { this.updateManagerWindowSize = value; }
		}

		#region static members

		/// <summary>
		/// アップデートマネージャの前回起動時に行った設定を読み込んで返します。
		/// </summary>
		/// <exception cref="CaltaTor.MicomTool.Update.FileReadException">情報の読み込みに失敗した場合</exception>
		public static UpdateManagerOption Load()
		{
			UpdateManagerOption managerOption = Serializer.Load(filePath, typeof(UpdateManagerOption), true) as UpdateManagerOption;
			// Runs on every Load, so both save methods also write back a collection that has gone
			// through SetDefault.
			managerOption.autoUpdate.SetDefault();
			return managerOption;
		}

		/// <summary>
		/// アップデートマネージャの設定を保存します。
		/// </summary>
		/// <param name="autoUpdate">保存したいアップデートオプション</param>
		/// <exception cref="System.ArgumentNullException">autoUpdate が null の場合</exception>
		/// <exception cref="CaltaTor.MicomTool.Update.FileModifyException">情報の書き込みに失敗した場合</exception>
		public static void SaveAutoUpdateOption(AutoUpdateOptionCollection autoUpdate)
		{
			if (autoUpdate == null)
			{
				throw new ArgumentNullException("autoUpdate");
			}

			try
			{
				// Loading first keeps the stored window size, because only the auto-update
				// collection is replaced before writing.
				UpdateManagerOption managerOption = Load();

				managerOption.autoUpdate = autoUpdate;
				managerOption.save();
			}
			catch (FileReadException exx)
			{
				// A read failure during a save is reported as a modify failure for the same path,
				// with the read exception kept as the inner exception.
				throwFileModifyException(filePath, exx);
			}
		}

		/// <summary>
		/// アップデートマネージャのウィンドウサイズの設定を保存します。
		/// </summary>
		/// <param name="windowSize">ウィンドウサイズ</param>
		/// <exception cref="CaltaTor.MicomTool.Update.FileModifyException">情報の書き込みに失敗した場合</exception>
		public static void SaveUpdateManagerWindowSize(Size windowSize)
		{
			try
			{
				UpdateManagerOption managerOption = Load();
				managerOption.updateManagerWindowSize = windowSize;
				managerOption.save();
			}
			catch (FileReadException exx)
			{
				// Same conversion as in SaveAutoUpdateOption: the stored auto-update settings are
				// written back unchanged along with the new size.
				throwFileModifyException(filePath, exx);
			}
		}

		/// <summary>
		/// Creates the missing folder, then serializes this instance. IOException and
		/// UnauthorizedAccessException become FileModifyException, and any other exception passes
		/// through unchanged.
		/// </summary>
		private void save()
		{
			// 保存先フォルダがまだ作成されていない場合は作成する
			try
			{
				if (false == Directory.Exists(Path.GetDirectoryName(filePath)))
				{
					Directory.CreateDirectory(Path.GetDirectoryName(filePath));
				}

				Serializer.Save(filePath, this, true);
			}
			catch (IOException ioe)
			{
				throwFileModifyException(filePath, ioe);
			}
			catch (UnauthorizedAccessException uae)
			{
				throwFileModifyException(filePath, uae);
			}
		}

		private static readonly string filePath =
			Path.Combine(UpdateManagerEnvironment.GetBasePath(BasePath.UpdateManagerLocalApplicationData),
			"Option.xml");

		/// <summary>
		/// Always throws and never returns. The inline text, body and title all come from the same
		/// message number, and the path is passed as the message argument.
		/// </summary>
		private static void throwFileModifyException(string path, Exception innerException)
		{
			string[] argument = { path };
			throw new FileModifyException(LibraryMessage.GetInlineMessage(LibraryMessageNumbers.FileModifyException, argument),
				innerException)
			{
				MessageBody = LibraryMessage.GetMessageBody(LibraryMessageNumbers.FileModifyException, argument),
				MessageTitle = LibraryMessage.GetMessageTitle(LibraryMessageNumbers.FileModifyException),
			};
		}

		#endregion

	}
}
