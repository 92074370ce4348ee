/*
 * Holds the timing, visibility, lock and label state of one effect attached to a chart element,
 * together with its formatting object and settings object. The constructor builds the ShapeFormat2
 * and SliceLabel it owns and records the collection it belongs to; that collection supplies both
 * the effect's position (GetOrder) and, through DocumentHost, the series whose name GetText uses.
 * Most members are plain accessors, but SetText and SetIsEnabled switch GetText between stored and
 * generated text, and SetEndTime also records that an end time was given.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace Spire.Presentation
{
    /// <summary>
    /// Accessors are Get/Set method pairs; several public getters return the same object as an
    /// internal getter through an interface type.
    /// </summary>
    internal class ShapeEffect : Element2
    {
        private ChartData2 presentation;
        private ShapeFormat2 effectList;
        private ItemCollection5 parentShape;
        private Double duration;
        private Boolean isHidden;
        private Boolean isLocked;
        private Double startTime;
        private Double endTime;
        private Boolean isEnabled;
        private String text;
        private Int32 level;
        private Int32 indent;
        private Alignment4 alignment;
        private SliceLabel effectSettings;
        private Double[] keyframes;
        private Double weight;
        /// <summary>
        /// Lets callers tell an explicitly set end time from the default 0; nothing shown resets it
        /// to false.
        /// </summary>
        private Boolean hasEndTime;
        /// <summary>
        /// Stored independently of GetOrder, which is computed from the list position instead.
        /// </summary>
        private Int32 orderValue;
        private Boolean isVisible;
        internal PointF origin;

        #region Constructors

        internal ShapeEffect(ChartData2 chartData, ItemCollection5 items)
        {
            this.origin = PointF.Empty;
            presentation = chartData;
            effectList = new ShapeFormat2(chartData);
            // New effects start with a format width of 2.
            effectList.Format().SetWidth(2d);
            parentShape = items;
            duration = 0d;
            isHidden = false;
            isLocked = false;
            startTime = 0d;
            endTime = 0d;
            isEnabled = false;
            text = "";
            level = 2;
            indent = 2;
            alignment = Alignment4.ScaleX;
            // Created last, and given this instance as its owner.
            effectSettings = new SliceLabel(chartData, this, RenderStage.Animation);
        }

        #endregion

        #region Properties
        internal ChartData2 GetPresentation()
        {
            return presentation;
        }

        internal ShapeFormat2 GetEffectList()
        {
            return effectList;
        }

        public ChartElement GetChartElement()
        {
            return effectList;
        }

        internal ItemCollection5 GetParentShape()
        {
            return parentShape;
        }

        /// <summary>
        /// Returns the same object as GetParentShape, typed as IItemCollection.
        /// </summary>
        public IItemCollection GetParentSlide()
        {
            return parentShape;
        }

        public Double GetDuration()
        {
            return duration;
        }

        public void SetDuration(Double value)
        {
            duration = value;
        }

        public Boolean GetIsHidden()
        {
            return isHidden;
        }

        public void SetIsHidden(Boolean value)
        {
            isHidden = value;
        }

        public Boolean GetIsLocked()
        {
            return isLocked;
        }

        public void SetIsLocked(Boolean value)
        {
            isLocked = value;
        }

        public Double GetStartTime()
        {
            return startTime;
        }

        public void SetStartTime(Double value)
        {
            startTime = value;
        }

        public Double GetEndTime()
        {
            return endTime;
        }

        public void SetEndTime(Double value)
        {
            endTime = value;
            hasEndTime = true;
        }

        internal Boolean HasEndTime()
        {
            return hasEndTime;
        }

        public Boolean GetIsEnabled()
        {
            return isEnabled;
        }

        public void SetIsEnabled(Boolean value)
        {
            isEnabled = value;
        }

        /// <summary>
        /// When enabled, the label is built from the host series' name and the alignment rather
        /// than from the stored text; RadiusY prefixes the indent, so indent 2 and name Sales give
        /// "2) Sales ", the other listed alignments wrap the name in single spaces, and any other
        /// alignment gives an empty string.
        /// </summary>
        public String GetText()
        {
            if (GetIsEnabled())
            {
                ChartSeries series = parentShape.DocumentHost();
                switch (GetAlignment())
                {
                case Alignment4.ScaleX:
                case Alignment4.ScaleY:
                    return " " + series.GetName() + " ";
                case Alignment4.RadiusX:
                    return " " + series.GetName() + " ";
                case Alignment4.RadiusY:
                    return indent + ") " + series.GetName() + " ";
                case Alignment4.Rotation:
                case Alignment4.Skew:
                    return " " + series.GetName() + " ";
                default:
                    return "";
                }
            }

            return text;
        }

        /// <summary>
        /// Setting explicit text disables generated text, so GetText returns this value until
        /// SetIsEnabled(true) is called.
        /// </summary>
        public void SetText(String value)
        {
            text = value;
            SetIsEnabled(false);
        }

        public Int32 GetLevel()
        {
            return level;
        }

        public void SetLevel(Int32 value)
        {
            level = value;
        }

        public Int32 GetIndent()
        {
            return indent;
        }

        public void SetIndent(Int32 value)
        {
            indent = value;
        }

        public Alignment4 GetAlignment()
        {
            return alignment;
        }

        public void SetAlignment(Alignment4 value)
        {
            alignment = value;
        }

        internal SliceLabel GetEffectSettingsValue()
        {
            return effectSettings;
        }

        public IEffectSettings GetEffectSettings()
        {
            return effectSettings;
        }

        /// <summary>
        /// Null until SetKeyframes is called; the array reference is returned and stored directly.
        /// </summary>
        internal Double[] GetKeyframes()
        {
            return keyframes;
        }

        internal void SetKeyframes(Double[] value)
        {
            keyframes = value;
        }

        internal Double GetWeight()
        {
            return weight;
        }

        internal void SetWeight(Double value)
        {
            weight = value;
        }

        /// <summary>
        /// Position of this effect in its parent's item list, recomputed on each call so it follows
        /// reordering.
        /// </summary>
        internal Int32 GetOrder()
        {
            return GetParentShape().GetItems().IndexOf(this);
        }

        public Int32 GetOrderValue()
        {
            return orderValue;
        }

        public void SetOrderValue(Int32 value)
        {
            orderValue = value;
        }

        internal Boolean GetIsVisible()
        {
            return isVisible;
        }

        internal void SetIsVisible(Boolean value)
        {
            isVisible = value;
        }
        #endregion
    }
}
