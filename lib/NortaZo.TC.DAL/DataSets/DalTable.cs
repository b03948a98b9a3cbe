using System;
using System.Data;

namespace NortaZo.TC.DAL
{
    /// <summary>
    /// Base of the hand-written typed tables: names the table and its columns (name, type pairs) and makes rows of type TRow.
    /// </summary>
    public abstract class DalTable<TRow> : TypedTableBase<TRow> where TRow : DataRow
    {
        private readonly Func<DataRowBuilder, TRow> m_NewRow;

        protected DalTable(string tableName, Func<DataRowBuilder, TRow> newRow, params object[] columns)
        {
            TableName = tableName;
            m_NewRow = newRow;
            for (int i = 0; i < columns.Length; i += 2)
            {
                Columns.Add((string)columns[i], (Type)columns[i + 1]);
            }
        }

        public TRow this[int index]
        {
            get { return (TRow)Rows[index]; }
        }

        protected override Type GetRowType()
        {
            return typeof(TRow);
        }

        protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
        {
            return m_NewRow(builder);
        }

        protected override DataTable CreateInstance()
        {
            return (DataTable)Activator.CreateInstance(GetType());
        }
    }
}
