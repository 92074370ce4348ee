using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core;
using MellaRio.Core.Interfaces;
using System;
using System.Collections.Generic;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Shapes;

namespace MellaRio.Charts
{
	/// <summary>
	///  Represents the element of a chart that can contain text.
	/// </summary>
	/// <example>
	/// <code lang="C#">
	///string inputFile = "Data/SourceChartLegend.xlsx";
	///string outputFile = "SetLegendFont.xlsx";
	///// Create a Workbook object
	///Workbook workbook = new Workbook();
	///// Load a file
	///workbook.LoadFromFile(inputFile);
	///// Get the first worksheet
	///Worksheet sheet = workbook.Worksheets[0];
	///// Get the first chart in the worksheet
	///Chart chart = sheet.Charts[0];
	///// Set legend font
	///chart.Legend.TextArea.BeginUpdate();
	///chart.Legend.TextArea.IsBold = true;
	///chart.Legend.TextArea.IsStrikethrough = true;
	///chart.Legend.TextArea.Size = 15;
	///chart.Legend.TextArea.Color = System.Drawing.Color.Red;
	///chart.Legend.TextArea.HorizontalAlignType = HorizontalAlignType.Left;
	///chart.Legend.TextArea.Underline = FontUnderlineType.SingleAccounting;
	///chart.Legend.TextArea.EndUpdate();
	///// Save to file
	///workbook.SaveToFile(outputFile, FileFormat.Version2013);
	///</code>
	///<code lang="VB.NET">
	///Dim inputFile As String = "SourceChartLegend.xlsx"
	///Dim outputFile As String = "SetLegendFont.xlsx"
	///'Create a Workbook object
	///Dim workbook As New Workbook()
	///'Load a file
	///workbook.LoadFromFile(inputFile)
	///'Get the first worksheet
	///Dim sheet As Worksheet = workbook.Worksheets(0)
	///'Get the first chart in the worksheet
	///Dim chart As Chart = sheet.Charts(0)
	///'Set legend font
	///chart.Legend.TextArea.BeginUpdate()
	///chart.Legend.TextArea.IsBold = True
	///chart.Legend.TextArea.IsStrikethrough = True
	///chart.Legend.TextArea.Size = 15
	///chart.Legend.TextArea.Color = System.Drawing.Color.Red
	///chart.Legend.TextArea.HorizontalAlignType = HorizontalAlignType.Left
	///chart.Legend.TextArea.Underline = FontUnderlineType.SingleAccounting
	///chart.Legend.TextArea.EndUpdate()
	///'Save to file
	///workbook.SaveToFile(outputFile, FileFormat.Version2013)
	///</code>
	/// </example>
	public class ChartTextArea : XlsObject, IChartTextFormat, IChartTextArea, IExcelApplication, IFont, IOptimizedUpdate, IChartDataLabels
	{
		private IChartTextArea textArea;
		
		internal FontWrapper TextFontWrapper;

		private XlsWorkbook workbook;

		private ChartParagraphType paragraphType;

        private bool showLeaderLines;
		/// <summary>
		/// Title, data label and legend areas hand over their own font wrapper, so font changes
		/// made through this object reach that area's font. Any other area kind gets a new font
		/// owned only by this object, and changes to it reach no area.
		/// </summary>
		internal ChartTextArea(IChartTextArea textArea, XlsWorkbook workbook)
		{
			this.textArea = textArea;
			this.workbook = workbook;
            if (this.textArea is XlsChartTitleArea)
            {
                this.TextFontWrapper = ((XlsChartTitleArea)this.textArea).TitleFont;
                return;
            }
            if (this.textArea is XlsChartDataLabelArea)
            {
                this.TextFontWrapper = ((XlsChartDataLabelArea)this.textArea).wrappedFont;
                return;
            }
            if (this.textArea is XlsChartLegendArea)
            {
                this.TextFontWrapper = ((XlsChartLegendArea)this.textArea).LegendFont;
                return;
            }
            this.TextFontWrapper = new FontWrapper();
            XlsFont font = new XlsFont(this.workbook);
            this.TextFontWrapper.Wrapped = font;
		}

