internal partial class StyleWriter : System.IDisposable
{
    /// <summary>
    ///获取 内置 type 数据的单元格的字符串( 用户录入时类型没经过检测)
    /// </summary>
    private string ResolveCellText(CellData3 cell)
    {
        // DateTime cells take their own branch, which first turns the stored number into a
        // System.DateTime and then formats it. Every other kind formats the raw value hbt
        // directly. Both branches return hca() unchanged when hbt is null or hca() is empty.
        if (cell.hbz == CellValueKind2.DateTime)
        {
            if (cell.hbt == null)
            {
                return cell.hca();
            }
            if (cell.hca() == "")
            {
                return cell.hca();
            }
            double number = 0.0;
            // Casting an object to double unboxes it, and that only works when the boxed value is
            // exactly a double. A boxed int or a string throws here, and the catch falls back to
            // the cell's plain text instead of a formatted date.
            try
            {
                number = (double)cell.hbt;
            }
            catch
            {
                return cell.hca();
            }
            // An explicit format string in hbv wins. Only when it is null or empty is the numeric
            // index hbu resolved through nyw, and an index of 0 means no lookup happens.
            string format = cell.hbv;
            if (format == null || format == "")
            {
                if (cell.hbu != 0)
                {
                    format = palette.aenf().yvz().nyw(cell.hbu);
                }
            }
            // The serial number is converted together with a second argument read from the
            // workbook chain, so the same number can give a different date depending on that
            // setting.
            System.DateTime date = AddressFormatter.atyi(number, aare.rer().lfz().aenf().yus());
            // An empty format is passed on as null, whether it came from hbv or from the index
            // lookup. A lookup that returned null is also passed on as null.
            if (format == "")
            {
                format = null;
            }
            return palette.aenf().yvz().nyw(format, (object)date, false).aevs();
        }
        if (cell.hbt == null)
        {
            return cell.hca();
        }
        if (cell.hca() == "")
        {
            return cell.hca();
        }
        string text = cell.hbv;
        if (text == null || text == "")
        {
            if (cell.hbu != 0)
            {
                text = palette.aenf().yvz().nyw(cell.hbu);
            }
        }
        // This has the same meaning as the empty-to-null step in the DateTime branch: nyw receives
        // either a non-empty format or null.
        if (text != null && text == "")
        {
            text = null;
        }
        return palette.aenf().yvz().nyw(text, cell.hbt, false).aevs();
    }

    /// <summary>
    /// Returns true for Number and for every kind not listed, and false for String and for empty
    /// DateTime or Time cells. When it returns false, value is always 0.0.
    /// </summary>
    private bool TryConvertToDouble(CellData3 cell, out double value)
    {
        switch (cell.hbz)
        {
            case CellValueKind2.Number:
                try
                {
                    value = System.Convert.ToDouble(cell.hbt);
                }
                catch
                {
                    value = 0.0;
                }
                return true;
            case CellValueKind2.DateTime:
            case CellValueKind2.Time:
                if (cell.hca() != "")
                {
                    // The DateTime and Time cases have no try/catch, so a conversion failure here
                    // propagates to the caller.
                    value = System.Convert.ToDouble(cell.hbt);
                    return true;
                }
                value = 0.0;
                return false;
            case CellValueKind2.String:
                value = 0.0;
                return false;
            default:
                value = 0.0;
                return true;
        }
    }

    /// <summary>
    /// Does a linear scan over the table comparing values with Equals and returns the first
    /// matching key. With duplicate values, the key returned depends on Hashtable enumeration
    /// order, which is unspecified. Returns null when nothing matches.
    /// </summary>
    private object FindKeyByValue(System.Collections.Hashtable table, object value)
    {
        foreach (System.Collections.DictionaryEntry dictionaryEntry in table)
        {
            if (dictionaryEntry.Value.Equals(value))
            {
                return dictionaryEntry.Key;
            }
        }
        return null;
    }

