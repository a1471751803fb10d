// Stand-in for the browser engine's DOM (part of mono-webkit, see WebBrowser.cs): the documents, elements
// and node lists that Mono's HtmlDocument and HtmlElement call, over an HtmlAgilityPack document.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using HtmlAgilityPack;
using Mono.WebBrowser.DOM;

namespace Mono.WebKit {
    /// <summary>
    /// One node of a document, wrapping an HtmlAgilityPack node. The document hands out one wrapper per
    /// node, so handlers attached through any wrapper are found again by FireEvent.
    /// </summary>
    internal class Node : IElement {
        private static readonly string[] booleans = { "checked", "disabled", "selected", "readonly" };
        private readonly Dictionary<string, List<Delegate>> handlers = new Dictionary<string, List<Delegate>>();
        private readonly Document owner;

        internal Node(Document owner, HtmlNode html) {
            this.owner = owner ?? (Document)this;
            Html = html;
        }

        internal HtmlNode Html { get; }

        public IDocument Owner => owner;
        public INode Parent => owner.Wrap(Html.ParentNode);
        public INode FirstChild => owner.Wrap(Html.FirstChild);
        public INode Next => owner.Wrap(Html.NextSibling);
        public IElementCollection Children => List(Html.ChildNodes.Where(IsElement));
        public IElementCollection All => List(Html.Descendants().Where(IsElement));
        public string TagName => IsElement(Html) ? Html.Name.ToUpperInvariant() : Html.Name;

        public string InnerText {
            get => HtmlEntity.DeEntitize(Html.InnerText);
            set {
                Html.RemoveAllChildren();
                Html.AppendChild(owner.Dom.CreateTextNode(WebUtility.HtmlEncode(value ?? "")));
                Changed();
            }
        }

        public string InnerHTML {
            get => Html.InnerHtml;
            set {
                Html.InnerHtml = value ?? "";
                Changed();
            }
        }

        public string OuterHTML {
            get => Html.OuterHtml;
            set {
                // Mono's WebBrowser.DocumentText sets the outer HTML of the root element: a new document.
                if (Html == owner.Html || Html.ParentNode == owner.Html) {
                    owner.Browser.Render(value);
                    return;
                }
                if (Html.ParentNode == null) throw new InvalidOperationException("The element has no parent.");
                foreach (HtmlNode node in Parse(value).ToList()) {
                    Html.ParentNode.InsertBefore(node, Html);
                }
                Html.Remove();
                Changed();
            }
        }

        public string Style {
            get => GetAttribute("style");
            set => SetAttribute("style", value);
        }

        public bool Disabled {
            get => HasAttribute("disabled");
            set => SetAttribute("disabled", value.ToString());
        }

        internal bool IsHidden =>
            GetAttribute("style").Replace(" ", "").IndexOf("display:none", StringComparison.OrdinalIgnoreCase) >= 0;

        internal bool IsCheckBox => Html.Name == "input" && GetAttribute("type").Equals("checkbox", StringComparison.OrdinalIgnoreCase);

        public bool HasAttribute(string name) => Html.Attributes[AttributeName(name)] != null;

        /// <summary>Answers like the engine the pages were written for: flags read "True" or "False",
        /// a missing attribute reads "", and href and src read back absolute.</summary>
        public string GetAttribute(string name) {
            name = AttributeName(name);
            if (booleans.Contains(name)) return HasAttribute(name).ToString();
            string value = Html.GetAttributeValue(name, null);
            if (value == null) return "";
            value = HtmlEntity.DeEntitize(value);
            Uri absolute;
            if ((name == "href" || name == "src") && Uri.TryCreate(new Uri(owner.Url), value, out absolute)) {
                return absolute.AbsoluteUri;
            }
            return value;
        }

        public void SetAttribute(string name, string value) {
            name = AttributeName(name);
            if (!booleans.Contains(name)) {
                Html.SetAttributeValue(name, WebUtility.HtmlEncode(value ?? ""));
            } else if (string.IsNullOrEmpty(value) || value.Equals("False", StringComparison.OrdinalIgnoreCase)) {
                Html.Attributes.Remove(name);
            } else {
                Html.SetAttributeValue(name, name);
            }
            Changed();
        }

        public IElementCollection GetElementsByTagName(string name) =>
            List(Html.Descendants().Where(n => IsElement(n) && (name == "*" || n.Name.Equals(name, StringComparison.OrdinalIgnoreCase))));

        public IElement AppendChild(IElement child) => (IElement)AppendChild((INode)child);

        public INode AppendChild(INode child) {
            Html.AppendChild(Take(child));
            Changed();
            return child;
        }

        public INode InsertBefore(INode child, INode reference) {
            if (reference == null) return AppendChild(child);
            Html.InsertBefore(Take(child), ((Node)reference).Html);
            Changed();
            return child;
        }

        public INode RemoveChild(INode child) {
            Html.RemoveChild(((Node)child).Html);
            Changed();
            return child;
        }