        /// <summary>
        /// Only titles carry this value. For any other area kind both the getter and the setter
        /// throw NotSupportedException.
        /// </summary>
        internal ushort ChartExTitlePosition
        {
            get
            {
                XlsChartTitleArea titleArea = this.textArea as XlsChartTitleArea;
                if (titleArea == null)
                {
                    throw new NotSupportedException();
                }
                else
                {
                    return titleArea.ChartExTitlePosition;
                }
            }
            set
            {
                XlsChartTitleArea titleArea = this.textArea as XlsChartTitleArea;
                if (titleArea == null)
                {
                    throw new NotSupportedException();
                }
                else
                {
                    titleArea.ChartExTitlePosition = value;
                }
            }
        }

        /// <summary>
        /// Only titles carry this flag. For any other area kind both the getter and the setter
        /// throw NotSupportedException.
        /// </summary>
        internal bool ChartTitleIncludeInLayout
        {
            get
            {
                XlsChartTitleArea titleArea = this.textArea as XlsChartTitleArea;
                if (titleArea == null)
                {
                    throw new NotSupportedException();
                }
                else
                {
                    return titleArea.ChartTitleIncludeInLayout;
                }
            }
            set
            {
                XlsChartTitleArea titleArea = this.textArea as XlsChartTitleArea;
                if (titleArea == null)
                {
                    throw new NotSupportedException();
                }
                else
                {
                    titleArea.ChartTitleIncludeInLayout = value;
                }
            }
        }
		/// <summary>
		/// Gets or sets the text.
		/// </summary>
		/// <value>The text.</value>
		public string Text
		{
			get
			{
				return this.textArea.Text;
			}
			set
			{
				this.textArea.Text = value;
			}
		}

		/// <summary>
		/// Represents the text rotation angle.
		/// Value must be between -90 and 90 degress or is equals to 255(indicating vertical text)
		/// </summary>
		public int TextRotationAngle
		{
			get 
			{
				return this.textArea.TextRotationAngle;
			}
			set
			{
				this.textArea.TextRotationAngle = value;
			}
		}
	
		/// <summary>
		/// Gets background frame format.
		/// </summary>
		public IChartFrameFormat FrameFormat
		{
			get 
			{
				return this.textArea.FrameFormat;
			}
		}

		/// <summary>
		/// Gets or sets the background mode.
		/// </summary>
		public ChartBackgroundMode BackgroundMode
		{
			get 
			{
				return this.textArea.BackgroundMode;
			}
			set
			{
				this.textArea.BackgroundMode = value;
			}
		}

        /// <summary>
        /// Gets a value indicating whether this is auto mode.
        /// </summary>
        /// <value><c>true</c> if auto mode; otherwise, <c>false</c>.</value>
        public bool IsAutoMode
        {
            get
            {
                return this.textArea.IsAutoMode;
            }
        }

		/// <summary>
		/// Gets the parent object.
		/// </summary>
		public object Parent
		{
			get
			{
				return this.textArea.Parent;
			}
		}

		#region IFont Members

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="ChartTextArea"/> is bold.
        /// </summary>
        /// <value><c>true</c> if bold; otherwise, <c>false</c>.</value>
		public bool IsBold
		{
			get
			{
				return this.textArea.IsBold;
			}
			set
			{
				this.textArea.IsBold = value;
			}
		}

		/// <summary>
		/// Gets or sets the known color.
		/// </summary>
		public ExcelColors KnownColor
		{
			get
			{
				return this.textArea.KnownColor;
			}
			set
			{
				this.textArea.KnownColor = value;
			}
		}

		/// <summary>	
		/// Gets or sets the color.
		/// </summary>
		/// <value>The color.</value>
		public Color Color
		{
			get
			{
				return this.textArea.Color;
			}
			set
			{
				this.textArea.Color = value;
				
			}
		}

		/// <summary>
		/// Sets the color based upon theme color and tint. Also sets Color Type to Theme.
		/// </summary>
		/// <param name="type">theme color type</param>
		/// <param name="tint">tint value</param>
		public void SetThemeColor(ThemeColorType type, double tint)
		{
			this.textArea.SetThemeColor(type, tint);
		}
		/// <summary>
		/// Gets the theme color type and tint if any.
		/// </summary>
		/// <param name="type">theme color type</param>
		/// <param name="tint">tint value</param>
		/// <returns>return true if color type of the font is theme color type.</returns>
		public bool GetThemeColor(out ThemeColorType type, out double tint)
		{
			return this.textArea.GetThemeColor(out type, out tint);
		}

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="ChartTextArea"/> is italic.
		/// </summary>
		/// <value><c>true</c> if italic; otherwise, <c>false</c>.</value>
		public bool IsItalic
		{
			get
			{
				return this.textArea.IsItalic;
			}
			set
			{
				this.textArea.IsItalic = value;
			}
		}

