/*
 * Holds a chart element's fill, line, effect and 3-D formatting, loads them from a settings node
 * when the chart is read, and writes them back when it is saved. The constructor reads each part
 * from the node. With no node, it only sets the line colour to automatic. HasFormatting tells a
 * caller whether any part has data, so the caller can create a node only when it is needed;
 * WriteTo then writes all four parts into that node. The public properties return the live
 * objects, so changes made through them are what WriteTo writes.
 */
using System.Text;
using LanvoDex;
using Spire.Presentation.Drawing;

namespace Spire.Presentation.Charts
{
    public class ChartEffectFormat : PptObject, IChartEffectFormat
    {
        /// <summary>
        /// The parameterless constructor keeps this default fill with a null slide; the chart
        /// constructor replaces it with a fill tied to the chart.
        /// </summary>
        FillFormat fill = new FillFormat((IActiveSlide)(null));
        TextLineFormat line = new TextLineFormat(null);
        EffectDag effect = new EffectDag(null);
        FormatThreeD effect3D = new FormatThreeD(null);

        internal ChartEffectFormat(ColorModeSettings node, PresentationChart chart)
        {
            const int z = 14;
            fill = new FillFormat(chart);
            if (node != null)
            {
                fill.ReadFrom(node);
                // The line format is read from a child node found by passing the same looked-up
                // string as both arguments.
                line.ReadFrom(node.GetChild(Collections.TextLineFormatCollection.GetString("", z), Collections.TextLineFormatCollection.GetString("", z)));
                effect.ReadFrom((ElementNode)node);
                effect3D.ReadFrom((ElementNode)node);
            }
            else
            {
                // This runs when there is no node to read, so a new format starts with an
                // automatic line colour instead of an undefined one.
                line.FillFormat.SolidFillColor.ColorTypePptx = ColorType2.Automatically;
            }
        }
        internal ChartEffectFormat()
        {
        }
        /// <summary>
        /// Checks the fill, then the line style, dash style and line fill, then the effects, and
        /// returns true at the first one that has data. The 3-D check decides the result only when
        /// nothing before it has data.
        /// </summary>
        internal bool HasFormatting()
        {
            if (this.fill.FillType != FillFormatType.UnDefined)
            {
                return true;
            }
            if (line.Style != TextLineStyle.None)
            {
                return true;
            }
            if (this.line.DashStyle != LineDashStyleType.None)
            {
                return true;
            }
            if (this.line.FillFormat.FillType != FillFormatType.UnDefined)
            {
                return true;
            }
            if(this.effect.HasData()) 
            {
                return true ;
            }

            return this.effect3D.HasData(true);
        }
        internal void WriteTo(ColorModeSettings node)
        {
            const int z = 14;
            this.fill.WriteTo((ElementNode)node);
            // The line is written under the same looked-up name the constructor uses to find the
            // line's child node.
            line.WriteTo((ElementNode)node, Collections.TextLineFormatCollection.GetString("", z));
            effect.WriteTo((ElementNode)node);
            effect3D.WriteTo((ElementNode)node, true);
        }

        /// <summary>
        /// FillFormat of a legend.
        /// </summary>
        public FillFormat Fill
        {
            get
            {
                return this.fill;
            }
        }
        /// <summary>
        /// Line Format of lines.
        /// </summary>
        public IChartGridLine Line
        {
            get
            {
                return this.line;
            }
        }
        /// <summary>
        /// Gets EffectDag object.
        /// </summary>
        public EffectDag Effect 
        {
            get
            {
                return this.effect;
            }
        }
        /// <summary>
        /// Refers to the 3-D formatting properties of a legend.
        /// </summary>
        public FormatThreeD Effect3D
        {
            get
            {
                return this.effect3D;
            }
        }
    }
}
