// Stands in for Telerik UI for ASP.NET AJAX (Telerik.Web.UI, outside code that can't be had): RadMenu, RadTreeView and
// RadPanelBar. Menus and trees render nested lists of links; a click posts back the item's position, selects the item
// and raises ItemClick or NodeClick. Their items, built in markup or in code, are kept in view state, so a postback
// finds them again. A panel bar shows its items one under the other, each with its content template.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    public delegate void RadMenuEventHandler(object sender, RadMenuEventArgs e);

    public class RadMenuEventArgs : EventArgs
    {
        public RadMenuEventArgs(RadMenuItem item)
        {
            Item = item;
        }

        public RadMenuItem Item { get; }
    }

    // Items are child controls of their menu or parent item (code walks up through Parent).
    [ParseChildren(true, "Items")]
    public class RadMenuItem : Control
    {
        private bool selected;

        public RadMenuItem()
        {
            Items = new RadMenuItemCollection(this);
            PostBack = true;
            Value = string.Empty;
        }

        public RadMenuItem(string text)
            : this()
        {
            Text = text;
        }

        public string Text { get; set; }
        public string Value { get; set; }
        public string ToolTip { get; set; }
        public bool PostBack { get; set; }

        [PersistenceMode(PersistenceMode.InnerDefaultProperty)]
        public RadMenuItemCollection Items { get; }

        public bool Selected
        {
            get { return selected; }
            set
            {
                RadMenu menu = Menu;
                if (value && menu != null)
                {
                    foreach (RadMenuItem item in RadMenu.AllItems(menu.Items))
                        item.selected = false;
                }
                selected = value;
            }
        }

        private RadMenu Menu
        {
            get
            {
                Control parent = Parent;
                while (parent is RadMenuItem)
                    parent = parent.Parent;
                return parent as RadMenu;
            }
        }
    }

    public class RadMenuItemCollection : CollectionBase
    {
        private readonly Control owner;

        internal RadMenuItemCollection(Control owner)
        {
            this.owner = owner;
        }

        public RadMenuItem this[int index]
        {
            get { return (RadMenuItem)List[index]; }
        }

        public void Add(RadMenuItem item)
        {
            List.Add(item);
        }

        protected override void OnInsertComplete(int index, object value)
        {
            owner.Controls.Add((Control)value);
        }

        protected override void OnClear()
        {
            foreach (Control item in InnerList)
                owner.Controls.Remove(item);
        }
    }

    [ParseChildren(true, "Items")]
    public class RadMenu : WebControl, IPostBackEventHandler
    {
        public RadMenu()
            : base(HtmlTextWriterTag.Div)
        {
            Items = new RadMenuItemCollection(this);
        }

        public event RadMenuEventHandler ItemClick;

        [PersistenceMode(PersistenceMode.InnerDefaultProperty)]
        public RadMenuItemCollection Items { get; }

        public RadMenuItem SelectedItem => AllItems(Items).FirstOrDefault(i => i.Selected);

        public RadMenuItem FindItemByValue(string value)
        {
            return AllItems(Items).FirstOrDefault(i => i.Value == value);
        }

        internal static IEnumerable<RadMenuItem> AllItems(RadMenuItemCollection items)
        {
            foreach (RadMenuItem item in items)
            {
                yield return item;
                foreach (RadMenuItem child in AllItems(item.Items))
                    yield return child;
            }
        }

        private RadMenuItem ItemAt(string path)
        {
            RadMenuItem item = null;
            RadMenuItemCollection items = Items;
            foreach (string index in path.Split(':'))
            {
                item = items[int.Parse(index)];
                items = item.Items;
            }
            return item;
        }

        protected override object SaveViewState()
        {
            return new object[] { base.SaveViewState(), SaveItems(Items) };
        }

        protected override void LoadViewState(object savedState)
        {
            object[] state = (object[])savedState;
            base.LoadViewState(state[0]);
            Items.Clear();
            LoadItems(Items, (object[])state[1]);
        }

        private static object[] SaveItems(RadMenuItemCollection items)
        {
            return items.Cast<RadMenuItem>().Select(i => (object)new object[] { i.Text, i.Value, i.ToolTip, i.PostBack, i.Selected, SaveItems(i.Items) }).ToArray();
        }

        private static void LoadItems(RadMenuItemCollection items, object[] state)
        {
            foreach (object[] s in state)
            {
                RadMenuItem item = new RadMenuItem((string)s[0]) { Value = (string)s[1], ToolTip = (string)s[2], PostBack = (bool)s[3] };
                items.Add(item);
                item.Selected = (bool)s[4];
                LoadItems(item.Items, (object[])s[5]);
            }
        }

        public void RaisePostBackEvent(string eventArgument)
        {
            RadMenuItem item = ItemAt(eventArgument);
            item.Selected = true;
            ItemClick?.Invoke(this, new RadMenuEventArgs(item));
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            RenderItems(writer, Items, string.Empty);
        }

        private void RenderItems(HtmlTextWriter writer, RadMenuItemCollection items, string path)
        {
            if (items.Count == 0)
                return;
            // Every level is written as nested lists that are visible at once. Telerik's RadMenu
            // opens an item's children only when that item is hovered or clicked.
            writer.Write("<ul>");
            for (int i = 0; i < items.Count; i++)
            {
                RadMenuItem item = items[i];
                string title = string.IsNullOrEmpty(item.ToolTip) ? string.Empty : " title=\"" + HttpUtility.HtmlAttributeEncode(item.ToolTip) + "\"";
                writer.Write("<li" + (item.Selected ? " class=\"rmSelected\"" : string.Empty) + ">");
                if (IsEnabled && item.PostBack)
                    writer.Write("<a href=\"" + HttpUtility.HtmlAttributeEncode(Page.ClientScript.GetPostBackClientHyperlink(this, path + i)) + "\"" + title + ">"
                        + HttpUtility.HtmlEncode(item.Text) + "</a>");
                else
                    writer.Write("<span" + title + ">" + HttpUtility.HtmlEncode(item.Text) + "</span>");
                RenderItems(writer, item.Items, path + i + ":");
                writer.Write("</li>");
            }
            writer.Write("</ul>");
        }
    }

    public delegate void RadTreeNodeEventHandler(object sender, RadTreeNodeEventArgs e);

    public class RadTreeNodeEventArgs : EventArgs
    {
        public RadTreeNodeEventArgs(RadTreeNode node)
        {
            Node = node;
        }

        public RadTreeNode Node { get; }
    }

    [ParseChildren(true, "Nodes")]
    public class RadTreeNode
    {
        private bool selected;

        public RadTreeNode()
        {
            Nodes = new RadTreeNodeCollection(null, this);
            Attributes = new System.Web.UI.AttributeCollection(new StateBag());
            Value = string.Empty;
        }

        public RadTreeNode(string text)
            : this()
        {
            Text = text;
        }

        public RadTreeNode(string text, string value)
            : this(text)
        {
            Value = value;
        }

        public string Text { get; set; }
        public string Value { get; set; }
        public string ToolTip { get; set; }
        public bool Expanded { get; set; }
        public object DataItem { get; internal set; }
        public System.Web.UI.AttributeCollection Attributes { get; }

        [PersistenceMode(PersistenceMode.InnerDefaultProperty)]
        public RadTreeNodeCollection Nodes { get; }

        internal RadTreeNodeCollection Owner { get; set; }

        public RadTreeNode ParentNode => Owner == null ? null : Owner.ParentNode;

        // The texts from the root to this node, joined by '/'.
        public string FullPath => ParentNode == null ? Text : ParentNode.FullPath + "/" + Text;

        public void ExpandParentNodes()
        {
            for (RadTreeNode parent = ParentNode; parent != null; parent = parent.ParentNode)
                parent.Expanded = true;
        }

        public bool Selected
        {
            get { return selected; }
            set
            {
                RadTreeView tree = TreeView;
                if (value && tree != null)
                {
                    foreach (RadTreeNode node in tree.GetAllNodes())
                        node.selected = false;
                }
                selected = value;
            }
        }

        internal RadTreeView TreeView => Owner == null ? null : Owner.TreeView ?? Owner.ParentNode.TreeView;

        public IList<RadTreeNode> GetAllNodes()
        {
            return RadTreeView.AllNodes(Nodes).ToList();
        }
    }

    public class RadTreeNodeCollection : CollectionBase
    {
        internal RadTreeNodeCollection(RadTreeView treeView, RadTreeNode parentNode)
        {
            TreeView = treeView;
            ParentNode = parentNode;
        }

        internal RadTreeView TreeView { get; }
        internal RadTreeNode ParentNode { get; }

        public RadTreeNode this[int index]
        {
            get { return (RadTreeNode)List[index]; }
        }

        public void Add(RadTreeNode node)
        {
            List.Add(node);
        }

        protected override void OnInsertComplete(int index, object value)
        {
            ((RadTreeNode)value).Owner = this;
        }
    }

    [ParseChildren(true, "Nodes")]
    public class RadTreeView : WebControl, IPostBackEventHandler, IPostBackDataHandler
    {
        public RadTreeView()
            : base(HtmlTextWriterTag.Div)
        {
            Nodes = new RadTreeNodeCollection(this, null);
        }

        public event RadTreeNodeEventHandler NodeClick;
        public event RadTreeNodeEventHandler NodeDataBound;

        [PersistenceMode(PersistenceMode.InnerDefaultProperty)]
        public RadTreeNodeCollection Nodes { get; }

        public object DataSource { get; set; }
        public string DataTextField { get; set; }
        public string DataFieldID { get; set; }
        public string DataFieldParentID { get; set; }

        public RadTreeNode SelectedNode => GetAllNodes().FirstOrDefault(n => n.Selected);

        public RadTreeNode FindNodeByAttribute(string attributeName, string attributeValue)
        {
            return GetAllNodes().FirstOrDefault(n => n.Attributes[attributeName] == attributeValue);
        }

        public IList<RadTreeNode> GetAllNodes()
        {
            return AllNodes(Nodes).ToList();
        }

        internal static IEnumerable<RadTreeNode> AllNodes(RadTreeNodeCollection nodes)
        {
            foreach (RadTreeNode node in nodes)
            {
                yield return node;
                foreach (RadTreeNode child in AllNodes(node.Nodes))
                    yield return child;
            }
        }

        // Builds the tree from a flat list: rows whose parent id names no row become roots.
        public override void DataBind()
        {
            OnDataBinding(EventArgs.Empty);
            Nodes.Clear();
            var rows = new List<KeyValuePair<RadTreeNode, string>>();
            var byId = new Dictionary<string, RadTreeNode>();
            // Only an IEnumerable data source is read here. Telerik's RadTreeView also binds an
            // IListSource such as a DataTable, which this cast does not accept.
            foreach (object dataItem in (IEnumerable)DataSource ?? new object[0])
            {
                // Node values stay empty because this stub has no DataValueField property, while
                // Telerik's RadTreeView has one that fills each node's Value from the bound row.
                RadTreeNode node = new RadTreeNode(Field(dataItem, DataTextField)) { DataItem = dataItem };
                rows.Add(new KeyValuePair<RadTreeNode, string>(node, Field(dataItem, DataFieldParentID)));
                byId[Field(dataItem, DataFieldID)] = node;
            }
            foreach (var row in rows)
            {
                RadTreeNode parent;
                if (row.Value.Length > 0 && byId.TryGetValue(row.Value, out parent) && parent != row.Key)
                    parent.Nodes.Add(row.Key);
                else
                    Nodes.Add(row.Key);
            }
            foreach (var row in rows)
            {
                NodeDataBound?.Invoke(this, new RadTreeNodeEventArgs(row.Key));
            }
        }

        private static string Field(object dataItem, string field)
        {
            return string.IsNullOrEmpty(field) ? string.Empty : Convert.ToString(DataBinder.Eval(dataItem, field));
        }

        private RadTreeNode NodeAt(string path)
        {
            RadTreeNode node = null;
            RadTreeNodeCollection nodes = Nodes;
            foreach (string index in path.Split(':'))
            {
                node = nodes[int.Parse(index)];
                nodes = node.Nodes;
            }
            return node;
        }

        protected override object SaveViewState()
        {
            return new object[] { base.SaveViewState(), SaveNodes(Nodes) };
        }

        protected override void LoadViewState(object savedState)
        {
            object[] state = (object[])savedState;
            base.LoadViewState(state[0]);
            Nodes.Clear();
            LoadNodes(Nodes, (object[])state[1]);
        }

        private static object[] SaveNodes(RadTreeNodeCollection nodes)
        {
            return nodes.Cast<RadTreeNode>().Select(n => (object)new object[]
            {
                n.Text, n.Value, n.ToolTip, n.Expanded, n.Selected,
                n.Attributes.Keys.Cast<string>().SelectMany(k => new[] { k, n.Attributes[k] }).ToArray(), SaveNodes(n.Nodes)
            }).ToArray();
        }

        private static void LoadNodes(RadTreeNodeCollection nodes, object[] state)
        {
            foreach (object[] s in state)
            {
                RadTreeNode node = new RadTreeNode((string)s[0], (string)s[1]) { ToolTip = (string)s[2], Expanded = (bool)s[3] };
                nodes.Add(node);
                node.Selected = (bool)s[4];
                string[] attributes = (string[])s[5];
                for (int i = 0; i < attributes.Length; i += 2)
                    node.Attributes[attributes[i]] = attributes[i + 1];
                LoadNodes(node.Nodes, (object[])s[6]);
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            Page.RegisterRequiresPostBack(this);
        }

        // A clicked node is selected before the page loads, as the page reads SelectedNode in Page_Load.
        public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            if (postCollection[Page.postEventSourceID] == UniqueID)
                NodeAt(postCollection[Page.postEventArgumentID]).Selected = true;
            return false;
        }

        public void RaisePostDataChangedEvent()
        {
        }

        public void RaisePostBackEvent(string eventArgument)
        {
            RadTreeNode node = NodeAt(eventArgument);
            node.Selected = true;
            NodeClick?.Invoke(this, new RadTreeNodeEventArgs(node));
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            RenderNodes(writer, Nodes, string.Empty);
        }

        private void RenderNodes(HtmlTextWriter writer, RadTreeNodeCollection nodes, string path)
        {
            if (nodes.Count == 0)
                return;
            writer.Write("<ul>");
            for (int i = 0; i < nodes.Count; i++)
            {
                RadTreeNode node = nodes[i];
                writer.Write("<li" + (node.Selected ? " class=\"rtSelected\"" : string.Empty) + "><a href=\""
                    + HttpUtility.HtmlAttributeEncode(Page.ClientScript.GetPostBackClientHyperlink(this, path + i)) + "\""
                    + (string.IsNullOrEmpty(node.ToolTip) ? string.Empty : " title=\"" + HttpUtility.HtmlAttributeEncode(node.ToolTip) + "\"") + ">"
                    + HttpUtility.HtmlEncode(node.Text) + "</a>");
                // Child nodes are written out whether or not this node is Expanded. Telerik's
                // RadTreeView shows a collapsed node's children only after the node is expanded.
                RenderNodes(writer, node.Nodes, path + i + ":");
                writer.Write("</li>");
            }
            writer.Write("</ul>");
        }
    }

    [ParseChildren(true)]
    [PersistChildren(false)]
    public class RadPanelItem : WebControl, INamingContainer
    {
        public RadPanelItem()
            : base(HtmlTextWriterTag.Div)
        {
        }

        public string Text { get; set; }
        public string Value { get; set; }

        [Browsable(false)]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [TemplateContainer(typeof(RadPanelItem))]
        public ITemplate ContentTemplate { get; set; }

        protected override void OnInit(EventArgs e)
        {
            if (ContentTemplate != null)
                ContentTemplate.InstantiateIn(this);
            base.OnInit(e);
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            // The header is plain text and the item's content is always visible. Telerik's
            // RadPanelBar lets the header expand and collapse the item.
            writer.Write("<div class=\"rpHeader\">" + HttpUtility.HtmlEncode(Text) + "</div>");
            base.RenderContents(writer);
        }
    }

    public class RadPanelItemCollection : CollectionBase
    {
        private readonly Control owner;

        internal RadPanelItemCollection(Control owner)
        {
            this.owner = owner;
        }

        public RadPanelItem this[int index]
        {
            get { return (RadPanelItem)List[index]; }
        }

        public void Add(RadPanelItem item)
        {
            List.Add(item);
        }

        protected override void OnInsertComplete(int index, object value)
        {
            RadPanelItem item = (RadPanelItem)value;
            item.ID = "i" + index;
            owner.Controls.Add(item);
        }
    }

    [ParseChildren(true, "Items")]
    public class RadPanelBar : WebControl, INamingContainer
    {
        public RadPanelBar()
            : base(HtmlTextWriterTag.Div)
        {
            Items = new RadPanelItemCollection(this);
        }

        [PersistenceMode(PersistenceMode.InnerDefaultProperty)]
        public RadPanelItemCollection Items { get; }

        public RadPanelItem FindItemByValue(string value)
        {
            // Only top-level items are searched, since this stub's panel items have no child Items
            // collection. In Telerik, RadPanelItem has one, and FindItemByValue looks through
            // every level.
            return Items.Cast<RadPanelItem>().FirstOrDefault(i => i.Value == value);
        }
    }
}
