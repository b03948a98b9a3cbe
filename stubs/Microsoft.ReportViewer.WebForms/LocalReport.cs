// Stands in for Microsoft.Reporting.WebForms' LocalReport, ReportParameter, ReportDataSource and RenderingExtension
// (Microsoft ReportViewer, outside code that can't be had). No report definition (.rdlc) is read: the viewer shows
// the parameters and the data sources' rows as they are.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.Reporting.WebForms
{
    public class ReportParameter
    {
        public ReportParameter(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }
        public string Value { get; }
    }

    // A data source is declared in markup (Name, DataSourceId) or made in code with its rows (a DataTable or DataView).
    public class ReportDataSource
    {
        public ReportDataSource()
        {
        }

        public ReportDataSource(string name, object dataSourceValue)
        {
            Name = name;
            Value = dataSourceValue;
        }

        public string Name { get; set; }
        public string DataSourceId { get; set; }
        public object Value { get; set; }
    }

    public class ReportDataSourceCollection : Collection<ReportDataSource>
    {
    }

    // An export format of the viewer; a page hides one by clearing m_isVisible through reflection.
    public class RenderingExtension
    {
        private bool m_isVisible = true;

        internal RenderingExtension(string name)
        {
            Name = name;
        }

        public string Name { get; }
        internal bool Visible => m_isVisible;
    }

    public class LocalReport
    {
        private readonly RenderingExtension[] _renderingExtensions = { new RenderingExtension("Excel"), new RenderingExtension("PDF"), new RenderingExtension("WORD") };
        private readonly List<ReportParameter> _parameters = new List<ReportParameter>();

        public string DisplayName { get; set; }

        public ReportDataSourceCollection DataSources { get; } = new ReportDataSourceCollection();

        internal IList<ReportParameter> Parameters => _parameters;

        // A parameter set again by name takes the new value.
        public void SetParameters(IEnumerable<ReportParameter> parameters)
        {
            foreach (ReportParameter parameter in parameters)
            {
                _parameters.RemoveAll(p => p.Name == parameter.Name);
                _parameters.Add(parameter);
            }
        }

        public RenderingExtension[] ListRenderingExtensions()
        {
            return _renderingExtensions;
        }

        // The viewer reads the data sources when it renders.
        public void Refresh()
        {
        }
    }
}
