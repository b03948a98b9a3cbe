// Stands in for Nevron.Chart.WebForm.NChartControl (Nevron, outside code that can't be had): instead of a chart image
// it renders the legend's items, the series' points as a plain table (x as date and time on a date-time axis, clipped
// to the axis' view range) and the watermarks' images.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Nevron.GraphicsCore;

namespace Nevron.Chart.WebForm
{
    public class NChartControl : WebControl
    {
        public NChartControl()
        {
            // The size of the chart image; the page draws its "no data" watermark to it.
            Width = Unit.Pixel(400);
            Height = Unit.Pixel(300);
            Panels.Add(new NChart());
            Panels.Add(new NLegend());
        }

        public List<NPanel> Panels { get; } = new List<NPanel>();
        public List<NChart> Charts => Panels.OfType<NChart>().ToList();
        public List<NLegend> Legends => Panels.OfType<NLegend>().ToList();
        public NWatermarkCollection Watermarks => new NWatermarkCollection(Panels);
        public NBackgroundStyle BackgroundStyle { get; } = new NBackgroundStyle();
        public NServerSettings ServerSettings { get; } = new NServerSettings();

        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write("<div id=\"" + ClientID + "\">");
            foreach (NLegendItemCellData item in Legends.SelectMany(l => l.Data.Items))
                writer.Write("<span style=\"color:" + ColorTranslator.ToHtml(item.MarkLineStyle.Color) + "\">&#9632;</span> " + HttpUtility.HtmlEncode(item.Text) + " ");
            foreach (NChart chart in Charts)
                RenderSeries(writer, chart);
            foreach (NWatermark watermark in Panels.OfType<NWatermark>())
            {
                if (watermark.FillStyle is NImageFillStyle fill)
                {
                    using (MemoryStream png = new MemoryStream())
                    {
                        fill.Image.Save(png, ImageFormat.Png);
                        writer.Write("<img alt=\"\" src=\"data:image/png;base64," + Convert.ToBase64String(png.ToArray()) + "\" />");
                    }
                }
            }
            writer.Write("</div>");
        }

        private static void RenderSeries(HtmlTextWriter writer, NChart chart)
        {
            NAxis xAxis = chart.Axis(StandardAxis.PrimaryX);
            NDateTimeScaleConfigurator dates = xAxis.ScaleConfigurator as NDateTimeScaleConfigurator;
            // x as the first unit's format: the finest one the page gives
            string format = dates?.DateTimeUnitFormatterPairs.FirstOrDefault()?.Formatter.Format ?? "G";
            writer.Write("<table><tr><th>Series</th><th>" + (dates == null ? "X" : "Time") + "</th><th>Value</th></tr>");
            foreach (NLineSeries series in chart.Series.OfType<NLineSeries>())
            {
                for (int i = 0; i < series.Values.Count; i++)
                {
                    double x = series.UseXValues ? series.XValues[i] : i;
                    if (xAxis.View != null && (x < xAxis.View.Range.Begin || x > xAxis.View.Range.End))
                        continue;
                    string xText = dates == null ? x.ToString() : DateTime.FromOADate(x).ToString(format);
                    writer.Write("<tr><td>" + HttpUtility.HtmlEncode(series.Name) + "</td><td>" + HttpUtility.HtmlEncode(xText) + "</td><td>" + series.Values[i] + "</td></tr>");
                }
            }
            writer.Write("</table>");
        }
    }

    public class NWatermarkCollection
    {
        private readonly List<NPanel> _panels;

        internal NWatermarkCollection(List<NPanel> panels)
        {
            _panels = panels;
        }

        public void Clear()
        {
            _panels.RemoveAll(p => p is NWatermark);
        }
    }

    public class NBackgroundStyle
    {
        public NImageFrameStyle FrameStyle { get; set; }
    }

    public class NServerSettings
    {
        public NBrowserResponseSettings BrowserResponseSettings { get; } = new NBrowserResponseSettings();
    }

    public class NBrowserResponseSettings
    {
        public NHtmlImageMapResponse DefaultResponse { get; set; }
    }

    // The page picks an image-map response; the stand-in's answer is always the plain table.
    public class NHtmlImageMapResponse
    {
    }
}
