/*
 * Builds and maintains an HTML table of update catalog items inside a WebBrowser HtmlDocument,
 * keeping each item's selected and hidden flags in step with the rendered rows. CreateTable loads
 * the items, keyed by Id, and an optional category order. SetTableBody must then render them into
 * a tbody and record that element's document; Hide and SelectAllSelectableItems later use the
 * document to find rows and checkboxes by generated ids. Clicks on rendered elements update item
 * state and raise SelectedItemsChanged, HidingItem or NavigatingWeb for the host. Each row's
 * expand or collapse state is kept only in its class name.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using CaltaTor.MicomTool.Update;
using CaltaTor.MicomTool.Update.Properties;
using System.Windows.Forms;

namespace CaltaTor.MicomTool.Update.Gui.Forms.Pages
{
    /// <summary>
    /// One instance tracks one rendered document at a time, because each SetTableBody call
    /// overwrites document.
    /// </summary>
    internal class UpdateCatalogTable
    {
        #region Constructors

        internal UpdateCatalogTable()
        {
        }

        #endregion Constructors



        #region Properties

        internal Collection<UpdateCatalogItem> SelectedItems
        {
            [SuppressMessage("Microsoft.Design", "CA1006")]
            get
            {
                // Holds the items whose IsSelected is set, in dictionary enumeration order. Hide
                // clears IsSelected, so hidden items normally don't appear here.
                Collection<UpdateCatalogItem> result = new Collection<UpdateCatalogItem>();
                foreach (UpdateCatalogItem item in items.Values)
                {
                    if (item.IsSelected) result.Add(item);
                }
                return result;
            }
        }

        #endregion Properties



        #region Methods (Public)

        [SuppressMessage("Microsoft.Design", "CA1062")]
        internal void CreateTable(
            ReadOnlyCollection<UpdateCatalogItem> catalog)
        {
            // Replaces any previous contents. This overload empties categories, so SetTableBody
            // renders a single flat list.
            if (catalog == null) throw new ArgumentNullException("catalog");
            this.categories.Clear();
            this.items.Clear();
            foreach (UpdateCatalogItem item in catalog)
            {
                // Null items and null Ids are skipped. A duplicate Id makes Dictionary.Add throw
                // ArgumentException, which is swallowed, so the first item with a given Id wins.
                if (item == null || item.Id == null) continue;
                try
                {
                    this.items.Add(item.Id, item);
                }
                catch (ArgumentException)
                {
                    continue;
                }
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1062")]
        internal void CreateTable(
            ReadOnlyCollection<UpdateCatalogItem> catalog,
            ReadOnlyCollection<string> categories)
        {
            if (catalog == null) throw new ArgumentNullException("catalog");
            if (categories == null) throw new ArgumentNullException("categories");
            this.categories.Clear();
            foreach (string category in categories)
            {
                // Null names are dropped. The list order sets the order in which categories are
                // rendered and the numeric part of their element ids.
                if (category == null) continue;
                this.categories.Add(category);
            }
            this.items.Clear();
            foreach (UpdateCatalogItem item in catalog)
            {
                if (item == null || item.Id == null) continue;
                try
                {
                    this.items.Add(item.Id, item);
                }
                catch (ArgumentException)
                {
                    continue;
                }
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1062")]
        internal bool IsEmpty()
        {
            // True both for an empty table and for one whose items are all hidden.
            foreach (UpdateCatalogItem item in this.items.Values)
            {
                if (!item.IsHidden) return false;
            }
            return true;
        }

        [SuppressMessage("Microsoft.Design", "CA1062")]
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
        internal void SetTableBody(
            HtmlElement tbody,
            bool showCheckBox, bool showHideButton)
        {
            if (tbody == null) throw new ArgumentNullException("tbody");
            // Keeps the tbody's document for the later id lookups in Hide and
            // SelectAllSelectableItems, which depend on this call having run.
            this.document = tbody.Document;
            // With no categories every item is rendered in one flat list. With categories, only
            // items whose Category matches a listed name ordinally are rendered, each under its
            // category's rows.
            if (this.categories.Count == 0)
            {
                setItemsTableBody(tbody,
                    this.items.Values, showCheckBox, showHideButton);
            }
            else
            {
                foreach (string category in this.categories)
                {
                    // A category with no visible items, including one with no items at all, gets
                    // no rows.
                    if (isHiddenAll(category)) continue;
                    // Each category yields two rows: a header row holding the toggle icon and the
                    // name, and an items row holding a nested table of that category's items. Ids
                    // come from the category's list index; the second category, for example, gives
                    // trCategoryRow.1 and trItemsRow.1.
                    HtmlElement trCategory = this.document.CreateElement("tr");
                    trCategory.SetAttribute("className", CATEGORY_ROW);
                    trCategory.SetAttribute(
                        "id", getIdAttribute("tr", CATEGORY_ROW,
                        getCategoryId(category)));
                    tbody.AppendChild(trCategory);
                    HtmlElement thExpandCollapseCellForCategory =
                        this.document.CreateElement("th");
                    thExpandCollapseCellForCategory.SetAttribute(
                        "className", EXPAND_COLLAPSE_CELL);
                    trCategory.AppendChild(thExpandCollapseCellForCategory);
                    HtmlElement imgExpandColapseIcon =
                        createExpandCollapseIcon();
                    thExpandCollapseCellForCategory.AppendChild(
                        imgExpandColapseIcon);
                    HtmlElement thCategory =
                        this.document.CreateElement("th");
                    trCategory.AppendChild(thCategory);
                    HtmlElement aCategory =
                        this.document.CreateElement("a");
                    aCategory.InnerText = category;
                    aCategory.SetAttribute("href", HREF_DUMMY);
                    thCategory.AppendChild(aCategory);
                    HtmlElement trItems = this.document.CreateElement("tr");
                    trItems.SetAttribute(
                        "id", getIdAttribute("tr", ITEMS_ROW,
                        getCategoryId(category)));
                    // The items row starts in the expanded state, and toggleExpandCollapse reads
                    // this class name to decide which way to switch.
                    trItems.SetAttribute("className", EXPAND_ICON);
                    tbody.AppendChild(trItems);
                    HtmlElement tdCells =
                        this.document.CreateElement("td");
                    tdCells.SetAttribute("className", EXPAND_COLLAPSE_CELL);
                    trItems.AppendChild(tdCells);
                    HtmlElement tdTable = this.document.CreateElement("td");
                    trItems.AppendChild(tdTable);
                    HtmlElement table = this.document.CreateElement("table");
                    tdTable.AppendChild(table);
                    HtmlElement table_tbody =
                        this.document.CreateElement("tbody");
                    table.AppendChild(table_tbody);
                    setItemsTableBody(table_tbody,
                        getCategorizedItems(category), showCheckBox,
                        showHideButton);
                    // trItems and the icon are declared inside the loop, so each handler toggles
                    // only its own category's rows.
                    imgExpandColapseIcon.Click += delegate(
                        Object sender, HtmlElementEventArgs e)
                    {
                        toggleExpandCollapse(trItems, imgExpandColapseIcon);
                    };
                    aCategory.Click += delegate(
                        Object sender, HtmlElementEventArgs e)
                    {
                        toggleExpandCollapse(trItems, imgExpandColapseIcon);
                        // Cancels the default navigation to the dummy href so the page stays where
                        // it is.
                        e.ReturnValue = false;
                    };
                }
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1062")]
        internal void Hide(string target)
        {
            if (target == null) throw new ArgumentNullException("target");
            // Returns before the document check when nothing is visible, so on an empty or fully
            // hidden table Hide does nothing even before rendering.
            if (IsEmpty()) return;
            if (this.document == null)
            {
                throw new InvalidOperationException();
            }
            // A target Id that isn't in the table is ignored.
            if (this.items.ContainsKey(target))
            {
                this.items[target].IsHidden = true;
                // A hidden item is also deselected, and SelectedItemsChanged is raised even if the
                // item wasn't selected before.
                this.items[target].IsSelected = false;
                if (this.SelectedItemsChanged != null)
                {
                    this.SelectedItemsChanged.Invoke(this, EventArgs.Empty);
                }
                string category = this.items[target].Category;
                // Hiding the last visible item of a category hides the whole category, both header
                // and items rows; otherwise only this item's head and body rows are hidden. A
                // lookup returns null when a row was never rendered, and that case is tolerated.
                // When categories exist, an item whose Category is null makes isHiddenAll throw
                // ArgumentNullException.
                if (0 < this.categories.Count && isHiddenAll(category))
                {
                    HtmlElement trCategory =
                        this.document.GetElementById(getIdAttribute(
                        "tr", CATEGORY_ROW, getCategoryId(category)));
                    if (trCategory != null) trCategory.Style = STYLE_HIDDEN;
                    HtmlElement trItems =
                        this.document.GetElementById(getIdAttribute(
                        "tr", ITEMS_ROW, getCategoryId(category)));
                    if (trItems != null) trItems.Style = STYLE_HIDDEN;
                }
                else
                {
                    HtmlElement trItemHead =
                        this.document.GetElementById(getIdAttribute(
                        "tr", ITEM_HEAD_ROW, target));
                    if (trItemHead != null) trItemHead.Style = STYLE_HIDDEN;
                    HtmlElement trItemBody =
                        this.document.GetElementById(getIdAttribute(
                        "tr", ITEM_BODY_ROW, target));
                    if (trItemBody != null) trItemBody.Style = STYLE_HIDDEN;
                }
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1062")]
        internal void SelectAllSelectableItems()
        {
            // Unlike Hide, this does nothing, without an exception, before SetTableBody has run.
            if (this.document == null)
            {
                return;
            }
            bool changed = false;
            foreach (UpdateCatalogItem item in items.Values)
            {
                if (!item.IsSelectable) continue;
                if (item.IsSelected) continue;
                // A hidden item has no row to select it in, so it stays out of SelectedItems.
                if (item.IsHidden) continue;
                changed = true;
                item.IsSelected = true;
                // Every rendered selectable item has a checkbox with this id even when
                // showCheckBox was false, because setCheckBox only hides the box. An item that was
                // never rendered, such as one whose category isn't listed, has no checkbox and
                // causes the exception below.
                HtmlElement input = this.document.GetElementById(
                    getIdAttribute("input", CHECK_BOX_CELL, item.Id));
                if (input == null)
                {
                    // Every selectable, rendered item is expected to have a checkbox.
                    throw new InvalidOperationException();
                }
                // Setting the attribute checks the box on the page without running its Click
                // handler, which is why IsSelected is set directly above.
                input.SetAttribute("checked", "True");
            }
            // Raised at most once, and only if at least one item changed.
            if (changed && this.SelectedItemsChanged != null)
            {
                this.SelectedItemsChanged.Invoke(this, EventArgs.Empty);
            }
        }

        #endregion Methods (Public)

        #region Events

        /// <summary>
        /// Each event starts with an empty handler, so it is never null; HidingItem and
        /// NavigatingWeb are invoked without a null check.
        /// </summary>
        internal event EventHandler SelectedItemsChanged = delegate { };

        /// <summary>
        /// Raised by an item's hide button with the item's Id. The table itself changes only when
        /// Hide is called afterwards.
        /// </summary>
        internal event EventHandler<UpdateCatalogItemEventArgs>
            HidingItem = delegate { };

        /// <summary>
        /// Raised in place of following a detail link, carrying the link's URI so the host chooses
        /// how to open it.
        /// </summary>
        internal event EventHandler<NavigatingWebEventArgs>
            NavigatingWeb = delegate { };

        #endregion Events



        #region Methods (Private)

        [SuppressMessage("Microsoft.Design", "CA1062")]
        private List<UpdateCatalogItem> getCategorizedItems(string category)
        {
            if (category == null) throw new ArgumentNullException("category");
            List<UpdateCatalogItem> list = new List<UpdateCatalogItem>();
            foreach (UpdateCatalogItem item in this.items.Values)
            {
                // The match is ordinal and case-sensitive, and items with a null Category never
                // match.
                if (!category.Equals(item.Category,
                    StringComparison.Ordinal))
                {
                    continue;
                }
                list.Add(item);
            }
            return list;
        }

        [SuppressMessage("Microsoft.Design", "CA1062")]
        private bool isHiddenAll(string category)
        {
            if (category == null) throw new ArgumentNullException("category");
            // Returns true for a category with no items, because the loop finds nothing to reject.
            foreach (UpdateCatalogItem item in getCategorizedItems(category))
            {
                if (!item.IsHidden) return false;
            }
            return true;
        }

        private string getCategoryId(string category)
        {
            // Returns the category's position in categories as text: index 0 gives "0", and a name
            // not in the list gives "-1".
            return this.categories.IndexOf(category).ToString(
                CultureInfo.InvariantCulture);
        }

        private static string getIdAttribute(
            string elementName, string location, string id)
        {
            // For example, ("tr", ITEM_HEAD_ROW, "X1") gives "trItemHeadRow.X1". SetTableBody and
            // Hide must build ids the same way for Hide to find the rows that were rendered.
            return elementName + location + "." + id;
        }

        [SuppressMessage("Microsoft.Design", "CA1062")]
        private HtmlElement createExpandCollapseIcon()
        {
            if (this.document == null)
            {
                throw new InvalidOperationException();
            }
            // A new icon starts as expanded, matching the initial class of the row it toggles.
            HtmlElement img = this.document.CreateElement("img");
            img.SetAttribute("className", EXPAND_ICON);
            img.SetAttribute(
                "src", imageExpanded.ToString());
            img.SetAttribute("width", EXPAND_COLLAPSE_ICON_WIDTH);
            img.SetAttribute("height", EXPAND_COLLAPSE_ICON_HEIGHT);
            return img;
        }

        [SuppressMessage("Microsoft.Design", "CA1062")]
        private void setCheckBox(HtmlElement input,
            UpdateCatalogItem item, bool show)
        {
            if (input == null) throw new ArgumentNullException("input");
            if (item == null) throw new ArgumentNullException("item");
            // A hidden box still exists and stays unchecked; IsSelected isn't changed here.
            if (!show)
            {
                input.Style = STYLE_HIDDEN;
            }
            else if (item.IsSelected)
            {
                input.SetAttribute("checked", "True");
            }
            // After each click the box's checked state is read back as text and compared with
            // "True", ignoring case, so the item follows what the user sees.
            input.Click += delegate(Object sender,
                HtmlElementEventArgs e)
            {
                item.IsSelected = input.GetAttribute("checked").Equals(
                    "True", StringComparison.OrdinalIgnoreCase);
                if (this.SelectedItemsChanged != null)
                {
                    this.SelectedItemsChanged.Invoke(this, EventArgs.Empty);
                }
            };
        }

        [SuppressMessage("Microsoft.Design", "CA1062")]
        private void setItemsTableBody(HtmlElement tbody,
            IEnumerable<UpdateCatalogItem> items,
            bool showCheckBox, bool showHideButton)
        {
            if (tbody == null) throw new ArgumentNullException("tbody");
            if (items == null) throw new ArgumentNullException("items");
            if (this.document == null)
            {
                throw new InvalidOperationException();
            }
            foreach (UpdateCatalogItem item in items)
            {
                if (item == null)
                {
                    throw InternalError.CreateArgumentException(
                        "items", null);
                }
                // Hidden items get no rows, so Hide and the id lookups must cope with their
                // absence.
                if (item.IsHidden) continue;
                // A per-iteration copy, so each handler below keeps its own item whatever the
                // language version's scoping of the foreach variable.
                UpdateCatalogItem target = item;
                // Each item yields two rows: a head row with the checkbox cell, toggle icon and
                // title link, and a body row with the details. Both rows are identified by the
                // item's Id.
                HtmlElement trItemHead = this.document.CreateElement("tr");
                trItemHead.SetAttribute("className", ITEM_HEAD_ROW);
                trItemHead.SetAttribute(
                    "id", getIdAttribute("tr", ITEM_HEAD_ROW,
                    target.Id));
                tbody.AppendChild(trItemHead);
                HtmlElement tdCheckBox =
                    this.document.CreateElement("td");
                tdCheckBox.SetAttribute("className", CHECK_BOX_CELL);
                trItemHead.AppendChild(tdCheckBox);
                // An item that isn't selectable gets an empty checkbox cell, so it can't be
                // selected by clicking.
                if (target.IsSelectable)
                {
                    HtmlElement input =
                        this.document.CreateElement("input");
                    input.SetAttribute("id", getIdAttribute("input",
                        CHECK_BOX_CELL, target.Id));
                    input.SetAttribute("type", "checkbox");
                    tdCheckBox.AppendChild(input);
                    setCheckBox(input, target, showCheckBox);
                }
                HtmlElement tdExpandCollapseCell =
                    this.document.CreateElement("td");
                tdExpandCollapseCell.SetAttribute(
                    "className", EXPAND_COLLAPSE_CELL);
                trItemHead.AppendChild(tdExpandCollapseCell);
                HtmlElement imgExpandColapseIcon = createExpandCollapseIcon();
                tdExpandCollapseCell.AppendChild(imgExpandColapseIcon);
                HtmlElement tdCaption =
                    this.document.CreateElement("td");
                trItemHead.AppendChild(tdCaption);
                HtmlElement aCaption = this.document.CreateElement("a");
                aCaption.InnerText = target.Title;
                aCaption.SetAttribute("href", HREF_DUMMY);
                tdCaption.AppendChild(aCaption);
                HtmlElement trItemBody =
                    this.document.CreateElement("tr");
                trItemBody.SetAttribute("id", getIdAttribute("tr",
                    ITEM_BODY_ROW, target.Id));
                // The body row starts expanded, shown with the expand class.
                trItemBody.SetAttribute("className", EXPAND_ICON);
                tbody.AppendChild(trItemBody);
                HtmlElement tdCheckBoxCell = this.document.CreateElement("td");
                tdCheckBoxCell.SetAttribute("className", CHECK_BOX_CELL);
                trItemBody.AppendChild(tdCheckBoxCell);
                HtmlElement tdExpandCollapseCellForItem =
                    this.document.CreateElement("td");
                tdExpandCollapseCellForItem.SetAttribute(
                    "className", EXPAND_COLLAPSE_CELL);
                trItemBody.AppendChild(tdExpandCollapseCellForItem);
                HtmlElement body = createItemBody(target, showHideButton);
                trItemBody.AppendChild(body);
                imgExpandColapseIcon.Click += delegate(
                    Object sender, HtmlElementEventArgs e)
                {
                    toggleExpandCollapse(trItemBody, imgExpandColapseIcon);
                };
                aCaption.Click += delegate(
                    Object sender, HtmlElementEventArgs e)
                    {
                        toggleExpandCollapse(trItemBody, imgExpandColapseIcon);
                        e.ReturnValue = false;
                    };
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1062")]
        private HtmlElement createItemBody(
            UpdateCatalogItem item, bool showHideButton)
        {
            if (item == null) throw new ArgumentNullException("item");
            if (this.document == null)
            {
                throw new InvalidOperationException();
            }
            HtmlElement result = this.document.CreateElement("td");
            HtmlElement pSize = this.document.CreateElement("p");
            // The size is formatted for the current UI culture and placed into the resource text.
            pSize.InnerText = string.Format(
                CultureInfo.CurrentUICulture,
                Resources.UpdateCatalogTablePDownloadSize,
                item.Size.ToString(CultureInfo.CurrentUICulture));
            result.AppendChild(pSize);
            HtmlElement pDetail = this.document.CreateElement("p");
            result.AppendChild(pDetail);
            HtmlElement spanDetail = this.document.CreateElement("span");
            spanDetail.InnerText = item.Description + Environment.NewLine;
            pDetail.AppendChild(spanDetail);
            if (item.DetailedInformationUri != null)
            {
                HtmlElement aDetail =
                    this.document.CreateElement("a");
                aDetail.SetAttribute("href",
                    item.DetailedInformationUri.ToString());
                aDetail.InnerText = Resources.UpdateCatalogTableADetail;
                aDetail.Click += delegate(
                    Object sender, HtmlElementEventArgs e)
                {
                    // Cancels the browser's own navigation to the href and passes the URI to
                    // NavigatingWeb handlers instead.
                    e.ReturnValue = false;
                    NavigatingWebEventArgs navigatingArgs =
                        new NavigatingWebEventArgs();
                    navigatingArgs.Destination = item.DetailedInformationUri;
                    this.NavigatingWeb(this, navigatingArgs);
                    return;
                };
                pDetail.AppendChild(aDetail);
            }
            if (showHideButton)
            {
                HtmlElement pHide = this.document.CreateElement("p");
                result.AppendChild(pHide);
                HtmlElement hideButton =
                    this.document.CreateElement("input");
                hideButton.SetAttribute("type", "button");
                hideButton.SetAttribute(
                    "value", Resources.UpdateCatalogTableInputHide);
                hideButton.Click += delegate(
                    Object sender, HtmlElementEventArgs e)
                {
                    UpdateCatalogItemEventArgs hidingArgs =
                        new UpdateCatalogItemEventArgs();
                    // Only the Id is passed, and the item stays visible until something calls
                    // Hide.
                    hidingArgs.Item = item.Id;
                    this.HidingItem(this, hidingArgs);
                    return;
                };
                pHide.AppendChild(hideButton);
            }
            return result;
        }

        private static void toggleExpandCollapse(
            HtmlElement target, HtmlElement icon)
        {
            if (target == null) throw new ArgumentNullException("target");
            if (icon == null) throw new ArgumentNullException("icon");
            // The row's class name is its only state record. ExpandIcon means shown, so a click
            // hides the row and switches the icon to collapsed; any other class shows the row
            // again.
            if (target.GetAttribute("className").Equals(
                EXPAND_ICON, StringComparison.Ordinal))
            {
                target.Style = STYLE_HIDDEN;
                target.SetAttribute("className", COLLAPSE_ICON);
                icon.SetAttribute("className", COLLAPSE_ICON);
                icon.SetAttribute(
                    "src", imageCollapsed.ToString());
            }
            else
            {
                // An empty inline style removes display:none, so the row displays normally again.
                target.Style = String.Empty;
                target.SetAttribute("className", EXPAND_ICON);
                icon.SetAttribute("className", EXPAND_ICON);
                icon.SetAttribute(
                    "src", imageExpanded.ToString());
            }
        }

        #endregion Methods (Private)



        #region Fields

        /// <summary>
        /// The inline style used for hidden rows and hidden checkboxes.
        /// </summary>
        private const string STYLE_HIDDEN = "display:none;";
        private const string CATEGORY_ROW = "CategoryRow";
        private const string EXPAND_COLLAPSE_CELL = "ExpandCollapseCell";
        /// <summary>
        /// Serves both as the icon's class and as the expanded-state marker on the rows the icon
        /// toggles; COLLAPSE_ICON does the same for the collapsed state.
        /// </summary>
        private const string EXPAND_ICON = "ExpandIcon";
        private const string COLLAPSE_ICON = "CollapseIcon";
        private const string ITEMS_ROW = "ItemsRow";
        private const string ITEM_HEAD_ROW = "ItemHeadRow";
        private const string ITEM_BODY_ROW = "ItemBodyRow";
        private const string CHECK_BOX_CELL = "CheckBoxCell";
        private const string HREF_DUMMY = "#";
        private const string EXPAND_COLLAPSE_ICON_WIDTH = "16";
        private const string EXPAND_COLLAPSE_ICON_HEIGHT = "16";

        /// <summary>
        /// Relative URIs, which the browser resolves against the document's location.
        /// </summary>
        private static readonly Uri imageCollapsed =
            new Uri("img/Collapsed.gif", UriKind.Relative);
        private static readonly Uri imageExpanded =
            new Uri("img/Expanded.gif", UriKind.Relative);

        /// <summary>
        /// Set by SetTableBody and null before it runs.
        /// </summary>
        private HtmlDocument document;
        /// <summary>
        /// Keys are item Ids compared ordinally, in line with the ordinal comparisons elsewhere in
        /// this class.
        /// </summary>
        private Dictionary<string, UpdateCatalogItem> items =
            new Dictionary<string, UpdateCatalogItem>(
                StringComparer.Ordinal);
        /// <summary>
        /// The order in this list is both the render order and the source of the category index
        /// ids.
        /// </summary>
        private List<string> categories = new List<string>();

        #endregion Fields
    }
}
