/*
 * Encodes, locates and exports a drawing shape held in sprả. EncodeRecords writes a fixed-size
 * block into a caller's buffer: an 8-byte header, a kind byte, a 16-byte anchor from
 * EncodePayload, then an 8-byte trailer. While encoding it switches the anchor kind to ᜂ and
 * writes the saved values back afterwards. FindNode uses the same temporary switch to read row and
 * column bounds, then returns the first eligible shape from GetProperties that contains this one.
 * The save methods and Bounds choose ExtendedReader or BitmapExporter by epf().ᝅ().omy(), while
 * ParseFormula and ResolveFormulaValue turn text into the token bytes kept in Data and back into a
 * cell value.
 */
using System;

using System.Text;


using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using MellaRio.Core.Converter.Exporting.EMF;

internal partial class sprả {
    #region Build
    
    /// <summary>
    /// 创建占位形状记录的二进制数据
    /// </summary>
    /// <param name="buffer"></param>
    /// <param name="offset"></param>
    internal int EncodeRecords(byte[] buffer, int offset)
    {
        //添加低16位
        buffer[offset + 2] = 0x10;
        // Only bytes 2, 3 and 4 of the 8-byte header are set; the other five keep whatever the
        // buffer held, so they are zero only if the caller's buffer was.
        buffer[offset + 3] = 0xF0;
        //添加Ver、InstanceData的低2位
        buffer[offset + 4] = 0x12;
        offset += 8;

        // The kind byte: ᜀ gives 3 and ᜁ gives 2. Any other kind gives 1 when ᜌ() is true;
        // otherwise the byte is left as the buffer had it.
        NodeKind3 kind = this.ជ().ᜊ().ᜅ();
        switch (kind)
        {
            case NodeKind3.ᜀ:
                {
                    buffer[offset] = 3;
                    break;
                }
            case NodeKind3.ᜁ:
                {
                    buffer[offset] = 2;
                    break;
                }
            default:
                {
                    if (this.ជ().ᜊ().ᜌ())
                    {
                        buffer[offset] = 1;
                    }
                    break;
                }
        }
        // Two bytes are reserved here, but only the first was written.
        offset += 2;

        // If the kind is already ᜂ the payload is encoded directly. Otherwise the eight anchor
        // values are captured before the kind is switched and written back after encoding, so
        // EncodePayload is always called while the kind is ᜂ.
        if (this.ច() == NodeKind3.ᜂ)
        {
            offset = this.EncodePayload(buffer, offset);
        }
        else
        {
            int topOffset = this.ជ().ᜊ().ᜃ();
            int leftOffset = this.ជ().ᜊ().ᜇ();
            int bottomOffset = this.ជ().ᜊ().ᜀ();
            int rightOffset = this.ជ().ᜊ().ᜈ();
            int topRow = this.ជ().ᜊ().ᜉ();
            int leftColumn = this.ជ().ᜊ().ᜁ();
            int bottomRow = this.ជ().ᜊ().ᜋ();
            int rightColumn = this.ជ().ᜊ().ᜄ();
            NodeKind3 savedKind = this.ច();
            this.ᜀ(NodeKind3.ᜂ);
            offset = this.EncodePayload(buffer, offset);
            // The setter names differ from the getter names used above, and this pairing decides
            // which captured value goes where, so keep both sides matched if either changes. The
            // saved kind is passed back in last.
            this.ជ().ᜊ().ᜂ(topOffset);
            this.ជ().ᜊ().ᜅ(topRow);
            this.ជ().ᜊ().ᜇ(leftOffset);
            this.ជ().ᜊ().ᜀ(leftColumn);
            this.ជ().ᜊ().ᜄ(bottomOffset);
            this.ជ().ᜊ().ᜆ(bottomRow);
            this.ជ().ᜊ().ᜁ(rightOffset);
            this.ជ().ᜊ().ᜃ(rightColumn);
            this.ជ().ᜊ().ᜀ(savedKind);
        }

        // Trailer block: only bytes 2 and 3 are set; the other six of its 8 bytes are left
        // untouched.
        buffer[offset + 2] = 0x11;
        buffer[offset + 3] = 0xF0;

        offset += 8;
        // The result is the block size: 8 header + 2 kind + 16 payload + 8 trailer = 34 = 0x22.
        // This holds because EncodePayload advances exactly 16 bytes on both of its paths.
        return 0x22;

    }

