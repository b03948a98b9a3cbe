using System;
using System.Data;
using System.Drawing;
using Nevron.Chart;
using Nevron.GraphicsCore;
using NortaZo.TC.BACGlobals;

namespace NortaZo.TC.WebPortal
{
    public partial class TrendViewer
    {
        /// <summary>
        /// Adds the trend's samples of the time frame to the chart as a line in its colour and sets the y axis from low to
        /// high, widened to the data (for a group, to all the group's data so far: min and max). noLineData is cleared once
        /// a trend has samples. Bit-string trends are no line; the page shows them as a table.
        /// </summary>
        private void wireChartControl(int trendId, string name, bool useCustomY, int color, double high, double low,
            bool storeCOV, uint valueType, string yTitle, ref double min, ref double max, bool isOnlyOneRow, int rowCount,
            uint trendType, ref bool noLineData)
        {
            if (valueType == (uint)BACstac_Data_Type.bacNetTypeFile)
            {
                return;
            }
            DataTable samples = getData(trendId, storeCOV, valueType);
            if (samples.Rows.Count == 0)
            {
                return;
            }
            noLineData = false;

            NChart chart = NChartControl1.Charts[0];
            NLineSeries line = (NLineSeries)chart.Series.Add(SeriesType.Line);
            line.Name = name;
            line.UseXValues = true;
            line.BorderStyle.Color = Color.FromArgb(color);
            foreach (DataRow sample in samples.Rows)
            {
                line.XValues.Add(((DateTime)sample["TimeStamp"]).ToOADate());
                line.Values.Add(Convert.ToDouble(sample["Value"]));
            }

            getMaxAndMinValue(samples, ref low, ref high, valueType, ref max, ref min, isOnlyOneRow);
            chart.Axis(StandardAxis.PrimaryY).View = new NRangeAxisView(new NRange1DD(low, high), true, true);
        }
    }
}
