using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using CaltaTor.MicomTool.Update.Gui.Forms.Pages;
using CaltaTor.MicomTool.Update.Properties;

namespace CaltaTor.MicomTool.Update.Gui.Forms
{
    /// <summary>
    /// The main window: the menu (with the header and the footer) and the main area, each an HTML
    /// document in a <see cref="WebBrowser"/> that the pages fill.
    /// </summary>
    public class FormUpdateManager : Form
    {
        /// <summary>
        /// The longest text a <see cref="NotifyIcon"/> takes.
        /// </summary>
        private const int NOTIFY_ICON_TEXT_LENGTH = 63;

        private const int BALLOON_TIP_TIMEOUT = 10000;

        private readonly WebBrowser webBrowserMenu = new WebBrowser();
        private readonly WebBrowser webBrowserIndex = new WebBrowser();
        private readonly NotifyIcon notifyIcon = new NotifyIcon();
        private readonly HeaderPage headerPage = new HeaderPage();
        private readonly MenuPage menuPage = new MenuPage();
        private readonly FooterPage footerPage = new FooterPage();
        private readonly HomePage homePage = new HomePage();
        private readonly ErrorPage errorPage = new ErrorPage();
        private readonly UpdateSelectionPage updateSelectionPage = new UpdateSelectionPage();
        private readonly DownloadAndInstallPage downloadAndInstallPage = new DownloadAndInstallPage();
        private readonly DownloadOnlyPage downloadOnlyPage = new DownloadOnlyPage();
        private readonly HistoryPage historyPage = new HistoryPage();
        private readonly RestoreHiddenUpdatesPage restoreHiddenUpdatesPage = new RestoreHiddenUpdatesPage();
        private readonly UpdateResultPage updateResultPage = new UpdateResultPage();
        private bool isMenuLoaded;
        private bool isIndexLoaded;
        private bool isLoaded;

        /// <summary>
        /// Initializes a new instance of the <see cref="FormUpdateManager"/> class.
        /// </summary>
        public FormUpdateManager()
        {
            this.Text = Resources.UpdateManager;
            this.Icon = Resources.Update16;
            this.webBrowserMenu.Dock = DockStyle.Left;
            this.webBrowserMenu.Width = 240;
            this.webBrowserIndex.Dock = DockStyle.Fill;
            this.Controls.Add(this.webBrowserIndex);
            this.Controls.Add(this.webBrowserMenu);
            foreach (WebBrowser browser in new WebBrowser[] { this.webBrowserMenu, this.webBrowserIndex })
            {
                browser.Navigating += this.handleNavigating;
                browser.DocumentCompleted += this.handleDocumentCompleted;
            }
            this.notifyIcon.Click += this.handleNotifyIconClick;
            this.notifyIcon.BalloonTipClicked += this.handleNotifyIconClick;
            // The menu's exit closes the window; every other page event goes to GuiController.
            this.menuPage.Exiting += delegate { this.Close(); };
            foreach (AbstractPageBase page in new AbstractPageBase[] {
                this.headerPage, this.menuPage, this.homePage, this.errorPage, this.updateSelectionPage,
                this.downloadAndInstallPage, this.downloadOnlyPage, this.historyPage,
                this.restoreHiddenUpdatesPage, this.updateResultPage })
            {
                this.forward(page);
            }
        }

        /// <summary>
        /// Occurs once, when both documents have loaded and every page has its document.
        /// </summary>
        public event EventHandler IndexDocumentCompleted = delegate { };

        /// <summary>
        /// Occurs when the user brings the window up from the notification area.
        /// </summary>
        public event EventHandler ShowingForeground = delegate { };