    /// <summary>
    /// 创建FSPA数据
    /// </summary>
    /// <param name="buffer"></param>
    /// <param name="offset"></param>
    internal int EncodePayload(byte[] buffer, int offset)
    {
        // When ᜧ() is true, the four anchor values are written as 32-bit integers in the order ᜇ,
        // ᜃ, ᜈ, ᜀ, 4 bytes each, for 16 bytes in total.
        if (this.ᜧ())
        {
            // BitConverter uses the machine's byte order, which is little-endian on the usual .NET
            // platforms.
            System.Array.Copy(BitConverter.GetBytes(this.ជ().ᜊ().ᜇ()), 0, buffer, offset, 4);
            offset += 4;
            System.Array.Copy(BitConverter.GetBytes(this.ជ().ᜊ().ᜃ()), 0, buffer, offset, 4);
            offset += 4;
            System.Array.Copy(BitConverter.GetBytes(this.ជ().ᜊ().ᜈ()), 0, buffer, offset, 4);
            offset += 4;
            System.Array.Copy(BitConverter.GetBytes(this.ជ().ᜊ().ᜀ()), 0, buffer, offset, 4);
            offset += 4;
            return offset;
        }

        //左上点
        if ((this.ជ().ᜊ().ᜁ() <= 0xFF))
        {
            //转换有符号数为无符号数
            System.Array.Copy(BitConverter.GetBytes((System.UInt16)this.ជ().ᜊ().ᜁ()), 0, buffer, offset, 2);
            // Each 4-byte group is a 16-bit index followed by a 16-bit offset. The casts keep the
            // low 16 bits, so -1 is written as 0xFFFF, and a negative value always passes the <=
            // test.
            System.Array.Copy(BitConverter.GetBytes((System.UInt16)this.ជ().ᜊ().ᜇ()), 0, buffer, offset + 2, 2);
        }
        else
        {
            // A column above 0xFF is replaced by the fixed bytes FF 00 00 04. For example, column
            // 300 produces that pattern instead of 300 and its offset.
            buffer[offset] = 0xFF;
            buffer[offset + 1] = 0x0;
            buffer[offset + 2] = 0x0;
            buffer[offset + 3] = 0x4;
        }
        offset += 4;
        // Rows may go up to 0xFFFF, a wider limit than the 0xFF used for columns; a larger row is
        // replaced by FF FF 00 01.
        if ((this.ជ().ᜊ().ᜉ() <= 0xFFFF))
        {
            System.Array.Copy(BitConverter.GetBytes((System.UInt16)this.ជ().ᜊ().ᜉ()), 0, buffer, offset, 2);
            System.Array.Copy(BitConverter.GetBytes((System.UInt16)this.ជ().ᜊ().ᜃ()), 0, buffer, offset + 2, 2);
        }
        else
        {
            buffer[offset] = 0xFF;
            buffer[offset + 1] = 0xFF;
            buffer[offset + 2] = 0x0;
            buffer[offset + 3] = 0x1;
        }
        offset += 4;
        //右下点
        if ((this.ជ().ᜊ().ᜄ() <= 0xFF))
        {
            // The bottom-right pair follows the same rules as the top-left pair.
            System.Array.Copy(BitConverter.GetBytes((System.UInt16)this.ជ().ᜊ().ᜄ()), 0, buffer, offset, 2);
            System.Array.Copy(BitConverter.GetBytes((System.UInt16)this.ជ().ᜊ().ᜈ()), 0, buffer, offset + 2, 2);
        }
        else
        {
            buffer[offset] = 0xFF;
            buffer[offset + 1] = 0x0;
            buffer[offset + 2] = 0x0;
            buffer[offset + 3] = 0x4;
        }
        offset += 4;
        if ((this.ជ().ᜊ().ᜋ() <= 0xFFFF))
        {
            System.Array.Copy(BitConverter.GetBytes((System.UInt16)this.ជ().ᜊ().ᜋ()), 0, buffer, offset, 2);
            System.Array.Copy(BitConverter.GetBytes((System.UInt16)this.ជ().ᜊ().ᜀ()), 0, buffer, offset + 2, 2);
        }
        else
        {
            buffer[offset] = 0xFF;
            buffer[offset + 1] = 0xFF;
            buffer[offset + 2] = 0x0;
            buffer[offset + 3] = 0x1;
        }
        offset += 4;

        // Both paths return offset + 16.
        return offset;
    }

