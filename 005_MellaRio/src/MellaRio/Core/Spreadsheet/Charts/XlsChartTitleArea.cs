/*
 * Exposes a chart title's text, font, frame, rotation and background settings on top of a
 * ChartTitle2 model. The constructor records the parent chart shape. BindModel then attaches the
 * model, wraps a new workbook font in a FontWrapper, and subscribes so that font edits mark the
 * model's styles as changed. Font members forward to that wrapper, and title members forward to
 * the model. Most members read TitleModel or TitleFont, so BindModel must run with a ChartTitle2
 * before they are used.
 */
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet.Shapes;
using System;
using System.Drawing;

namespace MellaRio.Core.Spreadsheet.Charts
{
    public class XlsChartTitleArea : XlsObject, IChartTextArea, IExcelApplication, IFont, IOptimizedUpdate
    {
        #region Fields

        /// <summary>
        /// Set only by BindModel, and only when it is given a ChartTitle2; until then it is null.
        /// </summary>
        internal ChartTitle2 TitleModel;
        /// <summary>
        /// Null when the parent is not an XlsChartShape, in which case BindModel throws when it
        /// reaches ChartShape.Worksheet.
        /// </summary>
        internal XlsChartShape ChartShape;
        internal FontWrapper TitleFont;
        /// <summary>
        /// Built on the first read of FrameFormat and returned on every later read.
        /// </summary>
        internal XlsChartFrameFormat CachedFrameFormat;
        #endregion

        #region Constructors

