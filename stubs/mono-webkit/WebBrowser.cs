// Stand-in for the browser engine behind System.Windows.Forms.WebBrowser under Mono.
// Mono's WebBrowser has no HTML engine on Linux, so its Document stays null and DocumentCompleted never
// fires. With MONO_BROWSER_ENGINE=webkit, Mono loads the assembly mono-webkit found beside the exe and creates
// Mono.WebKit.WebBrowser. This one keeps each document as a DOM parsed by HtmlAgilityPack, implements the DOM
// members that WebBrowser, HtmlDocument and HtmlElement call for the program's pages, and shows the document
// plainly: its text, and its links, buttons and check boxes as controls whose click raises the element's
// click. No CSS, layout or script. Members nobody calls throw NotSupportedException.
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using HtmlAgilityPack;
using Mono.WebBrowser;
using Mono.WebBrowser.DOM;

namespace Mono.WebKit {
    /// <summary>The engine Mono's WebBrowser control drives: loads documents and shows the current one.</summary>
    public sealed class WebBrowser : IWebBrowser, INavigation {
        private static readonly string[] blocks = {
            "address", "blockquote", "body", "br", "dd", "div", "dl", "dt", "fieldset", "footer", "form", "h1", "h2",
            "h3", "h4", "h5", "h6", "header", "hr", "li", "ol", "p", "pre", "section", "table", "tbody", "tfoot",
            "thead", "tr", "ul" };
        private static readonly string[] skipped = { "head", "script", "style", "title", "noscript" };
        private Control host;
        private FlowLayoutPanel view;
        private Document document;
        private bool renderPending;

        public bool Initialized { get; private set; }
        public IDocument Document => document;
        public INavigation Navigation => this;

        public event LoadStartedEventHandler LoadStarted;
        public event LoadCommitedEventHandler LoadCommited;
        public event LoadFinishedEventHandler LoadFinished;

        /// <summary>Puts the view into the control Mono hands over by its handle.</summary>
        public bool Load(IntPtr handle, int width, int height) {
            view = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoScroll = true, BackColor = SystemColors.Window };
            host = Control.FromHandle(handle);
            host.Controls.Add(view);
            document = new Document(this, Complete(new HtmlAgilityPack.HtmlDocument()), "about:blank");
            Initialized = true;
            return true;
        }

        public void Go(string url) => Go(url, LoadFlags.None);

        /// <summary>Loads "about:blank", a file:// URI or a local path, raising the load events afterwards
        /// from the message loop, as a browser does.</summary>
        public void Go(string url, LoadFlags flags) {
            if (url == "about:blank") {
                Render("", url, "text/html");
                return;
            }
            Uri uri;
            string path = Uri.TryCreate(url, UriKind.Absolute, out uri) ? uri.IsFile ? uri.LocalPath : null : Path.GetFullPath(url);
            if (path == null) throw new NotSupportedException("Only local files can be loaded: " + url);
            Open(new Uri(path).AbsoluteUri, dom => {
                try {
                    dom.Load(path);
                } catch (System.Exception e) when (e is IOException || e is UnauthorizedAccessException) {
                    dom.LoadHtml("<p>" + WebUtility.HtmlEncode(e.Message) + "</p>");
                }
            });
        }

        /// <summary>Raises the load events again for the current document, which stays as it is: Mono's
        /// Control.Refresh refreshes every child control, and WebBrowser.Refresh reloads.</summary>
        public void Reload(ReloadOption option) => Open(document.Url, null);

        public void Render(string html) => Render(html, "about:blank", "text/html");

        public void Render(string html, string uri, string contentType) => Open(uri ?? "about:blank", dom => dom.LoadHtml(html ?? ""));

        public void Render(byte[] data) => Open("about:blank", dom => dom.Load(new MemoryStream(data), true));

        private void Open(string url, Action<HtmlAgilityPack.HtmlDocument> parse) {
            host.BeginInvoke((MethodInvoker)delegate {
                LoadStarted?.Invoke(this, new LoadStartedEventArgs(url, ""));
                if (parse != null) {
                    var dom = new HtmlAgilityPack.HtmlDocument();
                    parse(dom);
                    document = new Document(this, Complete(dom), url);
                }
                LoadCommited?.Invoke(this, new LoadCommitedEventArgs(url));
                Rebuild();
                LoadFinished?.Invoke(this, new LoadFinishedEventArgs(url));
            });
        }

        /// <summary>Gives a document without an html element one holding a head and a body, as a browser does:
        /// Mono's WebBrowser needs a root element (DocumentText) and a body.</summary>
        private static HtmlAgilityPack.HtmlDocument Complete(HtmlAgilityPack.HtmlDocument dom) {
            if (dom.DocumentNode.Element("html") != null) return dom;
            HtmlNode html = dom.CreateElement("html"), body = dom.CreateElement("body");
            foreach (HtmlNode node in dom.DocumentNode.ChildNodes.Where(n => n.NodeType != HtmlNodeType.Comment).ToList()) {
                node.Remove();
                body.AppendChild(node);
            }
            html.AppendChild(dom.CreateElement("head"));
            html.AppendChild(body);
            dom.DocumentNode.AppendChild(html);
            return dom;
        }

        /// <summary>Rebuilds the view once the current batch of DOM changes is done.</summary>
        internal void Invalidate(Document changed) {
            if (changed != document || renderPending || host.IsDisposed) return;
            renderPending = true;
            host.BeginInvoke((MethodInvoker)Rebuild);
        }