    /// <summary>
    ///获取 977 样式的索引表
    /// </summary>
    private void WritePalette(StyleSheet2 styleSheet)
    {
        // With theme colors available, at most 12 are copied. If fewer exist, the remaining slots
        // keep the default Color value.
        if (hasPalette)
        {
            spr1624[] themeColors = styleSheet.aemu.bacw;
            System.Drawing.Color[] colors = new System.Drawing.Color[12];
            int index = 0;
            while (index < colors.Length && index < themeColors.Length)
            {
                colors[index] = themeColors[index].xxw();
                index++;
            }
            outputFactory.__n5feceb66ffc86f38d952786c(colors);
            return;
        }
        System.Collections.SortedList sortedList = styleSheet.aeno().sse().qsj();
        // The array has Count - 8 slots: the Count - 24 entries from key 24 upward, plus the 16
        // entries for keys 8 to 23. For example, Count 64 gives 56 slots, 40 filled first from
        // keys 24..63, then 16 from keys 8..23. The SortedList indexer looks up by key, so the
        // keys must be boxed ints.
        System.Drawing.Color[] indexedColors = new System.Drawing.Color[sortedList.Count - 8];
        int position = 0;
        int key = 24;
        while (key < sortedList.Count)
        {
            // Each entry packs red in the low byte, green in the middle byte and blue in the next
            // byte. For example, 0x123456 gives red 0x56 = 86, green 0x34 = 52, blue 0x12 = 18.
            int rgb = (int)sortedList[key];
            int red = (rgb & 255);
            int green = (rgb & 65280) >> 8;
            int blue = (rgb & 16711680) >> 16;
            indexedColors[position++] = System.Drawing.Color.FromArgb(red, green, blue);
            key++;
        }
        // Keys 8 to 23 are appended after the higher keys, so they end up at the tail of the
        // written array rather than at its start.
        int baseKey = 8;
        while (baseKey < 24)
        {
            int baseRgb = (int)sortedList[baseKey];
            int red2 = (baseRgb & 255);
            int green2 = (baseRgb & 65280) >> 8;
            int blue2 = (baseRgb & 16711680) >> 16;
            indexedColors[position++] = System.Drawing.Color.FromArgb(red2, green2, blue2);
            baseKey++;
        }
        outputFactory.__n5feceb66ffc86f38d952786c(indexedColors);
    }

    /// <summary>
    ///获取行数据信息
    /// </summary>
    private void WriteNode(RowFormatData row, spr164 target)
    {
        if (!row.afhn)
        {
            // The height is written only when afhn is false. It is scaled by suh()/72, and adding
            // 0.5 before the int cast rounds positive values half up. For example, afhw 15 with
            // suh 96 gives 15 * 96 / 72 = 20, and 20.5 truncates to 20.
            target.__n5feceb66ffc86f38d952786c((int)(row.afhw() * palette.aeno().suh() / 72f + 0.5f));
        }
        target.__n5feceb66ffc86f38d952786c(ValueConverter.kcs(row.afhu()));
        BorderInfo border = row.afhy();
        // Border and brush are optional and are written only when present, each into its own
        // sub-writer of the target.
        if (border != null)
        {
            this.WriteBorder(border, target.__n6b86b273ff34fce19d6b804e());
        }
        BaseNode node = row.afhx();
        if (node != null)
        {
            this.WriteBrush(node, target.__n5feceb66ffc86f38d952786c());
        }
    }

    /// <summary>
    ///获取列数据
    /// </summary>
    private void WriteChildren(SectionGroup group, IBorderWriter writer)
    {
        // The null test uses aagx and aagw, while the values written come from aagy and aagv
        // respectively.
        if (group.aagx() != null)
        {
            this.WriteBrush(group.aagy(), writer.__n5feceb66ffc86f38d952786c());
        }
        if (group.aagw() != null)
        {
            this.WriteBorder(group.aagv(), writer.__n6b86b273ff34fce19d6b804e());
        }
    }

    private System.Collections.ArrayList CollectValues(CellFormulaData formula, ByteStreamWriter stream)
    {
        bool flag = false;
        // The ref flag is required by the call but is not read afterwards.
        System.Collections.ArrayList cells = stream.__n5feceb66ffc86f38d952786c(true, aark, ref flag);
        System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
        // A single cell is broadcast: its value is repeated jyu() times. For example, a count of 3
        // yields [v, v, v], and a count of 0 or less yields an empty list. Otherwise each cell's
        // hbt is added once, in stream order.
        if (cells.Count == 1)
        {
            int count = formula.atbf().jyu();
            object first = ((CellData3)cells[0]).hbt;
            int repeat = 0;
            while (repeat < count)
            {
                arrayList.Add(first);
                repeat++;
            }
            return arrayList;
        }
        int index = 0;
        while (index < cells.Count)
        {
            object value = ((CellData3)cells[index]).hbt;
            arrayList.Add(value);
            index++;
        }
        return arrayList;
    }

