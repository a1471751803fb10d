using System;

namespace CaltaTor.MicomTool.Update.Gui
{
    /// <summary>
    /// An update as the pages list it.
    /// </summary>
    public class UpdateCatalogItem
    {
        public string Id { get; set; }

        public string Title { get; set; }

        public string Category { get; set; }

        /// <summary>
        /// Gets or sets the download size in kilobytes; 0 when there is nothing to download.
        /// </summary>
        public int Size { get; set; }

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

        public bool IsSelectable { get; set; }

        public bool IsSelected { get; set; }

        public bool IsHidden { get; set; }
    }
}
