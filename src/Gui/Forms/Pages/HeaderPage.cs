using System;
using System.Windows.Forms;
using CaltaTor.MicomTool.Update.Properties;

namespace CaltaTor.MicomTool.Update.Gui.Forms.Pages {
    /// <summary>
    /// A user control to display the header(logo).
    /// </summary>
    public class HeaderPage : AbstractPageBase {
        private const string ID_A_ELMEREX_LOGO = "aElmerexLogo";
        /// <summary>
        /// A constructor.
        /// </summary>
        public HeaderPage() {
        }
        /// <summary>
        /// Sets the HTML document to be displayed.
        /// </summary>
        /// <param name="document">
        /// An HTML document to be displayed.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// document is a null reference(Nothing in Visual Basic).
        /// </exception>
        public override void SetHtmlDocument(HtmlDocument document) {
            if (document == null) {
                throw new ArgumentNullException("document");
            }
            // Looks up the logo anchor by its fixed id; if the page has no such element, the
            // header stays unclickable and nothing is thrown.
            HtmlElement logo = document.GetElementById(ID_A_ELMEREX_LOGO);
            if (logo != null) {
                // The handler is attached each time a document is set, so it must be called once
                // per loaded document or the click will raise the navigation event several times.
                logo.Click += handleHtmlClickEvent;
            }
        }
        /// <summary>
        /// Handles the ClickEvent of an HTML element.
        /// </summary>
        /// <param name="sender">
        /// The event source.
        /// </param>
        /// <param name="e">
        /// The event data.
        /// </param>
        private void handleHtmlClickEvent(object sender, HtmlElementEventArgs e) {
            // The following event handlings do not throw exception basically because necessary parameter checks are finished.
            if (e != null) {
                HtmlElement anchor = sender as HtmlElement;
                if (anchor != null) {
                    try {
                        NavigatingWebEventArgs args = new NavigatingWebEventArgs();
                        // The href must be an absolute URI, since the Uri constructor is given no
                        // base; a relative or special-format value throws UriFormatException and
                        // no navigation event is raised.
                        args.Destination = new Uri(anchor.GetAttribute("href"));
                        RaiseNavigatingWebEvent(args);
                    } catch (UriFormatException) {
                        // The UriFormatException will catch, because there are cases in which the URI to be displayed is a
                        // special format such as the character encoding specification in the IE, when logo is selected.
                        // In such cases, it is not necessary to navigate WebBrowser.
                    }
                }
                // Cancels the default action of the anchor in every case, so the embedded browser
                // never follows the link itself and navigation happens only through the raised
                // event.
                e.ReturnValue = false;
            }
        }
    }
}