        /// <summary>
        /// Occurs when the user asks for the update selection page.
        /// </summary>
        public event EventHandler<UpdateSelectionFilterEventArgs> ShowingUpdateSelectionPage = delegate { };
        /// <summary>
        /// Occurs when the user asks for the page to download and install the updates.
        /// </summary>
        public event EventHandler ShowingDownloadAndInstallPage = delegate { };
        /// <summary>
        /// Occurs when the user asks for the page to download the updates only.
        /// </summary>
        public event EventHandler ShowingDownloadOnlyPage = delegate { };
        /// <summary>
        /// Occurs when the user asks for the history page.
        /// </summary>
        public event EventHandler ShowingHistoryPage = delegate { };
        /// <summary>
        /// Occurs when the user asks for the page of the hidden updates.
        /// </summary>
        public event EventHandler ShowingHiddenUpdatesPage = delegate { };
        /// <summary>
        /// Occurs when the user asks for the options dialog.
        /// </summary>
        public event EventHandler ShowingOption = delegate { };
        /// <summary>
        /// Occurs when the user asks for the help.
        /// </summary>
        public event EventHandler ShowingHelp = delegate { };
        /// <summary>
        /// Occurs when the user asks to check for updates again from the error page.
        /// </summary>
        public event EventHandler CheckingUpdatesAgain = delegate { };
        /// <summary>
        /// Occurs when the selected updates in an update table change.
        /// </summary>
        public event EventHandler<UpdateCatalogSelectedItemsChangedEventArgs> UpdateCatalogTableSelectedItemsChanged = delegate { };
        /// <summary>
        /// Occurs when the user asks to hide an update on the update selection page.
        /// </summary>
        public event EventHandler<UpdateCatalogItemEventArgs> UpdateCatalogTableHidingItem = delegate { };
        /// <summary>
        /// Occurs when the user asks to restore the selected hidden updates.
        /// </summary>
        public event EventHandler UpdateCatalogTableRestoringHiddenItem = delegate { };
        /// <summary>
        /// Occurs when the user asks to copy the downloaded files of the selected history items.
        /// </summary>
        public event EventHandler<UpdateHistoryTableCopyingEventArgs> UpdateHistoryTableCopying = delegate { };
        /// <summary>
        /// Occurs when the user asks to delete the downloaded files of the selected history items.
        /// </summary>
        public event EventHandler<UpdateHistoryTableDeletingEventArgs> UpdateHistoryTableDeleting = delegate { };
        /// <summary>
        /// Occurs when the user asks to download and install the updates.
        /// </summary>
        public event EventHandler DownloadingAndInstalling = delegate { };
        /// <summary>
        /// Occurs when the user asks to download the updates without installing them.
        /// </summary>
        public event EventHandler Downloading = delegate { };
        /// <summary>
        /// Occurs when the user follows a link to a web page.
        /// </summary>
        public event EventHandler<NavigatingWebEventArgs> NavigatingWeb = delegate { };

        /// <summary>
        /// Shows the home page in the main area.
        /// </summary>
        public void ShowHomePage()
        {
            this.homePage.Show();
        }

        /// <summary>
        /// Shows the error page with the specified message and title.
        /// </summary>
        public void ShowErrorPage(string message, string title)
        {
            this.errorPage.Show(message, title);
        }

        /// <summary>
        /// Shows the update selection page with the specified updates, filter and categories.
        /// </summary>
        public void ShowUpdateSelectionPage(ReadOnlyCollection<UpdateCatalogItem> catalog, string filterName, ReadOnlyCollection<string> categories)
        {
            this.updateSelectionPage.Show(catalog, filterName, categories);
        }

        /// <summary>
        /// Shows the page to download and install the specified updates.
        /// </summary>
        public void ShowDownloadAndInstallPage(ReadOnlyCollection<UpdateCatalogItem> catalog, ReadOnlyCollection<string> categories)
        {
            this.downloadAndInstallPage.Show(catalog, categories);
        }

        /// <summary>
        /// Shows the page to download the specified updates only.
        /// </summary>
        public void ShowDownloadOnlyPage(ReadOnlyCollection<UpdateCatalogItem> catalog, ReadOnlyCollection<string> categories)
        {
            this.downloadOnlyPage.Show(catalog, categories);
        }

        /// <summary>
        /// Shows the history page with the specified results.
        /// </summary>
        public void ShowHistoryPage(ReadOnlyCollection<UpdateResultItem> history)
        {
            this.historyPage.Show(history);
        }

        /// <summary>
        /// Shows the page to restore the specified hidden updates.
        /// </summary>
        public void ShowRestoreHiddenUpdatesPage(ReadOnlyCollection<UpdateCatalogItem> catalog)
        {
            this.restoreHiddenUpdatesPage.Show(catalog);
        }

        /// <summary>
        /// Shows the result page with the specified results of the run.
        /// </summary>
        public void ShowUpdateResultPage(ReadOnlyCollection<UpdateResultItem> result)
        {
            this.updateResultPage.Show(result);
        }

        /// <summary>
        /// Hides the specified update on the update selection page.
        /// </summary>
        public void HideUpdateSelectionPageCatalogItem(string target)
        {
            this.updateSelectionPage.HideCatalogItem(target);
        }

        /// <summary>
        /// Hides the specified update on the page of the hidden updates.
        /// </summary>
        public void HideRestoreHiddenUpdatesPageCatalogItem(string target)
        {
            this.restoreHiddenUpdatesPage.HideCatalogItem(target);
        }

        /// <summary>
        /// Shows the menu with the specified filters and items.
        /// </summary>
        public void ShowMenuPage(ReadOnlyCollection<string> filterNames, bool showUpdateSelection, bool showDownloadAndInstall, bool showDownloadOnly, bool showOption)
        {
            this.menuPage.Show(filterNames, showUpdateSelection, showDownloadAndInstall, showDownloadOnly, showOption);
        }

