using System;

namespace CaltaTor.MicomTool.Update.Gui
{
    /// <summary>
    /// An update as the pages list it.
    /// </summary>
    public class UpdateCatalogItem
    {
        /// <summary>
        /// Gets or sets the identification of the update.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the title of the update.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Gets or sets the category of the update.
        /// </summary>
        public string Category { get; set; }

        /// <summary>
        /// Gets or sets the download size in kilobytes; 0 when there is nothing to download.
        /// </summary>
        public int Size { get; set; }

        /// <summary>
        /// Gets or sets the description of the update.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the address of the detailed information.
        /// </summary>
        public string DetailedInformation { get; set; }

        /// <summary>
        /// Gets the address of the detailed information, or null when it is not an absolute URI.
        /// </summary>
        public Uri DetailedInformationUri
        {
            get
            {
                Uri uri;
                return Uri.TryCreate(this.DetailedInformation, UriKind.Absolute, out uri) ? uri : null;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the user can select the update.
        /// </summary>
        public bool IsSelectable { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the update is selected.
        /// </summary>
        public bool IsSelected { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the item is hidden from the table.
        /// </summary>
        public bool IsHidden { get; set; }
    }
}