    #endregion
    #region Load
    /// <summary>
    /// 查找包含当前形状的形状。
    /// </summary>
    internal ShapeNode FindNode()
    {
        // The current kind is saved and switched to ᜂ so the row and column getters below return
        // values in that form; it is restored before the loop.
        NodeKind3 savedKind = this.ច();
        this.ᜀ(NodeKind3.ᜂ);
        int firstRow = this.ᜫ();
        int firstRowOffset = this.ឆ();
        int firstColumn = this.ᜯ();
        int firstColumnOffset = this.ᜰ();
        int lastRow = this.MeasureHeight();
        int lastRowOffset = this.MeasureWidth();
        int lastColumn = this.ComputeOffsetX();
        int lastColumnOffset = this.ComputeOffsetY();
        this.ᜀ(savedKind);
        //默认值
        int top = -1;
        int left = -1;

        int right = -1;
        int bottom = -1;

        foreach (sprả candidate in this.GetProperties())
        {
            // Only candidates whose ᜨ() equals FormatKind2.ᜑ are considered; all others are
            // skipped.
            if (candidate.ᜨ() != FormatKind2.ᜑ)
            {
                continue;
            }

            // A break inside the switch only leaves the switch, so the loop moves on to the next
            // candidate. The first containing candidate in enumeration order is returned.
            switch (candidate.ច())
            {
                case NodeKind3.ᜀ:
                    {
                        //取第一个区域记录
                        if ((top == -1))
                        {
                            top = this.eqc();
                            left = this.eqd();
                            right = left + this.GetWidth2();
                            bottom = top + this.GetHeight();
                        }

                        int candidateTop = candidate.eqc();
                        int candidateLeft = candidate.eqd();
                        int candidateRight = candidateLeft + candidate.GetWidth2();
                        int candidateBottom = candidateTop + candidate.GetHeight();

                        // Containment is inclusive on all four sides, so a candidate with exactly
                        // the same rectangle as this shape also matches.
                        if ((top >= candidateTop)
                                    && (bottom <= candidateBottom)
                                    && (left >= candidateLeft)
                                    && (right <= candidateRight))
                        {
                            return (ShapeNode)candidate;
                        }

                        break;
                    }
                case NodeKind3.ᜁ:
                case NodeKind3.ᜂ:
                    {
                        int candidateFirstRow = candidate.ᜫ();
                        int candidateFirstRowOffset = candidate.ឆ();
                        int candidateFirstColumn = candidate.ᜯ();
                        int candidateFirstColumnOffset = candidate.ᜰ();

                        // Positions are compared as (index, offset) pairs: a larger index wins
                        // outright, and an equal index falls back to the offset. For example, row
                        // 3 offset 10 lies inside a candidate starting at row 3 offset 5, but not
                        // inside one starting at row 4 offset 0.
                        bool rowStartInside = (firstRow > candidateFirstRow)
                                    || ((firstRow == candidateFirstRow) && (firstRowOffset >= candidateFirstRowOffset));
                        if (!rowStartInside)
                        {
                            break;
                        }

                        bool columnStartInside = (firstColumn > candidateFirstColumn)
                                    || ((firstColumn == candidateFirstColumn) && (firstColumnOffset >= candidateFirstColumnOffset));
                        if (!columnStartInside)
                        {
                            break;
                        }

                        // The candidate's kind is switched and restored the same way as this
                        // shape's, so reading its end values puts its kind back afterwards.
                        NodeKind3 candidateKind = candidate.ច();
                        candidate.ᜀ(NodeKind3.ᜂ);
                        int candidateLastRow = candidate.MeasureHeight();
                        int candidateLastRowOffset = candidate.MeasureWidth();
                        int candidateLastColumn = candidate.ComputeOffsetX();
                        int candidateLastColumnOffset = candidate.ComputeOffsetY();
                        candidate.ᜀ(candidateKind);

                        // The end checks mirror the start checks with the comparisons reversed. A
                        // candidate must therefore start at or before this shape and end at or
                        // after it, in both rows and columns.
                        bool rowEndInside = (lastRow < candidateLastRow)
                                    || ((lastRow == candidateLastRow) && (lastRowOffset <= candidateLastRowOffset));
                        if (!rowEndInside)
                        {
                            break;
                        }

                        bool columnEndInside = (lastColumn < candidateLastColumn)
                                    || ((lastColumn == candidateLastColumn) && (lastColumnOffset <= candidateLastColumnOffset));
                        if (columnEndInside)
                        {
                            return (ShapeNode)candidate;
                        }

                        break;
                    }
                default:
                    break;

            }

        }

        // Returns null when no candidate contains this shape, including when GetProperties yields
        // nothing.
        return null;
    }
    #endregion
    #region Save
    /// <summary>
    /// 转换为指定格式写入流。
    /// </summary>
    /// <param name="stream">目标流</param>
    /// <param name="format">目标图像类型</param>
    public void SaveImage(Stream stream, ImageFormat format)
    {
        // omy() picks the exporter: true routes to ExtendedReader and false to BitmapExporter. The
        // other two save methods and Bounds use the same test.
        if (this.epf().ᝅ().omy())
        {
            ExtendedReader.ᜀ(stream, format, this);
        }
        else
        {
            BitmapExporter.ᜀ(stream, format, this);
        }
    }