    /// <summary>
    ///获取行和列默认属性
    /// </summary>
    private void WriteCell(ChartRecord record, spr754 target)
    {
        target.__n5feceb66ffc86f38d952786c(ValueConverter.kcr(record.aqac()));
        target.__n5feceb66ffc86f38d952786c(record.aqaf());
        target.__n5feceb66ffc86f38d952786c(ValueConverter.kcr(record.aqad()));
        // Values and categories are emitted only when aqac is 0 and the item type is Reference or
        // Literal. An empty stream writes spr4743.Empty instead of a list.
        if ((int)record.aqac() == 0)
        {
            if (record.aqad() == ItemType.Reference || record.aqad() == ItemType.Literal)
            {
                ByteStreamWriter valueStream = record.aqal();
                if (!valueStream.__nef2d127de37b942baad06145())
                {
                    System.Collections.ArrayList values = this.CollectValues(record.aqak(), valueStream);
                    if (values != null)
                    {
                        target.__n5feceb66ffc86f38d952786c(values.ToArray());
                    }
                }
                else
                {
                    target.__n5feceb66ffc86f38d952786c(spr4743.Empty);
                }
            }
            if (record.aqad() == ItemType.Reference || record.aqad() == ItemType.Literal)
            {
                ByteStreamWriter categoryStream = record.aqaj();
                if (!categoryStream.__nef2d127de37b942baad06145())
                {
                    // Categories are collected with the same formula as the values, so a one-cell
                    // category stream is broadcast to the same count.
                    System.Collections.ArrayList categories = this.CollectValues(record.aqak(), categoryStream);
                    if (categories != null)
                    {
                        target.__n6b86b273ff34fce19d6b804e(categories.ToArray());
                    }
                }
                else
                {
                    target.__n5feceb66ffc86f38d952786c(spr4743.Empty);
                }
            }
        }
        target.__n5feceb66ffc86f38d952786c(record.aqag());
        this.WriteBorder((BorderInfo)record, target.__n5feceb66ffc86f38d952786c());
    }