        /// <summary>
        /// Hides the specified items of the menu.
        /// </summary>
        public void HideMenuPageListItem(bool hideUpdateSelection, bool hideDownloadAndInstall, bool hideDownloadOnly, bool hideOption)
        {
            this.menuPage.HideListItem(hideUpdateSelection, hideDownloadAndInstall, hideDownloadOnly, hideOption);
        }

        /// <summary>
        /// Shows the icon in the notification area with the text, cut to the longest it takes.
        /// </summary>
        public void ShowNotifyIcon(Icon icon, string text)
        {
            this.notifyIcon.Icon = icon;
            this.notifyIcon.Text = text.Length <= NOTIFY_ICON_TEXT_LENGTH ? text : text.Substring(0, NOTIFY_ICON_TEXT_LENGTH);
            this.notifyIcon.Visible = true;
        }

        /// <summary>
        /// Shows a balloon tip from the icon in the notification area.
        /// </summary>
        public void ShowBalloonTip(ToolTipIcon icon, string message, string title)
        {
            this.notifyIcon.ShowBalloonTip(BALLOON_TIP_TIMEOUT, title, message, icon);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            string folder = Path.Combine(Path.GetDirectoryName(typeof(FormUpdateManager).Assembly.Location), "html", "lib", "page");
            this.webBrowserMenu.Navigate(new Uri(Path.Combine(folder, "MenuPage.html")));
            this.webBrowserIndex.Navigate(new Uri(Path.Combine(folder, "IndexPage.html")));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.notifyIcon.Dispose();
            }
            base.Dispose(disposing);
        }

        private void handleDocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            this.isMenuLoaded |= sender == this.webBrowserMenu;
            this.isIndexLoaded |= sender == this.webBrowserIndex;
            if (this.isLoaded || !this.isMenuLoaded || !this.isIndexLoaded)
            {
                return;
            }
            this.isLoaded = true;
            foreach (AbstractPageBase page in new AbstractPageBase[] { this.headerPage, this.menuPage, this.footerPage })
            {
                page.SetHtmlDocument(this.webBrowserMenu.Document);
            }
            foreach (AbstractPageBase page in new AbstractPageBase[] {
                this.homePage, this.errorPage, this.updateSelectionPage, this.downloadAndInstallPage,
                this.downloadOnlyPage, this.historyPage, this.restoreHiddenUpdatesPage, this.updateResultPage })
            {
                page.SetHtmlDocument(this.webBrowserIndex.Document);
            }
            this.homePage.Show();
            this.IndexDocumentCompleted(this, EventArgs.Empty);
        }

        private void handleNavigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            // Once the pages are loaded, the browsers stay on them; links are followed through
            // NavigatingWeb instead.
            e.Cancel = this.isLoaded;
        }

        private void handleNotifyIconClick(object sender, EventArgs e)
        {
            // ShowInTaskbar stays as it is: changing it would create the window again, and the
            // pages with it.
            this.WindowState = FormWindowState.Normal;
            this.ShowingForeground(this, EventArgs.Empty);
        }

        private void forward(AbstractPageBase page)
        {
            page.ShowingUpdateSelectionPage += (sender, e) => this.ShowingUpdateSelectionPage(this, e);
            page.ShowingDownloadAndInstallPage += delegate { this.ShowingDownloadAndInstallPage(this, EventArgs.Empty); };
            page.ShowingDownloadOnlyPage += delegate { this.ShowingDownloadOnlyPage(this, EventArgs.Empty); };
            page.ShowingHistoryPage += delegate { this.ShowingHistoryPage(this, EventArgs.Empty); };
            page.ShowingHiddenUpdatesPage += delegate { this.ShowingHiddenUpdatesPage(this, EventArgs.Empty); };
            page.ShowingOption += delegate { this.ShowingOption(this, EventArgs.Empty); };
            page.ShowingHelp += delegate { this.ShowingHelp(this, EventArgs.Empty); };
            page.CheckingUpdatesAgain += delegate { this.CheckingUpdatesAgain(this, EventArgs.Empty); };
            page.UpdateCatalogTableSelectedItemsChanged += (sender, e) => this.UpdateCatalogTableSelectedItemsChanged(this, e);
            page.UpdateCatalogTableHidingItem += (sender, e) => this.UpdateCatalogTableHidingItem(this, e);
            page.UpdateCatalogTableRestoringHiddenItem += delegate { this.UpdateCatalogTableRestoringHiddenItem(this, EventArgs.Empty); };
            page.UpdateHistoryTableCopying += (sender, e) => this.UpdateHistoryTableCopying(this, e);
            page.UpdateHistoryTableDeleting += (sender, e) => this.UpdateHistoryTableDeleting(this, e);
            page.DownloadingAndInstalling += delegate { this.DownloadingAndInstalling(this, EventArgs.Empty); };
            page.Downloading += delegate { this.Downloading(this, EventArgs.Empty); };
            page.NavigatingWeb += (sender, e) => this.NavigatingWeb(this, e);
        }
    }
}