    /// <summary>
    /// 转换为指定格式写入流。
    /// </summary>
    /// <param name="stream">目标流</param>
    /// <param name="setting">转换参数集合</param>
    public void SaveWithSettings(Stream stream, ConverterSetting setting)
    {
        if (this.epf().ᝅ().omy())
        {
            ExtendedReader.ᜀ(stream, setting, this);
        }
        else
        {
            BitmapExporter.ᜀ(stream, setting, this);
        }
    }

    /// <summary>
    /// 转换为指定格式写入文件。
    /// </summary>
    /// <param name="fileName">目标文件</param>
    /// <param name="setting">转换参数集合</param>
    internal void SaveToFile(string fileName, ConverterSetting setting)
    {
        if (this.epf().ᝅ().omy())
        {
            ExtendedReader.ᜀ(fileName, setting, this);
        }
        else
        {
            BitmapExporter.ᜀ(fileName, setting, this);
        }

    }
    #endregion

    #region Metafile

    /// <summary>
    /// 获取视图大小。
    /// </summary>
    internal RectangleF Bounds
    {
        get
        {
            // The bounds are computed once and cached. This getter never clears boundsReady, so
            // later reads return the first result.
            if ((!boundsReady))
            {
                if ((!this.epf().ᝅ().omy()))
                {
                    cachedBounds = BitmapExporter.ᜂ(this);
                }
                else
                {
                    cachedBounds = ExtendedReader.ᜂ(this);
                }

                boundsReady = true;
            }

            return cachedBounds;
        }
    }

    #endregion
    #region PlaceHolder

    public bool Enabled
    {
        get
        {
            // Getter and setter pass the same 831 and 4 to ជ().ᜋ(), so both address the same
            // stored entry; the getter also passes true.
            return this.ជ().ᜋ().ᜀ(831, 4, true);
        }
        set
        {
            this.ជ().ᜋ().ᜁ(831, 4, value);
        }
    }
    #endregion
    #region TextProperty

    /// <summary>
    /// Plain accessor pair over Data, used by ResolveFormulaValue for its null check.
    /// </summary>
    internal byte[] get_Data()
    {
        return this.Data;
    }

    internal void set_Data(byte[] value)
    {
        this.Data = value;
    }

