using System.Collections;
using System.Data;
using NortaZo.TC.DAL;

namespace NortaZo.TC.WebPortal.App_Code
{
    /// <summary>
    /// Typed DataSet of ids and names: the security groups the user administration pages list, with their rank (RoleTypeID).
    /// </summary>
    public class dsIDName : DataSet
    {
        public class dtIDNameDataTable : DalTable<dtIDNameRow>, IEnumerable
        {
            public dtIDNameDataTable()
                : base("dtIDName", b => new dtIDNameRow(b), "ID", typeof(int), "Name", typeof(string), "RoleTypeID", typeof(int))
            {
            }

            // Data binding sees the table's default view, as on .NET (Mono binds any IEnumerable before an IListSource,
            // which would enumerate the rows, deleted ones too).
            IEnumerator IEnumerable.GetEnumerator()
            {
                return DefaultView.GetEnumerator();
            }
        }

        public class dtIDNameRow : DataRow
        {
            internal dtIDNameRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int ID
            {
                get { return (int)this["ID"]; }
                set { this["ID"] = value; }
            }

            public string Name
            {
                get { return this["Name"] as string; }
                set { this["Name"] = value; }
            }
        }
    }
}

namespace NortaZo.TC.WebPortal.App_Code.dsIDNameTableAdapters { }
