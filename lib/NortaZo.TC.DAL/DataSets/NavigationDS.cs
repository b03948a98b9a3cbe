/*
 * Builds a DataSet with one Navigation table, where each row is a folder or page with an ID, a
 * title, an address and a parent ID. Rows point to each other only through Parent, and no key or
 * relation is set here.
 */
using System.Data;

namespace NortaZo.TC.DAL
{
    /// <summary>
    /// Typed DataSet of the published pages a user may open: the navigation tree (folders and pages).
    /// </summary>
    public class NavigationDS : DataSet
    {
        public NavigationDS()
        {
            DataSetName = "NavigationDS";
            Tables.Add(new NavigationDataTable());
        }

        public class NavigationDataTable : DalTable<NavigationRow>
        {
            /// <summary>
            /// Parent is an int column that allows DBNull, and nothing here enforces the links
            /// between rows.
            /// </summary>
            public NavigationDataTable()
                : base("Navigation", b => new NavigationRow(b), "ID", typeof(int), "Title", typeof(string), "Url", typeof(string), "Parent", typeof(int))
            {
            }
        }

        public class NavigationRow : DataRow
        {
            internal NavigationRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int ID
            {
                get { return (int)this["ID"]; }
            }

            public string Title
            {
                // Returns null when Title is DBNull.
                get { return this["Title"] as string; }
            }

            /// <summary>
            /// The page's address, null for a folder.
            /// </summary>
            public string Url
            {
                get { return this["Url"] as string; }
            }

            public int Parent
            {
                // Throws when Parent is DBNull, so call IsParentNull before reading it.
                get { return (int)this["Parent"]; }
            }

            public bool IsParentNull()
            {
                return IsNull("Parent");
            }
        }
    }
}
