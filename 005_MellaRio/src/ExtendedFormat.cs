/*
 * Wraps a CellFormat5 cell-format record belonging to a workbook and exposes it through
 * IExtendedFormat and related interfaces. Most properties forward straight to accessor methods on
 * formatRecord, while the font and border views are built from that record and bound back to this
 * object. A format counts as having a parent when its record index is above -1. That test flips
 * the Include* flags and decides whether GetParentFormat looks the parent up in the workbook's
 * extended-format collection. Cloning is shallow, and comparison only checks whether two formats
 * share one record object.
 */
using System;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Defines an extended format of a cell, column, row, or style.
/// </summary>
internal partial class ExtendedFormat : XlsObject, IDisposable, IComparable, MellaRio.Core.IExcelApplication, MellaRio.Core.Interfaces.IInternalAddtionalFormat, MellaRio.Core.IExtendedFormat, MellaRio.Core.ICloneParent, MellaRio.Core.Interfaces.IExtendIndex
{
	#region Consts

    /// <summary>
    /// Index used for the system foreground (window text) color; it sits one below
    /// SystemBackgroundIndex (0x41 = 65).
    /// </summary>
    public const int SystemForegroundIndex = 0x40;
    public const int SystemBackgroundIndex = 65;

	#endregion

	#region Fields

    internal bool IsDirty;
    internal bool IsDefaultFormat;
    private XlsWorkbook workbook;
    internal CellFormat5 formatRecord;
    private MellaRio.Core.Spreadsheet.Collections.XlsBordersCollection borders;
    private XlsFont font;
    /// <summary>
    /// This index is separate from the record index: IExtendIndex reads it and clones set it to
    /// 65535, while GetRecordIndex reads the record itself.
    /// </summary>
    private int extendedFormatIndex;

    private XlsGradient gradient;
    #endregion

        internal ExtendedFormat(object parent) : base(parent)
        {
            // A null parent is rejected. A parent of another type passes this check but leaves
            // workbook null, which the members that use workbook rely on being set.
            if (parent == null)
                throw new ArgumentNullException("Parent object cannot be found.");

            workbook = parent as XlsWorkbook;
        }

    #region IDisposable Members

        void IDisposable.Dispose()
        {
            // Disposal only suppresses finalization; no fields are released or reset.
            GC.SuppressFinalize(this);
        }

        #endregion

        #region IComparable Members

        int IComparable.CompareTo(object obj)
        {
            // Anything that is not an ExtendedFormat, including null, throws instead of being
            // compared.
            if (!(obj is ExtendedFormat))
                throw new ArgumentException("Type is not same.", "obj");

            ExtendedFormat format = (ExtendedFormat)obj;

            // The result is 0 only when both formats share the same record instance and 1
            // otherwise; it is never negative.
            return CompareRecordTo(format);
        }

        #endregion

        #region Properties

        /// <summary>
		/// Gets extended format index.
		/// </summary>
		internal int GetRecordIndex()
		{
			// The record index links this format to a parent entry, and HasParentFormat treats -1
			// or below as having no parent.
			return formatRecord.method_26();
		}

		/// <summary>
		/// Sets extended format index.
		/// </summary>
		internal void SetRecordIndex(int index)
		{
			// The cast to ushort keeps only the low 16 bits, so in an unchecked context 70000 is
			// stored as 4464.
			formatRecord.method_27((ushort)index);
		}

        internal IGradient GetGradient()
        {
            return gradient;
        }
        internal void SetGradient(IGradient value)
        {
            // This is a direct cast, so a value that is not an XlsGradient throws
            // InvalidCastException, while null is stored as null.
            this.gradient = (XlsGradient)value;
        }

        #endregion

        #region IExtendedFormat Members

		private ExtendedFormat GetParentFormat()
		{
			// A format without a parent is returned as its own parent.
			if(!HasParentFormat())
				return this;
            // The record index is the key used to look up the parent in the workbook's inner
            // extended-format collection.
            return workbook.InnerExtFormats.method_1(GetRecordIndex());
		}

