/*
 * Exposes a chart data table's formatting. Border flags, series-key display and background mode
 * are read and written through a DataTableFormat, and every font property is forwarded to a
 * FontWrapper. Both fields start as null, and ApplyFormat sets them from a DataTableFormat.
 * Reading or setting a property before then dereferences null. Clone resolves the target chart
 * shape, builds a fresh format for it and applies it to a new table. BeginUpdate and EndUpdate do
 * nothing.
 */
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Interfaces;
using System;
using System.Drawing;
using MellaRio.Core;

namespace MellaRio.Core.Spreadsheet.Charts
{
	public class XlsChartDataTable : XlsObject, IExcelApplication, IFont, IOptimizedUpdate, IChartDataTable
	{
		internal XlsChartDataTable(object parent) : base(parent)
		{
			// If the parent is not an XlsChartShape, the cast yields null, and a later ApplyFormat
			// fails when it reaches chartShape.Worksheet.
			this.chartShape = (parent as XlsChartShape);
		}

        /// <summary>
        /// Any argument that is not a DataTableFormat is ignored, so Format and Font keep their
        /// previous values.
        /// </summary>
        internal void ApplyFormat(object format)
        {
            if (format is DataTableFormat)
            {
                this.Format = (format as DataTableFormat);
                // A new FontWrapper is created on each apply, so font changes made through the old
                // wrapper are discarded.
                this.Font = new FontWrapper();
                // The font is created against the workbook of the owning chart shape's worksheet,
                // so chartShape must be set at this point.
                XlsFont xlsFont = new XlsFont(this.chartShape.Worksheet.Workbook);
                xlsFont.class2356_0 = this.Format.method_1();
                this.Font.Wrapped = xlsFont;
                return;
            }
        }

        /// <summary>
        /// This property and the next three hold no state of their own. Each getter and setter pair
        /// calls the matching accessor pair on Format.
        /// </summary>
        public bool HasHorzBorder
        {
            get
            {
                return this.Format.method_12();
            }
            set
            {
                this.Format.method_13(value);
            }
        }

        public bool HasVertBorder
        {
            get
            {
                return this.Format.method_14();
            }
            set
            {
                this.Format.method_15(value);
            }
        }

        public bool HasBorders
        {
            get
            {
                return this.Format.method_16();
            }
            set
            {
                this.Format.method_17(value);
            }
        }

        public bool ShowSeriesKeys
        {
            get
            {
                return this.Format.method_18();
            }
            set
            {
                this.Format.method_19(value);
            }
        }

        /// <summary>
        /// Converts in both directions through ChartEnumMapper between the public enum and the
        /// value Format stores.
        /// </summary>
        public ChartBackgroundMode BackgroundMode
        {
            get
            {
                return ChartEnumMapper.ConvertToChartBackgroundMode(this.Format.method_8());
            }
            set
            {
                this.Format.method_9(ChartEnumMapper.ConvertFromChartBackgroundMode(value));
            }
        }

		/// <summary>
		/// From here on, each font property reads and writes the FontWrapper, which exists only
		/// after ApplyFormat.
		/// </summary>
		public bool IsBold
		{
			get
			{
				return this.Font.IsBold;
			}
			set
			{
				this.Font.IsBold = value;
			}
		}

        public ExcelColors KnownColor
        {
            get
            {
                return this.Font.KnownColor;
            }
            set
            {
                // Reads through the getter first and skips the write when the value is unchanged.
                if (this.KnownColor != value)
                {
                    this.Font.KnownColor = value;
                }
            }
        }

        public Color Color
        {
            get
            {
                return this.Font.Color;
            }
            set
            {
                this.Font.Color = value;
            }
        }

        public void SetThemeColor(ThemeColorType type, double tint)
        {
            this.Font.SetThemeColor(type, tint);
        }

        public bool GetThemeColor(out ThemeColorType type, out double tint)
        {
            return this.Font.GetThemeColor(out type, out tint);
        }

		public bool IsItalic
		{
			get
			{
				return this.Font.IsItalic;
			}
			set
			{
				this.Font.IsItalic = value;
			}
		}

		public double Size
		{
			get
			{
				return this.Font.Size;
			}
			set
			{
				this.Font.Size = value;
			}
		}

		public bool IsStrikethrough
		{
			get
			{
				return this.Font.IsStrikethrough;
			}
			set
			{
				this.Font.IsStrikethrough = value;
			}
		}

		public bool IsSubscript
		{
			get
			{
				return this.Font.IsSubscript;
			}
			set
			{
				this.Font.IsSubscript = value;
			}
		}

		public bool IsSuperscript
		{
			get
			{
				return this.Font.IsSuperscript;
			}
			set
			{
				this.Font.IsSuperscript = value;
			}
		}

		public FontUnderlineType Underline
		{
			get
			{
				return this.Font.Underline;
			}
			set
			{
				this.Font.Underline = value;
			}
		}

		public string FontName
		{
			get
			{
				return this.Font.FontName;
			}
			set
			{
				this.Font.FontName = value;
			}
		}

		public FontVertialAlignmentType VerticalAlignment
		{
			get
			{
				return this.Font.VerticalAlignment;
			}
			set
			{
				this.Font.VerticalAlignment = value;
			}
		}

		/// <summary>
		/// Read-only here; the wrapper alone decides whether the color is automatic.
		/// </summary>
		public bool IsAutoColor
		{
			get
			{
				return this.Font.IsAutoColor;
			}
		}

		public string StrikethroughType
		{
			get
			{
				return this.Font.StrikethroughType;
			}
			set
			{
				this.Font.StrikethroughType = value;
			}
		}

		public System.Drawing.Font GenerateNativeFont()
		{
			return this.Font.GenerateNativeFont();
		}

		/// <summary>
		/// Both update brackets are empty, so property changes take effect at once whether or not
		/// they are bracketed.
		/// </summary>
		public void BeginUpdate()
		{
		}

		public void EndUpdate()
		{
		}

		/// <summary>
		/// Accepts either a chart shape or a chart. A null parent, or any other type, throws
		/// ArgumentNullException.
		/// </summary>
		public XlsChartDataTable Clone(object parent)
		{
			if (parent == null)
			{
				throw new ArgumentNullException("parent");
			}
			XlsChartShape xlsChartShape;
			if (parent is XlsChartShape)
			{
				xlsChartShape = (parent as XlsChartShape);
			}
			else
			{
				if (!(parent is XlsChart))
				{
					throw new ArgumentNullException("Parent object cannot be found.");
				}
				xlsChartShape = (parent as XlsChart).chart_0;
			}
            // The clone is tied to the resolved shape, so its ApplyFormat builds the font against
            // that shape's workbook.
            XlsChartDataTable xlsChartDataTable = new XlsChartDataTable(xlsChartShape);
            // A separate DataTableFormat is built for the target shape rather than sharing
            // this.Format, so the clone's settings live in their own object.
            DataTableFormat format = new DataTableFormat(xlsChartShape.class2010_0);
			format.method_0(this.Format);
			xlsChartDataTable.ApplyFormat(format);
			return xlsChartDataTable;
		}

		internal DataTableFormat Format;

		internal FontWrapper Font;

		/// <summary>
		/// Set only in the constructor. ApplyFormat uses it to reach the workbook.
		/// </summary>
		private XlsChartShape chartShape;
	}
}
