/*
 * Exposes one chart legend's text styling through the IChartTextArea interface, backed by either a
 * series-level source (ChartSeries3) or a point-level source (PointFormat). BindSource must run
 * first: it builds the FontWrapper that every font member forwards to, so before that call those
 * members find chartFontWrapper null and throw. Frame format and background mode are read from
 * whichever source was bound, with the series source checked first. Text and TextRotationAngle
 * always throw ApplicationException, so callers treating this as a generic text area must avoid
 * them.
 */
using System;
using System.Drawing;
using MellaRio.Core.Interfaces;
using MellaRio.Core;

namespace MellaRio.Core.Spreadsheet.Charts
{
    /// <summary>
    /// Legend text area whose font, frame and background settings are routed to a bound series or
    /// point source.
    /// </summary>
    public class XlsChartLegendArea : XlsObject, IChartTextArea
    {
        /// <summary>
        /// Set only by BindSource for a ChartSeries3 source; when non-null it takes priority over
        /// legendTextSource in FrameFormat and BackgroundMode.
        /// </summary>
        internal ChartSeries3 legendSource;
        internal PointFormat legendTextSource;
        /// <summary>
        /// Null when the parent passed to the constructor is not an XlsChartShape; BindSource and
        /// FrameFormat then dereference it and fail.
        /// </summary>
        internal MellaRio.Core.Spreadsheet.Shapes.XlsChartShape chartShape;
        /// <summary>
        /// Created anew on each BindSource call and swapped out by SetFont; all font members read
        /// and write through it.
        /// </summary>
        internal FontWrapper chartFontWrapper;
        /// <summary>
        /// Built on first FrameFormat access and then reused, so later reads return the same
        /// instance.
        /// </summary>
        internal XlsChartFrameFormat frameFormatCache;
        /// <summary>
        /// Kept only here and not forwarded to the font or either source.
        /// </summary>
        private ChartParagraphType paragraphType;
        internal XlsChartLegendArea(object parent)
            : base(parent)
        {
            chartShape = parent as MellaRio.Core.Spreadsheet.Shapes.XlsChartShape;
        }
        /// <summary>
        /// Accepts a ChartSeries3 or a PointFormat; any other object, including null, leaves every
        /// field unchanged. Calling it again replaces the wrapper, so font edits made through the
        /// earlier wrapper are no longer seen by this object.
        /// </summary>
        internal void BindSource(object source)
        {
            if (source is ChartSeries3)
            {
                legendSource = source as ChartSeries3;
                chartFontWrapper = new FontWrapper();
                XlsFont font = new XlsFont(chartShape.Worksheet.Workbook);
                // Both the font's class2356_0 and its Index are taken from the vmethod_1 result,
                // with Index found by passing that result to method_116.
                font.class2356_0 = legendSource.vmethod_1();
                font.Index = legendSource.method_15().method_37().method_116(legendSource.vmethod_1());
                chartFontWrapper.Wrapped = font;
            }
            else if (source is PointFormat)
            {
                legendTextSource = source as PointFormat;
                chartFontWrapper = new FontWrapper();
                XlsFont font = new XlsFont(chartShape.Worksheet.Workbook);
                font.class2356_0 = legendTextSource.GetOrCreateFormat();
                // Unlike the series branch, the method_37 lookup here goes through the chart
                // shape's class2010_0 rather than through the source object.
                font.Index = chartShape.class2010_0.method_37().method_116(legendTextSource.GetOrCreateFormat());
                chartFontWrapper.Wrapped = font;
            }
        }
        #region IFont 成员

        public bool IsBold
        {
            get
            {
                return chartFontWrapper.IsBold;
            }
            set
            {
                chartFontWrapper.IsBold = value;
            }
        }

        public ExcelColors KnownColor
        {
            get
            {
                return chartFontWrapper.KnownColor;
            }
            set
            {
                // Writes only when the value differs, so assigning the current color leaves the
                // wrapper untouched.
                if (KnownColor != value)
                {
                    chartFontWrapper.KnownColor = value;
                }
            }
        }

        public Color Color
        {
            get
            {
                return chartFontWrapper.Color;
            }
            set
            {
                chartFontWrapper.Color = value;
            }
        }

        public void SetThemeColor(ThemeColorType type, double tint)
        {
            chartFontWrapper.SetThemeColor(type, tint);
        }

        public bool GetThemeColor(out ThemeColorType type, out double tint)
        {
            return chartFontWrapper.GetThemeColor(out type, out tint);
        }

        public bool IsItalic
        {
            get
            {
                return chartFontWrapper.IsItalic;
            }
            set
            {
                chartFontWrapper.IsItalic = value;
            }
        }
        public double Size
        {
            get
            {
                return chartFontWrapper.Size;
            }
            set
            {
                chartFontWrapper.Size = value;
            }
        }