    /// <summary>
    ///获取区域的数据
    /// </summary>
    private void WriteElement(CellData4 cell, spr5044 target, TokenKind kind)
    {
        // When adah is true, the cell writes only an empty text and returns, skipping every other
        // property.
        if (cell.adah())
        {
            target.__n6b86b273ff34fce19d6b804e("");
            return;
        }
        if (!cell.adaf())
        {
            if (cell.adas() != null)
            {
                target.__n6b86b273ff34fce19d6b804e(cell.adas());
                if (cell.adaq() != null)
                {
                    bool written = false;
                    // WriteRuns is called only for two or more runs. The first run's font is then
                    // written either when WriteRuns returned true or when there is exactly one
                    // run.
                    if (cell.adaq().Count > 1)
                    {
                        written = this.WriteRuns(cell.adaq(), cell.adas(), target.__nb17ef6d19c7a5b1ee83b907c());
                    }
                    if (written || cell.adaq().Count == 1)
                    {
                        TextRun textRun = (TextRun)cell.adaq()[0];
                        target.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(this.CreateFont(textRun.alhw()));
                        System.Drawing.Color runColor = textRun.alhw().wvn();
                        if (!runColor.IsEmpty)
                        {
                            // A non-empty color whose alpha is 0 is made opaque. ORing ToArgb()
                            // with -16777216 (0xFF000000 as an int) sets the alpha byte to 255.
                            // For example, 0x00FF0000 becomes 0xFFFF0000.
                            if (textRun.alhw().wvn().A != 0)
                            {
                                target.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(textRun.alhw().wvn());
                            }
                            else
                            {
                                IBorderWriter runWriter = target.__n5feceb66ffc86f38d952786c();
                                System.Drawing.Color color = textRun.alhw().wvn();
                                runWriter.__n5feceb66ffc86f38d952786c(System.Drawing.Color.FromArgb(color.ToArgb() | 
				-16777216));
                            }
                        }
                    }
                }
            }
            else
            {
                target.__n6b86b273ff34fce19d6b804e("");
            }
        }
        target.__n5feceb66ffc86f38d952786c(cell.adak());
        target.__n6b86b273ff34fce19d6b804e(cell.adbp());
        target.__nd4735e3a265e16eee03f5971(cell.adbg());
        target.__n4b227777d4dd1fc61c6f884f(cell.adbb());
        target.__n4e07408562bedb8b60ce05c1(cell.adbc());
        target.__nef2d127de37b942baad06145(cell.adbj());
        target.__n5feceb66ffc86f38d952786c(ValueConverter.kcr(cell.adby()));
        // When adae is set, the value kind comes from the token kind passed in rather than from
        // the cell's own adbq.
        if (cell.adae)
        {
            target.__n5feceb66ffc86f38d952786c(this.MapValueKind(kind));
        }
        else
        {
            target.__n5feceb66ffc86f38d952786c(ValueConverter.kcr(cell.adbq()));
        }
        this.WriteBorder((AnchorData)cell, target.__n5feceb66ffc86f38d952786c());
        // Only a cell with no rap, with raq equal to -1 and with an ExtensionItem behind adbo
        // takes its font from that item's formula. Even then, the formula's atcr must itself have
        // rap or raq set.
        if (cell.rap() == null && cell.raq() == -1 && cell.adbo() is ExtensionItem)
        {
            ExtensionItem extensionItem = (ExtensionItem)cell.adbo();
            CellFormulaData formula = extensionItem.aahp();
            if (formula.atcr().rap() != null || formula.atcr().raq() != -1)
            {
                target.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(this.CreateFont(formula.atcr().__n4a44dc15364204a80fe80e90()));
                System.Drawing.Color fontColor = formula.atcr().__n4a44dc15364204a80fe80e90().wvn();
                if (!fontColor.IsEmpty)
                {
                    if (formula.atcr().__n4a44dc15364204a80fe80e90().wvn().A != 0)
                    {
                        target.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(formula.atcr().__n4a44dc15364204a80fe80e90().wvn());
                    }
                    else
                    {
                        IBorderWriter fontWriter = target.__n5feceb66ffc86f38d952786c();
                        System.Drawing.Color color = formula.atcr().__n4a44dc15364204a80fe80e90().wvn();
                        fontWriter.__n5feceb66ffc86f38d952786c(System.Drawing.Color.FromArgb(color.ToArgb() | 
				-16777216));
                    }
                }
            }
        }
        // A numeric format index adbf takes priority over the format string adbr. Neither is
        // written when adbt is true, and an empty adbr is skipped.
        target.__ne7f6c011776e8db7cd330b54(cell.adbt());
        if (!cell.adbt())
        {
            if (cell.adbf() != 0)
            {
                target.__n5feceb66ffc86f38d952786c(palette.aenf().yvz().nyw(cell.adbf()));
            }
            else if (cell.adbr() != null && cell.adbr() != "")
            {
                target.__n5feceb66ffc86f38d952786c(cell.adbr());
            }
        }
        target.__n5feceb66ffc86f38d952786c(cell.adap());
        target.__n5feceb66ffc86f38d952786c(ValueConverter.kcr(cell.adaj()));
        target.__n6b86b273ff34fce19d6b804e(ValueConverter.kcr(cell.adal()));
        // The rbr settings win over rbx: the return keeps rbx from also writing. The first
        // sub-writer call records which of the two sources was used, true or false.
        if (cell.rbr())
        {
            target.__n5feceb66ffc86f38d952786c().__n4b227777d4dd1fc61c6f884f(true);
            target.__n5feceb66ffc86f38d952786c().__nd4735e3a265e16eee03f5971(cell.__n19581e27de7ced00ff1ce50b());
            target.__n5feceb66ffc86f38d952786c().__n4e07408562bedb8b60ce05c1(cell.__n2c624232cdd221771294dfbb());
            target.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(cell.rbi());
            target.__n5feceb66ffc86f38d952786c().__n6b86b273ff34fce19d6b804e(cell.rbf());
            return;
        }
        if (cell.rbx())
        {
            target.__n5feceb66ffc86f38d952786c().__n4b227777d4dd1fc61c6f884f(false);
            target.__n5feceb66ffc86f38d952786c().__nd4735e3a265e16eee03f5971(cell.rby());
            target.__n5feceb66ffc86f38d952786c().__n4e07408562bedb8b60ce05c1(cell.rbz());
            target.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(cell.rcb());
            target.__n5feceb66ffc86f38d952786c().__n6b86b273ff34fce19d6b804e(cell.rcd());
        }
    }
}
