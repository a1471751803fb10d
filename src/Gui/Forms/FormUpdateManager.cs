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

        public event EventHandler<UpdateSelectionFilterEventArgs> ShowingUpdateSelectionPage = delegate { };
        public event EventHandler ShowingDownloadAndInstallPage = delegate { };
        public event EventHandler ShowingDownloadOnlyPage = delegate { };
        public event EventHandler ShowingHistoryPage = delegate { };
        public event EventHandler ShowingHiddenUpdatesPage = delegate { };
        public event EventHandler ShowingOption = delegate { };
        public event EventHandler ShowingHelp = delegate { };
        public event EventHandler CheckingUpdatesAgain = delegate { };
        public event EventHandler<UpdateCatalogSelectedItemsChangedEventArgs> UpdateCatalogTableSelectedItemsChanged = delegate { };
        public event EventHandler<UpdateCatalogItemEventArgs> UpdateCatalogTableHidingItem = delegate { };
        public event EventHandler UpdateCatalogTableRestoringHiddenItem = delegate { };
        public event EventHandler<UpdateHistoryTableCopyingEventArgs> UpdateHistoryTableCopying = delegate { };
        public event EventHandler<UpdateHistoryTableDeletingEventArgs> UpdateHistoryTableDeleting = delegate { };
        public event EventHandler DownloadingAndInstalling = delegate { };
        public event EventHandler Downloading = delegate { };
        public event EventHandler<NavigatingWebEventArgs> NavigatingWeb = delegate { };

        public void ShowHomePage()
        {
            this.homePage.Show();
        }

        public void ShowErrorPage(string message, string title)
        {
            this.errorPage.Show(message, title);
        }

        public void ShowUpdateSelectionPage(ReadOnlyCollection<UpdateCatalogItem> catalog, string filterName, ReadOnlyCollection<string> categories)
        {
            this.updateSelectionPage.Show(catalog, filterName, categories);
        }

        public void ShowDownloadAndInstallPage(ReadOnlyCollection<UpdateCatalogItem> catalog, ReadOnlyCollection<string> categories)
        {
            this.downloadAndInstallPage.Show(catalog, categories);
        }

        public void ShowDownloadOnlyPage(ReadOnlyCollection<UpdateCatalogItem> catalog, ReadOnlyCollection<string> categories)
        {
            this.downloadOnlyPage.Show(catalog, categories);
        }

        public void ShowHistoryPage(ReadOnlyCollection<UpdateResultItem> history)
        {
            this.historyPage.Show(history);
        }

        public void ShowRestoreHiddenUpdatesPage(ReadOnlyCollection<UpdateCatalogItem> catalog)
        {
            this.restoreHiddenUpdatesPage.Show(catalog);
        }

        public void ShowUpdateResultPage(ReadOnlyCollection<UpdateResultItem> result)
        {
            this.updateResultPage.Show(result);
        }

        public void HideUpdateSelectionPageCatalogItem(string target)
        {
            this.updateSelectionPage.HideCatalogItem(target);
        }

        public void HideRestoreHiddenUpdatesPageCatalogItem(string target)
        {
            this.restoreHiddenUpdatesPage.HideCatalogItem(target);
        }

        public void ShowMenuPage(ReadOnlyCollection<string> filterNames, bool showUpdateSelection, bool showDownloadAndInstall, bool showDownloadOnly, bool showOption)
        {
            this.menuPage.Show(filterNames, showUpdateSelection, showDownloadAndInstall, showDownloadOnly, showOption);
        }

        public void HideMenuPageListItem(bool hideUpdateSelection, bool hideDownloadAndInstall, bool hideDownloadOnly, bool hideOption)
        {
            this.menuPage.HideListItem(hideUpdateSelection, hideDownloadAndInstall, hideDownloadOnly, hideOption);
        }

        public void ShowNotifyIcon(Icon icon, string text)
        {
            this.notifyIcon.Icon = icon;
            this.notifyIcon.Text = text.Length <= NOTIFY_ICON_TEXT_LENGTH ? text : text.Substring(0, NOTIFY_ICON_TEXT_LENGTH);
            this.notifyIcon.Visible = true;
        }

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