        public event NodeEventHandler Click {
            add => Attach("onclick", value);
            remove => Detach("onclick", value);
        }

        public void AttachEventHandler(string name, EventHandler handler) => Attach(name, handler);

        public void DetachEventHandler(string name, EventHandler handler) => Detach(name, handler);

        private void Attach(string name, Delegate handler) {
            List<Delegate> list;
            if (!handlers.TryGetValue(EventName(name), out list)) handlers[EventName(name)] = list = new List<Delegate>();
            list.Add(handler);
        }

        private void Detach(string name, Delegate handler) {
            List<Delegate> list;
            if (handlers.TryGetValue(EventName(name), out list)) list.Remove(handler);
        }

        /// <summary>Raises the event on this node and its ancestors. A click on a disabled element does
        /// nothing; a click on a check box toggles it before the handlers run, as a browser does.</summary>
        public void FireEvent(string name) {
            name = EventName(name);
            if (name == "onclick") {
                if (Disabled) return;
                if (IsCheckBox) SetAttribute("checked", (!HasAttribute("checked")).ToString());
            }
            for (Node node = this; node != null; node = node.Parent as Node) {
                List<Delegate> list;
                if (!node.handlers.TryGetValue(name, out list)) continue;
                // Mono's HtmlElement subscribes its dispatcher once per handler added through it, and the
                // dispatcher calls all of them: each distinct subscriber is called once.
                foreach (Delegate handler in list.Distinct().ToList()) {
                    if (handler is NodeEventHandler) {
                        ((NodeEventHandler)handler)(node, new NodeEventArgs(this));
                    } else {
                        ((EventHandler)handler)(node, EventArgs.Empty);
                    }
                }
            }
        }

        internal void Changed() => owner.Browser.Invalidate(owner);

        internal ElementList List(IEnumerable<HtmlNode> nodes) => new ElementList(nodes.Select(owner.Wrap));

        internal static bool IsElement(HtmlNode node) => node.NodeType == HtmlNodeType.Element;

        internal static HtmlNodeCollection Parse(string html) {
            var document = new HtmlAgilityPack.HtmlDocument();
            document.LoadHtml(html ?? "");
            return document.DocumentNode.ChildNodes;
        }

        private static HtmlNode Take(INode node) {
            HtmlNode html = ((Node)node).Html;
            html.Remove();
            return html;
        }

        private static string AttributeName(string name) {
            name = name.ToLowerInvariant();
            return name == "classname" ? "class" : name == "htmlfor" ? "for" : name;
        }

        private static string EventName(string name) {
            name = name.ToLowerInvariant();
            return name.StartsWith("on", StringComparison.Ordinal) ? name : "on" + name;
        }

        private static NotSupportedException Unsupported() => new NotSupportedException();

        /// <summary>
        /// In this stub, LastChild, Previous, ChildNodes and every other member from here to the
        /// end of the class throw NotSupportedException. A browser DOM answers them instead, for
        /// example LastChild gives the last child node and Focus moves the focus.
        /// </summary>
        public INode LastChild => throw Unsupported();
        public INode Previous => throw Unsupported();
        public INodeList ChildNodes => throw Unsupported();
        public string LocalName => throw Unsupported();
        public NodeType Type => throw Unsupported();
        public INode ReplaceChild(INode child, INode old) => throw Unsupported();
        public void AttachEventHandler(string name, Delegate handler) => throw Unsupported();
        public void DetachEventHandler(string name, Delegate handler) => throw Unsupported();
        public string Value { get => throw Unsupported(); set => throw Unsupported(); }
        public IAttributeCollection Attributes => throw Unsupported();
        public IntPtr AccessibleObject => throw Unsupported();
        public string OuterText { get => throw Unsupported(); set => throw Unsupported(); }
        public int TabIndex { get => throw Unsupported(); set => throw Unsupported(); }
        public int ClientWidth => throw Unsupported();
        public int ClientHeight => throw Unsupported();
        public int ScrollHeight => throw Unsupported();
        public int ScrollWidth => throw Unsupported();
        public int ScrollLeft { get => throw Unsupported(); set => throw Unsupported(); }
        public int ScrollTop { get => throw Unsupported(); set => throw Unsupported(); }
        public int OffsetHeight => throw Unsupported();
        public int OffsetWidth => throw Unsupported();
        public int OffsetLeft => throw Unsupported();
        public int OffsetTop => throw Unsupported();
        public IElement OffsetParent => throw Unsupported();
        public System.IO.Stream ContentStream => throw Unsupported();
        public void Blur() => throw Unsupported();
        public void Focus() => throw Unsupported();
        public void ScrollIntoView(bool top) => throw Unsupported();
        public event NodeEventHandler DoubleClick { add => throw Unsupported(); remove => throw Unsupported(); }
        public event NodeEventHandler KeyDown { add => throw Unsupported(); remove => throw Unsupported(); }
        public event NodeEventHandler KeyPress { add => throw Unsupported(); remove => throw Unsupported(); }
        public event NodeEventHandler KeyUp { add => throw Unsupported(); remove => throw Unsupported(); }
        public event NodeEventHandler MouseDown { add => throw Unsupported(); remove => throw Unsupported(); }
        public event NodeEventHandler MouseEnter { add => throw Unsupported(); remove => throw Unsupported(); }
        public event NodeEventHandler MouseLeave { add => throw Unsupported(); remove => throw Unsupported(); }
        public event NodeEventHandler MouseMove { add => throw Unsupported(); remove => throw Unsupported(); }
        public event NodeEventHandler MouseOver { add => throw Unsupported(); remove => throw Unsupported(); }
        public event NodeEventHandler MouseUp { add => throw Unsupported(); remove => throw Unsupported(); }
        public event NodeEventHandler OnFocus { add => throw Unsupported(); remove => throw Unsupported(); }
        public event NodeEventHandler OnBlur { add => throw Unsupported(); remove => throw Unsupported(); }
    }

