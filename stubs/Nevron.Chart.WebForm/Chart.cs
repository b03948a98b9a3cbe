// Stands in for Nevron.Chart's chart model (NChart, axes, scale configurators, legend, watermark, line series;
// Nevron, outside code that can't be had): it keeps what the page sets that the plain table shows - the series
// and their points, the x axis' date format and view range, the legend's items and the watermarks.
using System.Collections.Generic;
using System.Drawing;
using Nevron.GraphicsCore;

namespace Nevron.Chart
{
    public enum StandardAxis
    {
        PrimaryX,
        PrimaryY
    }

    public enum BoundsMode
    {
        Stretch
    }

    public enum NDateTimeUnit
    {
        Minute,
        Hour,
        Day,
        Month,
        HalfYear,
        Year
    }

    public enum ScaleLabelAngleMode
    {
        View
    }

    public enum MajorTickMode
    {
        AutoMaxCount
    }

    public enum LegendMode
    {
        Manual
    }

    public enum PredefinedLegendStyle
    {
        Flat
    }

    public enum LegendMarkShape
    {
        Simple
    }

    public enum LegendExpandMode
    {
        ColsFixed
    }

    public enum SeriesType
    {
        Line
    }

    public abstract class NPanel
    {
    }

    public class NChart : NPanel
    {
        private readonly Dictionary<StandardAxis, NAxis> _axes = new Dictionary<StandardAxis, NAxis>();

        public NPointL Location { get; set; }
        public BoundsMode BoundsMode { get; set; }
        public NSeriesCollection Series { get; } = new NSeriesCollection();

        public NAxis Axis(StandardAxis axis)
        {
            if (!_axes.ContainsKey(axis))
                _axes[axis] = new NAxis();
            return _axes[axis];
        }
    }

    public class NAxis
    {
        public NScaleConfigurator ScaleConfigurator { get; set; } = new NLinearScaleConfigurator();
        public NRangeAxisView View { get; set; }
    }

    public class NRangeAxisView
    {
        public NRangeAxisView(NRange1DD range, bool clipMin, bool clipMax)
        {
            Range = range;
        }

        public NRange1DD Range { get; }
    }

    public abstract class NScaleConfigurator
    {
    }

    public class NLinearScaleConfigurator : NScaleConfigurator
    {
        public MajorTickMode MajorTickMode { get; set; }
        public int MaxTickCount { get; set; }
    }

    public class NDateTimeScaleConfigurator : NScaleConfigurator
    {
        public NScaleLabelStyle LabelStyle { get; } = new NScaleLabelStyle();
        public bool RoundToTickMax { get; set; }
        public bool RoundToTickMin { get; set; }
        public NDateTimeUnit[] AutoDateTimeUnits { get; set; }
        public List<NDateTimeUnitFormatterPair> DateTimeUnitFormatterPairs { get; } = new List<NDateTimeUnitFormatterPair>();
    }

    public class NScaleLabelStyle
    {
        public NScaleLabelAngle Angle { get; set; }
        public ContentAlignment ContentAlignment { get; set; }
    }

    public class NScaleLabelAngle
    {
        /// <summary>
        /// The mode and angle are dropped here, so labels keep no rotation, whereas Nevron's label
        /// angle keeps both.
        /// </summary>
        public NScaleLabelAngle(ScaleLabelAngleMode mode, float angle)
        {
        }
    }

    public class NDateTimeValueFormatter
    {
        public NDateTimeValueFormatter(string format)
        {
            Format = format;
        }

        public string Format { get; }
    }

    public class NDateTimeUnitFormatterPair
    {
        /// <summary>
        /// The unit is dropped, so the pair keeps only its formatter, unlike Nevron, which ties the
        /// format to that unit.
        /// </summary>
        public NDateTimeUnitFormatterPair(NDateTimeUnit unit, NDateTimeValueFormatter formatter)
        {
            Formatter = formatter;
        }

        public NDateTimeValueFormatter Formatter { get; }
    }

    public class NLegend : NPanel
    {
        public LegendMode Mode { get; set; }
        public NLegendData Data { get; } = new NLegendData();

        /// <summary>
        /// An empty body: the legend's look stays as it is, where Nevron applies the chosen
        /// predefined style.
        /// </summary>
        public void SetPredefinedLegendStyle(PredefinedLegendStyle style)
        {
        }
    }

    public class NLegendData
    {
        public List<NLegendItemCellData> Items { get; } = new List<NLegendItemCellData>();
        public LegendExpandMode ExpandMode { get; set; }
        public int ColCount { get; set; }
    }

    public class NLegendItemCellData
    {
        public string Text { get; set; }
        public LegendMarkShape MarkShape { get; set; }
        public NStrokeStyle MarkLineStyle { get; } = new NStrokeStyle();
    }

    public class NWatermark : NPanel
    {
        public NFillStyle FillStyle { get; set; }
        public NStandardFrameStyle StandardFrameStyle { get; } = new NStandardFrameStyle();
    }

    public class NSeriesCollection : List<NSeriesBase>
    {
        public NSeriesBase Add(SeriesType type)
        {
            // Whatever the type, a line series is made, where Nevron creates a series of the type
            // asked for.
            NLineSeries series = new NLineSeries();
            Add(series);
            return series;
        }
    }

    public abstract class NSeriesBase
    {
        public string Name { get; set; }
    }

    // A series' points: Values[i] is drawn at XValues[i] when UseXValues is set, else at i.
    public class NLineSeries : NSeriesBase
    {
        public List<double> Values { get; } = new List<double>();
        public List<double> XValues { get; } = new List<double>();
        public bool UseXValues { get; set; }
        public NStrokeStyle BorderStyle { get; } = new NStrokeStyle();
    }
}
