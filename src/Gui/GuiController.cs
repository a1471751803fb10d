/*
 * Drives the update manager's Windows Forms UI for callers on other threads, using a main window,
 * a modal "checking updates" dialog and a modal progress dialog. One of the three
 * ShowUpdateMangerWindow methods creates the main form and blocks while it runs. The other
 * instance methods reach it through Control.Invoke, which runs the delegate on the form's UI
 * thread and makes the caller wait until it finishes. Events raised by the forms are re-raised
 * from this controller with the controller as sender. The page-showing methods also close the
 * checking dialog, and ShowUpdateResult closes the progress dialog.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Security;
using System.Windows.Forms;
using CaltaTor.MicomTool.Update.Configurations;
using CaltaTor.MicomTool.Update.Configurations.Win32;
using CaltaTor.MicomTool.Update.Gui.Forms;
using CaltaTor.MicomTool.Update.Properties;

namespace CaltaTor.MicomTool.Update.Gui
{
    /// <summary>
    /// Holds references to the three forms so that methods called from other threads can reach
    /// them. The nested dialogs are only reachable while their Show method is still inside its
    /// Invoke call.
    /// </summary>
    public class GuiController : IDisposable
    {
        /// <summary>
        /// Set by the ShowUpdateMangerWindow methods. Every Invoke-based method first checks this
        /// field for null, so before a window is created those calls do nothing.
        /// </summary>
        private FormUpdateManager formUpdateManager;
        private FormCheckingUpdates formCheckingUpdates;
        private FormUpdateProgress formUpdateProgress;
        /// <summary>
        /// Guards Dispose so that a second call does not dispose the forms again.
        /// </summary>
        bool wasDisposed;

        public GuiController()
        {
        }

        public bool IsDisposed
        {
            get { return this.wasDisposed; }
        }

        /// <summary>
        /// Application.Run starts a message loop for the form on the calling thread and returns
        /// only when the form closes. The using block then disposes the form, but the field still
        /// refers to it.
        /// </summary>
        public void ShowUpdateMangerWindow(System.Drawing.Size size)
        {
            using (this.formUpdateManager = new FormUpdateManager())
            {
                this.formUpdateManager.Size = size;
                // Handlers are attached before the form is shown, so events raised during startup,
                // such as IndexDocumentCompleted, are forwarded.
                this.addFormUpdateManagerEventHandler();
                System.Windows.Forms.Application.Run(this.formUpdateManager);
            }
        }

        /// <summary>
        /// Same as ShowUpdateMangerWindow, but ShowDialog uses a modal loop instead of
        /// Application.Run, so it can be called from a thread that already has a message loop.
        /// </summary>
        public void ShowUpdateMangerWindowAsDialog(System.Drawing.Size size)
        {
            using (this.formUpdateManager = new FormUpdateManager())
            {
                this.formUpdateManager.Size = size;
                this.addFormUpdateManagerEventHandler();
                this.formUpdateManager.ShowDialog();
            }
        }

        /// <summary>
        /// Runs the same message loop as ShowUpdateMangerWindow but starts minimized and off the
        /// taskbar. Callers can then reach the user through the notify icon methods below.
        /// </summary>
        public void ShowUpdateMangerWindowBackground(System.Drawing.Size size)
        {
            using (this.formUpdateManager = new FormUpdateManager())
            {
                this.formUpdateManager.Size = size;
                this.addFormUpdateManagerEventHandler();
                this.formUpdateManager.WindowState = FormWindowState.Minimized;
                this.formUpdateManager.ShowInTaskbar = false;
                System.Windows.Forms.Application.Run(this.formUpdateManager);
            }
        }

        /// <summary>
        /// Invoke is synchronous, so the caller waits until the UI thread has run Activate.
        /// </summary>
        public void ActivateUpdateMangerWindow()
        {
            if (this.formUpdateManager != null)
            {
                // ここでスレッドがblockされる
                this.formUpdateManager.Invoke((MethodInvoker)delegate { this.formUpdateManager.Activate(); });
            }
        }

        /// <summary>
        /// Closing the form ends the Application.Run or ShowDialog call that owns it. That fires
        /// FormClosing, which raises ClosingUpdateManagerWindow through the handler added in
        /// addFormUpdateManagerEventHandler.
        /// </summary>
        public void CloseUpdateManagerWindow()
        {
            if (this.formUpdateManager != null)
            {
                this.formUpdateManager.Invoke((MethodInvoker)delegate { this.formUpdateManager.Close(); });
            }
        }

        public void ShowHome()
        {
            if (this.formUpdateManager != null)
            {
                this.formUpdateManager.Invoke((MethodInvoker)delegate { this.formUpdateManager.ShowHomePage(); });
            }
        }

        /// <summary>
        /// Closes the checking dialog first, so the error page is not left behind a modal dialog
        /// that is still open.
        /// </summary>
        public void ShowUpdateCheckError(string message, string title)
        {
            this.closeFormCheckingUpdates();
            if (this.formUpdateManager != null)
            {
                this.formUpdateManager.Invoke((MethodInvoker)delegate { this.formUpdateManager.ShowErrorPage(message, title); });
            }
        }

        /// <summary>
        /// This and the other page methods below follow one pattern. They close any open checking
        /// dialog, then switch the main window's page on the UI thread.
        /// </summary>
        public void ShowUpdateSelection(ReadOnlyCollection<UpdateCatalogItem> catalog, string filterName, ReadOnlyCollection<string> categories)
        {
            this.closeFormCheckingUpdates();
            if (this.formUpdateManager != null)
            {
                this.formUpdateManager.Invoke((MethodInvoker)delegate { this.formUpdateManager.ShowUpdateSelectionPage(catalog, filterName, categories); });
            }
        }

        public void ShowDownloadAndInstall(ReadOnlyCollection<UpdateCatalogItem> catalog, ReadOnlyCollection<string> categories)
        {
            this.closeFormCheckingUpdates();
            if (this.formUpdateManager != null)
            {
                this.formUpdateManager.Invoke((MethodInvoker)delegate { this.formUpdateManager.ShowDownloadAndInstallPage(catalog, categories); });
            }
        }

        public void ShowDownloadOnly(ReadOnlyCollection<UpdateCatalogItem> catalog, ReadOnlyCollection<string> categories)
        {
            this.closeFormCheckingUpdates();
            if (this.formUpdateManager != null)
            {
                this.formUpdateManager.Invoke((MethodInvoker)delegate { this.formUpdateManager.ShowDownloadOnlyPage(catalog, categories); });
            }
        }

        public void ShowHistory(ReadOnlyCollection<UpdateResultItem> history)
        {
            this.closeFormCheckingUpdates();
            if (this.formUpdateManager != null)
            {
                this.formUpdateManager.Invoke((MethodInvoker)delegate { this.formUpdateManager.ShowHistoryPage(history); });
            }
        }

        public void ShowRestoreHiddenUpdates(ReadOnlyCollection<UpdateCatalogItem> catalog)
        {
            this.closeFormCheckingUpdates();
            if (this.formUpdateManager != null)
            {
                this.formUpdateManager.Invoke((MethodInvoker)delegate { this.formUpdateManager.ShowRestoreHiddenUpdatesPage(catalog); });
            }
        }

        /// <summary>
        /// Closes the progress dialog before the result page is shown. ShownUpdateResult is raised
        /// on the UI thread after the page switch has run.
        /// </summary>
        public void ShowUpdateResult(ReadOnlyCollection<UpdateResultItem> result)
        {
            this.HideUpdateProgress();
            if (this.formUpdateManager != null)
            {
                this.formUpdateManager.Invoke((MethodInvoker)delegate
                {
                    this.formUpdateManager.ShowUpdateResultPage(result);
                    this.ShownUpdateResult(this, EventArgs.Empty);
                });
            }
        }

        /// <summary>
        /// Runs in two steps. The first overload switches the page, then a second Invoke repaints
        /// the window and shows a message box on the UI thread. The calling thread stays blocked
        /// until the user closes the message box.
        /// </summary>
        public void ShowUpdateResult(ReadOnlyCollection<UpdateResultItem> result, String message, String title)
        {
            this.ShowUpdateResult(result);
            if (this.formUpdateManager != null)
            {
                this.formUpdateManager.Invoke((MethodInvoker)delegate
                {
                    // Refresh makes the result page paint before the modal message box covers the
                    // UI thread.
                    this.formUpdateManager.Refresh();
                    ShowMessage(message, title);
                });
            }
        }

        /// <summary>
        /// target is passed through unchanged, and the form decides which catalog row it matches.
        /// </summary>
        public void HideUpdateSelectionCatalogItem(string target)
        {
            if (this.formUpdateManager != null)
            {
                this.formUpdateManager.Invoke((MethodInvoker)delegate { this.formUpdateManager.HideUpdateSelectionPageCatalogItem(target); });
            }
        }

        public void HideRestoreHiddenUpdatesCatalogItem(string target)
        {
            if (this.formUpdateManager != null)
            {
                this.formUpdateManager.Invoke((MethodInvoker)delegate { this.formUpdateManager.HideRestoreHiddenUpdatesPageCatalogItem(target); });
            }
        }

        /// <summary>
        /// Each flag is passed through to the form unchanged, which decides which menu entries to
        /// show.
        /// </summary>
        public void ShowMenu(ReadOnlyCollection<string> filterNames, bool showUpdateSelection, bool showDownloadAndInstall, bool showDownloadOnly, bool showOption)
        {
            if (this.formUpdateManager != null)
            {
                this.formUpdateManager.Invoke((MethodInvoker)delegate { this.formUpdateManager.ShowMenuPage(filterNames, showUpdateSelection, showDownloadAndInstall, showDownloadOnly, showOption); });
            }
        }

        public void HideMenu(bool hideUpdateSelection, bool hideDownloadAndInstall, bool hideDownloadOnly, bool hideOption)
        {
            if (this.formUpdateManager != null)
            {
                this.formUpdateManager.Invoke((MethodInvoker)delegate { this.formUpdateManager.HideMenuPageListItem(hideUpdateSelection, hideDownloadAndInstall, hideDownloadOnly, hideOption); });
            }
        }

        /// <summary>
        /// ShowDialog runs inside the Invoke delegate, so the calling thread is blocked for as long
        /// as the dialog is open. Another thread has to close it through one of the page methods,
        /// which call closeFormCheckingUpdates.
        /// </summary>
        public void ShowCheckingUpdates()
        {
            if (this.formUpdateManager != null)
            {
                this.formUpdateManager.Invoke((MethodInvoker)delegate
                {
                    using (this.formCheckingUpdates = new FormCheckingUpdates())
                    {
                        // Shown fires on the UI thread once the dialog is visible, so
                        // ShownCheckingUpdates is the point where listeners can start the check.
                        // Refresh first repaints the main window behind the dialog.
                        this.formCheckingUpdates.Shown += delegate
                        {
                            this.formUpdateManager.Refresh();
                            this.ShownCheckingUpdates(this, EventArgs.Empty);
                        };
                        this.formCheckingUpdates.ShowDialog(this.formUpdateManager);
                    }
                    // The field is cleared only after the dialog has closed and been disposed.
                    // Until then, closeFormCheckingUpdates can still reach it.
                    this.formCheckingUpdates = null;
                });
            }
        }

        /// <summary>
        /// Unlike most methods here, this one shows the dialog directly on the calling thread
        /// without Invoke. ChangingOption is raised only when the user confirms with OK, and it
        /// carries the dialog's edited Option collection.
        /// </summary>
        public void ShowUpdateManagerOption(ReadOnlyCollection<OptionItem> option)
        {
            using (FormOptions formOption = new FormOptions(option))
            {
                if (formOption.ShowDialog() == DialogResult.OK)
                {
                    OptionEventArgs e = new OptionEventArgs(formOption.Option);
                    this.ChangingOption(this, e);
                }
            }
        }

        /// <summary>
        /// Like ShowCheckingUpdates, this blocks the caller until the dialog closes. Progress and
        /// completion updates have to come from another thread through the methods below.
        /// </summary>
        public void ShowUpdateProgress()
        {
            if (this.formUpdateManager != null)
            {
                this.formUpdateManager.Invoke((MethodInvoker)delegate
                {
                    this.formUpdateProgress = new FormUpdateProgress();
                    // Shown lets listeners begin the download or install once the dialog is
                    // visible. Aborting is forwarded as AbortingUpdate.
                    this.formUpdateProgress.Shown += delegate { this.ShownUpdateProgress(this, EventArgs.Empty); };
                    this.formUpdateProgress.Aborting += delegate { this.AbortingUpdate(this, EventArgs.Empty); };
                    this.formUpdateProgress.ShowDialog(this.formUpdateManager);
                    // Runs after ShowDialog returns, however the dialog was closed. Then the form
                    // is disposed and the field cleared, so later progress calls find null and do
                    // nothing.
                    this.HidUpdateProgress(this, EventArgs.Empty);
                    this.formUpdateProgress.Dispose();
                    this.formUpdateProgress = null;
                }
                );
            }
        }

        /// <summary>
        /// The IsDisposed check covers the time after ShowUpdateProgress has disposed the form but
        /// before it clears the field. Close makes that method's ShowDialog return.
        /// </summary>
        public void HideUpdateProgress()
        {
            if ((this.formUpdateProgress != null) && (!this.formUpdateProgress.IsDisposed))
            {
                this.formUpdateProgress.Invoke((MethodInvoker)delegate
                {
                    this.formUpdateProgress.Close();
                }
                );
            }
        }

        /// <summary>
        /// Marshalled onto the progress dialog's own thread. The values are passed through
        /// unchanged, and the dialog decides how to display them.
        /// </summary>
        public void ShowDownloadProgress(string title, int progress, int completeTasks, int totalTasks)
        {
            if (this.formUpdateProgress != null)
            {
                this.formUpdateProgress.Invoke((MethodInvoker)delegate
                {
                    this.formUpdateProgress.ShowDownloadProgress(title, progress, completeTasks, totalTasks);
                });
            }
        }

        public void ShowDownloadComplete(string title)
        {
            if (this.formUpdateProgress != null)
            {
                this.formUpdateProgress.Invoke((MethodInvoker)delegate
                {
                    this.formUpdateProgress.ShowDownloadComplete(title);
                });
            }
        }

        public void ShowInstallBeginning(string title, int completeTasks, int totalTasks)
        {
            if (this.formUpdateProgress != null)
            {
                this.formUpdateProgress.Invoke((MethodInvoker)delegate
                {
                    this.formUpdateProgress.ShowInstallBeginning(title, completeTasks, totalTasks);
                });
            }
        }

        public void ShowInstallComplete(string title, int completeTasks, int totalTasks)
        {
            if (this.formUpdateProgress != null)
            {
                this.formUpdateProgress.Invoke((MethodInvoker)delegate
                {
                    this.formUpdateProgress.ShowInstallComplete(title, completeTasks, totalTasks);
                });
            }
        }

        /// <summary>
        /// The notify icon shows the checking text and lets the user follow progress while the
        /// window is minimized and off the taskbar.
        /// </summary>
        public void NotifyCheckingUpdates()
        {
            if (this.formUpdateManager != null)
            {
                this.formUpdateManager.Invoke((MethodInvoker)delegate
                {
                    this.formUpdateManager.ShowNotifyIcon(Resources.Update16, Resources.AutoUpdateNotifyIconChecking);
                });
            }
        }

        /// <summary>
        /// progress is formatted with the current UI culture and inserted as the first argument of
        /// the resource format string. For example, 45 becomes the text 45 in that culture.
        /// </summary>
        public void NotifyDownloadProgress(int progress)
        {
            if (this.formUpdateManager != null)
            {
                this.formUpdateManager.Invoke((MethodInvoker)delegate
                {
                    this.formUpdateManager.ShowNotifyIcon(Resources.Update16, string.Format(CultureInfo.CurrentUICulture, Resources.AutoUpdateNotifyIconDownloading, progress.ToString(CultureInfo.CurrentUICulture)));
                });
            }
        }

        /// <summary>
        /// The tooltip joins the title and message with a newline. The balloon is extra and only
        /// appears when useBalloonHelp is true, while NotifiedUpdatesFound is raised either way.
        /// </summary>
        public void NotifyUpdatesFound(bool useBalloonHelp)
        {
            if (this.formUpdateManager != null)
            {
                this.formUpdateManager.Invoke((MethodInvoker)delegate
                {
                    this.formUpdateManager.ShowNotifyIcon(Resources.updatenew, Resources.AutoUpdateFoundUpdatesTitle + Environment.NewLine +
                       Resources.AutoUpdateFoundUpdatesMessage);

                    if (useBalloonHelp)
                    {
                        this.formUpdateManager.ShowBalloonTip(ToolTipIcon.Info, Resources.AutoUpdateFoundUpdatesMessage, Resources.AutoUpdateFoundUpdatesTitle);
                    }
                    this.NotifiedUpdatesFound(this, EventArgs.Empty);
                });
            }
        }

        /// <summary>
        /// Static and shown on the calling thread with no owner window. Any result other than Yes,
        /// including closing the dialog, counts as a refusal.
        /// </summary>
        public static bool RequestPrivilegesEscalation()
        {
            using (System.Windows.Forms.Form formRequireAdministrator = new FormRequireAdministrator())
            {
                return formRequireAdministrator.ShowDialog() == DialogResult.Yes;
            }
        }

        /// <summary>
        /// The ref locals are written inside the delegate. Because Invoke waits for it to finish,
        /// they are set before they are copied to the out parameters.
        /// </summary>
        public bool RequestCredential(string targetName, string title, string message, out string userName, out SecureString password)
        {
            string enteredUserName = null;
            SecureString enteredPassword = null;
            System.Windows.Forms.DialogResult dialogResult = System.Windows.Forms.DialogResult.Cancel;
            // With no manager window there is no dialog: the method returns false, and both
            // outputs stay null.
            if (this.formUpdateManager != null)
            {
                this.formUpdateManager.Invoke((MethodInvoker)delegate
                {
                    using (PromptForCredential promptForCredential = new PromptForCredential())
                    {
                        // The main window is passed as the credential dialog's owner, so the
                        // prompt is modal to it.
                        dialogResult = promptForCredential.ShowCredentialDialog(this.formUpdateManager, targetName, title, message, ref enteredUserName, ref enteredPassword);
                    }
                });
            }
            userName = enteredUserName;
            password = enteredPassword;
            return dialogResult == System.Windows.Forms.DialogResult.OK;
        }

        /// <summary>
        /// Static and not marshalled, so it shows on whichever thread calls it. The same applies to
        /// the other static message helpers below.
        /// </summary>
        public static void ShowErrorMessage(string message, string title)
        {
            MessageBox.Show(message, title, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
        }

        public static void ShowMessage(string message, string title)
        {
            MessageBox.Show(message, title, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
        }

        /// <summary>
        /// agreeByDefault chooses the default button. With true, Enter answers Yes (Button1). With
        /// false, the default is No (Button2). Only Yes returns true.
        /// </summary>
        public static bool RequestAgreement(string message, string title, bool agreeByDefault)
        {
            var result = MessageBox.Show(message, title, MessageBoxButtons.YesNo, MessageBoxIcon.Question, agreeByDefault ? MessageBoxDefaultButton.Button1 : MessageBoxDefaultButton.Button2);
            return result == DialogResult.Yes;
        }

        /// <summary>
        /// Same default-button rule as RequestAgreement, applied to Retry and Cancel. Only Retry
        /// returns true.
        /// </summary>
        public static bool RequestRetry(string message, string title, bool retryByDefault)
        {
            var result = MessageBox.Show(message, title, MessageBoxButtons.RetryCancel, MessageBoxIcon.Question, retryByDefault ? MessageBoxDefaultButton.Button1 : MessageBoxDefaultButton.Button2);
            return result == DialogResult.Retry;
        }

        /// <summary>
        /// Returns the chosen folder path, or null if the user cancels the folder dialog.
        /// </summary>
        public static string AskCopyDestination()
        {
            using (FolderBrowserDialog folderBrowserDialogCopyDestination = new FolderBrowserDialog())
            {
                folderBrowserDialogCopyDestination.Description = Resources.FolderBrowserDialogCopyDescription;
                if (folderBrowserDialogCopyDestination.ShowDialog() == DialogResult.OK)
                {
                    return folderBrowserDialogCopyDestination.SelectedPath;
                }
            }
            return null;
        }

        /// <summary>
        /// Passes the main window as the help parent and makes the call without Invoke.
        /// </summary>
        public void ShowHelp(string path)
        {
            System.Windows.Forms.Help.ShowHelp(this.formUpdateManager, path);
        }

        /// <summary>
        /// Every event starts with an empty handler, so raising one without subscribers never
        /// throws a null reference. That is why the code raises them without a null check.
        /// </summary>
        public event EventHandler ShownUpdateMangerWindow = (e, i) => { };

        public event EventHandler ShownCheckingUpdates = (e, i) => { };

        /// <summary>
        /// Raised when the checking dialog is closed by closeFormCheckingUpdates, not when the
        /// check finishes.
        /// </summary>
        public event EventHandler ShownUpdateChecked = (e, i) => { };

        public event EventHandler ShownUpdateResult = (e, i) => { };

        public event EventHandler NotifiedUpdatesFound = (e, i) => { };

        public event EventHandler ShowingUpdateMangerWindowForeground = (e, i) => { };

        public event EventHandler ShownUpdateProgress = (e, i) => { };

        /// <summary>
        /// Raised after the progress dialog has closed, before it is disposed.
        /// </summary>
        public event EventHandler HidUpdateProgress = (e, i) => { };

        public event EventHandler<UpdateSelectionFilterEventArgs> ShowingUpdateSelection = (e, i) => { };

        public event EventHandler ShowingDownloadAndInstall = (e, i) => { };

        public event EventHandler ShowingDownloadOnly = (e, i) => { };

        public event EventHandler ShowingHistory = (e, i) => { };

        public event EventHandler ShowingHiddenUpdates = (e, i) => { };

        public event EventHandler ShowingOption = (e, i) => { };

        public event EventHandler ShowingHelp = (e, i) => { };

        public event EventHandler CheckingUpdatesAgain = (e, i) => { };

        public event EventHandler<UpdateCatalogSelectedItemsChangedEventArgs> UpdateCatalogTableSelectedItemsChanged = (e, i) => { };

        public event EventHandler<UpdateCatalogItemEventArgs> UpdateCatalogTableHidingItem = (e, i) => { };

        public event EventHandler UpdateCatalogTableRestoringHiddenItem = (e, i) => { };

        public event EventHandler<UpdateHistoryTableCopyingEventArgs> UpdateHistoryTableCopying = (e, i) => { };

        public event EventHandler<UpdateHistoryTableDeletingEventArgs> UpdateHistoryTableDeleting = (e, i) => { };

        public event EventHandler DownloadingAndInstalling = (e, i) => { };

        public event EventHandler Downloading = (e, i) => { };

        public event EventHandler AbortingUpdate = (e, i) => { };

        public event EventHandler<OptionEventArgs> ChangingOption = (e, i) => { };

        /// <summary>
        /// Internal, unlike the others, so only code in the same assembly can subscribe.
        /// </summary>
        internal event EventHandler<NavigatingWebEventArgs> NavigatingWeb = (e, i) => { };

        /// <summary>
        /// The event args carry the window's size at the moment it closes, the same kind of value
        /// the Show methods accept.
        /// </summary>
        public event EventHandler<ClosingUpdateManagerWindowEventArgs> ClosingUpdateManagerWindow = (e, i) => { };

        public event EventHandler ShownInstallingDialog = (e, i) => { };

        /// <summary>
        /// Standard dispose pattern: release the forms, then skip finalization.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The flag is set before any work is done, so repeated or nested calls return at once.
        /// Forms are disposed only when disposing is true, and only if they are not already
        /// disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (this.wasDisposed == false)
            {
                this.wasDisposed = true;

                if (disposing == true)
                {
                    // The ShowUpdateMangerWindow methods' using blocks may already have disposed
                    // this form, so IsDisposed is checked first.
                    if (this.formUpdateManager != null && this.formUpdateManager.IsDisposed == false)
                    {
                        this.formUpdateManager.Dispose();
                    }

                    if (this.formCheckingUpdates != null && this.formCheckingUpdates.IsDisposed == false)
                    {
                        this.formCheckingUpdates.Dispose();
                    }

                    if (this.formUpdateProgress != null && this.formUpdateProgress.IsDisposed == false)
                    {
                        this.formUpdateProgress.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Closes the checking dialog on its UI thread. That ends the ShowDialog call blocking
        /// ShowCheckingUpdates's caller, then ShownUpdateChecked is raised. Does nothing if no
        /// dialog is open or it is already disposed.
        /// </summary>
        private void closeFormCheckingUpdates()
        {
            if ((this.formCheckingUpdates != null) && (!this.formCheckingUpdates.IsDisposed))
            {
                this.formCheckingUpdates.Invoke((MethodInvoker)delegate
                {
                    this.formCheckingUpdates.Close();
                    this.ShownUpdateChecked(this, EventArgs.Empty);
                });
            }
        }

        /// <summary>
        /// When attached to FormClosing, this handler vetoes every close of that form.
        /// </summary>
        private void cancelFormClosing(object sender, FormClosingEventArgs e)
        {
            e.Cancel = true;
        }

        /// <summary>
        /// Runs once for each new main form, before it is shown. Each forwarder replaces the form
        /// as sender with this controller. Forwarders that take event args pass them through
        /// unchanged.
        /// </summary>
        private void addFormUpdateManagerEventHandler()
        {
            this.formUpdateManager.IndexDocumentCompleted += delegate { this.ShownUpdateMangerWindow(this, EventArgs.Empty); };
            this.formUpdateManager.ShowingForeground += delegate { this.ShowingUpdateMangerWindowForeground(this, EventArgs.Empty); };
            this.formUpdateManager.ShowingUpdateSelectionPage += (sender, e) => this.ShowingUpdateSelection(this, e);
            this.formUpdateManager.ShowingDownloadAndInstallPage += delegate { this.ShowingDownloadAndInstall(this, EventArgs.Empty); };
            this.formUpdateManager.ShowingDownloadOnlyPage += delegate { this.ShowingDownloadOnly(this, EventArgs.Empty); };
            this.formUpdateManager.ShowingHistoryPage += delegate { this.ShowingHistory(this, EventArgs.Empty); };
            this.formUpdateManager.ShowingHiddenUpdatesPage += delegate { this.ShowingHiddenUpdates(this, EventArgs.Empty); };
            this.formUpdateManager.ShowingOption += delegate { this.ShowingOption(this, EventArgs.Empty); };
            this.formUpdateManager.ShowingHelp += delegate { this.ShowingHelp(this, EventArgs.Empty); };
            this.formUpdateManager.CheckingUpdatesAgain += delegate { this.CheckingUpdatesAgain(this, EventArgs.Empty); };
            this.formUpdateManager.UpdateCatalogTableSelectedItemsChanged += (sender, e) => this.UpdateCatalogTableSelectedItemsChanged(this, e);
            this.formUpdateManager.UpdateCatalogTableHidingItem += (sender, e) => this.UpdateCatalogTableHidingItem(this, e);
            this.formUpdateManager.UpdateCatalogTableRestoringHiddenItem += delegate { this.UpdateCatalogTableRestoringHiddenItem(this, EventArgs.Empty); };
            this.formUpdateManager.UpdateHistoryTableCopying += (sender, e) => this.UpdateHistoryTableCopying(this, e);
            this.formUpdateManager.UpdateHistoryTableDeleting += (sender, e) => this.UpdateHistoryTableDeleting(this, e);
            this.formUpdateManager.DownloadingAndInstalling += delegate { this.DownloadingAndInstalling(this, EventArgs.Empty); };
            this.formUpdateManager.Downloading += delegate { this.Downloading(this, EventArgs.Empty); };
            this.formUpdateManager.NavigatingWeb += (sender, e) => this.NavigatingWeb(this, e);
            // The window's Size is read while the form is still open.
            this.formUpdateManager.FormClosing += delegate
            {
                ClosingUpdateManagerWindowEventArgs e = new ClosingUpdateManagerWindowEventArgs(this.formUpdateManager.Size);
                this.ClosingUpdateManagerWindow(this, e);
            };
        }
    }
}
