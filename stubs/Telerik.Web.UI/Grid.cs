// Stands in for Telerik UI for ASP.NET AJAX (Telerik.Web.UI, outside code that can't be had): RadGrid.
// A table view renders an HTML table: a header row, one row per data item (with optional detail tables under each,
// shown when the item is expanded), edit-form rows holding the EditFormSettings user control (ID "EditFormControl"),
// and a pager row. As in RadGrid, every data row starts with two structural cells ("ExpandColumn", "RowIndicator"),
// so the first column is Cells[2]. Rows are rebuilt from view state on postback, so commands from buttons in the rows
// (Edit, Update, PerformInsert, Cancel, InitInsert, Delete, ExpandCollapse, Page, RowClick and any other name) reach
// ItemCommand with their item. In batch edit mode the editable cells are text inputs; changed rows raise
// BatchEditCommand on the next postback. Rows can be selected with a check box when Selecting.AllowRowSelect is on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    public enum GridItemType
    {
        Header,
        Item,
        EditFormItem,
        NestedView,
        Pager
    }

    public enum GridEditMode
    {
        EditForms,
        Batch
    }

    public enum GridCommandItemDisplay
    {
        None
    }

    /// <summary>
    /// These flags are never read, so no command item row with add or refresh buttons is rendered,
    /// as Telerik's grid can show.
    /// </summary>
    public class GridCommandItemSettings
    {
        public bool ShowAddNewRecordButton { get; set; }
        public bool ShowRefreshButton { get; set; }
    }

    public class GridEditFormSettings
    {
        public string UserControlName { get; set; }
    }

    /// <summary>
    /// Neither setting is read anywhere here, so the grid never scrolls inside a fixed height or
    /// keeps its scroll position, as Telerik's can.
    /// </summary>
    public class GridScrolling
    {
        public bool SaveScrollPosition { get; set; }
        public Unit ScrollHeight { get; set; }
    }

    public class GridSelecting
    {
        public bool AllowRowSelect { get; set; }
    }

    public class GridClientSettings
    {
        public GridClientSettings()
        {
            Scrolling = new GridScrolling();
            Selecting = new GridSelecting();
        }

        public bool EnablePostBackOnRowClick { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public GridScrolling Scrolling { get; }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public GridSelecting Selecting { get; }
    }

    public abstract class GridColumn
    {
        private string uniqueName;

        protected GridColumn()
        {
            HeaderStyle = new TableItemStyle();
            ItemStyle = new TableItemStyle();
        }

        public string UniqueName
        {
            get { return uniqueName ?? DataField ?? string.Empty; }
            set { uniqueName = value; }
        }

        public string HeaderText { get; set; }
        public string DataField { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public TableItemStyle HeaderStyle { get; }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public TableItemStyle ItemStyle { get; }

        internal virtual bool BatchEditable => false;

        internal virtual void InitializeCell(GridTableCell cell, GridItem item)
        {
            if (item is GridHeaderItem)
                cell.Text = HeaderText;
        }

        internal virtual void BindCell(GridTableCell cell, GridItem item)
        {
            if (DataField != null)
                cell.Value = Convert.ToString(DataBinder.Eval(item.DataItem, DataField), CultureInfo.CurrentCulture);
        }
    }

    public class GridBoundColumn : GridColumn
    {
        public bool ReadOnly { get; set; }

        internal override bool BatchEditable => !ReadOnly;

        internal override void BindCell(GridTableCell cell, GridItem item)
        {
            base.BindCell(cell, item);
            object value = DataBinder.Eval(item.DataItem, DataField);
            string text = value == null || value is DBNull ? string.Empty : Convert.ToString(value, CultureInfo.CurrentCulture);
            cell.Text = text.Length == 0 ? "&nbsp;" : text;
        }
    }

    public class GridTemplateColumn : GridColumn
    {
        [Browsable(false)]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [TemplateContainer(typeof(GridItem))]
        public ITemplate HeaderTemplate { get; set; }

        [Browsable(false)]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [TemplateContainer(typeof(GridItem))]
        public ITemplate ItemTemplate { get; set; }

        internal override bool BatchEditable => DataField != null;

        internal override void InitializeCell(GridTableCell cell, GridItem item)
        {
            ITemplate template = item is GridHeaderItem ? HeaderTemplate : ItemTemplate;
            if (template == null)
                base.InitializeCell(cell, item);
            else
                template.InstantiateIn(cell);
        }
    }

    public class GridButtonColumn : GridColumn
    {
        public string CommandName { get; set; }
        public string Text { get; set; }

        internal override void InitializeCell(GridTableCell cell, GridItem item)
        {
            base.InitializeCell(cell, item);
            if (item is GridDataItem)
                cell.Controls.Add(new LinkButton { ID = "b" + cell.Parent.Controls.IndexOf(cell), CommandName = CommandName, Text = Text });
        }
    }

    public class GridColumnCollection : CollectionBase
    {
        public GridColumn this[int index]
        {
            get { return (GridColumn)List[index]; }
        }

        public void Add(GridColumn column)
        {
            List.Add(column);
        }
    }

    public class GridTableViewCollection : CollectionBase
    {
        public GridTableView this[int index]
        {
            get { return (GridTableView)List[index]; }
        }

        public void Add(GridTableView tableView)
        {
            List.Add(tableView);
        }
    }

    // A cell that knows its column (for the column's styles) and, in batch mode or as row selector, renders an input.
    internal class GridTableCell : TableCell
    {
        internal GridColumn Column;
        internal string InputName;
        internal bool IsSelector;

        internal string Value
        {
            get { return (string)ViewState["Value"] ?? string.Empty; }
            set { ViewState["Value"] = value; }
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            if (Column != null)
                (Parent is GridHeaderItem ? Column.HeaderStyle : Column.ItemStyle).AddAttributesToRender(writer, this);
            base.AddAttributesToRender(writer);
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            GridItem item = (GridItem)Parent;
            if (IsSelector)
                writer.Write("<input type=\"checkbox\" name=\"" + InputName + "\" value=\"" + item.ItemIndex + "\"" + (item.Selected ? " checked=\"checked\"" : string.Empty) + " />");
            else if (InputName != null)
                writer.Write("<input type=\"text\" name=\"" + InputName + "\" value=\"" + HttpUtility.HtmlAttributeEncode(Value) + "\" />");
            else
                base.RenderContents(writer);
        }
    }

    public class GridItem : TableRow, INamingContainer, IDataItemContainer
    {
        internal GridItem(GridTableView owner, GridItemType itemType, int itemIndex)
        {
            OwnerTableView = owner;
            ItemType = itemType;
            ItemIndex = itemIndex;
        }

        public GridTableView OwnerTableView { get; }
        public GridItemType ItemType { get; }
        public int ItemIndex { get; }
        public object DataItem { get; internal set; }

        public int DataSetIndex => ItemIndex + (OwnerTableView.AllowPaging ? OwnerTableView.CurrentPageIndex * OwnerTableView.PageSize : 0);

        public bool Expanded
        {
            get { return (bool?)ViewState["Expanded"] ?? false; }
            set { ViewState["Expanded"] = value; }
        }

        public bool Selected
        {
            get { return (bool?)ViewState["Selected"] ?? false; }
            set { ViewState["Selected"] = value; }
        }

        public virtual bool IsInEditMode => false;

        // The cell of a column, by its UniqueName.
        public TableCell this[string columnUniqueName]
        {
            get
            {
                if (columnUniqueName == "ExpandColumn")
                    return Cells[0];
                if (columnUniqueName == "RowIndicator")
                    return Cells[1];
                GridColumn[] columns = OwnerTableView.RenderColumns;
                return Cells[2 + Array.FindIndex(columns, c => c.UniqueName == columnUniqueName)];
            }
        }

        int IDataItemContainer.DataItemIndex
        {
            get { return DataSetIndex; }
        }

        int IDataItemContainer.DisplayIndex
        {
            get { return ItemIndex; }
        }

        protected override bool OnBubbleEvent(object source, EventArgs args)
        {
            CommandEventArgs command = args as CommandEventArgs;
            if (command == null || args is GridCommandEventArgs || string.IsNullOrEmpty(command.CommandName))
                return false;
            RaiseBubbleEvent(this, new GridCommandEventArgs(this, source, command));
            return true;
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            RadGrid grid = OwnerTableView.OwnerGrid;
            if (this is GridDataItem && OwnerTableView == grid.MasterTableView && grid.ClientSettings.EnablePostBackOnRowClick)
                writer.AddAttribute(HtmlTextWriterAttribute.Onclick, Page.ClientScript.GetPostBackEventReference(grid, "RowClick$" + ItemIndex));
            base.AddAttributesToRender(writer);
        }
    }

    public class GridEditableItem : GridItem
    {
        internal GridEditableItem(GridTableView owner, GridItemType itemType, int itemIndex)
            : base(owner, itemType, itemIndex)
        {
        }
    }

    public class GridDataItem : GridEditableItem
    {
        internal GridDataItem(GridTableView owner, int itemIndex)
            : base(owner, GridItemType.Item, itemIndex)
        {
        }

        public override bool IsInEditMode => OwnerTableView.EditIndex == ItemIndex;

        public object GetDataKeyValue(string keyName)
        {
            return OwnerTableView.DataKeyValue(ItemIndex, keyName);
        }
    }

    public class GridHeaderItem : GridItem
    {
        internal GridHeaderItem(GridTableView owner)
            : base(owner, GridItemType.Header, -1)
        {
        }
    }

    public class GridEditFormItem : GridEditableItem
    {
        internal GridEditFormItem(GridTableView owner, int itemIndex)
            : base(owner, GridItemType.EditFormItem, itemIndex)
        {
        }

        public override bool IsInEditMode => true;
    }

    public class GridEditFormInsertItem : GridEditFormItem
    {
        internal GridEditFormInsertItem(GridTableView owner)
            : base(owner, -1)
        {
        }
    }

    public class GridNestedViewItem : GridItem
    {
        internal GridNestedViewItem(GridTableView owner, GridDataItem parentItem, int count)
            : base(owner, GridItemType.NestedView, parentItem.ItemIndex)
        {
            ParentItem = parentItem;
            NestedTableViews = new GridTableView[count];
        }

        public GridDataItem ParentItem { get; }
        public GridTableView[] NestedTableViews { get; }

        protected override void Render(HtmlTextWriter writer)
        {
            if (ParentItem.Expanded)
                base.Render(writer);
        }
    }

    public class GridPagerItem : GridItem
    {
        internal GridPagerItem(GridTableView owner)
            : base(owner, GridItemType.Pager, -1)
        {
        }

        public TableCell PagerContentCell => Cells[0];
    }

    public class GridPagingManager
    {
        internal GridPagingManager()
        {
        }
    }

    public class GridInitializePagerItem
    {
        internal GridInitializePagerItem(GridPagingManager pagingManager)
        {
            PagingManager = pagingManager;
        }

        public GridPagingManager PagingManager { get; }
    }

    public class GridDataItemCollection : List<GridDataItem>
    {
        public GridDataItemCollection(IEnumerable<GridDataItem> items)
            : base(items)
        {
        }

        public static implicit operator GridDataItemCollection(GridItem[] items)
        {
            return new GridDataItemCollection(items.OfType<GridDataItem>());
        }
    }

    [ParseChildren(true)]
    [PersistChildren(false)]
    public class GridTableView : Table, INamingContainer
    {
        // A detail table's view per parent item shares the definition's columns, detail tables and edit form.
        private GridColumnCollection columns = new GridColumnCollection();
        private GridTableViewCollection detailTables = new GridTableViewCollection();
        private GridEditFormSettings editFormSettings = new GridEditFormSettings();

        public GridTableView()
        {
            CommandItemSettings = new GridCommandItemSettings();
            DataKeyNames = new string[0];
            ShowHeadersWhenNoRecords = true;
            Items = new GridDataItemCollection(new GridDataItem[0]);
        }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public GridColumnCollection Columns => columns;

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public GridTableViewCollection DetailTables => detailTables;

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public GridCommandItemSettings CommandItemSettings { get; }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public GridEditFormSettings EditFormSettings => editFormSettings;

        [TypeConverter(typeof(StringArrayConverter))]
        public string[] DataKeyNames { get; set; }

        public GridEditMode EditMode { get; set; }
        public bool ShowHeadersWhenNoRecords { get; set; }
        public GridCommandItemDisplay CommandItemDisplay { get; set; }
        public bool AllowPaging { get; set; }
        public bool AllowCustomPaging { get; set; }
        public object DataSource { get; set; }
        public GridDataItem ParentItem { get; private set; }
        public GridDataItemCollection Items { get; private set; }

        public int PageSize
        {
            get { return (int?)ViewState["PageSize"] ?? 10; }
            set { ViewState["PageSize"] = value; }
        }

        public int CurrentPageIndex
        {
            get { return (int?)ViewState["CurrentPageIndex"] ?? 0; }
            set { ViewState["CurrentPageIndex"] = value; }
        }

        public int VirtualItemCount
        {
            get { return (int?)ViewState["VirtualItemCount"] ?? 0; }
            set { ViewState["VirtualItemCount"] = value; }
        }

        public bool HierarchyDefaultExpanded
        {
            get { return (bool?)ViewState["HierarchyDefaultExpanded"] ?? false; }
            set { ViewState["HierarchyDefaultExpanded"] = value; }
        }

        public int PageCount
        {
            get
            {
                int total = AllowCustomPaging ? VirtualItemCount : (int?)ViewState["_total"] ?? 0;
                return AllowPaging ? Math.Max(1, (total + PageSize - 1) / PageSize) : 1;
            }
        }

        public GridColumn[] RenderColumns => Columns.Cast<GridColumn>().ToArray();

        internal int EditIndex
        {
            get { return (int?)ViewState["_edit"] ?? -1; }
            set { ViewState["_edit"] = value; }
        }

        internal bool IsItemInserted
        {
            get { return (bool?)ViewState["_insert"] ?? false; }
            set { ViewState["_insert"] = value; }
        }

        // The type of each column's values, so batch edits post back typed values.
        internal string[] ColumnTypes => (string[])ViewState["_types"];

        internal bool HasBeenBound => ViewState["_count"] != null;

        internal RadGrid OwnerGrid
        {
            get
            {
                Control parent = Parent;
                while (!(parent is RadGrid))
                    parent = parent.Parent;
                return (RadGrid)parent;
            }
        }

        public GridItem[] GetItems(params GridItemType[] itemTypes)
        {
            return Rows.Cast<GridItem>().Where(i => itemTypes.Contains(i.ItemType)).ToArray();
        }

        internal object DataKeyValue(int itemIndex, string keyName)
        {
            object[] keys = (object[])((object[])ViewState["_keys"])[itemIndex];
            return keys[Array.IndexOf(DataKeyNames, keyName)];
        }

        public void Rebind()
        {
            RadGrid grid = OwnerGrid;
            if (ParentItem == null)
                grid.RaiseNeedDataSource(new GridNeedDataSourceEventArgs(false));
            else
                grid.RaiseDetailTableDataBind(new GridDetailTableDataBindEventArgs(this));
            DataBind();
        }

        public override void DataBind()
        {
            if (ParentItem == null && OwnerGrid.DeferBinding())
                return;
            List<object> all = DataList(DataSource);
            ViewState["_total"] = all.Count;
            if (AllowPaging && CurrentPageIndex >= PageCount)
                CurrentPageIndex = PageCount - 1;
            if (AllowPaging && !AllowCustomPaging)
                all = all.Skip(CurrentPageIndex * PageSize).Take(PageSize).ToList();
            if (EditMode == GridEditMode.Batch)
                ViewState["_types"] = Columns.Cast<GridColumn>().Select(c => c.DataField == null ? null : all.Select(d => DataBinder.Eval(d, c.DataField))
                    .Where(v => v != null && !(v is DBNull)).Select(v => v.GetType().AssemblyQualifiedName).FirstOrDefault()).ToArray();
            CreateItems(all);
            if (ParentItem == null)
                OwnerGrid.RaiseDataBound();
        }

        public void InsertItem()
        {
            EditIndex = -1;
            IsItemInserted = true;
            Rebind();
        }

        public void ClearChildEditItems()
        {
            EditIndex = -1;
            IsItemInserted = false;
        }

        private static List<object> DataList(object dataSource)
        {
            if (dataSource is DataTable)
                dataSource = ((DataTable)dataSource).DefaultView;
            else if (dataSource is IListSource)
                dataSource = ((IListSource)dataSource).GetList();
            return dataSource == null ? new List<object>() : ((IEnumerable)dataSource).Cast<object>().ToList();
        }

        internal GridTableView CloneFor(GridDataItem parentItem, string id)
        {
            GridTableView view = new GridTableView { ID = id, ParentItem = parentItem, DataKeyNames = DataKeyNames, EditMode = EditMode };
            view.columns = columns;
            view.detailTables = detailTables;
            view.editFormSettings = editFormSettings;
            return view;
        }

        protected override void LoadViewState(object savedState)
        {
            base.LoadViewState(savedState);
            if (HasBeenBound)
                CreateItems(null);
        }

        // Builds the rows: from data when binding, or with the same shape from view state on postback.
        private void CreateItems(List<object> data)
        {
            RadGrid grid = OwnerGrid;
            Rows.Clear();
            int count = data == null ? (int)ViewState["_count"] : data.Count;
            object[] keys = data == null ? (object[])ViewState["_keys"] : new object[count];
            if (data != null)
            {
                ViewState["_count"] = count;
                ViewState["_keys"] = keys;
            }
            var items = new List<GridDataItem>();
            GridHeaderItem header = new GridHeaderItem(this) { ID = "h" };
            AddItem(header, data != null, null);
            header.Visible = grid.ShowHeader && (count > 0 || ShowHeadersWhenNoRecords);
            if (IsItemInserted)
                AddItem(new GridEditFormInsertItem(this) { ID = "ins" }, data != null, null);
            for (int i = 0; i < count; i++)
            {
                if (data != null)
                    keys[i] = DataKeyNames.Select(k => DataBinder.Eval(data[i], k)).ToArray();
                GridDataItem item = new GridDataItem(this, i) { ID = "r" + i };
                items.Add(item);
                AddItem(item, data != null, data == null ? null : data[i]);
                if (data != null && HierarchyDefaultExpanded)
                    item.Expanded = true;
                if (EditIndex == i)
                    AddItem(new GridEditFormItem(this, i) { ID = "e" + i }, data != null, data == null ? null : data[i]);
                // Every row's detail tables are bound together with the row, expanded or not;
                // Telerik's default on-demand hierarchy binds them only when a row is expanded.
                if (DetailTables.Count > 0)
                    AddNestedItem(item, data != null);
            }
            Items = new GridDataItemCollection(items);
            if (AllowPaging)
                AddPagerItem(grid);
        }

        private void AddItem(GridItem item, bool binding, object dataItem)
        {
            RadGrid grid = OwnerGrid;
            Rows.Add(item);
            if (item is GridEditFormItem)
            {
                TableCell cell = AddSpanningCell(item);
                if (!string.IsNullOrEmpty(EditFormSettings.UserControlName))
                {
                    Control form = TemplateControl.LoadControl(EditFormSettings.UserControlName);
                    form.ID = "EditFormControl";
                    cell.Controls.Add(form);
                }
            }
            else
            {
                AddColumnCells(item, grid);
            }
            grid.RaiseItemCreated(new GridItemEventArgs(item));
            if (!binding)
                return;
            item.DataItem = dataItem;
            if (dataItem != null && item is GridDataItem)
            {
                for (int c = 0; c < Columns.Count; c++)
                    Columns[c].BindCell((GridTableCell)item.Cells[2 + c], item);
            }
            item.DataBind();
            grid.RaiseItemDataBound(new GridItemEventArgs(item));
        }

        private void AddColumnCells(GridItem item, RadGrid grid)
        {
            bool master = this == grid.MasterTableView;
            GridTableCell expand = new GridTableCell { Visible = DetailTables.Count > 0 };
            item.Cells.Add(expand);
            if (item is GridDataItem && DetailTables.Count > 0)
                expand.Controls.Add(new LinkButton { ID = "x", CommandName = "ExpandCollapse", Text = "+/-" });
            // Rows get a check box for selection here; in Telerik, AllowRowSelect selects a row by
            // clicking it, and check boxes come only from a client select column.
            GridTableCell indicator = new GridTableCell { Visible = master && grid.ClientSettings.Selecting.AllowRowSelect };
            item.Cells.Add(indicator);
            if (item is GridDataItem)
            {
                indicator.IsSelector = true;
                indicator.InputName = grid.UniqueID + "$sel";
            }
            for (int c = 0; c < Columns.Count; c++)
            {
                GridTableCell cell = new GridTableCell { Column = Columns[c] };
                item.Cells.Add(cell);
                if (item is GridDataItem && master && EditMode == GridEditMode.Batch && Columns[c].BatchEditable)
                    cell.InputName = grid.UniqueID + "$b$" + item.ItemIndex + "$" + c;
                Columns[c].InitializeCell(cell, item);
            }
        }

        private TableCell AddSpanningCell(GridItem item)
        {
            TableCell cell = new TableCell { ColumnSpan = Columns.Count + 2 };
            item.Cells.Add(cell);
            return cell;
        }

        private void AddNestedItem(GridDataItem parentItem, bool binding)
        {
            GridNestedViewItem nested = new GridNestedViewItem(this, parentItem, DetailTables.Count) { ID = "n" + parentItem.ItemIndex };
            Rows.Add(nested);
            TableCell cell = AddSpanningCell(nested);
            for (int k = 0; k < DetailTables.Count; k++)
            {
                nested.NestedTableViews[k] = DetailTables[k].CloneFor(parentItem, "t" + k);
                cell.Controls.Add(nested.NestedTableViews[k]);
            }
            OwnerGrid.RaiseItemCreated(new GridItemEventArgs(nested));
            if (binding)
            {
                foreach (GridTableView view in nested.NestedTableViews)
                    view.Rebind();
            }
        }

        private void AddPagerItem(RadGrid grid)
        {
            GridPagerItem pager = new GridPagerItem(this) { ID = "p" };
            Rows.Add(pager);
            TableCell cell = AddSpanningCell(pager);
            grid.RaiseItemCreated(new GridItemEventArgs(pager));
            GridItemEventArgs e = new GridItemEventArgs(pager, new GridInitializePagerItem(new GridPagingManager()));
            // The paging manager carries nothing here, while Telerik's exposes the paging figures
            // to the ItemEvent handler.
            grid.RaiseItemEvent(e);
            if (e.Canceled)
                return;
            // The pager offers only previous and next links with a page count, where Telerik's
            // default pager also lists page numbers.
            cell.Controls.Add(new LinkButton { ID = "prev", CommandName = "Page", CommandArgument = "Prev", Text = "&lt;" });
            cell.Controls.Add(new LiteralControl(" Page " + (CurrentPageIndex + 1) + " of " + PageCount + " "));
            cell.Controls.Add(new LinkButton { ID = "next", CommandName = "Page", CommandArgument = "Next", Text = "&gt;" });
        }

        internal void PageTo(string argument)
        {
            int index = argument == "Next" ? CurrentPageIndex + 1 : argument == "Prev" ? CurrentPageIndex - 1
                : argument == "First" ? 0 : argument == "Last" ? PageCount - 1 : int.Parse(argument) - 1;
            GridPageChangedEventArgs e = new GridPageChangedEventArgs(Math.Max(0, Math.Min(index, PageCount - 1)));
            OwnerGrid.RaisePageIndexChanged(e);
            if (e.Canceled)
                return;
            CurrentPageIndex = e.NewPageIndex;
            Rebind();
        }
    }

    public delegate void GridNeedDataSourceEventHandler(object sender, GridNeedDataSourceEventArgs e);

    public class GridNeedDataSourceEventArgs : EventArgs
    {
        public GridNeedDataSourceEventArgs(bool isFromDetailTable)
        {
            IsFromDetailTable = isFromDetailTable;
        }

        public bool IsFromDetailTable { get; }
    }

    public delegate void GridDetailTableDataBindEventHandler(object sender, GridDetailTableDataBindEventArgs e);

    public class GridDetailTableDataBindEventArgs : EventArgs
    {
        public GridDetailTableDataBindEventArgs(GridTableView detailTableView)
        {
            DetailTableView = detailTableView;
        }

        public GridTableView DetailTableView { get; }
    }

    public delegate void GridCommandEventHandler(object sender, GridCommandEventArgs e);

    public class GridCommandEventArgs : CommandEventArgs
    {
        public GridCommandEventArgs(GridItem item, object commandSource, CommandEventArgs originalArgs)
            : base(originalArgs)
        {
            Item = item;
            CommandSource = commandSource;
        }

        public GridItem Item { get; }
        public object CommandSource { get; }
        public bool Canceled { get; set; }
    }

    public delegate void GridPageChangedEventHandler(object sender, GridPageChangedEventArgs e);

    public class GridPageChangedEventArgs : EventArgs
    {
        public GridPageChangedEventArgs(int newPageIndex)
        {
            NewPageIndex = newPageIndex;
        }

        public int NewPageIndex { get; }
        public bool Canceled { get; set; }
    }

    public delegate void GridItemEventHandler(object sender, GridItemEventArgs e);

    public class GridItemEventArgs : EventArgs
    {
        public GridItemEventArgs(GridItem item)
            : this(item, null)
        {
        }

        public GridItemEventArgs(GridItem item, object eventInfo)
        {
            Item = item;
            EventInfo = eventInfo;
        }

        public GridItem Item { get; }
        public object EventInfo { get; }
        public bool Canceled { get; set; }
    }

    public class GridBatchEditingCommand
    {
        internal GridBatchEditingCommand(GridDataItem item, Hashtable newValues, Hashtable oldValues)
        {
            Item = item;
            NewValues = newValues;
            OldValues = oldValues;
        }

        public GridDataItem Item { get; }
        public Hashtable NewValues { get; }
        public Hashtable OldValues { get; }
    }

    public delegate void GridBatchEditingEventHandler(object sender, GridBatchEditingEventArgs e);

    public class GridBatchEditingEventArgs : EventArgs
    {
        internal GridBatchEditingEventArgs(List<GridBatchEditingCommand> commands)
        {
            Commands = commands;
        }

        public List<GridBatchEditingCommand> Commands { get; }
    }

    [ParseChildren(true)]
    [PersistChildren(false)]
    public class RadGrid : WebControl, INamingContainer, IPostBackEventHandler, IPostBackDataHandler
    {
        private List<GridBatchEditingCommand> batchCommands;
        private bool eventsRaised;
        private bool bindPending;

        public RadGrid()
            : base(HtmlTextWriterTag.Div)
        {
            MasterTableView = new GridTableView { ID = "ctl00" };
            ClientSettings = new GridClientSettings();
            Controls.Add(MasterTableView);
        }

        public event GridNeedDataSourceEventHandler NeedDataSource;
        public event GridDetailTableDataBindEventHandler DetailTableDataBind;
        public event GridCommandEventHandler ItemCommand;
        public event GridPageChangedEventHandler PageIndexChanged;
        public event GridItemEventHandler ItemCreated;
        public event GridItemEventHandler ItemDataBound;
        public event GridItemEventHandler ItemEvent;
        public event GridBatchEditingEventHandler BatchEditCommand;
        public event EventHandler DataBound;

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public GridTableView MasterTableView { get; }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public GridClientSettings ClientSettings { get; }

        public GridColumnCollection Columns => MasterTableView.Columns;

        public object DataSource
        {
            get { return MasterTableView.DataSource; }
            set { MasterTableView.DataSource = value; }
        }

        public bool AllowPaging
        {
            get { return MasterTableView.AllowPaging; }
            set { MasterTableView.AllowPaging = value; }
        }

        public bool AllowCustomPaging
        {
            get { return MasterTableView.AllowCustomPaging; }
            set { MasterTableView.AllowCustomPaging = value; }
        }

        public int PageSize
        {
            get { return MasterTableView.PageSize; }
            set { MasterTableView.PageSize = value; }
        }

        public int CurrentPageIndex
        {
            get { return MasterTableView.CurrentPageIndex; }
            set { MasterTableView.CurrentPageIndex = value; }
        }

        public int VirtualItemCount
        {
            get { return MasterTableView.VirtualItemCount; }
            set { MasterTableView.VirtualItemCount = value; }
        }

        public bool ShowHeader
        {
            get { return (bool?)ViewState["ShowHeader"] ?? true; }
            set { ViewState["ShowHeader"] = value; }
        }

        /// <summary>
        /// Stored but never rendered; Telerik shows a status bar under the grid.
        /// </summary>
        public bool ShowStatusBar { get; set; }

        public IList<GridItem> SelectedItems => MasterTableView.Items.Where(i => i.Selected).Cast<GridItem>().ToList();

        public override void DataBind()
        {
            MasterTableView.DataBind();
        }

        public void Rebind()
        {
            MasterTableView.Rebind();
        }

        internal void RaiseNeedDataSource(GridNeedDataSourceEventArgs e) => NeedDataSource?.Invoke(this, e);

        internal void RaiseDetailTableDataBind(GridDetailTableDataBindEventArgs e) => DetailTableDataBind?.Invoke(this, e);

        internal void RaisePageIndexChanged(GridPageChangedEventArgs e) => PageIndexChanged?.Invoke(this, e);

        internal void RaiseItemCreated(GridItemEventArgs e) => ItemCreated?.Invoke(this, e);

        internal void RaiseItemDataBound(GridItemEventArgs e) => ItemDataBound?.Invoke(this, e);

        internal void RaiseItemEvent(GridItemEventArgs e) => ItemEvent?.Invoke(this, e);

        internal void RaiseDataBound() => DataBound?.Invoke(this, EventArgs.Empty);

        protected override bool OnBubbleEvent(object source, EventArgs args)
        {
            GridCommandEventArgs e = args as GridCommandEventArgs;
            if (e == null)
                return false;
            OnItemCommand(e);
            return true;
        }

        // Raises ItemCommand, then carries out the built-in commands unless the handler canceled them.
        private void OnItemCommand(GridCommandEventArgs e)
        {
            ItemCommand?.Invoke(this, e);
            if (e.Canceled)
                return;
            GridTableView view = e.Item.OwnerTableView;
            // Only ItemCommand is raised for these commands; Telerik's RadGrid also raises a
            // dedicated event for each, such as UpdateCommand and DeleteCommand, which this stub
            // does not have.
            switch (e.CommandName)
            {
                case "ExpandCollapse":
                    e.Item.Expanded = !e.Item.Expanded;
                    break;
                case "Edit":
                    view.IsItemInserted = false;
                    view.EditIndex = e.Item.ItemIndex;
                    view.Rebind();
                    break;
                case "InitInsert":
                    view.InsertItem();
                    break;
                case "Update":
                case "PerformInsert":
                case "Cancel":
                    view.ClearChildEditItems();
                    view.Rebind();
                    break;
                case "Delete":
                    view.Rebind();
                    break;
                case "Page":
                    view.PageTo((string)e.CommandArgument);
                    break;
            }
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            Page.LoadComplete += (sender, args) =>
            {
                eventsRaised = true;
                if (bindPending)
                    MasterTableView.DataBind();
            };
        }

        // The rows whose buttons posted back must stay until their commands are raised: on a postback, binding the
        // master table waits until the page's control events are done.
        internal bool DeferBinding()
        {
            bindPending = !eventsRaised && Page.IsPostBack;
            return bindPending;
        }

        protected override void OnPreRender(EventArgs e)
        {
            if (!MasterTableView.HasBeenBound)
                Rebind();
            base.OnPreRender(e);
            Page.RegisterRequiresPostBack(this);
        }

        public void RaisePostBackEvent(string eventArgument)
        {
            GridDataItem item = MasterTableView.Items[int.Parse(eventArgument.Substring("RowClick$".Length))];
            OnItemCommand(new GridCommandEventArgs(item, this, new CommandEventArgs("RowClick", null)));
        }

        // Reads the row selection and, in batch mode, the changed cells of each row.
        public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            GridTableView view = MasterTableView;
            string[] selected = postCollection.GetValues(UniqueID + "$sel") ?? new string[0];
            string[] types = view.ColumnTypes;
            batchCommands = new List<GridBatchEditingCommand>();
            foreach (GridDataItem item in view.Items)
            {
                if (ClientSettings.Selecting.AllowRowSelect)
                    item.Selected = selected.Contains(item.ItemIndex.ToString(CultureInfo.InvariantCulture));
                if (view.EditMode != GridEditMode.Batch)
                    continue;
                Hashtable newValues = new Hashtable();
                Hashtable oldValues = new Hashtable();
                bool changed = false;
                for (int c = 0; c < view.Columns.Count; c++)
                {
                    GridColumn column = view.Columns[c];
                    if (column.DataField == null)
                        continue;
                    GridTableCell cell = (GridTableCell)item.Cells[2 + c];
                    string posted = cell.InputName == null ? null : postCollection[cell.InputName];
                    changed |= posted != null && posted != cell.Value;
                    oldValues[column.UniqueName] = Typed(cell.Value, types == null ? null : types[c]);
                    newValues[column.UniqueName] = Typed(posted ?? cell.Value, types == null ? null : types[c]);
                }
                if (changed)
                    batchCommands.Add(new GridBatchEditingCommand(item, newValues, oldValues));
            }
            return batchCommands.Count > 0;
        }

        public void RaisePostDataChangedEvent()
        {
            BatchEditCommand?.Invoke(this, new GridBatchEditingEventArgs(batchCommands));
        }

        private static object Typed(string text, string typeName)
        {
            Type type = typeName == null ? null : Type.GetType(typeName);
            if (type == null || type == typeof(string))
                return text;
            try
            {
                return Convert.ChangeType(text, type, CultureInfo.CurrentCulture);
            }
            catch (FormatException)
            {
                return text;
            }
        }
    }
}
