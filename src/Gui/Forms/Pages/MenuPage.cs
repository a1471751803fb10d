/*
 * Builds the main menu inside an HtmlDocument supplied through SetHtmlDocument, which must be
 * called before Show or HideListItem. Otherwise both throw InvalidOperationException. Show injects
 * a resource HTML fragment into the menu div and then, for each group, either hides its list item
 * with STYLE_HIDDEN or attaches click handlers that raise the base class navigation events. It
 * also adds one submenu link per filter name. Show expects every id it looks up to exist in that
 * fragment. HideListItem can later hide groups again, and it checks each element for null.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Forms;

using CaltaTor.MicomTool.Update.Properties;

namespace CaltaTor.MicomTool.Update.Gui.Forms.Pages
{
    /// <summary>
    /// メニューページです。
    /// </summary>
    public class MenuPage : AbstractPageBase
    {
        /// <summary>
        /// メニューを表示しているHTML div要素のid属性値
        /// </summary>
        private const string ID_DIV_MENU = "divMenu";

        /// <summary>
        /// 「アップデートの対象を選択する」項目のHTML li要素のid属性値
        /// </summary>
        private const string ID_LI_UPDATE_SELECTION = "liUpdateSelection";
        /// <summary>
        /// 「すべてのアップデートを対象とする」項目のリンクのHTML a要素のid属性値
        /// </summary>
        private const string ID_A_UPDATE_SELECTION_ALL = "aUpdateSelection.All";
        /// <summary>
        /// デバイス別アップデートプランのサブメニューを表示しているHTML ul要素のid属性値
        /// </summary>
        private const string ID_UL_UPDATE_SELECTION_SUBMENU = "ulUpdateSelectionSubmenu";

        /// <summary>
        /// 「アップデートを実行する」項目のHTML li要素のid属性値
        /// </summary>
        private const string ID_LI_UPDATE_EXECUTION = "liUpdateExecution";
        /// <summary>
        /// すべてのアップデートのダウンロード、インストールを行う
        /// </summary>
        private const string ID_LI_DOWNLOAD_AND_INSTALL = "liDownloadAndInstall";
        /// <summary>
        /// すべてのアップデートのダウンロード、インストールを行う
        /// </summary>
        private const string ID_A_DOWNLOAD_AND_INSTALL = "aDownloadAndInstall";
        /// <summary>
        /// すべてのアップデートをダウンロードするだけ行う
        /// </summary>
        private const string ID_LI_DOWNLOAD_ONLY = "liDownloadOnly";
        /// <summary>
        /// すべてのアップデートをダウンロードするだけ行う
        /// </summary>
        private const string ID_A_DOWNLOAD_ONLY = "aDownloadOnly";

        /// <summary>
        /// 「オプション」のHTML li要素のid属性値
        /// </summary>
        private const string ID_LI_UPDATE_OPTION = "liUpdateOption";
        /// <summary>
        /// 履歴の表示
        /// </summary>
        private const string ID_A_HISTORY = "aHistory";
        /// <summary>
        /// HIDDENの表示
        /// </summary>
        private const string ID_A_HIDDEN = "aHidden";
        /// <summary>
        /// オプションの変更
        /// </summary>
        private const string ID_A_CHANGE_OPTION = "aChangeOption";

        /// <summary>
        /// ヘルプ
        /// </summary>
        private const string ID_A_HELP = "aHelp";
        /// <summary>
        /// 終了
        /// </summary>
        private const string ID_A_EXIT = "aExit";
        /// <summary>
        /// 未定義のURLに割り当てるダミー値。空文字などにするとインターネットからの接続が試行される。
        /// </summary>
        private const string HREF_DUMMY = "#";

        /// <summary>
        /// ページを表示する<see cref="HtmlDocument"/>。
        /// </summary>
        private HtmlDocument document;

        /// <summary>
        /// <see cref="MenuPage"/>の新しいインスタンスを初期化します。
        /// </summary>
        public MenuPage() : base()
        {
        }

        /// <summary>
        /// <see cref="MenuPage"/>を表示します。
        /// </summary>
        /// <param name="filterNames">スコープ内のデバイスでサポートされているフィルター名の一覧。</param>
        /// <param name="showUpdateSelection">「アップデートの対象を選択する」項目を表示する場合はtrue、表示しない場合はfalse。</param>
        /// <param name="showDownloadAndInstall">「すべてのアップデートを行う」項目を表示する場合はtrue、表示しない場合はfalse。</param>
        /// <param name="showDownloadOnly">「すべてのアップデートをダウンロードだけ行う」項目を表示する場合はtrue、表示しない場合はfalse。</param>
        /// <param name="showOption">「オプションの変更」を表示する場合はtrue、表示しない場合はfalse。</param>
        /// <exception cref="ArgumentNullException">
        /// 引数<paramref name="filterNames"/>がnullです。
        /// </exception>
        public void Show(ReadOnlyCollection<string> filterNames, bool showUpdateSelection,
                            bool showDownloadAndInstall, bool showDownloadOnly, bool showOption)
        {
            // The null check happens even when showUpdateSelection is false and the list would not
            // be used.
            if (filterNames == null)
            {
                throw new ArgumentNullException("filterNames");
            }

            // document is assigned only through SetHtmlDocument.
            if (this.document == null)
            {
                throw new InvalidOperationException();
            }

            // 表示内容を設定
            HtmlElement divMenu = this.document.GetElementById(ID_DIV_MENU);
            // Without the menu div, Show does nothing further: no content, no handlers, no hiding.
            if (divMenu != null)
            {
                // This must come first. Every GetElementById call below looks up elements that
                // exist only once this fragment is in place.
                divMenu.InnerHtml = Resources.MenuPageDivMenu;

                // [アップデートの対象を選択する]
                HtmlElement liUpdateSelection = this.document.GetElementById(ID_LI_UPDATE_SELECTION);
                // A hidden item gets no handlers attached.
                if (!showUpdateSelection)
                {
                    liUpdateSelection.Style = AbstractPageBase.STYLE_HIDDEN;
                }
                else
                {
                    // [すべてのアップデートを対象とする]
                    HtmlElement aUpdateSelectionAll = this.document.GetElementById(ID_A_UPDATE_SELECTION_ALL);
                    aUpdateSelectionAll.Click += (sender, e) =>
                    {
                        // An empty string means all updates. The submenu links below pass their
                        // filter name instead.
                        this.RaiseShowingUpdateSelectionPageEvent(string.Empty);
                        e.ReturnValue = false;
                    };

                    // フィルター単位でサブメニューを追加　[デバイス別にアップデートを対象とする]
                    if (filterNames != null)
                    {
                        // Submenu entries are appended in the order of filterNames, one li/a pair
                        // per name. An empty collection adds none.
                        HtmlElement ulUpdateSelectionSubMenu = this.document.GetElementById(ID_UL_UPDATE_SELECTION_SUBMENU);
                        foreach (string item in filterNames)
                        {
                            HtmlElement li = this.document.CreateElement("li");
                            HtmlElement aUpdateSelectionSubmenu = this.document.CreateElement("a");
                            aUpdateSelectionSubmenu.SetAttribute("href", HREF_DUMMY);
                            aUpdateSelectionSubmenu.InnerText = item;
                            // aUpdateSelectionSubmenu is declared inside the loop, so each lambda
                            // captures its own link and raises that link's text when clicked.
                            aUpdateSelectionSubmenu.Click += (sender, e) =>
                            {
                                this.RaiseShowingUpdateSelectionPageEvent(aUpdateSelectionSubmenu.InnerText);
                                // Without this, the "#" href would be followed on click.
                                e.ReturnValue = false;
                            };

                            li.AppendChild(aUpdateSelectionSubmenu);
                            ulUpdateSelectionSubMenu.AppendChild(li);
                        }
                    }
                }

                // [アップデートを実行する]
                HtmlElement liUpdateExecution = this.document.GetElementById(ID_LI_UPDATE_EXECUTION);
                // The execution group is hidden only when both sub-items are off. Otherwise each
                // sub-item is decided separately. For example, showDownloadAndInstall false and
                // showDownloadOnly true keeps the group visible and hides only the
                // download-and-install item.
                if (!showDownloadAndInstall && !showDownloadOnly)
                {
                    liUpdateExecution.Style = AbstractPageBase.STYLE_HIDDEN;
                }
                else
                {
                    // [すべてのアップデートのインストールを行う]
                    HtmlElement liDownloadAndInstall = this.document.GetElementById(ID_LI_DOWNLOAD_AND_INSTALL);
                    if (!showDownloadAndInstall)
                    {
                        liDownloadAndInstall.Style = AbstractPageBase.STYLE_HIDDEN;
                    }
                    else
                    {
                        HtmlElement aDownloadAndInstall = this.document.GetElementById(ID_A_DOWNLOAD_AND_INSTALL);
                        aDownloadAndInstall.Click += (sender, e) =>
                        {
                            this.RaiseShowingDownloadAndInstallPageEvent();
                            e.ReturnValue = false;
                        };
                    }

                    // [ダウンロードをするだけ行う]
                    HtmlElement liDownloadOnly = this.document.GetElementById(ID_LI_DOWNLOAD_ONLY);
                    if (!showDownloadOnly)
                    {
                        liDownloadOnly.Style = AbstractPageBase.STYLE_HIDDEN;
                    }
                    else
                    {
                        HtmlElement aDownloadOnly = this.document.GetElementById(ID_A_DOWNLOAD_ONLY);
                        aDownloadOnly.Click += (sender, e) =>
                        {
                            this.RaiseShowingDownloadOnlyPageEvent();
                            e.ReturnValue = false;
                        };
                    }
                }

                // [オプションの変更]
                HtmlElement liUpdateOption = this.document.GetElementById(ID_LI_UPDATE_OPTION);
                // One flag controls the history, hidden-updates and change-settings links
                // together.
                if (!showOption)
                {
                    liUpdateOption.Style = AbstractPageBase.STYLE_HIDDEN;
                }
                else
                {
                    // History
                    HtmlElement aHistory = this.document.GetElementById(ID_A_HISTORY);
                    // Each option link raises its own page event and cancels the "#" navigation.
                    aHistory.Click += (sender, e) =>
                    {
                        this.RaiseShowingHistoryPageEvent();
                        e.ReturnValue = false;
                    };

                    // HIDDEN updates
                    HtmlElement aHidden = this.document.GetElementById(ID_A_HIDDEN);
                    aHidden.Click += (sender, e) =>
                    {
                        this.RaiseShowingHiddenUpdatesPageEvent();
                        e.ReturnValue = false;
                    };

                    // Change settings
                    HtmlElement aChangeOption = this.document.GetElementById(ID_A_CHANGE_OPTION);
                    aChangeOption.Click += (sender, e) =>
                    {
                        this.RaiseShowingOptionEvent();
                        e.ReturnValue = false;
                    };
                }

                // [ヘルプ]
                HtmlElement aHelp = this.document.GetElementById(ID_A_HELP);
                // Help and exit are wired whatever the flags are, so they are always usable once
                // the menu div exists.
                aHelp.Click += (sender, e) =>
                {
                    this.RaiseShowingHelpEvent();
                    e.ReturnValue = false;
                };

                // [終了]
                HtmlElement aExit = this.document.GetElementById(ID_A_EXIT);
                aExit.Click += (sender, e) =>
                {
                    this.RaiseExitingEvent();
                    e.ReturnValue = false;
                };
            }
        }

        /// <summary>
        /// 指定されたIdのリストを隠します。
        /// </summary>
        /// <param name="hideUpdateSelection">bool型</param>
        /// <param name="hideDownloadAndInstall">bool型</param>
        /// <param name="hideDownloadOnly">bool型</param>
        /// <param name="hideOption">bool型</param>
        public void HideListItem(bool hideUpdateSelection,
            bool hideDownloadAndInstall, bool hideDownloadOnly, bool hideOption)
        {
            // HideListItem only sets STYLE_HIDDEN and never clears it, so it can narrow a shown
            // menu but cannot restore a hidden item. Handlers already attached by Show stay
            // attached.
            if (this.document == null)
            {
                throw new InvalidOperationException();
            }

            HtmlElement liUpdateSelection;
            HtmlElement liUpdateExecution;
            HtmlElement liDownloadAndInstall;
            HtmlElement liDownloadOnly;
            HtmlElement liUpdateOption;

            if (hideUpdateSelection)
            {
                liUpdateSelection = this.document.GetElementById(ID_LI_UPDATE_SELECTION);
                // Each lookup is null-checked, so a missing element is skipped instead of failing.
                if (liUpdateSelection != null)
                {
                    liUpdateSelection.Style = AbstractPageBase.STYLE_HIDDEN;
                }
            }

            // Same rule as Show: when both are hidden, the whole execution group is hidden.
            // Otherwise only the chosen sub-items are hidden.
            if (hideDownloadAndInstall && hideDownloadOnly)
            {
                liUpdateExecution = this.document.GetElementById(ID_LI_UPDATE_EXECUTION);
                if (liUpdateExecution != null)
                {
                    liUpdateExecution.Style = AbstractPageBase.STYLE_HIDDEN;
                }
            }
            else
            {
                if (hideDownloadAndInstall)
                {
                    liDownloadAndInstall = this.document.GetElementById(ID_LI_DOWNLOAD_AND_INSTALL);
                    if (liDownloadAndInstall != null)
                    {
                        liDownloadAndInstall.Style = AbstractPageBase.STYLE_HIDDEN;
                    }
                }

                if (hideDownloadOnly)
                {
                    liDownloadOnly = this.document.GetElementById(ID_LI_DOWNLOAD_ONLY);
                    if (liDownloadOnly != null)
                    {
                        liDownloadOnly.Style = AbstractPageBase.STYLE_HIDDEN;
                    }
                }
            }

            if (hideOption)
            {
                liUpdateOption = this.document.GetElementById(ID_LI_UPDATE_OPTION);
                if (liUpdateOption != null)
                {
                    liUpdateOption.Style = AbstractPageBase.STYLE_HIDDEN;
                }
            }
        }

        /// <summary>
        /// ページを表示する<see cref="HtmlDocument"/>を指定します。
        /// </summary>
        /// <param name="document">ページを表示する<see cref="HtmlDocument"/>。<paramref name="document"/>で指定する
        /// <see cref="HtmlDocument"/>には、「html/lib/page/MenuPage.html」で作られたHTMLが表示されていなければなりません。</param>
        public override void SetHtmlDocument(System.Windows.Forms.HtmlDocument document)
        {
            // Stored without checks. A null document makes later Show or HideListItem calls throw
            // InvalidOperationException.
            this.document = document;
        }
    }
}