        internal XlsChartTitleArea(object parent)
            : base(parent)
        {
            ChartShape = parent as XlsChartShape;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Any argument that is not a ChartTitle2 is ignored, which leaves the fields unchanged.
        /// </summary>
        internal void BindModel(object area)
        {
            if (area is ChartTitle2)
            {
                this.TitleModel = area as ChartTitle2;
                this.TitleFont = new FontWrapper();
                XlsFont font = new XlsFont(this.ChartShape.Worksheet.Workbook);
                // The font is filled from the model's BuildSurface result before it is wrapped, so
                // the wrapper starts from that result rather than from a default font.
                font.class2356_0 = this.TitleModel.BuildSurface();
                this.TitleFont.Wrapped = font;
                // Every later change the wrapper reports goes to SetStylesChanged(true) on the
                // model.
                this.TitleFont.AfterChangeEvent += new EventHandler(TitleFont_AfterChangeEvent);
            }
        }

        private void TitleFont_AfterChangeEvent(object sender, EventArgs e)
        {
            TitleModel.SetStylesChanged(true);
        }
        #endregion

        #region IFontImpl members

        internal IFont InnerFont
        {
            get { return this.TitleFont.Font; }
        }

        public bool IsBold
        {
            get { return this.TitleFont.IsBold; }
            set { this.TitleFont.IsBold = value; }
        }


        public ExcelColors KnownColor
        {
            get { return this.TitleFont.KnownColor; }
            set 
            {
                // When the value already matches, the setter writes nothing to the wrapper.
                if (this.KnownColor != value)
                {
                    this.TitleFont.KnownColor = value;
                }
            }
        }

        public Color Color
        {
            get { return this.TitleFont.Color; }
            set { this.TitleFont.Color = value; }
        }

        public void SetThemeColor(ThemeColorType type, double tint)
        {
            this.TitleFont.SetThemeColor(type, tint);
        }

        public bool GetThemeColor(out ThemeColorType type, out double tint)
        {
            return this.TitleFont.GetThemeColor(out type, out tint);
        }

        public bool IsItalic
        {
            get { return this.TitleFont.IsItalic; }
            set { this.TitleFont.IsItalic = value; }

        }

        public double Size
        {
            get { return this.TitleFont.Size; }
            set { this.TitleFont.Size = value; }
        }

        public bool IsStrikethrough
        {
            get { return this.TitleFont.IsStrikethrough; }
            set { this.TitleFont.IsStrikethrough = value; }
        }

        public bool IsSubscript
        {
            get { return this.TitleFont.IsSubscript; }
            set { this.TitleFont.IsSubscript = value; }
        }

        public bool IsSuperscript
        {
            get { return this.TitleFont.IsSuperscript; }
            set { this.TitleFont.IsSuperscript = value; }
        }

        public FontUnderlineType Underline
        {
            get { return this.TitleFont.Underline; }
            set { this.TitleFont.Underline = value; }
        }

        public string FontName
        {
            get { return this.TitleFont.FontName; }
            set { this.TitleFont.FontName = value; }
        }

        public FontVertialAlignmentType VerticalAlignment
        {
            get { return this.TitleFont.VerticalAlignment; }
            set { this.TitleFont.VerticalAlignment = value; }
        }

        public bool IsAutoColor
        {
            get { return this.TitleFont.IsAutoColor; }
        }

        public string StrikethroughType
        {
            get { return this.TitleFont.StrikethroughType; }
            set { this.TitleFont.StrikethroughType = value; }
        }

        public Font GenerateNativeFont()
        {
            return TitleFont.GenerateNativeFont();
        }

        #endregion

        #region IFont

        /// <summary>
        /// Text stored on the model takes priority; the fallback below applies only when the
        /// model's Text() is null.
        /// </summary>
        public string Text
        {
            get
            {
                ChartSeries4 line;
                Cell cell;
                if (this.TitleModel.Text() != null)
                    return this.TitleModel.Text();
                // The fallback is tried only when method_52() holds exactly one item; with zero
                // items or several, the result is null.
                if (this.TitleModel.OwnerDocument().method_52().Count == 1)
                {
                    line = this.TitleModel.OwnerDocument().method_52().method_2(0);
                    string range = line.method_20();
                    // Only a string with a leading "=" is looked up, and the "=" is removed first.
                    // For example, "=Sheet1!A1" is passed as "Sheet1!A1"; a string without "="
                    // gives null.
                    if (range.StartsWith("="))
                    {
                        cell = line.method_18().method_123(range.Substring(1));
                        // The text returned is the cell's display text, not its raw value; a
                        // failed lookup gives null.
                        if (cell != null)
                            return cell.GetDisplayText();
                    }
                }
                return null;
            }
            // Only the model's text is written, so reading back a null or cleared value can still
            // reach the fallback above.
            set { this.TitleModel.Text(value); }
        }

        public IChartFrameFormat FrameFormat
        {
            get 
            {
                // The frame format is bound to the TitleModel present at first access and is not
                // rebuilt later.
                if (this.CachedFrameFormat == null)
                {
                    this.CachedFrameFormat = new XlsChartFrameFormat(this.ChartShape);
                    this.CachedFrameFormat.method_0(this.TitleModel);
                }
                return this.CachedFrameFormat;
            }
        }

        public int TextRotationAngle
        {
            get
            {
                // The sign is flipped in both directions: a stored rotation of 45 reads as -45,
                // and setting 30 stores -30.
                return this.TitleModel.Rotation() * -1;
            }
            set
            {
                this.TitleModel.SetRotation(value * -1);
            }
        }

        public ChartBackgroundMode BackgroundMode
        {
            get
            {
                // ChartEnumMapper converts the model's Alignment value to ChartBackgroundMode, and
                // the setter maps it back the same way.
                return ChartEnumMapper.ConvertToChartBackgroundMode(this.TitleModel.Alignment());
            }
            set
            {
                this.TitleModel.Alignment(ChartEnumMapper.ConvertFromChartBackgroundMode(value));
            }
        }

        public bool IsAutoMode
        {
            get
            {
                // True only when BackgroundMode is Automatic.
                return this.BackgroundMode == ChartBackgroundMode.Automatic;
            }
            set { }
        }


        [Obsolete("This properties is obsolete. \r Modify properties of fontImpl will affect others. Recommend direct use properties of ChartTitleArea\r modify the font style of ChartTitleArea.")]
        public XlsFont Font
        {
            get
            {
                // Returns the same object as InnerFont.
                return this.TitleFont.Font;
            }
        }

        #endregion



        #region Internal Propertys
        internal ushort ChartExTitlePosition
        {
            get
            {
                // Passes the value straight to the model's SortKey, with no conversion.
                return this.TitleModel.SortKey();
            }
            set
            {
                this.TitleModel.SortKey(value);
            }
        }
        internal bool ChartTitleIncludeInLayout
        {
            get
            {
                // Reads and writes the model's IsSortLocked flag directly.
                return this.TitleModel.IsSortLocked();
            }
            set
            {
                this.TitleModel.IsSortLocked(value);
            }
        }

        #endregion

        #region IOptimizedUpdate Members

        public void BeginUpdate()
        {

        }

        public void EndUpdate()
        {

        }

        #endregion
    }
}