		/// <summary>
		/// Gets or sets the size.
		/// </summary>
		/// <value>The size.</value>
		public double Size
		{
			get
			{
				return this.textArea.Size;
			}
			set
			{
				this.textArea.Size = value;
			}
		}


		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="ChartTextArea"/> is strikethrough.
		/// </summary>
		/// <value><c>true</c> if strikethrough; otherwise, <c>false</c>.</value>
		public bool IsStrikethrough
		{
			get
			{
				return this.textArea.IsStrikethrough;
			}
			set
			{
				this.textArea.IsStrikethrough = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="ChartTextArea"/> is subscript.
		/// </summary>
		/// <value><c>true</c> if subscript; otherwise, <c>false</c>.</value>
		public bool IsSubscript
		{
			get
			{
				return this.textArea.IsSubscript;
			}
			set
			{
				this.textArea.IsSubscript = value;
			}
		}

		/// <summary>
		/// Defines the type of stike through. Possible values are Single, Mixed. 
		/// </summary>
		/// <value>Type of the strike through.</value>
		public string StrikethroughType
		{
			get
			{
				return this.textArea.StrikethroughType;
			}
			set
			{
				this.textArea.StrikethroughType = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="ChartTextArea"/> is superscript.
		/// </summary>
		/// <value><c>true</c> if superscript; otherwise, <c>false</c>.</value>
		public bool IsSuperscript
		{
			get
			{
				return this.textArea.IsSuperscript;
			}
			set
			{
				this.textArea.IsSuperscript = value;
			}
		}

		/// <summary>
		/// Gets or sets the type of the underline.
		/// </summary>
		/// <value>The type of the underline.</value>
		public FontUnderlineType Underline
		{
			get
			{
				return this.textArea.Underline;
			}
			set
			{
				this.textArea.Underline = value;
			}
		}

		/// <summary>
		/// Gets or sets the name of the font. Returns null, if something goes wrong.
		/// </summary>
		/// <value>The name of the font.</value>
		public string FontName
		{
			get
			{
				return this.textArea.FontName;
			}
			set
			{
				this.textArea.FontName = value;
			}
		}

		/// <summary>
		/// Gets or sets the type of the vertical alignment.
		/// </summary>
		/// <value>The type of the vertical alignment.</value>
		public FontVertialAlignmentType VerticalAlignment
		{
			get
			{
				return this.textArea.VerticalAlignment;
			}
			set
			{
				this.textArea.VerticalAlignment = value;
			}
		}

		
		/// <summary>
		/// Gets a value indicating whether this instance is auto color.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance is auto color; otherwise, <c>false</c>.
		/// </value>
		public bool IsAutoColor
		{
			get
			{
				return this.textArea.IsAutoColor;
			}
		}

		#endregion

		/// <summary>
		/// Generates the native font.
		/// </summary>
		public Font GenerateNativeFont()
		{
			return this.textArea.GenerateNativeFont();
		}

		/// <summary>
		/// Both update calls do nothing, and every setter takes effect at once. The begin/end pair
		/// in the example is harmless.
		/// </summary>
		public void BeginUpdate()
		{
		}

		public void EndUpdate()
		{
		}

		#region IChartTextFormat Members

		/// <summary>
		/// The colour comes from the font wrapper, not from the area's own Color property.
		/// </summary>
		OColor IChartTextFormat.GetTextColor()
		{
			return this.TextFontWrapper.Wrapped.OColor;
		}

		/// <summary>
		/// The paragraph type lives only in this object. It starts at the enum's default value and
		/// is not passed to the area.
		/// </summary>
		ChartParagraphType IChartTextFormat.GetParagraphType()
		{
			return this.paragraphType;
		}

		void IChartTextFormat.SetParagraphType(ChartParagraphType value)
		{
			this.paragraphType = value;
		}

		bool IChartTextFormat.GetIsBold()
		{
            // For a title this returns the title model's UseAutoRotation result. For a data label
            // it is true only when the current rotation is 0. For everything else it is false.
            if (this.textArea is XlsChartTitleArea)
            {
                return ((XlsChartTitleArea)this.textArea).TitleModel.UseAutoRotation();
            }
            if (this.textArea is XlsChartDataLabelArea && ((XlsChartDataLabelArea)this.textArea).chartText.CurrentRotation() == 0)
            {
                return true;
            }
            return false;
		}

        /// <summary>
        /// Indicates if the shape height and width automatically adjust  
        /// to fit the contained text.
        /// </summary>
        public bool IsResizeShapeToFitText
        {
            get
            {
                // Data-label-only options like this one read false on titles and legends, and
                // writing to them there is ignored.
                if (this.textArea is XlsChartDataLabelArea)
                {
                    return ((XlsChartDataLabelArea)this.textArea).chartText.IsLinked;
                }
                return false;
            }
            set
            {
                if (this.textArea is XlsChartDataLabelArea)
                {
                    ((XlsChartDataLabelArea)this.textArea).chartText.IsLinked = value;
                }
            }
        }

        /// <summary>
        /// If it is set to true, indicates that the textbox will wrap text at shape boundaries, if the text does not fit then shape will be automatically resized to fit text.
        /// </summary>
        public bool IsTextWrapped
        {
            get
            {
                if (this.textArea is XlsChartDataLabelArea)
                {
                    return ((XlsChartDataLabelArea)this.textArea).chartText.IsVisible2();
                }
                return false;
            }
            set
            {
                if (this.textArea is XlsChartDataLabelArea)
                {
                    ((XlsChartDataLabelArea)this.textArea).chartText.SetVisible2(value);
                }
            }
        }

        /// <summary>
        /// Indicates the delimiter of the components of chart data label when showing more than one component. Possible separators - 
        /// comma(,), semicolon(;), space( ), period(.) and new line.
        /// </summary>
        public string Delimiter
        {
            get
            {
                // Comma is the answer for titles and legends, and for any stored delimiter kind
                // not listed in the switch.
                string result = ",";
                if (this.textArea is XlsChartDataLabelArea)
                {
                    switch (((XlsChartDataLabelArea)this.textArea).chartText.Alignment3())
                    {
                        case DelimiterType.Space:
                            result = " ";
                            break;
                        case DelimiterType.Comma:
                            result = ",";
                            break;
                        case DelimiterType.Semicolon:
                            result = ";";
                            break;
                        case DelimiterType.Period:
                            result = ".";
                            break;
                        case DelimiterType.NewLine:
                            result = "\n";
                            break;
                    }
                }
                return result;
            }
            set
            {
                if (this.textArea is XlsChartDataLabelArea) 
                {
                    // A null or empty value leaves the stored delimiter as it was, and so does any
                    // value set on a title or legend.
                    if (!string.IsNullOrEmpty(value)) 
                    {
                        // The checks run in a fixed order: comma, period, semicolon, space, then
                        // new line. The first character found wins, so "; " maps to Semicolon, ".
                        // " to Period and ", " to Comma. Text holding none of them falls back to
                        // Comma.
                        if (value.IndexOf(",") != -1)
                        {
                            ((XlsChartDataLabelArea)this.textArea).chartText.SetAlignment(DelimiterType.Comma);
                        }
                        else if (value.IndexOf(".") != -1)
                        {
                            ((XlsChartDataLabelArea)this.textArea).chartText.SetAlignment(DelimiterType.Period);
                        }
                        else if (value.IndexOf(";") != -1)
                        {
                            ((XlsChartDataLabelArea)this.textArea).chartText.SetAlignment(DelimiterType.Semicolon);
                        }
                        else if (value.IndexOf(" ") != -1)
                        {
                            ((XlsChartDataLabelArea)this.textArea).chartText.SetAlignment(DelimiterType.Space);
                        }
                        else if (value.IndexOf("\n") != -1)
                        {
                            ((XlsChartDataLabelArea)this.textArea).chartText.SetAlignment(DelimiterType.NewLine);
                        }
                        else 
                        {
                            ((XlsChartDataLabelArea)this.textArea).chartText.SetAlignment(DelimiterType.Comma);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// If it is set to true, indicates that the bubble size is shown in the data label.
        /// </summary>
        public bool HasBubbleSize
        {
            get
            {
                if (this.textArea is XlsChartDataLabelArea)
                {
                    return ((XlsChartDataLabelArea)this.textArea).chartText.ResolveFloating();
                }
                return false;
            }
            set
            {
                if (this.textArea is XlsChartDataLabelArea)
                {
                    ((XlsChartDataLabelArea)this.textArea).chartText.ApplyFloating(value);
                }
            }
        }

        /// <summary>
        /// If it is set to true, indicates that the name is shown in the chart data label.
        /// </summary>
        public bool HasCategoryName
        {
            get
            {
                if (this.textArea is XlsChartDataLabelArea)
                {
                    return ((XlsChartDataLabelArea)this.textArea).chartText.ResolveAnchored();
                }
                return false;
            }
            set
            {
                if (this.textArea is XlsChartDataLabelArea)
                {
                    ((XlsChartDataLabelArea)this.textArea).chartText.ApplyAnchored(value);
                }
            }
        }

        /// <summary>
        /// If it is set to true, indicates that the legend key of the series is shown with each point in the series.
        /// </summary>
        public bool HasLegendKey
        {
            get
            {
                if (this.textArea is XlsChartDataLabelArea)
                {
                    return ((XlsChartDataLabelArea)this.textArea).chartText.IsPrimary();
                }
                return false;
            }
            set
            {
                if (this.textArea is XlsChartDataLabelArea)
                {
                    ((XlsChartDataLabelArea)this.textArea).chartText.ApplyPrimary(value);
                }
            }
        }

        /// <summary>
        /// If it is set to true, indicates that the percentage for each report item is shown on a chart.
        /// </summary>
        public bool HasPercentage
        {
            get
            {
                if (this.textArea is XlsChartDataLabelArea)
                {
                    return ((XlsChartDataLabelArea)this.textArea).chartText.ResolveLocked();
                }
                return false;
            }
            set
            {
                if (this.textArea is XlsChartDataLabelArea)
                {
                    ((XlsChartDataLabelArea)this.textArea).chartText.ApplyLocked(value);
                }
            }
        }

        /// <summary>
        /// If it is set to true, indicates that the name of the series is shown in the chart data label.
        /// </summary>
        public bool HasSeriesName
        {
            get
            {
                if (this.textArea is XlsChartDataLabelArea)
                {
                    return ((XlsChartDataLabelArea)this.textArea).chartText.ResolveDisabled();
                }
                return false;
            }
            set
            {
                if (this.textArea is XlsChartDataLabelArea)
                {
                    ((XlsChartDataLabelArea)this.textArea).chartText.ApplyDisabled(value);
                }
            }
        }

        /// <summary>
        /// If it is set to true, indicates that the value of the point is shown in the chart data label.
        /// </summary>
        public bool HasValue
        {
            get
            {
                if (this.textArea is XlsChartDataLabelArea)
                {
                    return ((XlsChartDataLabelArea)this.textArea).chartText.ResolveHidden();
                }
                return false;
            }
            set
            {
                if (this.textArea is XlsChartDataLabelArea)
                {
                    ((XlsChartDataLabelArea)this.textArea).chartText.ApplyHidden(value);
                }
            }
        }

        /// <summary>
        /// Indicates the position of each chart data label.
        /// </summary>
        public DataLabelPositionType Position
        {
            get
            {
                // Titles and legends always report Automatic, and setting the position on them has
                // no effect.
                DataLabelPositionType result = DataLabelPositionType.Automatic;
                if (this.textArea is XlsChartDataLabelArea)
                {
                    result = ChartEnumMapper.ToDataLabelPositionType(((XlsChartDataLabelArea)this.textArea).chartText.EffectiveFillMode());
                }
                return result;
            }
            set
            {
                if (this.textArea is XlsChartDataLabelArea)
                {
                    ((XlsChartDataLabelArea)this.textArea).chartText.ApplyFillMode(ChartEnumMapper.ToLabelPositionKind(value));
                }
            }
        }

        /// <summary>
        /// Indicates if the ChartDataLabels from a chart show Leader Lines.(Invalid now).
        /// </summary>
        [Obsolete("get and set are not implemented")]
        public bool ShowLeaderLines
        {
            get
            {
                // The value is only kept in this field. It reaches no area and is not copied by
                // Clone.
                return showLeaderLines;
            }
            set
            {
                 showLeaderLines = value;
            }
        }

        /// <summary>
        /// Gets or sets the number format string.
        /// </summary>
        public string NumberFormat
        {
            get
            {
                if (this.textArea is XlsChartDataLabelArea)
                {
                    return ((XlsChartDataLabelArea)this.textArea).chartText.Caption();
                }
                // Titles and legends have no number format, so they return null and ignore writes.
                return null;
            }
            set
            {
                if (this.textArea is XlsChartDataLabelArea)
                {
                    ((XlsChartDataLabelArea)this.textArea).chartText.SetCaption(value);
                }
            }
        }

        public bool HasDataLabels
        {
            get
            {
                // This is true only for a data label area and tells nothing about whether the
                // labels are visible.
                return this.textArea is XlsChartDataLabelArea;
            }
        }
	    /// <summary>
        /// Gets or sets the type of the horizon alignment.
        /// </summary>
        /// <value>The type of the horizon alignment.</value>
        public HorizontalAlignType HorizontalAlignType
        {
            get
            {
                if (this.textArea is XlsChartTitleArea)
                {
                    return ChartEnumMapper.ToHorizontalAlignType(((XlsChartTitleArea)this.textArea).TitleModel.PrimaryAlignment());
                }
                if (this.textArea is XlsChartDataLabelArea)
                {
                    return ChartEnumMapper.ToHorizontalAlignType(((XlsChartDataLabelArea)this.textArea).chartText.FrontFlip());
                }
                // Legends and other area kinds report General, and setting the alignment on them
                // does nothing.
                return HorizontalAlignType.General;
            }
            set
            {
                if (this.textArea is XlsChartTitleArea)
                {
                    ((XlsChartTitleArea)this.textArea).TitleModel.PrimaryAlignment(ChartEnumMapper.FromHorizontalAlignType(value));
                    return;
                }
                if (this.textArea is XlsChartDataLabelArea)
                {
                    ((XlsChartDataLabelArea)this.textArea).chartText.SetFrontFlip(ChartEnumMapper.FromHorizontalAlignType(value));
                    return;
                }
            }
        }

        public int Index
        {
            get
            {
                // The index is read from the current font wrapper, so it changes after SetFont
                // replaces that wrapper.
                return this.TextFontWrapper.Index;
            }
        }

        /// <summary>
        /// Indicates whether the percent of each chart data label is shown.
        /// </summary>
        public bool IsShowLabelPercent
        {
            // This reads and writes the same flag as HasPercentage, so setting one also changes
            // the other.
            get
            {
                if (this.textArea is XlsChartDataLabelArea)
                {
                    return ((XlsChartDataLabelArea)this.textArea).chartText.ResolveLocked();
                }
                return false;
            }
            set
            {
                if (this.textArea is XlsChartDataLabelArea)
                {
                    ((XlsChartDataLabelArea)this.textArea).chartText.ApplyLocked(value);
                }
            }
        }

        /// <summary>
        /// For a title this maps to the title model's text override flag. For a data label it maps
        /// to the label's automatic flag. Other kinds read false and ignore writes.
        /// </summary>
        public bool IsTrend
        {
            get
            {
                if (this.textArea is XlsChartTitleArea)
                {
                    return ((XlsChartTitleArea)this.textArea).TitleModel.IsTextOverridden();
                }
                if (this.textArea is XlsChartDataLabelArea)
                {
                    return ((XlsChartDataLabelArea)this.textArea).chartText.IsAutomatic();
                }
                return false;
            }
            set
            {
                if (this.textArea is XlsChartTitleArea)
                {
                    ((XlsChartTitleArea)this.textArea).TitleModel.IsTextOverridden(value);
                    return;
                }
                if (this.textArea is XlsChartDataLabelArea)
                {
                    ((XlsChartDataLabelArea)this.textArea).chartText.SetAutomatic(value);
                    return;
                }
            }
        }

        /// <summary>
        /// Gets the index of current format in a workbook.
        /// </summary>
        public int NumberFormatIndex
        {
            get
            {
                if (this.textArea is XlsChartDataLabelArea)
                {
                    return ((XlsChartDataLabelArea)this.textArea).chartText.Level();
                }
                // -1 means the area is not a data label.
                return -1;
            }
        }

		public XlsWorkbook ParentWorkbook
		{
			get
			{
				return this.workbook;
			}
		}

		/// <summary>
		/// Gets or sets the X coordinates.
		/// </summary>
		public float X
		{
			get
			{
                if (this.textArea is XlsChartTitleArea)
                {
                    return ((XlsChartTitleArea)this.textArea).TitleModel.Left();
                }
                if (this.textArea is XlsChartDataLabelArea)
                {
                    return ((XlsChartDataLabelArea)this.textArea).chartText.Left();
                }
                if (this.textArea is XlsChartLegendArea)
                {
                    // A legend without a series reports 0 and ignores writes to the position.
                    if (((XlsChartLegendArea)this.textArea).LegendSeries != null)
                    {
                        return ((XlsChartLegendArea)this.textArea).LegendSeries.Left();
                    }
                    else
                    {
                        return 0;
                    }
                }
				return 0;
			}
			set
			{
                if (this.textArea is XlsChartTitleArea)
                {
                    ((XlsChartTitleArea)this.textArea).TitleModel.Left((int)value);
                    return;
                }
                if (this.textArea is XlsChartDataLabelArea)
                {
                    ((XlsChartDataLabelArea)this.textArea).chartText.Left((int)value);
                    return;
                }
                if (this.textArea is XlsChartLegendArea)
                {
                    if (((XlsChartLegendArea)this.textArea).LegendSeries != null)
                    {
                        ((XlsChartLegendArea)this.textArea).LegendSeries.Left((int)value);
                    }
                    return;
                }
			}
		}

		/// <summary>
		/// Gets or sets the Y coordinates.
		/// </summary>
		public float Y
		{
			get
			{
                if (this.textArea is XlsChartTitleArea)
                {
                    return ((XlsChartTitleArea)this.textArea).TitleModel.Top();
                }
                if (this.textArea is XlsChartDataLabelArea)
                {
                    return ((XlsChartDataLabelArea)this.textArea).chartText.Top();
                }
                if (this.textArea is XlsChartLegendArea)
                {
                    if (((XlsChartLegendArea)this.textArea).LegendSeries != null)
                    {
                        return ((XlsChartLegendArea)this.textArea).LegendSeries.Top();
                    }
                    else
                    {
                        return 0;
                    }
                }
				return 0;
			}
			set
			{
                if (this.textArea is XlsChartTitleArea)
                {
                    ((XlsChartTitleArea)this.textArea).TitleModel.Top((int)value);
                    return;
                }
                if (this.textArea is XlsChartDataLabelArea)
                {
                    ((XlsChartDataLabelArea)this.textArea).chartText.Top((int)value);
                    return;
                }
                if (this.textArea is XlsChartLegendArea)
                {
                    if (((XlsChartLegendArea)this.textArea).LegendSeries != null)
                    {
                        ((XlsChartLegendArea)this.textArea).LegendSeries.Top((int)value);
                    }
                    return;
                }
			}
		}

		#endregion
		/// <summary>
		/// Sets the font.
		/// </summary>
		/// <param name="font">The font.</param>
		public void SetFont(ExcelFont font)
		{
			// This object's wrapper always switches to the given font. The surface is also copied
			// into the title, label or legend model. A legend without a series only gets the
			// wrapper change.
			this.TextFontWrapper.Wrapped = font.Font;
			if (this.textArea is XlsChartTitleArea)
			{
				((XlsChartTitleArea)this.textArea).TitleModel.Surface().CopyFrom(font.Font.surface);
                return;
            }
            if (this.textArea is XlsChartDataLabelArea)
            {
                ((XlsChartDataLabelArea)this.textArea).chartText.Surface().CopyFrom(font.Font.surface);
                return;
            }
            if (this.textArea is XlsChartLegendArea)
            {
                if (((XlsChartLegendArea)this.textArea).LegendSeries != null)
                {
                    ((XlsChartLegendArea)this.textArea).LegendSeries.Surface().CopyFrom(font.Font.surface);
                }
                return;
            }
		}

		/// <summary>
		/// Font properties.
		/// </summary>
		[Obsolete("This properties is obsolete. \r Modify properties of fontImpl will affect others. Recommend direct use properties of ChartTitleArea\r modify the font style of ChartTitleArea.")]
		public FontWrapper Font
		{
			get
			{
				// This returns the live wrapper, which may be shared with the area, so changes
				// through it affect the area directly.
				return this.TextFontWrapper;
			}
		}

		/// <summary>
		/// Clones the specified objec.
		/// </summary>
		public object Clone(object parent, Dictionary<int, int> fontIndexes, Dictionary<string, string> dicNewSheetNames)
		{
			// The parent may be the target chart shape or a chart. For a chart, its parent shape
			// is used. Any other type throws before anything is copied.
			if (parent == null)
			{
				throw new ArgumentNullException("parent");
			}
			XlsChartShape chartShape;
			if (parent is XlsChartShape)
			{
                chartShape = (parent as XlsChartShape);

            }
			else if (parent is XlsChart)
			{
                chartShape = (parent as XlsChart).ParentShape;
            }
			else
			{
				throw new ArgumentNullException("Parent object cannot be found.");
			}

            // The clone takes the workbook of the target chart's worksheet, not this object's
            // workbook. This lets the copy live in another workbook.
            XlsWorkbook workbook = chartShape.Worksheet.Workbook as XlsWorkbook;
			IChartTextArea ichartTextArea = null;
            if (this.textArea is XlsChartTitleArea)
            {
                ichartTextArea = new XlsChartTitleArea(chartShape);
                // The title model is copied into a new model built on the target chart's model and
                // then bound to the new area. Later edits to either chart do not reach the other.
                ChartTitle2 title = new ChartTitle2(chartShape.ChartModel);
                title.CopyFrom(((this.textArea as XlsChartTitleArea)).TitleModel, new CopyContext());
                (ichartTextArea as XlsChartTitleArea).BindModel(title);
            }
            else if (this.textArea is XlsChartDataLabelArea)
            {
                ichartTextArea = new XlsChartDataLabelArea(chartShape);
				// The copied label state is built on the target chart's model, so the copy holds
				// no link back to the source label.
				ElementState state = new ElementState(null, chartShape.ChartModel);
				state.CopyStateFrom(((this.textArea as XlsChartDataLabelArea)).chartText);
				(ichartTextArea as XlsChartDataLabelArea).Attach(state);
			}
            else if (this.textArea is XlsChartLegendArea)
			{
				ichartTextArea = new XlsChartLegendArea(chartShape);
				// A legend copies its series when it has one. Otherwise it copies its point
				// format, keeping the source point index, for example index 3 stays 3 in the
				// target chart.
				if (((this.textArea as XlsChartLegendArea)).LegendSeries != null)
				{
					ChartSeries3 series = new ChartSeries3(chartShape.ChartModel);
					series.CopyFrom(((this.textArea as XlsChartLegendArea)).LegendSeries);
					(ichartTextArea as XlsChartLegendArea).Attach(series);
				}
				else
				{
					PointFormat pointFormat = new PointFormat(chartShape.ChartModel.BoundsSet(), ((this.textArea as XlsChartLegendArea)).LegendPointFormat.GetPointIndex());
					pointFormat.CopyFrom(((this.textArea as XlsChartLegendArea)).LegendPointFormat);
					(ichartTextArea as XlsChartLegendArea).Attach(pointFormat);
				}
			}
			else
			{
				// An area of a kind other than title, data label or legend cannot be copied, and
				// this throws.
				throw new ArgumentNullException("Parent object cannot be found.");
			}
			// The wrapper is built through the constructor, so a title, label or legend clone
			// shares the font wrapper of its new area.
			return new ChartTextArea(ichartTextArea, workbook);
		}

		/// <summary>
		/// Clones the specified parent.
		/// </summary>
		/// <param name="parent"></param>
		/// <returns>Cloned object</returns>
		public object Clone(object parent)
		{
			// This overload passes null for both lookup tables.
			return this.Clone(parent, null, null);
		}
	}
}
