/*
 * Exposes a cell style's formatting as typed properties. Every value is stored through the generic
 * accessors of one StyleRecord held in `fmt`, so the storage slot behind a property is set by the
 * code here and not by the accessor's name. Each setter also sets a bit in a BitVector32 to record
 * which properties were assigned, and IsPropertySet reads those bits back. Colors live in the
 * record's Palette array; InitColors fills a missing palette from the sheet's default style before
 * any read or write. Several setters change each other: a non-zero Indent forces Left alignment
 * and zero Rotation, while a non-zero Rotation, or an alignment other than Left or Right, resets
 * Indent to zero.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Specialized;
using Spire.Spreadsheet;
using System.Text;

namespace Spire.Spreadsheet.Forms.Utility
{
    [Serializable]
    public class CellStyle
    {
        #region Properties
        #region 01: Common
        /// <summary>
        /// Set or get the style name for current range
        /// <para/>对当前区域，获取或设置区域的风格名称。
        /// </summary>
        /// <value>Name of the style./.</value>
        public string StyleName
        {
            // The style name is kept in the record's FontName slot, so the getter and setter read
            // and write that slot directly.
            get { return fmt.FontName(); }
            set
            {
                // An empty string becomes null, so "" and null both mean that no name is set.
                if (value != null && value.Length == 0)
                {
                    value = null;
                }

                // The NORMAL check ignores case because of ToUpper. It blocks only clearing the
                // name; assigning a different non-empty name passes.
                if (value == null && StyleName != null && StyleName.ToUpper().Equals("NORMAL"))
                {
                    throw new Exception("Can not set a new name for build-in style NORMAL.");
                }

                fmt.FontName(value);
            }
        }

        /// <summary>
        /// Get the number format
        /// <para/>获取单元格数值格式
        /// </summary>
        internal string GetNumberFormat()
        {
            return NumberFormat;
        }

        public string NumberFormat
        {
            get
            {
                // A built-in index above zero takes priority, and its string comes from
                // StringTable. Index 0 falls through to the custom format string, which can be
                // null.
                if (BuiltInFormatIndex > 0)
                    return StringTable.Values[BuiltInFormatIndex];
                else
                {
                    string s = fmt.NumberFormat();
                    return s;
                }
            }
            set
            {
                if (value != null && value.Length == 0)
                {
                    value = null;
                }

                // IndexOf returns -1 when the string is not in the table. Only a match above index
                // 0 is treated as built-in, so a match at index 0, an unknown string and null all
                // go down the custom path. That path stores the string, sets the built-in index
                // slot (Rotation) back to 0 and sets the same flag NumberFlag reads.
                int i = StringTable.Values.IndexOf(value);
                if (i > 0)
                {
                    // Built-In Number Format
                    BuiltInFormatIndex = i;
                }
                else
                {
                    //user define format        
                    fmt.NumberFormat(value);

                    // reset the Builtin number format to 0
                    fmt.Rotation(0);
                    fmt.IsFlag6(true);

                    // set the relative format flags
                    bits[NUMBER_SET] = true;
                    bits[NUMBER_FORMAT_SET] = true;
                    bits[NUMBER_FORMAT_INDEX_SET] = true;
                }
            }
        }

        /// <summary>
        /// Returns the built-in string for the current index unless NumberFormat gives a non-empty
        /// string. For example, with index 0 and a null custom format, NumberFormat returns null,
        /// so StringTable.Values[0] is returned.
        /// </summary>
        internal string ResolveNumberFormat()
        {
            string s = StringTable.Values[BuiltInFormatIndex];
            if (NumberFormat != null && NumberFormat.Length > 0)
            {
                s = NumberFormat;
            }
            return s;
        }

        /// <summary>
        /// Set or get the Readonly
        /// <para/>设置或获取只读属性
        /// </summary>
        public Boolean Readonly
        {
            // Read-only status uses flag 0. The setter also raises flag 11, which ProtectionFlag
            // exposes, and marks both the read-only bit and the protection group bit.
            get { return fmt.IsFlag0(); }
            set
            {
                fmt.IsFlag0(value);
                fmt.IsFlag11(true);

                bits[READONLY_SET] = true;
                bits[PROTECTION_SET] = true;
            }
        }

        internal Boolean FormulaHidden
        {
            // Formula hiding uses flag 1 and, like Readonly, raises protection flag 11 and the
            // protection group bit.
            get { return fmt.IsFlag1(); }
            set
            {
                fmt.IsFlag1(value);
                fmt.IsFlag11(true);

                bits[FORMULA_HIDDEN_SET] = true;
                bits[PROTECTION_SET] = true;
            }
        }

        /// <summary>
        /// Set or get the wrap text
        /// <para/>获取或设置单元格内容展示方式是自动换行或是延伸到左右单元格
        /// </summary>
        public Boolean WrapText
        {
            // Wrapping uses flag 2. The setter raises flag 7, the same flag AlignmentFlag exposes,
            // because wrapping belongs to the alignment group.
            get { return fmt.IsFlag2(); }
            set
            {
                fmt.IsFlag2(value);
                fmt.IsFlag7(true);

                bits[WRAP_TEXT_SET] = true;
                bits[ALIGNMENT_SET] = true;
            }
        }

        /// <summary>
        /// Set or get the trimming
        /// <para/>设置或获取单元格内容显示是临时裁掉超出部分还是继续输入超出部分
        /// </summary>
        public Boolean Trimming
        {
            // Trimming is stored in flag 3 and recorded under the shrink-to-fit bit, together with
            // alignment flag 7 and the alignment group bit.
            get { return fmt.IsFlag3(); }
            set
            {
                fmt.IsFlag3(value);
                fmt.IsFlag7(true);

                bits[SHRINK_TO_FIT_SET] = true;
                bits[ALIGNMENT_SET] = true;
            }
        }


        /// <summary>
        /// Get or set this the number format for this CellStyle
        /// <para/>设置该样式单元格的格式
        /// </summary>
        public int BuiltInFormatIndex
        {
            // The built-in format index is kept in the record's Rotation slot. The actual text
            // rotation lives in the Reserved slot (see Rotation below).
            get { return fmt.Rotation(); }
            set
            {
                // The index must lie inside StringTable.Values and point at a non-null entry. An
                // index with a null entry throws even when it is within range.
                if (value < 0 || value >= StringTable.Values.Count ||
                        StringTable.Values[value] == null)
                {
                    throw new ArgumentException(ResourceServer.GetString("Msg_ErrorFormatNumber") + value);
                }

                // The custom format string is cleared after the index is stored. With index 0,
                // NumberFormat therefore returns null and ResolveNumberFormat falls back to
                // StringTable.Values[0].
                fmt.Rotation(value);

                //need to set the number format to null
                fmt.NumberFormat(null);
                fmt.IsFlag6(true);

                // set the relative format flags
                bits[NUMBER_FORMAT_INDEX_SET] = true;
                bits[NUMBER_SET] = true;
                bits[NUMBER_FORMAT_SET] = true;
            }

        }


        /// <summary>
        /// Set or get the horizontal alignment
        /// <para/>获取或设置单元格的水平对齐方式
        /// </summary>
        public HorizontalAlignmentType HorizontalAlignment
        {
            get { return (HorizontalAlignmentType)fmt.HorizontalAlign(); }
            set
            {
                // Only the eight listed members are accepted. Any other integer cast to the enum
                // throws, so a value from outside the enum cannot reach the record.
                if (!(value == HorizontalAlignmentType.General ||
                    value == HorizontalAlignmentType.Left ||
                    value == HorizontalAlignmentType.Centred ||
                    value == HorizontalAlignmentType.Right ||
                    value == HorizontalAlignmentType.Filled ||
                    value == HorizontalAlignmentType.Justified ||
                    value == HorizontalAlignmentType.CentredAcross ||
                    value == HorizontalAlignmentType.Distributed))
                {
                    throw new ArgumentException(ResourceServer.GetString("Msg_ArguementNullorErrorhorizontal") + value);
                }

                // For anything but Left or Right, Indent is set to 0. That call ends without
                // cascading, because the Indent setter only changes alignment and rotation for a
                // non-zero value, so the two setters cannot call each other forever.
                if (value != HorizontalAlignmentType.Left && value != HorizontalAlignmentType.Right)
                {
                    Indent = (int)0;
                    bits[INDENT_SET] = true;
                }

                fmt.HorizontalAlign((int)value);
                fmt.IsFlag7(true);
                bits[HALIGNMENT_SET] = true;
                bits[ALIGNMENT_SET] = true;

            }
        }

        /// <summary>
        /// Set or get the vertical alignment
        /// <para/>获取或设置单元格的垂直对齐方式
        /// </summary>
        public VerticalAlignmentType VerticalAlignment
        {
            get { return (VerticalAlignmentType)fmt.VerticalAlign(); }
            set
            {
                // Five vertical values are allowed. Any other value, including an undefined cast
                // integer, throws before the record is touched.
                if (!(value == VerticalAlignmentType.Top ||
                    value == VerticalAlignmentType.Centred ||
                    value == VerticalAlignmentType.Bottom ||
                    value == VerticalAlignmentType.Justified ||
                    value == VerticalAlignmentType.Distributed))
                {
                    throw new ArgumentException(ResourceServer.GetString("Msg_ArguementNullorErrorVertical") + value);
                }

                fmt.VerticalAlign((int)value);
                fmt.IsFlag7(true);

                bits[VALIGNMENT_SET] = true;
                bits[ALIGNMENT_SET] = true;
            }
        }


        /// <summary>
        /// Set or get the Rotation
        /// <para/>获取或设置单元格的旋转角度
        /// </summary>
        public int Rotation
        {
            get
            {
                // Stored values up to 90 are returned as they are, so negative angles set through
                // the setter read back unchanged. Values from 91 to 180 are mapped with 90 - ro,
                // so a stored 135 reads as -45. Anything larger, such as 0xff, is returned raw.
                int ro = fmt.Reserved();
                if (ro <= 90)
                    return ro;

                if (ro <= 180)
                    return 90 - ro;

                return ro;
            }
            set
            {
                // Accepted input is -90 through 90, plus the single value 0xff. For example, 91
                // and -91 throw, while 0xff is stored as is.
                if (value > 90 && value != 0xff)
                {
                    throw new ArgumentException(ResourceServer.GetString("Msg_ErrorAngleSet") + value);
                }
                else if (value < -90)
                {
                    throw new ArgumentException(ResourceServer.GetString("Msg_ErrorAngleSet") + value);
                }

                fmt.Reserved(value);
                fmt.IsFlag7(true);

                // A non-zero angle clears Indent. Because Indent is set to 0, its setter skips its
                // own cascade and does not call back into Rotation.
                if (value != 0)
                {
                    Indent = 0;
                    bits[INDENT_SET] = true;
                }
                bits[ROTATION_SET] = true;
                bits[ALIGNMENT_SET] = true;
            }

        }

        /// <summary>
        /// Set or get the Indent
        /// <para/>获取或设置单元格的缩进
        /// </summary>
        public int Indent
        {
            // The indent level is kept in the record's LeftBorder slot. Actual border line types
            // are stored elsewhere (see GetBorderLineType).
            get { return fmt.LeftBorder(); }
            set
            {
                // The indent must be 0 through 15. Anything else throws before the record is
                // touched.
                if (value < 0 || value > 0x0f)
                {
                    throw new ArgumentException(ResourceServer.GetString("Msg_ArgumentNullorErrorSet") + value);
                }
                else
                {
                    fmt.LeftBorder(value);

                    // A non-zero indent switches alignment to Left unless it is already Left or
                    // Right, then sets Rotation to 0. Neither call comes back here with a non-zero
                    // value, so the chain stops after one step. Zero only stores the value and
                    // marks the bit.
                    if (value != 0)
                    {
                        if ((HorizontalAlignment != HorizontalAlignmentType.Right) &&
                            (HorizontalAlignment != HorizontalAlignmentType.Left))
                        {
                            HorizontalAlignment = HorizontalAlignmentType.Left;
                        }

                        Rotation = 0;
                        bits[ROTATION_SET] = true;
                    }

                    bits[INDENT_SET] = true;
                }
            }

        }

        /// <summary>
        /// Set or get the right to left text direction
        /// <para/>设置或获取左右对齐方式
        /// </summary>
        public bool RightToLeft 
        {
            // Direction is kept in the TopBorder slot: 2 means right-to-left and 1 means
            // left-to-right. Any other stored value, such as 0, reads as false.
            get { return fmt.TopBorder() == 2; }
            set { fmt.TopBorder(value ? 2 : 1); bits[TEXTDIR_SET] = true; }
        }

        internal TextDirectionType TextDirection
        {
            // Unlike RightToLeft, this reads and writes the raw TopBorder value as a
            // TextDirectionType without mapping it.
            get { return (TextDirectionType)fmt.TopBorder(); }
            set { fmt.TopBorder((int)value); bits[TEXTDIR_SET] = true; }
        }

        internal Int16 PatternStyle
        {
            // The pattern style is read through a narrowing cast to Int16, so only the low 16 bits
            // of the stored value come back.
            get { return (Int16)fmt.Style(); }
            set { bits[PATTERN_SET] = true; fmt.Style(value); }
        }

        /// <summary>
        /// These flag properties expose directly the record flags that the public setters raise as
        /// a side effect: 6 for number format, 7 for alignment, 8 for font, 9 for border, 10 for
        /// pattern color and 11 for protection. Each setter also marks its group bit.
        /// </summary>
        internal Boolean NumberFlag
        {
            get { return fmt.IsFlag6(); }
            set
            {
                bits[NUMBER_FORMAT_SET] = true;
                fmt.IsFlag6(value);
            }
        }

        /// <summary>
        /// Set or get the alignment flag
        /// </summary>
        internal Boolean AlignmentFlag
        {
            get { return fmt.IsFlag7(); }
            set
            {
                bits[ALIGNMENT_SET] = true;
                fmt.IsFlag7(value);
            }
        }



        /// <summary>
        /// Set or get the Font flags
        /// </summary>
        internal Boolean FontFlag
        {
            get { return fmt.IsFlag8(); }
            set { bits[FONT_SET] = true; fmt.IsFlag8(value); }
        }

        internal Boolean BorderFlag
        {
            get { return fmt.IsFlag9(); }
            set { bits[BORDER_SET] = true; fmt.IsFlag9(value); }
        }

        internal Boolean PatternsFlag
        {
            get { return fmt.IsFlag10(); }
            set { bits[PATTERN_COLOUR_SET] = true; fmt.IsFlag10(value); }
        }

        /// <summary>
        /// Set or get the Protection and locked flags
        /// </summary>
        internal Boolean ProtectionFlag
        {
            get { return fmt.IsFlag11(); }
            set { bits[PROTECTION_SET] = true; fmt.IsFlag11(value); }
        }

        #endregion
        #region 02: Background & Foreground
        /// <summary>
        /// Get or set the foreground color of the cell pattern.
        /// </summary>
        public Color ForegroundColor
        {
            get
            {
                // InitColors runs first so the palette array exists before it is indexed, copied
                // from the sheet default if it was missing.
                InitColors();
                return fmt.Palette[BG_FG_COLS1_COLOR_INDEX];
            }
            set
            {
                // The sheet's default style palette is read on every set, so this needs
                // fmt.Sheet() and its DefaultCellStyle to be available.
                Color[] colors = fmt.Sheet().DefaultCellStyle.fmt.Palette;

                // A non-empty color makes sure a palette exists before it is written.
                if (!value.IsEmpty)
                {
                    InitColors();
                }
                else if (fmt.Palette != null)
                {
                    fmt.Palette[BG_FG_COLS2_COLOR_INDEX] = colors[BG_FG_COLS2_COLOR_INDEX];
                }
                else
                {
                    // An empty color with no palette leaves the style as it is, with no flags or
                    // bits changed.
                    return;
                }

                fmt.Palette[BG_FG_COLS1_COLOR_INDEX] = value;
                // Raises flag 10, which PatternsFlag exposes, and marks the foreground bit and the
                // pattern-color group bit.
                fmt.IsFlag10(true);
                bits[FORE_COLOUR_SET] = true;
                bits[PATTERN_COLOUR_SET] = true;
            }
        }

        /// <summary>
        /// Get the color of the background.        
        /// </summary>
        public Color BackgroundColor
        {
            get
            {
                InitColors();
                return fmt.Palette[BG_FG_COLS2_COLOR_INDEX];
            }
            set
            {
                Color[] colors = fmt.Sheet().DefaultCellStyle.fmt.Palette;

                // A non-empty color makes sure a palette exists and then stores the color in the
                // second background/foreground slot.
                if (!value.IsEmpty)
                {
                    InitColors();

                    fmt.Palette[BG_FG_COLS2_COLOR_INDEX] = value;
                }
                else if (fmt.Palette != null)
                {
                    fmt.Palette[BG_FG_COLS1_COLOR_INDEX] = colors[BG_FG_COLS1_COLOR_INDEX];
                }
                else
                {
                    // As in ForegroundColor, an empty color with no palette returns before any
                    // flag or bit is touched.
                    return;
                }

                fmt.IsFlag11(true);
                bits[BACK_COLOUR_SET] = true;
                bits[PATTERN_COLOUR_SET] = true;
            }
        }

        #endregion

        #region 03: Borders
        /// <summary>
        /// Set or get the borders
        /// </summary>
        public CellBorders Borders
        {
            // Returns the single CellBorders created in the constructor. It holds this style and
            // is not rebuilt when Copy or Clone replaces the record.
            get { return mCellBorders; }
        }

        internal BorderLineType GetBorderLineType(BorderType border)
        {

            // Border line types are spread over record slots named after other edges and fields:
            // Left uses RightBorder, Right uses BottomBorder, Top uses DiagonalBorder and Bottom
            // uses Pattern. SetBorderLine writes to the same mapping.
            switch (border)
            {
                case BorderType.Left:
                    return (BorderLineType)fmt.RightBorder();

                case BorderType.Right:
                    return (BorderLineType)fmt.BottomBorder();

                case BorderType.Top:
                    return (BorderLineType)fmt.DiagonalBorder();

                case BorderType.Bottom:
                    return (BorderLineType)fmt.Pattern();

                case BorderType.DiagonalDown:
                    // Both diagonals read the shared Fill slot, and flag 5 or flag 4 decides
                    // whether that diagonal exists. A diagonal whose flag is clear reports None,
                    // whatever Fill holds.
                    return fmt.IsFlag5() ? ((BorderLineType)fmt.Fill()) : BorderLineType.None;

                case BorderType.DiagonalUp:
                    return fmt.IsFlag4() ? ((BorderLineType)fmt.Fill()) : BorderLineType.None;

                default:
                    throw new ArgumentException(ResourceServer.GetString("Msg_CannotResolveBorderBecause") + border);
            }
        }

        internal void SetBorderLine(BorderType border, BorderLineType lineType)
        {
            // Integer values 0 through 13 are accepted. A value outside that range throws before
            // any slot is written.
            if ((int)lineType < 0 || (int)lineType > 13)

                throw new ArgumentException(ResourceServer.GetString("Msg_BorderCannotBeGreaterthan13") + lineType);

            switch (border)
            {
                case BorderType.Left:
                    fmt.RightBorder((int)lineType);
                    break;

                case BorderType.Right:
                    fmt.BottomBorder((int)lineType);
                    break;

                case BorderType.Top:
                    fmt.DiagonalBorder((int)lineType);
                    break;

                case BorderType.Bottom:
                    fmt.Pattern((int)lineType);
                    break;

                case BorderType.DiagonalDown:
                    // Each diagonal sets its own presence flag but writes the shared Fill slot.
                    // For example, setting DiagonalDown to Thin and then DiagonalUp to Medium
                    // leaves both flags set, and both diagonals then read as Medium.
                    fmt.IsFlag5(lineType != BorderLineType.None);
                    fmt.Fill((int)lineType);
                    break;

                case BorderType.DiagonalUp:
                    fmt.IsFlag4(lineType != BorderLineType.None);
                    fmt.Fill((int)lineType);
                    break;

                default:
                    throw new ArgumentException(ResourceServer.GetString("Msg_CannotResolveBorderBecause") + border);
            }

            // Any border change raises flag 9, which BorderFlag exposes, and marks the border bit.
            fmt.IsFlag9(true);
            bits[BORDER_SET] = true;
        }

        internal Color GetBorderColor(BorderType border)
        {
            // The palette is made to exist before the lookup. Both diagonal directions return the
            // same single diagonal color slot.
            InitColors();

            switch (border)
            {
                case BorderType.Left:
                    return fmt.Palette[BORDER_LEFT_COLOR_INDEX];

                case BorderType.Right:
                    return fmt.Palette[BORDER_RIGHT_COLOR_INDEX];

                case BorderType.Top:
                    return fmt.Palette[BORDER_TOP_COLOR_INDEX];

                case BorderType.Bottom:
                    return fmt.Palette[BORDER_BOTTOM_COLOR_INDEX];

                case BorderType.DiagonalDown:
                    return fmt.Palette[BORDER_DIAG_COLOR_INDEX];

                case BorderType.DiagonalUp:
                    return fmt.Palette[BORDER_DIAG_COLOR_INDEX];

                default:
                    throw new ArgumentException(ResourceServer.GetString("Msg_CannotResolveBorderBecause") + border);
            }
        }


        internal void SetBorderColor(BorderType border, Color color)
        {
            int index = 0;

            // The enum's integer value is checked against 0 through 5 before the switch. The
            // switch's default case throws the same error for anything that gets past this check
            // without a matching member.
            if ((int)border < 0 || (int)border > 5)
            {
                throw new ArgumentException(ResourceServer.GetString("Msg_CannotResolveBorderBecause") + border);
            }

            // Default colors come from the sheet's default style and are used to restore a slot
            // when an empty color is passed.
            Color[] colors = fmt.Sheet().DefaultCellStyle.fmt.Palette;

            switch (border)
            {
                case BorderType.Left:
                    index = BORDER_LEFT_COLOR_INDEX;
                    break;

                case BorderType.Right:
                    index = BORDER_RIGHT_COLOR_INDEX;
                    break;

                case BorderType.Top:
                    index = BORDER_TOP_COLOR_INDEX;
                    break;

                case BorderType.Bottom:
                    index = BORDER_BOTTOM_COLOR_INDEX;
                    break;

                case BorderType.DiagonalDown:
                    index = BORDER_DIAG_COLOR_INDEX;
                    break;

                case BorderType.DiagonalUp:
                    index = BORDER_DIAG_COLOR_INDEX;
                    break;

                default:
                    throw new ArgumentException(ResourceServer.GetString("Msg_CannotResolveBorderBecause") + border);
            }

            // A non-empty color is written into the palette. An empty one restores the default
            // style's color for that slot. With no palette at all, the method returns without
            // raising the border flag.
            if (!color.IsEmpty)
            {
                InitColors();
                fmt.Palette[index] = color;
            }
            else if (fmt.Palette != null)
            {
                fmt.Palette[index] = colors[index];
            }
            else
            {
                return;
            }

            fmt.IsFlag9(true);
            bits[BORDER_SET] = true;
        }
        #endregion
        #region Index

        /// <summary>
        /// Set or get the style index
        /// <para/>设置或获取样式索引值 
        /// </summary>
        internal int StyleIndex
        {
            // The style index is kept in the record's Tag slot. The setter accepts 0 through 4095
            // (0xfff) and throws on anything else.
            get { return fmt.Tag(); }
            set
            {
                if (value < 0 || value > 0xfff)
                {
                    throw new ArgumentException(ResourceServer.GetString("Msg_ErrorFormatSet") + value);
                }

                bits[STYLE_INDEX_SET] = true;
                fmt.Tag(value);
            }
        }
        #endregion
        #endregion 

        #region Intialization

        /// <summary>
        ///  Initializes a new instance of the <see cref="CellStyle"/> class.
        /// </summary>
        /// <param name="spreadsheet"></param>
        public CellStyle(Spreadsheet spreadsheet)
        {
            // The constructor builds a fresh record for the given spreadsheet, with all set-bits
            // clear and a borders object that refers back to this style.
            bits = new BitVector32(0);
            mCellBorders = new CellBorders(this);

            fmt = new StyleRecord(spreadsheet);

            // The palette is sized to StyleRecord.Code7 and starts all empty, so InitColors does
            // nothing for a newly built style.
            fmt.Palette = new Color[StyleRecord.Code7];
            
            for (int k = 0; k < fmt.Palette.Length; k++)
			{
			    fmt.Palette[k] = Color.Empty;
			}
            
            fmt.Palette[BG_FG_COLS1_COLOR_INDEX] = Color.Empty;

            // All five border color slots start black. The two background/foreground slots stay
            // empty.
            fmt.Palette[BORDER_LEFT_COLOR_INDEX] = Color.Black;
            fmt.Palette[BORDER_RIGHT_COLOR_INDEX] = Color.Black;
            fmt.Palette[BORDER_TOP_COLOR_INDEX] = Color.Black;
            fmt.Palette[BORDER_DIAG_COLOR_INDEX] = Color.Black;
            fmt.Palette[BORDER_BOTTOM_COLOR_INDEX] = Color.Black;

        }
        /// <summary>
        /// Copy the style
        /// </summary>
        /// <param name="style"></param>
        public void Copy(CellStyle style)
        {
            // A null source throws. Otherwise only the record's contents are copied. The set-bits
            // in `bits` and the borders object keep this instance's state.
            if (style == null)
            {
                throw new ArgumentNullException(ResourceServer.GetString("Msg_ArguementIllegalforFunction"));
            }

            fmt.CopyFrom(style.fmt);
        }

        /// <summary>
        /// Clone the current style to a new style
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // The clone is built for the same sheet and then given a clone of this record. Its
            // set-bits start clear, and its style name is cleared so it does not carry this
            // style's name.
            CellStyle object_style = new CellStyle(fmt.Sheet());
            object_style.fmt = (StyleRecord)this.fmt.Clone();
            object_style.fmt.FontName(null);

            return object_style;
        }


        /// <summary>
        /// Init the color from stancatrd color list
        /// </summary>
        private void InitColors()
        {
            // A palette is built only when it is missing, by copying each entry of the sheet
            // default style's palette element by element. An existing palette is never replaced.
            if (fmt.Palette == null)
            {
                Color[] colors = fmt.Sheet().DefaultCellStyle.fmt.Palette;
                fmt.Palette = new Color[colors.Length];
                for (int i = 0; i < fmt.Palette.Length; i++)
                {
                    fmt.Palette[i] = colors[i];
                }

            }
        }

        #endregion

        #region Functions
        #region MISC
        internal int VAlignInt
        {
            get
            {
                // Returns the compact alignment code from VAlignConvertForward: Top 0, Centred 1,
                // Bottom 2.
                return VAlignConvertForward(VerticalAlignment);
            }

            set
            {
                // Marks a separate vertical-align bit, then goes through VerticalAlignment, which
                // also marks its own bits. A code outside 0 to 2 becomes Centred.
                bits[VERTICAL_ALIGN_SET] = true;

                VerticalAlignment = VAlignConvertBackward(value);
            }
        }

        internal int HAlignInt
        {
            get
            {
                // Returns the compact code from HAlignConvertForward: General 0, Left 1, the
                // centred group 2, Right 3.
                return HAlignConvertForward(HorizontalAlignment);
            }

            set
            {
                // Marks a separate horizontal-align bit, then uses the HorizontalAlignment setter,
                // so its Indent reset also applies. For example, code 2 sets Centred and therefore
                // Indent 0.
                bits[HORIZONTAL_ALIGNMENT_SET] = true;

                HorizontalAlignment = HAlignConvertBackward(value);
            }
        }

        private int VAlignConvertForward(VerticalAlignmentType alignment)
        {
            switch (alignment)
            {
                case VerticalAlignmentType.Top:
                    return 0;

                case VerticalAlignmentType.Centred:
                    return 1;

                case VerticalAlignmentType.Bottom:
                    return 2;

                // Justified and Distributed collapse to 0, the same code as Top. Converting back
                // therefore gives Top, not the original value.
                case VerticalAlignmentType.Justified:
                    return 0;

                case VerticalAlignmentType.Distributed:
                    return 0;
            }
            // An unmatched enum value maps to 1 (Centred).
            return 1;
        }

        private int HAlignConvertForward(HorizontalAlignmentType alignment)
        {
            switch (alignment)
            {
                case HorizontalAlignmentType.General:
                    return 0;

                case HorizontalAlignmentType.Left:
                    return 1;

                // The five centring and filling styles all share code 2. Converting back gives
                // Centred, so Filled, Justified, CentredAcross and Distributed are not preserved
                // through HAlignInt.
                case HorizontalAlignmentType.Centred:
                case HorizontalAlignmentType.Filled:
                case HorizontalAlignmentType.Justified:
                case HorizontalAlignmentType.CentredAcross:
                case HorizontalAlignmentType.Distributed:
                    return 2;

                case HorizontalAlignmentType.Right:
                    return 3;
            }
            return 0;
        }

        private VerticalAlignmentType VAlignConvertBackward(int alignment)
        {
            switch (alignment)
            {
                case 0:
                    return VerticalAlignmentType.Top;

                case 1:
                    return VerticalAlignmentType.Centred;

                case 2:
                    return VerticalAlignmentType.Bottom;
            }
            // Any code other than 0, 1 or 2 falls back to Centred. For example, 5 becomes Centred.
            return VerticalAlignmentType.Centred;
        }

        private HorizontalAlignmentType HAlignConvertBackward(int alignment)
        {
            switch (alignment)
            {
                case 0:
                    return HorizontalAlignmentType.General;

                case 1:
                    return HorizontalAlignmentType.Left;

                case 2:
                    return HorizontalAlignmentType.Centred;

                case 3:
                    return HorizontalAlignmentType.Right;
            }
            // Codes outside 0 to 3 fall back to General.
            return HorizontalAlignmentType.General;
        }

        /// <summary>
        /// Translates a border line type into a GDI+ dash style and pen width for drawing. A line
        /// type without a case leaves both ref values as the caller passed them.
        /// </summary>
        internal static void GetDashStyle(BorderLineType lineType, ref DashStyle dashStyle, ref float width)
        {
            switch (lineType)
            {
                case BorderLineType.None:
                    dashStyle = DashStyle.Solid;
                    width = 0f;
                    break;

                case BorderLineType.Thin:
                    dashStyle = DashStyle.Solid;
                    width = 1f;
                    break;

                case BorderLineType.Medium:
                    dashStyle = DashStyle.Solid;
                    width = 2f;
                    break;

                case BorderLineType.Thick:
                    dashStyle = DashStyle.Solid;
                    width = 3f;
                    break;

                case BorderLineType.ThinDashDotted:
                    dashStyle = DashStyle.DashDot;
                    width = 1f;
                    break;

                case BorderLineType.MediumDashDotted:
                    dashStyle = DashStyle.DashDot;
                    width = 2f;
                    break;

                case BorderLineType.ThinDashDotDotted:
                    dashStyle = DashStyle.DashDotDot;
                    width = 1f;
                    break;

                case BorderLineType.MediumDashDotDotted:
                    dashStyle = DashStyle.DashDotDot;
                    width = 2f;
                    break;

                case BorderLineType.Dashed:
                    dashStyle = DashStyle.Dash;
                    width = 1f;
                    break;

                case BorderLineType.MediumDashed:
                    dashStyle = DashStyle.Dash;
                    width = 2f;
                    break;

                case BorderLineType.Dotted:
                    dashStyle = DashStyle.Dot;
                    width = 1f;
                    break;
            }
        }

        /// <summary>
        /// Reverses GetDashStyle as far as the width allows. Any dash style or width with no case
        /// returns None.
        /// </summary>
        internal static BorderLineType ToBorderLineType(DashStyle dashStyle, float width)
        {
            var num = BorderLineType.None;
            // The width is truncated, not rounded. For example, Solid at 2.9 becomes 2 and gives
            // Medium, and a width of 0 is treated like 1.
            int lineWidth = (int)width;
            switch (dashStyle)
            {
                case DashStyle.Solid:
                    switch (lineWidth)
                    {
                        case 0:
                        case 1:
                            return BorderLineType.Thin;

                        case 2:
                            return BorderLineType.Medium;

                        case 3:
                            return BorderLineType.Thick;
                    }
                    break;

                case DashStyle.Dash:
                    switch (lineWidth)
                    {
                        case 0:
                        case 1:
                            return BorderLineType.Dashed;

                        case 2:
                            return BorderLineType.MediumDashed;
                    }
                    break;

                case DashStyle.Dot:
                    switch (lineWidth)
                    {
                        case 0:
                        case 1:
                            return BorderLineType.Dotted;

                        case 2:
                            return BorderLineType.MediumDashed;
                    }
                    break;

                case DashStyle.DashDot:
                    switch (lineWidth)
                    {
                        case 0:
                        case 1:
                            return BorderLineType.ThinDashDotted;

                        case 2:
                            return BorderLineType.MediumDashDotted;
                    }
                    break;

                case DashStyle.DashDotDot:
                    switch (lineWidth)
                    {
                        case 0:
                        case 1:
                            return BorderLineType.ThinDashDotDotted;

                        case 2:
                            return BorderLineType.MediumDashDotDotted;
                    }
                    break;
            }
            return num;
        }

        #endregion

        #region System Implementation
        /// <summary>
        /// Returns a Hashcode for this CellStyle
        /// </summary>
        /// <returns>The hash code of the underlying style record</returns>
        /// <seealso cref="System.Object.GetHashCode()"/>

        public override int GetHashCode()
        {
            // The hash comes entirely from the underlying record, so the set-bits and borders
            // object have no effect on it.
            return fmt.GetHashCode();
        }

        /// <summary>
        /// Checks if two cell styles are the equal
        /// <para/>判断两个样式对象是否相等
        /// </summary>
        /// <param name="obj">a cell style to compare against the current style</param>
        /// <returns>true is the current CellStyle is the same as the passed in CellStyle</returns>
        /// <seealso cref="CellStyle.Equals(System.Object)"/>

        public override bool Equals(object obj)
        {
            // Styles are equal only when the runtime types match exactly. A derived type never
            // equals a base CellStyle. The comparison itself is done by the record's MatchesStyle.
            if (obj == null || this.GetType() != obj.GetType())
            {
                return false;
            }

            return fmt.MatchesStyle(((CellStyle)obj).fmt);
        }

        internal Boolean IsPropertySet(StyleProperty property)
        {
            // The property's integer value is used as a bit position. BitVector32's mask indexer
            // returns true when that bit is set. For example, a property with value 3 tests mask
            // 8, which FORE_COLOUR_SET uses.
            int num = 1 << (int)property;
            return bits[num];
        }
        #endregion

        #endregion

        #region cs.flag.stylename
        #region Constant

        /// <summary>
        /// Each constant is a distinct single-bit mask for `bits`, covering bit positions 0 to 23
        /// except 10. Their bit positions must line up with the StyleProperty values that
        /// IsPropertySet shifts.
        /// </summary>
        private static readonly int ALIGNMENT_SET = 1;
        private static readonly int READONLY_SET = 4;
        private static readonly int FORMULA_HIDDEN_SET = 64;
        private static readonly int NUMBER_FORMAT_INDEX_SET = 4096;
        private static readonly int SHRINK_TO_FIT_SET = 262144;
        private static readonly int WRAP_TEXT_SET = 2097152;
        private static readonly int FONT_SET = 32;
        private static readonly int HORIZONTAL_ALIGNMENT_SET = 128;
        private static readonly int HALIGNMENT_SET = 256;
        private static readonly int VERTICAL_ALIGN_SET = 4194304;
        private static readonly int VALIGNMENT_SET = 8388608;
        private static readonly int ROTATION_SET = 131072;
        private static readonly int INDENT_SET = 512;//Indent Setting
        private static readonly int NUMBER_SET = 16;//Number Format
        private static readonly int BORDER_SET = 2;//Border Set
        private static readonly int PATTERN_SET = 32768;//Pattern Set
        private static readonly int PATTERN_COLOUR_SET = 16384;//Pattern Colour Set
        private static readonly int STYLE_INDEX_SET = 524288;//Style Index Set
        private static readonly int FORE_COLOUR_SET = 8;//Foreground Colour
        private static readonly int BACK_COLOUR_SET = 8192;//Background Colour
        private static readonly int TEXTDIR_SET = 1048576;//Text Direction Set
        private static readonly int PROTECTION_SET = 65536;
        private static readonly int NUMBER_FORMAT_SET = 2048;
        /// <summary>
        /// Background and Foreground colors index
        /// </summary>
        private static readonly int BG_FG_COLS1_COLOR_INDEX = StyleRecord.Code6;
        /// <summary>
        /// Background and Foreground colors index
        /// </summary>
        private static readonly int BG_FG_COLS2_COLOR_INDEX = StyleRecord.Code5;
        /// <summary>
        /// Borders colors index
        /// </summary>
        private static readonly int BORDER_LEFT_COLOR_INDEX = StyleRecord.Code0;
        /// <summary>
        /// Borders colors index
        /// </summary>
        private static readonly int BORDER_RIGHT_COLOR_INDEX = StyleRecord.Code1;
        /// <summary>
        /// Borders colors index
        /// </summary>
        private static readonly int BORDER_TOP_COLOR_INDEX = StyleRecord.Code2;
        /// <summary>
        /// Borders colors index
        /// </summary>
        private static readonly int BORDER_BOTTOM_COLOR_INDEX = StyleRecord.Code3;
        /// <summary>
        /// Borders colors index
        /// </summary>
        private static readonly int BORDER_DIAG_COLOR_INDEX = StyleRecord.Code4;
        #endregion
        #region Field
        /// <summary>
        /// Every style value, including the color palette, lives in this record. Copy, Clone,
        /// Equals and GetHashCode all work on it.
        /// </summary>
        private StyleRecord fmt;
        private CellBorders mCellBorders;
        /// <summary>
        /// Records which properties have been assigned on this instance. Bits are only ever set,
        /// never cleared, and are not carried over by Copy or Clone.
        /// </summary>
        private BitVector32 bits = new BitVector32(0);
        #endregion
        #endregion
    }
}
