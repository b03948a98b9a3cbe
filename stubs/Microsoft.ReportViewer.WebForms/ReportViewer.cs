// Stands in for Microsoft.Reporting.WebForms.ReportViewer (Microsoft ReportViewer, outside code that can't be had):
// renders the local report's parameters, then each data source's rows, as HTML tables, and names the export formats
// left visible. Like the real viewer, it keeps its report in the session across postbacks of the page.
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Microsoft.Reporting.WebForms
{
    [ParseChildren(true)]
    [PersistChildren(false)]
    public class ReportViewer : WebControl
    {
        private LocalReport _localReport = new LocalReport();

        public ReportViewer() : base(HtmlTextWriterTag.Div)
        {
        }

        public LocalReport LocalReport => _localReport;

        public bool ShowReportBody { get; set; } = true;

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            HttpSessionState session = Context.Session;
            if (session == null)
                return;
            string key = "ReportViewer:" + Page.AppRelativeVirtualPath + ":" + UniqueID;
            if (Page.IsPostBack && session[key] is LocalReport saved)
                _localReport = saved;
            else
                session[key] = _localReport;
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            // With ShowReportBody false nothing is written, the export line included, whereas the
            // real viewer hides only the report body and keeps its toolbar.
            if (!ShowReportBody)
                return;
            writer.Write("<table class=\"reportParameters\"><caption>" + HttpUtility.HtmlEncode(_localReport.DisplayName) + "</caption>");
            foreach (ReportParameter parameter in _localReport.Parameters)
                writer.Write("<tr><th>" + HttpUtility.HtmlEncode(parameter.Name) + "</th><td>" + HttpUtility.HtmlEncode(parameter.Value) + "</td></tr>");
            writer.Write("</table>");
            foreach (ReportDataSource dataSource in _localReport.DataSources)
            {
                // Only DataView or DataTable values are shown; other enumerables and sources
                // declared by DataSourceId alone, which the real viewer reads, are skipped.
                DataView view = dataSource.Value as DataView ?? (dataSource.Value as DataTable)?.DefaultView;
                if (view == null)
                    continue;
                writer.Write("<table class=\"reportData\"><caption>" + HttpUtility.HtmlEncode(dataSource.Name) + "</caption><tr>");
                foreach (DataColumn column in view.Table.Columns)
                    writer.Write("<th>" + HttpUtility.HtmlEncode(column.ColumnName) + "</th>");
                writer.Write("</tr>");
                foreach (DataRowView row in view)
                {
                    writer.Write("<tr>");
                    foreach (DataColumn column in view.Table.Columns)
                        writer.Write("<td>" + HttpUtility.HtmlEncode(Convert.ToString(row[column.ColumnName])) + "</td>");
                    writer.Write("</tr>");
                }
                writer.Write("</table>");
            }
            string formats = string.Join(", ", _localReport.ListRenderingExtensions().Where(x => x.Visible).Select(x => x.Name));
            writer.Write("<div class=\"reportExport\">Export: " + HttpUtility.HtmlEncode(formats) + "</div>");
        }
    }
}