    /// <summary>A loaded document: the parsed DOM, its URL and the wrapper of each of its nodes.</summary>
    internal sealed class Document : Node, IDocument {
        private readonly ConditionalWeakTable<HtmlNode, Node> wrappers = new ConditionalWeakTable<HtmlNode, Node>();

        internal Document(WebBrowser browser, HtmlAgilityPack.HtmlDocument dom, string url) : base(null, dom.DocumentNode) {
            Browser = browser;
            Dom = dom;
            Url = url;
            wrappers.Add(dom.DocumentNode, this);
        }

        internal WebBrowser Browser { get; }
        internal HtmlAgilityPack.HtmlDocument Dom { get; }
        public string Url { get; }

        public IElement DocumentElement => Wrap(Html.ChildNodes.FirstOrDefault(IsElement));
        public IElement Body => Find("body");

        public string Title {
            get => Find("title")?.InnerText.Trim() ?? "";
            set {
                IElement title = Find("title");
                if (title == null) {
                    title = CreateElement("title");
                    (Find("head") ?? DocumentElement ?? this).AppendChild(title);
                }
                title.InnerText = value;
            }
        }

        public IElement CreateElement(string tagName) => Wrap(Dom.CreateElement(tagName.ToLowerInvariant()));

        public IElement GetElementById(string id) =>
            Wrap(Html.Descendants().FirstOrDefault(n => IsElement(n) && n.GetAttributeValue("id", null) == id));

        internal Node Wrap(HtmlNode node) => node == null ? null : wrappers.GetValue(node, n => new Node(this, n));

        private IElement Find(string tagName) => Wrap(Html.Descendants(tagName).FirstOrDefault());

        private static NotSupportedException Unsupported() => new NotSupportedException();

        /// <summary>
        /// In this stub, CreateAttribute, Write, InvokeScript and every member below throw
        /// NotSupportedException. A browser document creates the attribute, writes the text into
        /// the page or runs the script.
        /// </summary>
        public IAttribute CreateAttribute(string name) => throw Unsupported();
        public IElement GetElement(int x, int y) => throw Unsupported();
        public void Write(string text) => throw Unsupported();
        public string InvokeScript(string script) => throw Unsupported();
        public IElement Active => throw Unsupported();
        public string ActiveLinkColor { get => throw Unsupported(); set => throw Unsupported(); }
        public IElementCollection Anchors => throw Unsupported();
        public IElementCollection Applets => throw Unsupported();
        public string Background { get => throw Unsupported(); set => throw Unsupported(); }
        public string BackColor { get => throw Unsupported(); set => throw Unsupported(); }
        public string Charset { get => throw Unsupported(); set => throw Unsupported(); }
        public string Cookie { get => throw Unsupported(); set => throw Unsupported(); }
        public IDocumentType DocType => throw Unsupported();
        public string Domain => throw Unsupported();
        public string ForeColor { get => throw Unsupported(); set => throw Unsupported(); }
        public IElementCollection Forms => throw Unsupported();
        public IElementCollection Images => throw Unsupported();
        public IDOMImplementation Implementation => throw Unsupported();
        public string LinkColor { get => throw Unsupported(); set => throw Unsupported(); }
        public IElementCollection Links => throw Unsupported();
        public IStylesheetList Stylesheets => throw Unsupported();
        public string VisitedLinkColor { get => throw Unsupported(); set => throw Unsupported(); }
        public IWindow Window => throw Unsupported();
        public event EventHandler LoadStopped { add => throw Unsupported(); remove => throw Unsupported(); }
    }

    /// <summary>A list of nodes, as a node list and as an element collection.</summary>
    internal sealed class ElementList : List<Node>, IElementCollection {
        internal ElementList(IEnumerable<Node> nodes) : base(nodes) {
        }

        IElement IElementCollection.this[int index] { get => this[index]; set => throw new NotSupportedException(); }
        INode INodeList.this[int index] { get => this[index]; set => throw new NotSupportedException(); }
    }
}
