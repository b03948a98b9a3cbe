// Stands in for Telerik UI for ASP.NET AJAX (Telerik.Web.UI, outside code that can't be had): RadDropDownList and
// RadComboBox. Both keep their items in the DropDownList's ListItemCollection; their item types wrap a ListItem and
// convert to and from it. Unlike DropDownList, nothing is selected until code or the user selects it; a value that no
// combo box item has selects its first item, which the real box shows where none is chosen. The combo box
// renders a text input with a list of suggestions: posted text that matches an item's text selects the item, other
// text stays as the box's free Text.
using System;
using System.Collections.Specialized;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    /// <summary>
    /// In this stub the item exposes only Enabled and Attributes, unlike Telerik's
    /// DropDownListItem, which also has its own Text, Value and Selected properties.
    /// </summary>
    public class DropDownListItem
    {
        private readonly ListItem item;

        public DropDownListItem(string text, string value)
        {
            item = new ListItem(text, value);
        }

        private DropDownListItem(ListItem item)
        {
            this.item = item;
        }

        public bool Enabled
        {
            get { return item.Enabled; }
            set { item.Enabled = value; }
        }

        public AttributeCollection Attributes => item.Attributes;

        public static implicit operator ListItem(DropDownListItem item)
        {
            return item == null ? null : item.item;
        }

        public static explicit operator DropDownListItem(ListItem item)
        {
            return item == null ? null : new DropDownListItem(item);
        }
    }

    public delegate void DropDownListEventHandler(object sender, DropDownListEventArgs e);

    /// <summary>
    /// This stub's event arguments carry no data, unlike Telerik's DropDownListEventArgs, which
    /// give the selected item's index, text and value.
    /// </summary>
    public class DropDownListEventArgs : EventArgs
    {
    }

    public class RadDropDownList : DropDownList
    {
        public new event DropDownListEventHandler SelectedIndexChanged;

        public override int SelectedIndex
        {
            get { return ListSelection.IndexOf(Items); }
            set { base.SelectedIndex = value; }
        }

        public string SelectedText => SelectedIndex < 0 ? string.Empty : Items[SelectedIndex].Text;

        // Shown while no item is selected.
        public string DefaultMessage
        {
            get { return (string)ViewState["DefaultMessage"] ?? string.Empty; }
            set { ViewState["DefaultMessage"] = value; }
        }

        public DropDownListItem FindItemByValue(string value, bool ignoreCase)
        {
            return (DropDownListItem)ListSelection.FindByValue(Items, value, ignoreCase);
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            SelectedIndexChanged?.Invoke(this, new DropDownListEventArgs());
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            if (SelectedIndex < 0 && DefaultMessage.Length > 0)
            {
                Page.ClientScript.RegisterForEventValidation(UniqueID, string.Empty);
                writer.Write("<option selected=\"selected\" value=\"\">" + HttpUtility.HtmlEncode(DefaultMessage) + "</option>");
            }
            base.RenderContents(writer);
        }
    }

    public class RadComboBoxItem
    {
        private readonly ListItem item;

        public RadComboBoxItem()
            : this(new ListItem())
        {
        }

        public RadComboBoxItem(string text, string value)
            : this(new ListItem(text, value))
        {
        }

        private RadComboBoxItem(ListItem item)
        {
            this.item = item;
        }

        public string Text
        {
            get { return item.Text; }
            set { item.Text = value; }
        }

        public string Value
        {
            get { return item.Value; }
            set { item.Value = value; }
        }

        public bool Selected
        {
            get { return item.Selected; }
            set { item.Selected = value; }
        }

        public static implicit operator ListItem(RadComboBoxItem item)
        {
            return item == null ? null : item.item;
        }

        public static explicit operator RadComboBoxItem(ListItem item)
        {
            return item == null ? null : new RadComboBoxItem(item);
        }
    }

    public class RadComboBox : DropDownList
    {
        public override int SelectedIndex
        {
            get { return ListSelection.IndexOf(Items); }
            set
            {
                base.SelectedIndex = value;
                ViewState["Text"] = null;
            }
        }

        public override string SelectedValue
        {
            get { return base.SelectedValue; }
            set
            {
                base.SelectedValue = value;
                if (Items.Count > 0 && FindItemByValue(value) == null)
                    base.SelectedIndex = 0;
                ViewState["Text"] = null;
            }
        }

        // The text in the box: the selected item's text unless other text was typed or set.
        public override string Text
        {
            get { return (string)ViewState["Text"] ?? (SelectedIndex < 0 ? string.Empty : Items[SelectedIndex].Text); }
            set { ViewState["Text"] = value; }
        }

        public RadComboBoxItem FindItemByValue(string value)
        {
            return FindItemByValue(value, false);
        }

        public RadComboBoxItem FindItemByValue(string value, bool ignoreCase)
        {
            return (RadComboBoxItem)ListSelection.FindByValue(Items, value, ignoreCase);
        }

        public int FindItemIndexByText(string text)
        {
            for (int i = 0; i < Items.Count; i++)
            {
                if (Items[i].Text == text)
                    return i;
            }
            return -1;
        }

        protected override bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            string posted = postCollection[postDataKey];
            if (posted == null || posted == Text)
                return false;
            int index = FindItemIndexByText(posted);
            if (index < 0)
            {
                ClearSelection();
                ViewState["Text"] = posted;
            }
            else
            {
                SelectedIndex = index;
            }
            return true;
        }

        protected override void Render(HtmlTextWriter writer)
        {
            string list = ClientID + "_list";
            writer.AddAttribute(HtmlTextWriterAttribute.Type, "text");
            writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);
            writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            writer.AddAttribute(HtmlTextWriterAttribute.Value, Text);
            writer.AddAttribute("list", list);
            if (ToolTip.Length > 0)
                writer.AddAttribute(HtmlTextWriterAttribute.Title, ToolTip);
            if (!IsEnabled)
                writer.AddAttribute(HtmlTextWriterAttribute.Disabled, "disabled");
            if (AutoPostBack)
                writer.AddAttribute(HtmlTextWriterAttribute.Onchange, Page.ClientScript.GetPostBackEventReference(this, string.Empty));
            writer.RenderBeginTag(HtmlTextWriterTag.Input);
            writer.RenderEndTag();
            writer.Write("<datalist id=\"" + list + "\">");
            foreach (ListItem item in Items)
                writer.Write("<option value=\"" + HttpUtility.HtmlAttributeEncode(item.Text) + "\"></option>");
            writer.Write("</datalist>");
        }
    }

    internal static class ListSelection
    {
        public static int IndexOf(ListItemCollection items)
        {
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].Selected)
                    return i;
            }
            return -1;
        }

        public static ListItem FindByValue(ListItemCollection items, string value, bool ignoreCase)
        {
            foreach (ListItem item in items)
            {
                if (string.Equals(item.Value, value, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal))
                    return item;
            }
            return null;
        }
    }
}