		#endregion

		#region IExtendIndex Member

		int MellaRio.Core.Interfaces.IExtendIndex.ExtendedFormatIndex
		{
			get{return GetExtendedFormatIndex();}
		}

		#endregion

		#region private

        private void SetBorder6LineStyle(LineStyleType lineStyle)
        {
            // Slot 6 of the record's border array is written only when the current style from
            // method_5 differs; the style is converted through ChartEnumMapper.
            if (this.method_5() != lineStyle)
                formatRecord.method_13().class2349_0[6].method_7(ChartEnumMapper.FromLineStyleType(lineStyle));
        }

        private void SetBorder7LineStyle(LineStyleType lineStyle)
        {
            // Slot 7 follows the same pattern and is compared against method_7.
            if (method_7() != lineStyle)
                formatRecord.method_13().class2349_0[7].method_7(ChartEnumMapper.FromLineStyleType(lineStyle));
        }

		internal int GetExtendedFormatIndex()
		{
			return extendedFormatIndex;
		}

		internal void SetExtendedFormatIndex(int index)
		{
			extendedFormatIndex=index;
		}

        #endregion

        #region IExtendedFormat Members

        System.Drawing.Color MellaRio.Core.IExtendedFormat.Color
        {
            // Colour resolution needs the workbook, which is passed to method_13().method_0.
            get { return this.method_13().method_0(workbook); }
        }
        void MellaRio.Core.IExtendedFormat.SetThemeColor(ThemeColorType type, double tint)
        {
            this.method_13().SetTheme((int)type, (MellaRio.Core.IWorkbook)workbook, tint);
        }
        bool MellaRio.Core.IExtendedFormat.GetThemeColor(out ThemeColorType type, out double tint)
        {
            int typeVal = 0;
            bool result = this.method_13().GetThemeColor(out typeVal, out tint);
            // The integer theme slot is cast straight to ThemeColorType, and the bool result is
            // passed through unchanged.
            type = (ThemeColorType)typeVal;
            return result;
        }

        protected OColor CreateColor()
        {
            // Each call replaces FormatColor with a new OColor over the record's colour data and
            // returns that new object.
            FormatColor = new OColor(formatRecord.class2360_0);
            return FormatColor;
        }

        internal OColor FormatColor;
        internal OColor LeftBorderColor;
        internal OColor RightBorderColor;
        internal OColor TopBorderColor;
        internal OColor BottomBorderColor;
        internal OColor DiagonalBorderColor;
        internal OColor ForegroundColor;
        internal OColor BackgroundColor;
        internal OColor PatternColor;

        ExcelColors MellaRio.Core.IExtendedFormat.KnownColor
        {
            get { return method_13().method_4(workbook); }
        }

        /// <summary>
        /// Gets font color.
        /// </summary>
        public System.Drawing.Color GetColor()
        {
            return this.Color;
        }

        ExcelColors MellaRio.Core.IExtendedFormat.PatternKnownColor
        {
            // Pattern colours resolve through method_29, with the workbook supplied the same way
            // Color does with method_13.
            get { return method_29().method_4(workbook); }
        }
        System.Drawing.Color MellaRio.Core.IExtendedFormat.PatternColor
        {
            get { return method_29().method_0(workbook); }
        }

        /// <summary>
        /// Gets current font.
        /// </summary>
        MellaRio.Core.IFont MellaRio.Core.IExtendedFormat.Font
        {
            get
            {
                // The font wrapper is created on first access and bound to the record's font data;
                // later reads return the cached instance.
                if (font == null)
                {
                    this.font = new XlsFont(workbook);
                    this.font.class2356_0 = this.formatRecord.method_64();
                }
                return this.font;
            }
        }