        public bool IsStrikethrough
        {
            get
            {
                return chartFontWrapper.IsStrikethrough;
            }
            set
            {
                chartFontWrapper.IsStrikethrough = value;
            }
        }

        public bool IsSubscript
        {
            get
            {
                return chartFontWrapper.IsSubscript;
            }
            set
            {
                chartFontWrapper.IsSubscript = value;
            }
        }

        public bool IsSuperscript
        {
            get
            {
                return chartFontWrapper.IsSuperscript;
            }
            set
            {
                chartFontWrapper.IsSuperscript = value;
            }
        }

        public FontUnderlineType Underline
        {
            get
            {
                return chartFontWrapper.Underline;
            }
            set
            {
                chartFontWrapper.Underline = value;
            }
        }

        public string FontName
        {
            get
            {
                return chartFontWrapper.FontName;
            }
            set
            {
                chartFontWrapper.FontName = value;
            }
        }

        public FontVertialAlignmentType VerticalAlignment
        {
            get
            {
                return chartFontWrapper.VerticalAlignment;
            }
            set
            {
                chartFontWrapper.VerticalAlignment = value;
            }
        }

        /// <summary>
        /// Read-only here; there is no setter.
        /// </summary>
        public bool IsAutoColor
        {
            get
            {
                return chartFontWrapper.IsAutoColor;
            }
        }

        public string StrikethroughType
        {
            get
            {
                return chartFontWrapper.StrikethroughType;
            }
            set
            {
                chartFontWrapper.StrikethroughType = value;
            }
        }
        #endregion IFont 成员

        /// <summary>
        /// Produces the font from whatever XlsFont the wrapper currently holds, which is the one
        /// from BindSource or from the latest SetFont.
        /// </summary>
        public Font GenerateNativeFont()
        {
            return chartFontWrapper.GenerateNativeFont();
        }

        public string Text
        {
            get
            {
                throw new ApplicationException("LegendTextArea cannot be supported for Text");
            }
            set
            {
                throw new ApplicationException("LegendTextArea cannot be supported for Text");
            }
        }

        public IChartFrameFormat FrameFormat
        {
            get
            {
                // Built once; the source it is tied to is whichever was bound at first access.
                if (frameFormatCache == null)
                {
                    frameFormatCache = new XlsChartFrameFormat(chartShape);
                    // With only a PointFormat bound, the else branch passes legendTextSource; with
                    // neither bound, that argument is null.
                    if (legendSource != null)
                    {
                        frameFormatCache.method_0(legendSource);
                    }
                    else
                    {
                        frameFormatCache.method_0(legendTextSource);
                    }
                }
                return frameFormatCache;
            }
        }

        public int TextRotationAngle
        {
            get
            {
                throw new ApplicationException("LegendTextArea cannot be supported for TextRotationAngle");
            }
            set
            {
                throw new ApplicationException("LegendTextArea cannot be supported for TextRotationAngle");
            }
        }

        public ChartBackgroundMode BackgroundMode
        {
            get
            {
                // The series source uses method_29 and method_30, while the point source stores
                // the same setting through GetAlignment and SetAlignment; ChartEnumMapper converts
                // in both directions.
                if (legendSource != null)
                    return ChartEnumMapper.ConvertToChartBackgroundMode(legendSource.method_29());
                else
                    return ChartEnumMapper.ConvertToChartBackgroundMode(legendTextSource.GetAlignment());
            }
            set
            {
                if (legendSource != null)
                    legendSource.method_30(ChartEnumMapper.ConvertFromChartBackgroundMode(value));
                else
                    legendTextSource.SetAlignment(ChartEnumMapper.ConvertFromChartBackgroundMode(value));
            }
        }

        public bool IsAutoMode
        {
            get
            {
                // Derived from BackgroundMode, so it needs a bound source and reports true only
                // when the mapped mode is Automatic.
                return BackgroundMode == ChartBackgroundMode.Automatic;
            }
            set
            {

            }
        }

        public void BeginUpdate()
        {

        }

        public void EndUpdate()
        {
        }

        [Obsolete("This properties is obsolete. \r Modify properties of fontImpl will affect others. Recommend direct use properties of ChartTitleArea\r modify the font style of ChartTitleArea.")]
        public XlsFont Font
        {
            get
            {
                return chartFontWrapper.Font;
            }

        }

        public ChartParagraphType ParagraphType
        {
            get
            {
                return paragraphType;
            }
            set
            {
                paragraphType = value;
            }
        }

        /// <summary>
        /// Swaps in the XlsFont held by the given ExcelFont. The bound source and the frame format
        /// stay as they were, and later font reads and writes go to this font.
        /// </summary>
        public void SetFont(ExcelFont font)
        {
            XlsFont xlsFont = font.Font;
            chartFontWrapper.Wrapped = xlsFont;
        }
    }
}
