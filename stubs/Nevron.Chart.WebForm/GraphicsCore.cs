// Stands in for Nevron.GraphicsCore's lengths, ranges and fill/frame styles (Nevron, outside code that can't be had).
// The plain-table chart has no drawing: styles are taken and have no effect, except a watermark's image.
using System.Drawing;

namespace Nevron.GraphicsCore
{
    public enum NRelativeUnit
    {
        ParentPercentage
    }

    public enum NGraphicsUnit
    {
        Pixel
    }

    public enum ShadowType
    {
        None
    }

    public enum PredefinedImageFrame
    {
        Filled
    }

    public enum PredefinedStandardFrame
    {
        None
    }

    /// <summary>
    /// Each constructor drops its value and unit, so a length here holds nothing, while Nevron's
    /// NLength keeps both.
    /// </summary>
    public class NLength
    {
        public NLength(float value)
        {
        }

        public NLength(float value, NRelativeUnit unit)
        {
        }

        public NLength(float value, NGraphicsUnit unit)
        {
        }
    }

    public class NPointL
    {
        public NPointL(NLength x, NLength y)
        {
        }
    }

    public class NMarginsL
    {
        public NMarginsL(float left, float top, float right, float bottom)
        {
        }
    }

    public class NRange1DD
    {
        public NRange1DD(double begin, double end)
        {
            Begin = begin;
            End = end;
        }

        public double Begin { get; }
        public double End { get; }
    }

    public class NStrokeStyle
    {
        public NLength Width { get; set; }
        public Color Color { get; set; }
    }

    public class NShadowStyle
    {
        public ShadowType Type { get; set; }
    }

    public abstract class NFillStyle
    {
    }

    public class NColorFillStyle : NFillStyle
    {
        /// <summary>
        /// The color is dropped in this stub, while Nevron's fill keeps and paints with it.
        /// </summary>
        public NColorFillStyle(Color color)
        {
        }
    }

    public class NImageFillStyle : NFillStyle
    {
        public NImageFillStyle(Image image)
        {
            Image = image;
        }

        public Image Image { get; }
    }

    public class NImageFrameStyle
    {
        public NFillStyle FillStyle { get; set; }
        public NStrokeStyle BorderStyle { get; } = new NStrokeStyle();
        public NStrokeStyle DarkBorderStyle { get; } = new NStrokeStyle();
        public NShadowStyle ShadowStyle { get; } = new NShadowStyle();
        public Color BackgroundColor { get; set; }
        public NLength LightEffectSize { get; set; }
        public NMarginsL TubeMargins { get; set; }

        /// <summary>
        /// Empty here, while Nevron applies the predefined frame's settings.
        /// </summary>
        public void SetPredefinedFrameStyle(PredefinedImageFrame frame)
        {
        }
    }

    public class NStandardFrameStyle
    {
        public void SetPredefinedFrameStyle(PredefinedStandardFrame frame)
        {
        }
    }
}