        /// <summary>
        /// Sets font index.
        /// </summary>
        /// <param name="index">Font index.</param>
        public void SetFontByIndex(int index)
        {
            // The index selects an entry from the list that method_104 returns. An entry that is
            // not a FontRecord becomes null through the as cast before it reaches method_63.
            this.formatRecord.method_63(this.formatRecord.method_14().method_104()[index] as FontRecord);
        }

        /// <summary>
         /// Indicates whether are formulas in cells associtated with this
         /// format are visible when the worksheet is protected.
         /// </summary>
         /// <value>Are formulas in cells associtated with this
         /// format visible when the worksheet is protected.</value>
        bool MellaRio.Core.IExtendedFormat.FormulaHidden
        {
            get
            {
                return this.formatRecord.method_91();
            }
            set
            {
                this.formatRecord.method_92(value);
            }
        }

        public bool HasParentFormat()
        {
            // For example, a record index of 0 gives true and a record index of -1 gives false.
            return this.GetRecordIndex() > -1;
        }

        bool MellaRio.Core.IExtendedFormat.IncludeAlignment
        {
            get
            {
                bool b = this.formatRecord.method_39();
                // With a parent the stored flag is returned as is; without one it is inverted, so
                // a stored true reads as false when the record index is -1. The other Include
                // properties follow the same rule.
                return this.HasParentFormat() ? b : !b;
            }
        }

        bool MellaRio.Core.IExtendedFormat.IncludeBorder
        {
            get
            {
                bool b = this.formatRecord.method_41();
                return this.HasParentFormat() ? b : !b;
            }
        }

        bool MellaRio.Core.IExtendedFormat.IncludeFont
        {
            get
            {
                bool b = this.formatRecord.method_37();
                return this.HasParentFormat() ? b : !b;
            }
        }
        bool MellaRio.Core.IExtendedFormat.IncludeNumberFormat
        {
            get
            {
                bool b = this.formatRecord.method_35();
                return this.HasParentFormat() ? b : !b;
            }
        }

        bool MellaRio.Core.IExtendedFormat.IncludePatterns
        {
            get
            {
                bool b = this.formatRecord.method_43();
                return this.HasParentFormat() ? b : !b;
            }
        }

        bool MellaRio.Core.IExtendedFormat.IncludeProtection
        {
            get
            {
                bool b = this.formatRecord.method_45();
                return this.HasParentFormat() ? b : !b;
            }
        }


        /// <summary>
        /// Gets integer value representing number of indentation characters
        /// contained in the cell.
        /// </summary>
        int MellaRio.Core.IExtendedFormat.IndentLevel
        {
            get
            {
                return this.formatRecord.method_59();
            }
        }

        bool MellaRio.Core.IExtendedFormat.IsFirstSymbolApostrophe
        {
            get
            {
                return this.formatRecord.method_97();
            }
        }

        /// <summary>
        /// Justifies only the last line of the text in a cell when the Justify alignment is active.
        /// </summary>
        bool MellaRio.Core.IExtendedFormat.JustifyLast
        {
            get
            {
                return this.formatRecord.method_99();
            }
            set
            {
                this.formatRecord.method_100(value);
            }
        }

        bool MellaRio.Core.IExtendedFormat.Locked
        {
            get
            {
                return this.formatRecord.method_84();
            }
        }

        int MellaRio.Core.IExtendedFormat.NumberFormatIndex
        {
            get
            {
                return this.formatRecord.method_76();
            }
            set
            {
                // The value must already exist in the workbook's number-format collection.
                // Otherwise ArgumentOutOfRangeException is thrown and the record is left
                // unchanged.
                if (!workbook.InnerFormats.method_10(value))
                    throw new ArgumentOutOfRangeException("Unknown number format.");
                this.formatRecord.method_77(value);
            }
        }

        string MellaRio.Core.IExtendedFormat.NumberFormatLocal
        {
            get
            {
                // Returns the same string as NumberFormat, with no conversion applied here.
                return this.NumberFormat;
            }
        }