    /// <summary>
    /// 解析公式引用的单元格值。
    /// </summary>
    internal EvaluationContext ResolveFormulaValue()
    {
        if (this.get_Data() == null)
        {
            return null;
        }

        byte[] tokens = this.Data;
        byte tokenType = tokens[0];
        // For these three first-byte values, bytes 1 and 2 hold a one-based index, as ParseFormula
        // writes it. Subtracting one gives the zero-based index passed to ᜇ().ᜁ(), and the tokens
        // are then replaced by the bytes of that entry's definition.
        if ((tokenType == 0x23) || (tokenType == 0x43) || (tokenType == 0x63))
        {
            int nameIndex = BitConverter.ToInt16(tokens, 1) - 1;
            ArrayData nameData = this.epf().ᜇ().ᜁ(nameIndex);
            byte[] definition = nameData.ᜆ();
            if (!this.epf().ᝅ().ᜃ())
            {
                // Drops the first 2 bytes: a 10-byte definition gives 8 token bytes, copied from
                // index 2.
                tokens = new byte[definition.Length - 2];
                System.Array.Copy(definition, 2, tokens, 0, tokens.Length);
            }
            else
            {
                // Drops 4 bytes at the front and 4 at the end: a 10-byte definition gives 2 token
                // bytes, copied from index 4.
                tokens = new byte[definition.Length - 8];
                System.Array.Copy(definition, 4, tokens, 0, tokens.Length);
            }
        }

        // Starts with this shape's own ᝥ().gxf(); a sheet reference other than -1 in the tokens
        // replaces it.
        Workbook2 workbook = this.ᝥ().gxf();
        int sheetReference = ArrayLocator.ᜀ(this.epf(), tokens, 0);
        if (sheetReference != -1)
        {
            int sheetIndex = this.epf().ᜋ().ᜂ(sheetReference);
            // An index outside 0..Count-1 yields null instead of indexing epf().ᜊ().
            if ((sheetIndex < 0) || (sheetIndex >= this.epf().Count))
            {
                return null;
            }

            workbook = this.epf().ᜊ(sheetIndex).gxf();
        }

        bool found = false;
        // sprἋ.ᜀ reports through found whether the tokens gave a cell area; without one the method
        // returns null.
        CellBounds bounds = sprἋ.ᜀ(this.epf(), tokens, 0, 0, 0, out found);
        if (!found)
        {
            return null;
        }

        // Passes the bounds' nxq and ᜂ fields, with false, to the chosen workbook's ᜄ.
        return workbook.ᜄ(bounds.nxq, bounds.ᜂ, false);
    }

    /// <summary>
    /// 获取文本框中包含的文本。
    /// </summary>
    public virtual string Formula
    {
        get
        {
            if (this.Data != null)
            {
                // Decodes the whole Data array, from offset 0 over its full length, back to text.
                string text = this.epf().ᜫ().ᜀ(0, this.Data.Length, this.Data, 0, 0, false);
                // A leading '=' is stripped, so "=A1" comes back as "A1"; text without one is
                // returned as decoded.
                if ((text != null)
                            && (text != "")
                            && (text[0] == '='))
                {
                    return text.Substring(1);
                }

                return text;
            }
            else
            {
                return null;
            }

        }
        set
        {
            // Setting goes through ParseFormula, which replaces Data and, for text boxes, clears
            // nrb.
            this.ParseFormula(value);
        }
    }

    /// <summary>
    /// 设置TextRecord。
    /// </summary>
    /// <param name="text"></param>
    internal void ParseFormula(string text)
    {
        // This is called before the empty check, so it runs even when text is null or empty.
        this.ᜀ(Capability.ᜄ);

        // Null or empty text clears Data and returns before the text box step at the end, so nrb
        // is left as it was.
        if ((text == null)
                    || (text == ""))
        {
            this.Data = null;
            return;
        }

        bool parsed = false;
        // The first attempt encodes the text directly, and parsed reports whether it succeeded.
        byte[] encoded = ImageDecoder.ᜀ(this.epf(), this.ᝥ().gyc(), text, false, true, false, out parsed);
        if (parsed)
        {
            this.Data = encoded;
        }
        else
        {
            // Fallback: element [1] of the lookup result is taken as the name index, and -1 means
            // not found, which clears Data.
            int index = this.epf().ᜇ().ᜀ(this.ᝥ().gyc(), text, false, false)[1];
            if ((index == -1))
            {
                this.Data = null;
            }
            else
            {
                // Five-byte record: the first byte is 0x23, bytes 1-2 hold the low two bytes of
                // index + 1, and bytes 3-4 stay zero. Index 4 is stored as 5, and
                // ResolveFormulaValue reads 5 and subtracts one to get 4 again.
                byte[] record = new byte[5];
                record[0] = 0x23;
                System.Array.Copy(BitConverter.GetBytes((index + 1)), 0, record, 1, 2);
                this.Data = record;
            }

        }

        // For a text box, the nrb field of the sprẺ view is cleared after Data changes.
        if (this.ᜨ() == FormatKind2.TextBox)
        {
            ((sprẺ)(this)).nrb = null;
        }
    }
    #endregion
}
