/*
 * Provides an input for one schedule value that shows either a dropdown of allowed values or a
 * free text box. The dropdown is used only for enumerated or unsigned data types when the value
 * list is non-empty. For the right control to appear, DataList must therefore be set before
 * DataType, and DataType before Value.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace NortaZo.TC.WebPortal.UserControls
{
    public class ScheduleValue : System.Web.UI.UserControl
    {
        protected Telerik.Web.UI.RadLabel RadLabel1;
        protected Telerik.Web.UI.RadTextBox txtBoxValue;
        protected Telerik.Web.UI.RadDropDownList cmbEnumeratedValue;
        protected Telerik.Web.UI.RadLabel RadLabel2;
        protected Telerik.Web.UI.RadLabel txtBlockDataType;

        /// <summary>
        /// Kept sorted by key, so dropdown items appear in key string order, e.g. "10" before "2".
        /// </summary>
        SortedDictionary<string, string> m_dataList = new SortedDictionary<string, string>();

        public System.Collections.Generic.SortedDictionary<string, string> DataList
        {
            set
            {
                cmbEnumeratedValue.Items.Clear();
                m_dataList = value;
                foreach (KeyValuePair<string, string> m_dataEntry in m_dataList)
                {
                    // Item text is the dictionary value and the item value is the key.
                    cmbEnumeratedValue.Items.Add(new Telerik.Web.UI.DropDownListItem(m_dataEntry.Value, m_dataEntry.Key));
                }
            }
        }

        public string DataType
        {
            set
            {
                txtBlockDataType.Text = value;
                // Both visibility flags are set on every call, so setting DataType again switches
                // controls back and forth.
                if (txtBlockDataType.Text.Equals("DATA_TYPE_ENUMERATED") || txtBlockDataType.Text.Equals("DATA_TYPE_UNSIGNED"))
                {
                    if (m_dataList.Count > 0)
                    {
                        cmbEnumeratedValue.Visible = true;
                        txtBoxValue.Visible = false;
                        return;
                    }
                }
                cmbEnumeratedValue.Visible = false;
                txtBoxValue.Visible = true;
            }
        }

        public string Value
        {
            get
            {
                // Reads whichever control is currently visible, so the result follows the last
                // DataType or Value setter that ran.
                if (cmbEnumeratedValue.Visible)
                {
                    return cmbEnumeratedValue.SelectedValue;
                }
                return txtBoxValue.Text;
            }
            set
            {
                if (txtBlockDataType.Text.Equals("DATA_TYPE_ENUMERATED") || txtBlockDataType.Text.Equals("DATA_TYPE_UNSIGNED"))
                {
                    if (m_dataList.Count > 0)
                    {
                        cmbEnumeratedValue.Visible = true;
                        txtBoxValue.Visible = false;
                        // A value not in the list is added with the out-of-range suffix, e.g. "7"
                        // becomes an item with text "7 (Out of Range)" and value "7", so it is
                        // still selected and reads back unchanged.
                        if (cmbEnumeratedValue.FindItemByValue(value, true) == null)
                        {
                            cmbEnumeratedValue.Items.Add(new Telerik.Web.UI.DropDownListItem(value + invalidMessage, value));
                        }
                        cmbEnumeratedValue.SelectedValue = value;
                        return;
                    }
                }
                cmbEnumeratedValue.Visible = false;
                txtBoxValue.Visible = true;
                txtBoxValue.Text = value;
            }
        }

        /// <summary>
        /// Appended to the text of dropdown items that the Value setter adds for values missing
        /// from DataList.
        /// </summary>
        private string invalidMessage = " (Out of Range)";
        

        public void Page_Load()
        {
        }
    }
}