        private void Rebuild() {
            renderPending = false;
            if (view.IsDisposed) return;
            view.SuspendLayout();
            Control[] old = view.Controls.Cast<Control>().ToArray();
            view.Controls.Clear();
            foreach (Control control in old) control.Dispose();
            var text = new StringBuilder();
            Add(document.Html, text);
            Break(text);
            view.ResumeLayout();
        }

        /// <summary>Adds the text and controls of the node's visible children in reading order.</summary>
        private void Add(HtmlNode node, StringBuilder text) {
            foreach (HtmlNode child in node.ChildNodes) {
                if (child.NodeType == HtmlNodeType.Text) {
                    text.Append(HtmlEntity.DeEntitize(child.InnerText));
                    continue;
                }
                Node element = document.Wrap(child);
                if (!Node.IsElement(child) || skipped.Contains(child.Name) || element.IsHidden) continue;
                Control control = CreateControl(element);
                if (control != null) {
                    Flush(text);
                    control.AutoSize = true;
                    control.Enabled = !element.Disabled;
                    view.Controls.Add(control);
                    continue;
                }
                // A block starts and ends a line; a table cell is at least a separate piece of text.
                bool block = blocks.Contains(child.Name), cell = child.Name == "td" || child.Name == "th";
                if (block) Break(text); else if (cell) Flush(text);
                Add(child, text);
                if (block) Break(text); else if (cell) Flush(text);
            }
        }

        private static Control CreateControl(Node element) {
            if (element.Html.Name == "a" && element.HasAttribute("href")) {
                var link = new LinkLabel { Text = Collapse(element.InnerText), UseMnemonic = false };
                if (link.Text.Length == 0) link.Text = element.GetAttribute("href");
                link.LinkClicked += (sender, e) => element.FireEvent("onclick");
                return link;
            }
            Control control;
            string type = element.GetAttribute("type").ToLowerInvariant();
            if (element.Html.Name == "button") {
                control = new Button { Text = Collapse(element.InnerText), UseMnemonic = false };
            } else if (element.Html.Name == "input" && (type == "button" || type == "submit" || type == "reset")) {
                control = new Button { Text = element.GetAttribute("value"), UseMnemonic = false };
            } else if (element.IsCheckBox) {
                control = new CheckBox { Checked = element.HasAttribute("checked"), AutoCheck = false };
            } else {
                return null;
            }
            control.Click += (sender, e) => element.FireEvent("onclick");
            return control;
        }

        private void Flush(StringBuilder text) {
            string line = Collapse(text.ToString());
            text.Clear();
            if (line.Length == 0) return;
            int width = Math.Max(view.ClientSize.Width - 30, 100);
            view.Controls.Add(new Label { Text = line, AutoSize = true, MaximumSize = new Size(width, 0), UseMnemonic = false });
        }

        private void Break(StringBuilder text) {
            Flush(text);
            if (view.Controls.Count > 0) view.SetFlowBreak(view.Controls[view.Controls.Count - 1], true);
        }

        private static string Collapse(string text) => Regex.Replace(text, @"\s+", " ").Trim();

        public void Resize(int width, int height) {
            if (document != null) Invalidate(document);
        }

        public void Shutdown() {
        }

        public void Activate() {
        }

        public void Deactivate() {
        }

        public void FocusIn(FocusOption focus) => view.Focus();

        public void FocusOut() {
        }

        // Subscribed by Mono's WebBrowser; nothing in this engine raises them.
        public event NodeEventHandler MouseClick { add { } remove { } }
        public event EventHandler Focus { add { } remove { } }
        public event CreateNewWindowEventHandler CreateNewWindow { add { } remove { } }
        public event AlertEventHandler Alert { add { } remove { } }
        public event Mono.WebBrowser.ProgressChangedEventHandler ProgressChanged { add { } remove { } }
        public event StatusChangedEventHandler StatusChanged { add { } remove { } }
        public event SecurityChangedEventHandler SecurityChanged { add { } remove { } }
        public event ContextMenuEventHandler ContextMenuShown { add { } remove { } }

        private static NotSupportedException Unsupported() => new NotSupportedException();

        public IWindow Window => throw Unsupported();
        public bool Offline { get => throw Unsupported(); set => throw Unsupported(); }
        public void ExecuteScript(string script) => throw Unsupported();
        public bool Back() => throw Unsupported();
        public bool Forward() => throw Unsupported();
        public void Home() => throw Unsupported();
        public void Reload() => throw Unsupported();
        public void Stop() => throw Unsupported();
        public void Go(int offset) => throw Unsupported();
        public void Go(int offset, bool relative) => throw Unsupported();
        public bool CanGoBack => throw Unsupported();
        public bool CanGoForward => throw Unsupported();
        public int HistoryCount => throw Unsupported();
        public event NodeEventHandler KeyDown { add => throw Unsupported(); remove => throw Unsupported(); }
        public event NodeEventHandler KeyPress { add => throw Unsupported(); remove => throw Unsupported(); }
        public event NodeEventHandler KeyUp { add => throw Unsupported(); remove => throw Unsupported(); }
        public event NodeEventHandler MouseDoubleClick { add => throw Unsupported(); remove => throw Unsupported(); }
        public event NodeEventHandler MouseDown { add => throw Unsupported(); remove => throw Unsupported(); }
        public event NodeEventHandler MouseEnter { add => throw Unsupported(); remove => throw Unsupported(); }
        public event NodeEventHandler MouseLeave { add => throw Unsupported(); remove => throw Unsupported(); }
        public event NodeEventHandler MouseMove { add => throw Unsupported(); remove => throw Unsupported(); }
        public event NodeEventHandler MouseUp { add => throw Unsupported(); remove => throw Unsupported(); }
        public event NavigationRequestedEventHandler NavigationRequested { add => throw Unsupported(); remove => throw Unsupported(); }
    }
}