        ReadingOrderType MellaRio.Core.IExtendedFormat.ReadingOrder
        {
            get { return ChartEnumMapper.ToReadingOrderType(this.formatRecord.method_95()); }
        }

        int MellaRio.Core.IExtendedFormat.Rotation
        {
            get
            {
                return this.formatRecord.method_68();
            }
            set
            {
                this.formatRecord.method_69(value);
            }
        }
        bool MellaRio.Core.IExtendedFormat.ShrinkToFit
        {
            get
            {
                return this.formatRecord.method_93();
            }
            set
            {
                this.formatRecord.method_94(value);
            }
        }

        /// <summary>
        /// Indicates if text should be wrapped in the cell.
        /// </summary>
        bool MellaRio.Core.IExtendedFormat.WrapText
        {
            get
            {
                return this.formatRecord.method_74();
            }
        }

        #endregion

        #region IInternalAddtionalFormat Members

        XlsWorkbook MellaRio.Core.Interfaces.IInternalAddtionalFormat.Workbook
        {
            get
            {
                return workbook;
            }
        }

        MellaRio.Core.IBorders MellaRio.Core.IExtendedFormat.Borders
        {
            get
            {
                // The collection is created once and reused. Every read clears and refills it, so
                // a reference taken earlier sees the refreshed contents.
                if (this.borders == null)
                    this.borders = new BordersCollectionAdapter(this.workbook);
                this.borders.Clear();

                // When there is no record, the cleared collection is returned empty.
                if (formatRecord != null)
                {
                    for (int i = 0; i < this.formatRecord.method_13().class2349_0.Length; i++)
                    {
                        // A null slot still gets an XlsBorder, typed EdgeBottom by default and
                        // wrapping the null slot.
                        BordersLineType borderLineType = BordersLineType.EdgeBottom;
                        if (this.formatRecord.method_13().class2349_0[i] != null)
                            borderLineType = ChartEnumMapper.ToBordersLineType(this.formatRecord.method_13().class2349_0[i].method_4());
                        XlsBorder xlsBorder = new MellaRio.Core.Spreadsheet.XlsBorder(borders, borderLineType);
                        xlsBorder.class2349_0 = this.formatRecord.method_13().class2349_0[i];
                        // Binding each border back to this format lets it reach this object,
                        // including the Workbook exposed through IInternalAddtionalFormat.
                        xlsBorder.iinternalAddtionalFormat_0 = this;

                        this.borders.Add(xlsBorder);
                    }
                }

                return this.borders;
            }
        }

        #endregion

        #region ICloneParent Members

        object MellaRio.Core.ICloneParent.Clone(object parent)
        {
            return CloneUnlinked(parent);
        }

        /// <summary>
        /// Clones the format.
        /// </summary>
        /// <param name="parent">Parent object.</param>
        /// <returns>Cloned format.</returns>
        public ExtendedFormat CloneUnlinked(object parent)
        {
            // MemberwiseClone is shallow, so the clone shares formatRecord, workbook, font,
            // borders and the colour fields with the source.
            ExtendedFormat format = MemberwiseClone() as ExtendedFormat;
            // The clone's extended-format index is set to 65535 instead of the source's value; the
            // record index is left as it was.
            format.SetExtendedFormatIndex(65535);

            return format;
        }

        #endregion

        #region IComparable Members

        /// <summary>
        /// Compares to another format.
        /// </summary>
        public int CompareRecordTo(ExtendedFormat other)
        {

            // Only the reference identity of the records counts, so two formats with equal but
            // separate records compare as 1.
            if (ReferenceEquals(formatRecord, other.formatRecord)) return 0;

            return 1;
        }

        #endregion


        #region IInternalAddtionalFormat Members
        [Obsolete("the method is not implemented")]
        void MellaRio.Core.Interfaces.IInternalAddtionalFormat.BeginUpdate()
        {
        }

        [Obsolete("the method is not implemented")]
        void MellaRio.Core.Interfaces.IInternalAddtionalFormat.EndUpdate()
        {
        }
        #endregion
}
