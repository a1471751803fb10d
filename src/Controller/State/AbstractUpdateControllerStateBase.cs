/*
 * Implements the base class for the update manager's controller states. Each incoming message or
 * UI request reaches the current state through an internal virtual Handle method, and a few
 * defaults (help, window size, options, web links, mutex release) act directly. The protected
 * static helpers hold the work that states share: building catalog and result rows from
 * UpdateEntity objects, moving entities between the context's received, executing, last-run and
 * history collections, saving those collections, copying or deleting downloaded files, and passing
 * rows to context.Gui. An update runs through CreateExecutingEntities, then Download and Install
 * for each entity, then CompleteUpdate, which switches context.State. Most helpers show a
 * FileModifyException to the user and carry on, but CreateExecutingEntities and
 * CreateLastExecutedEntities rethrow it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Threading;
using CaltaTor.MicomTool.Update.Configurations;
using CaltaTor.MicomTool.Update.Entity;
using CaltaTor.MicomTool.Update.Gui;
using CaltaTor.MicomTool.Update.Messaging;

namespace CaltaTor.MicomTool.Update.Controller.State
{
	///////////////////// 状態クラスの挙動 /////////////////////
	///
	/// □HandleXXXメソッドを持つもの
	/// ・外部からメッセージ通信（コントローラを介しているものを含む）を受けたとき
	/// ・UIからの要求を受け付けたとき
	///
	/// □CreateXXXX、ShowXXXなどのprotected staticメソッドとして実装する。
	


	public abstract class AbstractUpdateControllerStateBase
	{
		#region フィールド
		/// <summary>
		/// Win32APIのGetLastError・FormatMessageで取得できる何者かのエラーコード。
		/// ユーザーによるキャンセルを示す。
		/// </summary>
		private const int WIN32_ERROR_CANCELLED = 0x04C7;
		#endregion

		#region Handle~
		/// <summary>
		/// Every Handle method here with an empty body lets a state that does not override it
		/// ignore that message or request.
		/// </summary>
		internal virtual void HandleReceived(IUpdateControllerContext context)
		{
		}

		internal virtual void HandleFailedToReceive(IUpdateControllerContext context, string messageBody, string messageTitle, string inlineMessage)
		{
		}

		internal virtual void HandleRequiredProxyAuthentication(IUpdateControllerContext context, WebAccessException exception)
		{
		}

		internal virtual void HandleChangedDownloadProgress(IUpdateControllerContext context, UpdateEntity entity, long downloadedSize, int percentageProgress)
		{
		}

		internal virtual void HandleDownloaded(IUpdateControllerContext context, UpdateEntity entity)
		{
		}

		internal virtual void HandleInstalling(IUpdateControllerContext context, UpdateEntity entity)
		{
		}

		internal virtual void HandleInstalled(IUpdateControllerContext context, UpdateEntity entity)
		{
		}

		internal virtual void HandleBegunServer(IUpdateControllerContext context)
		{
		}

		internal virtual void HandleTerminatedServer(IUpdateControllerContext context)
		{
		}

		internal virtual void HandleShownUpdateMangerWindow(IUpdateControllerContext context)
		{
		}

		internal virtual void HandleShownCheckingUpdates(IUpdateControllerContext context)
		{
		}

		internal virtual void HandleShownUpdateChecked(IUpdateControllerContext context)
		{
			// Releases the execution-right mutex that HasExecutionRight took with WaitOne.
			// ReleaseMutex throws if the calling thread does not own the mutex, and an override
			// that skips base leaves the mutex held.
			UpdateManagerEnvironment.ExecutionRight.ReleaseMutex();
		}

		internal virtual void HandleShownUpdateResult(IUpdateControllerContext context)
		{
		}

		internal virtual void HandleNotifiedUpdatesFound(IUpdateControllerContext context)
		{
		}

		internal virtual void HandleShowingUpdateMangerWindowForeground(IUpdateControllerContext context)
		{
		}

		internal virtual void HandleShownUpdateProgress(IUpdateControllerContext context)
		{
		}

		internal virtual void HandleHidUpdateProgress(IUpdateControllerContext context)
		{
		}

		internal virtual void HandleShowingUpdateSelection(IUpdateControllerContext context, string filterName)
		{
		}

		internal virtual void HandleShowingDownloadAndInstall(IUpdateControllerContext context)
		{
		}

		internal virtual void HandleShowingDownloadOnly(IUpdateControllerContext context)
		{
		}

		internal virtual void HandleShowingHistory(IUpdateControllerContext context)
		{
		}

		internal virtual void HandleShowingHiddenUpdates(IUpdateControllerContext context)
		{
		}

		internal virtual void HandleShowingHelp(IUpdateControllerContext context)
		{
			// Both help paths are resolved first and the first one found on disk is opened, so
			// HelpForCc wins when both exist.
			string helpForCc = UpdateManagerEnvironment.GetInstalledFilePath(InstalledFilePath.HelpForCc);
			string helpForCaCx = UpdateManagerEnvironment.GetInstalledFilePath(InstalledFilePath.HelpForCaCx);
			
			if(File.Exists(helpForCc))
			{
				context.Gui.ShowHelp(helpForCc);
			}
			else if(File.Exists(helpForCaCx))
			{
				context.Gui.ShowHelp(helpForCaCx);
			}
			else
			{
				// When neither help file exists, the user gets the HelpNotFound message and no
				// help viewer opens.
				GuiController.ShowErrorMessage(LibraryMessage.GetMessageBody(LibraryMessageNumbers.HelpNotFound), LibraryMessage.GetMessageTitle(LibraryMessageNumbers.HelpNotFound));
			}
		}

		internal virtual void HandleClosingUpdateManagerWindow(IUpdateControllerContext context, Size windowSize)
		{
			try
			{
				UpdateManagerOption.SaveUpdateManagerWindowSize(windowSize);
			}
			catch(FileModifyException exception)
			{
				GuiController.ShowErrorMessage(exception.MessageBody, exception.MessageTitle);
				// アップデートマネージャーのウィンドウサイズの保存失敗で動作を停止するのはやりすぎなので、
				// エラーを通知するに留める。
			}
		}

		internal virtual void HandleCheckingUpdatesAgain(IUpdateControllerContext context)
		{
		}

		internal virtual void HandleUpdateCatalogTableSelectedItemsChanged(IUpdateControllerContext context, ReadOnlyCollection<string> selectedItems)
		{
		}

		internal virtual void HandleUpdateCatalogTableHidingItem(IUpdateControllerContext context, string target)
		{
		}

		internal virtual void HandleUpdateCatalogTableRestoringHiddenItem(IUpdateControllerContext context)
		{
		}

		internal virtual void HandleUpdateHistoryTableCopying(IUpdateControllerContext context, ReadOnlyCollection<string> paths)
		{
		}

		internal virtual void HandleUpdateHistoryTableDeleting(IUpdateControllerContext context, ReadOnlyCollection<string> paths)
		{
		}

		internal virtual void HandleDownloadingAndInstalling(IUpdateControllerContext context)
		{
		}

		internal virtual void HandleDownloading(IUpdateControllerContext context)
		{
		}

		internal virtual void HandleAbortingUpdate(IUpdateControllerContext context)
		{
		}

		internal virtual void HandleChangingOption(IUpdateControllerContext context, ReadOnlyCollection<OptionItem> option)
		{
			if(context == null) throw new ArgumentNullException("context");
			if(option == null) throw new ArgumentNullException("option");
			
			
			// Each OptionItem overwrites the Action of its category's entry in the in-memory
			// option. For example, an item whose category maps to "X" with NotifyOnly sets
			// AutoUpdate["X"].Action to NotifyOnly.
			foreach(OptionItem item in option)
			{
				string category = AutoUpdateOption.GetOptionCategoryName(item.Category);
				switch(item.Action)
				{
					case AutoUpdateActionChoice.DoNothing:
						context.UpdateManagerOption.AutoUpdate[category].Action = AutoUpdateAction.DoNothing;
						break;
					
					case AutoUpdateActionChoice.NotifyOnly:
						context.UpdateManagerOption.AutoUpdate[category].Action = AutoUpdateAction.NotifyOnly;
						break;
					
					case AutoUpdateActionChoice.DownloadAndNotify:
						context.UpdateManagerOption.AutoUpdate[category].Action = AutoUpdateAction.DownloadAndNotify;
						break;
					
					default:
						// An unrecognised choice throws before anything is saved, but items
						// earlier in the loop have already changed context.UpdateManagerOption in
						// memory.
						throw InternalError.CreateArgumentException("option", null);
				}
			}
			
			
			try
			{
				// Saving runs once, after every item has been applied.
				UpdateManagerOption.SaveAutoUpdateOption(context.UpdateManagerOption.AutoUpdate);
			}
			catch(FileModifyException exception)
			{
				GuiController.ShowErrorMessage(exception.MessageBody, exception.MessageTitle);
				// オプションの保存に失敗しても、オプションなしで動作可能なのでエラーを通知するに留める。
			}
		}

		internal virtual void HandleNavigatingWeb(IUpdateControllerContext context, Uri uri)
		{
			if(uri == null) throw new ArgumentNullException("uri");
			
			
			// The context is not used here; the URI goes straight to WebAccess.Navigate.
			WebAccess.Navigate(uri);
		}
		#endregion

		#region 副作用のないStatic Property
		protected static bool HasExecutionRight
		{
			get
			{
				try
				{
					// WaitOne with a zero timeout polls without blocking. True means this thread
					// now owns the mutex and must release it later, which happens in
					// HandleShownUpdateChecked; false means another holder has it.
					return UpdateManagerEnvironment.ExecutionRight.WaitOne(0, false);
				}
				catch(AbandonedMutexException)
				{
					// アップデートマネージャー起動中に、Ｑｔ版の総合開発環境を異常終了させて起動した場合、
					// System.Threading.AbandonedMutexExceptionが発生する。
					// AbandonedMutexが発生しても、Mutexを取得したことには違いはないので、ここでは無視する。
					return true;
					
					// HACK: Ｑｔ版の総合開発環境を異常終了させてMutexが解放されず、再度、異常終了させることなく
					//       Ｑｔ版の総合開発環境を起動すると、アップデートマネージャが二度と起動しなくなってしまう。
					//       具体的には、Mutexを解放していないプロセスがReleaseMutex()を呼び出した時点で解放される。
					//       そのため、本アップデートマネージャは、HandleShownUpdateCheckedメソッドでMutexを解放している。
				}
			}
		}
		#endregion

		#region 副作用のあるStatic Method
		protected static void SetFilter(IUpdateControllerContext context, string filterName)
		{
			if(context == null) throw new ArgumentNullException("context");
			
			// A null or empty name clears the filter, and the selection helpers then pass a null
			// filter to GetSelectableEntities.
			if(string.IsNullOrEmpty(filterName))
			{
				context.CurrentFilter = null;
			}
			else
			{
				// Any other name is looked up by key in AvailableFilters.
				context.CurrentFilter = context.AvailableFilters[filterName];
			}
		}

		protected static void ShowUpdateSelection(IUpdateControllerContext context)
		{
			if(context == null) throw new ArgumentNullException("context");
			
			
			List<UpdateCatalogItem> updateItems = new List<UpdateCatalogItem>();
			// The rows are the selectable entities under the current filter, minus any whose Id is
			// in HiddenEntities, so hidden updates never reach the selection dialog.
			Collection<UpdateEntity> selectables = context.ReceivedEntities.GetSelectableEntities(context.CurrentFilter);
			foreach(UpdateEntity entity in selectables)
			{
				if(!context.HiddenEntities.Contains(entity.Id))
				{
					updateItems.Add(CreateUpdateCatalogItem(entity));
				}
			}
			
			
			string path = Path.Combine(
				UpdateManagerEnvironment.GetBasePath(BasePath.UpdateManagerLocalApplicationData),
				"UpdateCatalogItemCollection.xml");
			
			// The table is rewritten only when the XML file already exists in the local
			// application data folder. This helper never creates it, and a save failure is
			// silently dropped.
			if(File.Exists(path))
			{
				try
				{
					// 更新対象ダイアログの表示用テーブル保存
					Serializer.Save(path, updateItems);
				}
				catch(FileModifyException)
				{
					// 更新対象ダイアログの表示用テーブル保存はエラーを通知しない。
				}
			}

			// An empty string, not null, tells the GUI that no category filter is active. The full
			// category list of the received entities goes along for the filter choices.
			string categoryFilterValue = context.CurrentFilter != null ? context.CurrentFilter.ToString() : string.Empty;
			Collection<string> categories = context.ReceivedEntities.Categories;
			context.Gui.ShowUpdateSelection(new ReadOnlyCollection<UpdateCatalogItem>(updateItems), categoryFilterValue, new ReadOnlyCollection<string>(categories));
		}

		protected static void ShowHistory(IUpdateControllerContext context)
		{
			if(context == null) throw new ArgumentNullException("context");
			
			
			// No path is preselected, so every history row starts unselected.
			ShowHistory(context, new Collection<string>());
		}
		
		protected static void ShowHistory(IUpdateControllerContext context, ICollection<string> paths)
		{
			if(context == null) throw new ArgumentNullException("context");
			if(paths == null) throw new ArgumentNullException("paths");
			
			
			List<UpdateResultItem> resultItems = new List<UpdateResultItem>();
			Dictionary<string, UpdateResultItem> itemMap = new Dictionary<string, UpdateResultItem>();
			
			// ExecutedEntitiesHistory is walked before LastExecutedEntities, and each row is
			// inserted at index 0. The shown list is therefore reversed, with the last run's rows
			// first.
			foreach(UpdateEntity entity in context.ExecutedEntitiesHistory)
			{
				try
				{
					UpdateResultItem item = CreateUpdateResultItem(entity);
					// When an Id repeats, the earlier row keeps its place but loses its file path
					// and selection, so only the latest row for that Id offers the download. For
					// example, history A(id 1), B(id 2) then last run C(id 1) gives rows C, B, A,
					// and A's path is cleared.
					if(itemMap.ContainsKey(item.Id))
					{
						itemMap[item.Id].DownloadedFilePath = null;
						itemMap[item.Id].IsSelected = false;
					}
					
					// Rows whose downloaded file path is in paths start selected, which keeps a
					// selection alive after a copy or delete redraws the view.
					if(paths.Contains(item.DownloadedFilePath))
					{
						item.IsSelected = true;
					}
					
					itemMap[item.Id] = item;
					resultItems.Insert(0, item);
				}
				catch(ArgumentException)
				{
					// ResultTypeの設定に失敗した場合、後続処理には影響しない。
					// 見た目も悪いので、履歴に表示しない。
				}
			}

			// Runs the same steps for the last run, so its rows take over the file path of any
			// matching Id from history.
			foreach(UpdateEntity entity in context.LastExecutedEntities)
			{
				try
				{
					UpdateResultItem item = CreateUpdateResultItem(entity);
					if(itemMap.ContainsKey(item.Id))
					{
						itemMap[item.Id].DownloadedFilePath = null;
						itemMap[item.Id].IsSelected = false;
					}
					
					if(paths.Contains(item.DownloadedFilePath))
					{
						item.IsSelected = true;
					}
					
					itemMap[item.Id] = item;
					resultItems.Insert(0, item);
				}
				catch(ArgumentException)
				{
					// ResultTypeの設定に失敗した場合、後続処理には影響しない。
					// 見た目も悪いので、履歴に表示しない。
				}
			}
			
			context.Gui.ShowHistory(new ReadOnlyCollection<UpdateResultItem>(resultItems));
		}

		protected static void CopyDownloadedFiles(IUpdateControllerContext context, ReadOnlyCollection<string> paths)
		{
			if(context == null) throw new ArgumentNullException("context");
			if(paths == null) throw new ArgumentNullException("paths");
			
			
			// A null or empty answer from AskCopyDestination copies nothing and leaves the history
			// view as it is.
			string directory = GuiController.AskCopyDestination();
			if(!string.IsNullOrEmpty(directory))
			{
				// remainingPaths starts with every requested path, and each path is removed when
				// its copy succeeds. What remains is handed to ShowHistory so that unfinished
				// files stay selected.
				List<string> remainingPaths = new List<string>(paths);
				foreach(string sourcePath in paths)
				{
					// Each file keeps its own name in the chosen folder, so two sources with the
					// same file name target the same destination path.
					string destinationPath = Path.Combine(directory, Path.GetFileName(sourcePath));
					bool isSucceed = false;
					
					// A source file that no longer exists is not copied and counts as a failure
					// below.
					if(File.Exists(sourcePath))
					{
						try
						{
							// AllDialogs makes the Visual Basic FileSystem show the Windows copy
							// progress and conflict dialogs. ThrowException turns a cancel in
							// those dialogs into the OperationCanceledException caught below.
							Microsoft.VisualBasic.FileIO.FileSystem.CopyFile(sourcePath, destinationPath, Microsoft.VisualBasic.FileIO.UIOption.AllDialogs, Microsoft.VisualBasic.FileIO.UICancelOption.ThrowException);
							isSucceed = true;
							
							remainingPaths.Remove(sourcePath);
						}
						catch(IOException)
						{
							// IOExceptionは、ディレクトリが存在しない、またはディレクトリ名にNULL文字が含まれている、
							// 指定したパスがファイル名である場合に発生する。カレントユーザでアクセス可能な
							// ディレクトリを示すので、カレントユーザに権限がない場合は発生しない。
						}
						catch(UnauthorizedAccessException)
						{
							// ファイルがReadOnly属性であったり、カレントユーザのアクセス権限が不足していたり、
							// カレントユーザが管理者でない状況で隠しファイルを操作しようとすると発生する。
						}
						catch(OperationCanceledException)
						{
							// ユーザーが中止したため、何もしない。
						}
					}
					
					
					// Any failure, including a missing source or a user cancel, shows the
					// FileModifyException message naming the destination path.
					if(!isSucceed)
					{
						GuiController.ShowErrorMessage(LibraryMessage.GetMessageBody(LibraryMessageNumbers.FileModifyException, destinationPath), LibraryMessage.GetMessageTitle(LibraryMessageNumbers.FileModifyException));
						// The loop stops at the first failure. Later paths are not tried and stay
						// in remainingPaths, so they remain selected.
						break;
					}
				}
				
				// For example, copying a, b and c where b fails copies a, stops at b, and redraws
				// the history with b and c still selected.
				ShowHistory(context, remainingPaths);
			}
		}
		
		protected static void DeleteDownloadedFiles(IUpdateControllerContext context, ReadOnlyCollection<string> paths)
		{
			if(context == null) throw new ArgumentNullException("context");
			if(paths == null) throw new ArgumentNullException("paths");
			
			
			// 確認ダイアログ
			if(GuiController.RequestAgreement(LibraryMessage.GetMessageBody(LibraryMessageNumbers.HistoryConfirmDelete), LibraryMessage.GetMessageTitle(LibraryMessageNumbers.HistoryConfirmDelete), true))
			{
				// Reached only when the user accepts the HistoryConfirmDelete prompt; declining
				// changes nothing and does not redraw.
				List<string> remainingPaths = new List<string>(paths);
				foreach(string path in paths)
				{
					bool isSucceed = false;
					
					// A path whose file is already gone counts as deleted and is removed from
					// remainingPaths.
					if(!File.Exists(path))
					{
						// ファイルが存在しないので、何もしない。
						isSucceed = true;
						remainingPaths.Remove(path);
					}
					else
					{
						try
						{
							// The whole folder that contains the file is deleted recursively, not
							// only the file, so anything stored beside it is removed too.
							Directory.Delete(Path.GetDirectoryName(path), true);
							isSucceed = true;
							remainingPaths.Remove(path);
						}
						catch(DirectoryNotFoundException)
						{
							// ファイルが存在しない場合に発生する。
							// ファイルが存在しないので、何もしない。
						}
						catch(IOException)
						{
							// ディレクトリにアクセスし続けると、ディレクトリを存在しないものとしてスローされる。
							// 他のIOExceptionは、ディレクトリが存在しない、またはディレクトリ名にNULL文字が含まれている、
							// 指定したパスがファイル名である場合に発生する。
						}
						catch(UnauthorizedAccessException)
						{
							// UnauthorizedAccessExceptionは、ディレクトリがReadOnly属性、またはカレントユーザ
							// に権限がない場合にスローされる。カレントユーザを管理者に設定していないことが
							// 主となる原因であり、カレントユーザに権限がない場合は発生しない。
						}
					}
					
					
					if(!isSucceed)
					{
						// The first failure shows the HistoryFailedToDelete message with that path
						// and stops the loop.
						GuiController.ShowErrorMessage(LibraryMessage.GetMessageBody(LibraryMessageNumbers.HistoryFailedToDelete, path), LibraryMessage.GetMessageTitle(LibraryMessageNumbers.HistoryFailedToDelete));
						break;
					}
				}
				
				// Only the paths that were removed from remainingPaths, meaning deleted or already
				// missing, lose their path on the entity. Failed and untried paths keep theirs.
				foreach(UpdateEntity entity in context.ExecutedEntitiesHistory)
				{
					if(paths.Contains(entity.DownloadedFilePath) && !remainingPaths.Contains(entity.DownloadedFilePath))
					{
						entity.DownloadedFilePath = null;
					}
				}
				
				foreach(UpdateEntity entity in context.LastExecutedEntities)
				{
					if(paths.Contains(entity.DownloadedFilePath) && !remainingPaths.Contains(entity.DownloadedFilePath))
					{
						entity.DownloadedFilePath = null;
					}
				}
				
				try
				{
					// Both lists are saved together. If saving fails, the entities keep their
					// cleared paths in memory while the saved lists do not have the change.
					context.ExecutedEntitiesHistory.Save();
					context.LastExecutedEntities.Save();
				}
				catch(FileModifyException exception)
				{
					GuiController.ShowErrorMessage(exception.MessageBody, exception.MessageTitle);
					// 保存ファイルの操作に失敗した場合、以後の動作で実装相違となる。
					// 但し、役割が移動するだけであるため（追加フラグが立っているか定義が存在していても、
					// 履歴呼び出しでアクセスできなければ意味がないため）、よそに退避してここではエラーの通知に留める。
				}

				// The history is redrawn with failed and untried paths still selected.
				ShowHistory(context, remainingPaths);
			}
		}

		protected static void ShowHiddenUpdates(IUpdateControllerContext context)
		{
			if(context == null) throw new ArgumentNullException("context");
			
			
			List<UpdateCatalogItem> updateItems = new List<UpdateCatalogItem>();
			foreach(UpdateEntity entity in context.HiddenEntities)
			{
				UpdateCatalogItem item = CreateUpdateCatalogItem(entity);
				// IsSelectable is forced true so every hidden update can be picked for restoring,
				// even one that CreateUpdateCatalogItem marked unselectable for not being
				// downloadable.
				item.IsSelectable = true;
				updateItems.Add(item);
			}
			
			
			context.Gui.ShowRestoreHiddenUpdates(new ReadOnlyCollection<UpdateCatalogItem>(updateItems));
		}
		
		protected static void RestoreHiddenUpdateEntity(IUpdateControllerContext context)
		{
			if(context == null) throw new ArgumentNullException("context");
			
			
			// Only the entities marked as selected in HiddenEntities are restored.
			Collection<UpdateEntity> restoring = context.HiddenEntities.Selected;
			foreach(UpdateEntity entity in restoring)
			{
				// Each restored entity is unselected, removed from HiddenEntities by Id, and its
				// row removed from the open restore dialog, all in memory before the save.
				entity.IsSelected = false;
				context.HiddenEntities.Remove(entity.Id);
				context.Gui.HideRestoreHiddenUpdatesCatalogItem(entity.Id);
			}

			try
			{
				context.HiddenEntities.Save();
			}
			catch(FileModifyException exception)
			{
				GuiController.ShowErrorMessage(exception.MessageBody, exception.MessageTitle);
				// 保存ファイルの操作に失敗した場合、以後の動作で実装相違となる。
				// 但し、役割が移動するだけであるため（本メソッドが呼び出された状態になって以後、
				// 選択された項目が再度隠されている状態になる。メモリ上で処理が終了してしまうため）、
				// よそに退避してここではエラーの通知に留める。
				//
				// ExecutedsとLastExecutedsの操作に失敗した時点で詰んでいるため検討の余地はあるが、
				// 整合性を保ち、かつ単純化するためにやめた。
				
				
				foreach(UpdateEntity entity in restoring)
				{
					// If the save fails, the restored entities are put back, skipping any Id
					// already present, and the dialog is rebuilt. Memory and dialog then show them
					// hidden again, as the saved file does, while their IsSelected stays false.
					if(!context.HiddenEntities.Contains(entity.Id))
					{
						context.HiddenEntities.Add(entity);
					}
				}
				ShowHiddenUpdates(context);
			}
		}
		
		protected static void CancelDownloadAndInstall(int win32ErrorCode)
		{
			// UAC認証をキャンセルした場合以外は失敗
			
			if(win32ErrorCode != WIN32_ERROR_CANCELLED)
			{
				// Any code other than WIN32_ERROR_CANCELLED shows FailedToLaunch with the
				// UpdateManager installed path. The cancel code ends silently.
				GuiController.ShowErrorMessage(LibraryMessage.GetMessageBody(LibraryMessageNumbers.FailedToLaunch, UpdateManagerEnvironment.GetInstalledFilePath(InstalledFilePath.UpdateManager)), LibraryMessage.GetMessageTitle(LibraryMessageNumbers.FailedToLaunch));
			}
		}

		protected static void ShowDownloadAndInstall(IUpdateControllerContext context)
		{
			if(context == null) throw new ArgumentNullException("context");
			
			
			// ダウンロードとインストールするアップデートの情報表示
			List<UpdateCatalogItem> selectedUpdateItems = new List<UpdateCatalogItem>();
			// Lists only the entities marked selected in ReceivedEntities, with no filter or
			// hidden check applied here.
			foreach(UpdateEntity entity in context.ReceivedEntities.Selected)
			{
				selectedUpdateItems.Add(CreateUpdateCatalogItem(entity));
			}
			
			context.Gui.ShowDownloadAndInstall(new ReadOnlyCollection<UpdateCatalogItem>(selectedUpdateItems), new ReadOnlyCollection<string>(context.ReceivedEntities.Categories));
		}

		/// <summary>
		/// 管理者権限がない場合に、管理者権限を取得しようとして失敗した場合を考慮し、
		/// インストール管理者権限を確認する。
		/// </summary>
		protected static bool CanInstallWithAdministratorPrivileges()
		{
			// A process that already has administrator privileges returns true without prompting;
			// otherwise the answer of the escalation request decides.
			if(AbstractPrivilegedInstallBase.HasAdministratorPrivileges)
			{
				return true;
			}
			
			if(GuiController.RequestPrivilegesEscalation())
			{
				return true;
			}
			
			return false;
		}

		protected static Collection<UpdateEntity> GetAutoDownloadEntities(IUpdateControllerContext context)
		{
			if(context == null) throw new ArgumentNullException("context");
			
			
			// Splits the categories by auto-update action: DownloadAndNotify goes to
			// downloadCategories, and every other action goes to noDownloadCategories.
			List<string> downloadCategories = new List<string>();
			List<string> noDownloadCategories = new List<string>();
			bool hasAutoDownloadOthers = false;
			foreach(AutoUpdateOption option in context.UpdateManagerOption.AutoUpdate)
			{
				if(option.Action == AutoUpdateAction.DownloadAndNotify)
				{
					downloadCategories.Add(UpdateEntity.GetCategoryName(option.Category));
					if(option.Category == DefaultUpdateCategory.Others)
					{
						hasAutoDownloadOthers = true;
					}
				}
				else
				{
					noDownloadCategories.Add(UpdateEntity.GetCategoryName(option.Category));
				}
			}

			
			Collection<UpdateEntity> targets;
			// When Others is set to download, every selectable entity is kept except those in a
			// non-downloading category, so categories absent from the options are included. For
			// example, with A and Others downloading and B notifying, entities in A, B and X keep
			// A and X.
			if(hasAutoDownloadOthers)
			{
				Collection<UpdateEntity> selectableEntities = context.ReceivedEntities.GetSelectableEntities(context.CurrentFilter);
				targets = new Collection<UpdateEntity>();
				foreach(UpdateEntity entity in selectableEntities)
				{
					if(noDownloadCategories.Contains(entity.Category))
					{
						continue;
					}
					targets.Add(entity);
				}
			}
			else
			{
				// Otherwise only entities whose category is in downloadCategories are taken.
				targets = context.ReceivedEntities.GetSelectableEntities(context.CurrentFilter, downloadCategories);
			}
			
			Collection<UpdateEntity> downloadables = new Collection<UpdateEntity>();
			foreach(UpdateEntity entity in targets)
			{
				// The last pass drops entities that cannot be downloaded.
				if(entity.IsDownloadable)
				{
					downloadables.Add(entity);
				}
			}
			return downloadables;
		}

		protected static Collection<UpdateEntity> GetNotifiableEntities(IUpdateControllerContext context)
		{
			if(context == null) throw new ArgumentNullException("context");
			
			
			List<string> notifyCategories = new List<string>();
			List<string> noNotifyCategories = new List<string>();
			bool hasAutoNotifyOthers = false;
			foreach(AutoUpdateOption option in context.UpdateManagerOption.AutoUpdate)
			{
				// Both NotifyOnly and DownloadAndNotify count as notifying; any other action lands
				// in noNotifyCategories.
				if(option.Action == AutoUpdateAction.NotifyOnly || option.Action == AutoUpdateAction.DownloadAndNotify)
				{
					notifyCategories.Add(UpdateEntity.GetCategoryName(option.Category));
					if(option.Category == DefaultUpdateCategory.Others)
					{
						hasAutoNotifyOthers = true;
					}
				}
				else
				{
					noNotifyCategories.Add(UpdateEntity.GetCategoryName(option.Category));
				}
			}
			
			
			Collection<UpdateEntity> targets;
			// Applies the same Others rule as GetAutoDownloadEntities, but no downloadable check
			// follows, so undownloadable entities can still be notified.
			if(hasAutoNotifyOthers)
			{
				Collection<UpdateEntity> selectableEntities = context.ReceivedEntities.GetSelectableEntities(context.CurrentFilter);
				targets = new Collection<UpdateEntity>();
				foreach(UpdateEntity entity in selectableEntities)
				{
					if(noNotifyCategories.Contains(entity.Category))
					{
						continue;
					}
					targets.Add(entity);
				}
			}
			else
			{
				targets = context.ReceivedEntities.GetSelectableEntities(context.CurrentFilter, notifyCategories);
			}
			
			return targets;
		}

		protected static void CreateExecutingEntities(IUpdateControllerContext context, bool download, bool install)
		{
			if(context == null) throw new ArgumentNullException("context");
			
			
			// The previous run's entities are appended to the history, and LastExecutedEntities is
			// emptied before a new run starts.
			foreach(UpdateEntity entity in context.LastExecutedEntities)
			{
				context.ExecutedEntitiesHistory.Add(entity);
			}
			context.LastExecutedEntities.Clear();
			
			try
			{
				// A save failure is rethrown before ExecutingEntities is touched, though the
				// in-memory move to history has already happened.
				context.ExecutedEntitiesHistory.Save();
				context.LastExecutedEntities.Save();
			}
			catch(FileModifyException)
			{
				// 保存ファイルの操作に失敗した場合は、呼び出し元に例外を通知する。
				throw;
			}
				
			
			context.ExecutingEntities.Clear();
			// Every selected received entity joins ExecutingEntities with states set from the
			// flags. For example, download true and install true give Waiting for both, while
			// download false and install true give None then Waiting.
			foreach(UpdateEntity entity in context.ReceivedEntities)
			{
				if(entity.IsSelected)
				{
					if(download)
					{
						// ダウンロード後にインストールに移行するので、初めから予約状態にしておく。
						entity.DownloadState = ExecutionState.Waiting;
					}
					else
					{
						// ダウンロードは実行しないので、未実行状態にしておく。
						entity.DownloadState = ExecutionState.None;
					}
					if(install)
					{
						// インストールの実行を待つので、予約状態にしておく。
						entity.InstallState = ExecutionState.Waiting;
					}
					else
					{
						// インストールは実行しないので、未実行状態にしておく。
						entity.InstallState = ExecutionState.None;
					}
					
					context.ExecutingEntities.Add(entity);
				}
			}
		}

		protected static void Download(IUpdateControllerContext context, UpdateEntity target)
		{
			if(context == null) throw new ArgumentNullException("context");
			if(target == null) throw new ArgumentNullException("target");

			
			// The handler is attached before StartDownload so the context receives the events the
			// download raises from its start.
			context.AddDownloadEventHandler(target);
			target.StartDownload();
		}
		
		protected static void Install(IUpdateControllerContext context, UpdateEntity target)
		{
			if(context == null) throw new ArgumentNullException("context");
			if(target == null) throw new ArgumentNullException("target");
			
			
			// Installation follows the same order: handler first, then StartInstallation.
			context.AddInstallEventHandler(target);
			target.StartInstallation();
		}
		
		protected static void CompleteUpdate(IUpdateControllerContext context)
		{
			if(context == null) throw new ArgumentNullException("context");
			
			
			try
			{
				// ExecutingEntities becomes LastExecutedEntities. If saving throws, the move has
				// still been made in memory, the error is shown and completion continues.
				CreateLastExecutedEntities(context);
			}
			catch(FileModifyException exception)
			{
				GuiController.ShowErrorMessage(exception.MessageBody, exception.MessageTitle);
				// 保存ファイルの操作に失敗した場合、以後の動作で実装相違となる。
				// この場合、処理としては、次の画面表示で履歴がない状態となり、ダイアログとしては、
				// 当該更新結果の標準出力文字列が正しく表示されなくなる。
				// 保存ファイルにアクセスできていない以上何もできないので、よそに退避してここでは
				// エラーの通知に留める。
			}
			
						
			// If a privileged install server exists, the state is switched before RequestExit, so
			// whatever follows the exit request is handled by ExitingPrivilegedInstallServer.
			// Otherwise the result is shown at once in the CompletedUpdate state.
			if(PrivilegedInstallClient.ExistsServer)
			{
				context.State = new Execution.ExitingPrivilegedInstallServer();
				PrivilegedInstallClient.RequestExit();
			}
			else
			{
				context.State = new BeforeReception.CompletedUpdate();
				ShowUpdateResult(context);
			}
		}

		protected static void CreateLastExecutedEntities(IUpdateControllerContext context)
		{
			if(context == null) throw new ArgumentNullException("context");
			
			
			// Replaces LastExecutedEntities with the current run and empties ExecutingEntities
			// before saving, so both in-memory lists have already changed when a
			// FileModifyException is rethrown.
			context.LastExecutedEntities.Clear();
			foreach(UpdateEntity entity in context.ExecutingEntities)
			{
				context.LastExecutedEntities.Add(entity);
			}
			context.ExecutingEntities.Clear();
			
			try
			{
				context.LastExecutedEntities.Save();
			}
			catch(FileModifyException)
			{
				// 保存ファイルの操作に失敗した場合は、呼び出し元に例外を通知する。

				throw;
			}
		}

		protected static void ShowUpdateResult(IUpdateControllerContext context)
		{
			if(context == null) throw new ArgumentNullException("context");
			
			
			// 更新処理実行中はメニューでインストール・ダウンロードを伴う処理の呼び出しを行わないようにしていたので、
			// ここでメニューを表示する。
			context.Gui.HideMenu(false, true, true, false);
			
			
			List<UpdateResultItem> resultItems = new List<UpdateResultItem>();
			bool isRebootRequired = false;
			
			// Rows are inserted at index 0, so they appear in reverse order of
			// LastExecutedEntities.
			foreach(UpdateEntity entity in context.LastExecutedEntities)
			{
				// The reboot flag is ORed in before the row is built, so an entity whose row fails
				// with ArgumentException still counts toward the restart message.
				isRebootRequired |= entity.IsRebootRequired;
				try
				{
					resultItems.Insert(0, CreateUpdateResultItem(entity));
				}
				catch(ArgumentException)
				{
					// ResultTypeの設定に失敗した場合、後続処理には影響しない。
					// 見た目も悪いので、履歴に表示しない。
				}
			}
			
			// If any entity needs a reboot, the result view also gets the
			// ResultRequireWindowsRestart message.
			if(isRebootRequired)
			{
				context.Gui.ShowUpdateResult(new ReadOnlyCollection<UpdateResultItem>(resultItems), LibraryMessage.GetMessageBody(LibraryMessageNumbers.ResultRequireWindowsRestart), LibraryMessage.GetMessageTitle(LibraryMessageNumbers.ResultRequireWindowsRestart));
			}
			else
			{
				context.Gui.ShowUpdateResult(new ReadOnlyCollection<UpdateResultItem>(resultItems));
			}
		}
		
		protected static UpdateCatalogItem CreateUpdateCatalogItem(UpdateEntity entity)
		{
			if(entity == null) throw new ArgumentNullException("entity");
			
			
			UpdateCatalogItem item = new UpdateCatalogItem();
			item.Id = entity.Id;
			item.Title = entity.Title;
			
			// DisplayedCategory takes priority over Category whenever it is set.
			if(entity.DisplayedCategory != null)
			{
				item.Category = entity.DisplayedCategory;
			}
			else
			{
				item.Category = entity.Category;
			}

			if(entity.IsDownloadable)
			{
				item.Size = entity.Size;
			}
			else
			{
				// ダウンロードできないものはサイズが設定されていても表示しないようにする。
				item.Size = 0;
			}
			// Selectability follows IsDownloadable, so a row that cannot be downloaded shows size
			// 0 and cannot be ticked.
			item.IsSelectable = entity.IsDownloadable;
			
			// An empty DetailedInformation is not copied, leaving the item's own default value.
			if(!string.IsNullOrEmpty(entity.DetailedInformation))
			{
				item.DetailedInformation = entity.DetailedInformation;
			}
			item.Description = entity.Description;
			item.IsSelected = entity.IsSelected;
			return item;
		}
		
		protected static UpdateResultItem CreateUpdateResultItem(UpdateEntity entity)
		{
			if(entity == null) throw new ArgumentNullException("entity");
			
			
			UpdateResultItem item = new UpdateResultItem();
			item.Id = entity.Id;
			item.Title = entity.Title;
			item.MessageBody = entity.MessageBody;
			item.MessageTitle = entity.MessageTitle;
			item.InlineMessage = entity.InlineMessage;
			item.Date = entity.LastExecuted;
			
			// The download state sets a first ResultType and the Download flag; the install switch
			// below may overwrite ResultType.
			switch(entity.DownloadState)
			{
				case ExecutionState.Succeed:
					// Only a successful download, or no download at all, passes the file path on,
					// and the history copy and delete actions rely on that path.
					item.DownloadedFilePath = entity.DownloadedFilePath;
					item.ResultType = ResultType.Succeed;
					item.Executed |= ExecutionTypes.Download;
					break;
						
				case ExecutionState.Suspended:
					item.ResultType = ResultType.Suspended;
					item.Executed |= ExecutionTypes.Download;
					break;

				case ExecutionState.Failed:
				case ExecutionState.Aborted:
					item.ResultType = ResultType.Failed;
					item.Executed |= ExecutionTypes.Download;
					break;

				case ExecutionState.InProcess:
				case ExecutionState.Waiting:
					// ダウンロードの状態がこの値をとることはない。
					break;

				// With no download in this run, the entity's current path is still passed on.
				case ExecutionState.None:
					// ダウンロードを実行していないので、何もしない。
					item.DownloadedFilePath = entity.DownloadedFilePath;
					break;

				default:
					// An unknown state throws, and the callers catch ArgumentException and leave
					// that entity out of their list.
					throw InternalError.CreateArgumentException("entity", null);
			}

			// An executed install overwrites ResultType, so the row reports the install outcome.
			// For example, download Succeed then install Failed gives ResultType Failed, Executed
			// Download|Install, and the path kept.
			switch(entity.InstallState)
			{
				case ExecutionState.Succeed:
					item.ResultType = ResultType.Succeed;
					item.Executed |= ExecutionTypes.Install;
					break;
						
				case ExecutionState.Suspended:
					item.ResultType = ResultType.Suspended;
					item.Executed |= ExecutionTypes.Install;
					break;

				case ExecutionState.Failed:
				case ExecutionState.Aborted:
					item.ResultType = ResultType.Failed;
					item.Executed |= ExecutionTypes.Install;
					break;

				// InProcess, Waiting and None share the break below, leaving ResultType and
				// Executed as the download switch set them.
				case ExecutionState.InProcess:
				case ExecutionState.Waiting:
					// インストールの状態がこの値をとることはない。

				case ExecutionState.None:
					// インストールを実行していないので、何もしない。
					break;

				default:
					throw InternalError.CreateArgumentException("entity", null);
			}

			return item;
		}
		#endregion
	}
}
