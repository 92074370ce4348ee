/*
 * Serializes a sheet's columns and cells to XML through an XmlTextWriter. WriteRow walks a
 * RowReader column by column inside one "cols" element: each column gets a "col" element, and each
 * of its cells gets a nested "col" element holding a style name, value type, a formula or
 * number-format child and a "t" text child. Shared formulas go through formulaList: a master cell
 * is added there and its index written, and later cells of the group point back to that index, so
 * a master must be written before its dependents. GetCellKey builds cell keys from column names
 * cached in stringCache, and WriteRowProperties writes sheet-wide row and column defaults.
 */
using System.Xml;
using System.Globalization;

partial class SheetXmlWriter
{
    #region Methods.

    #region Private.

    /// <summary>
    /// Writes one "col" element per column from the reader, with one nested "col" element per cell
    /// that is not skipped. Columns and cells come out in the order the reader returns them.
    /// </summary>
    private void WriteRow(XmlTextWriter writer)
    {
        // Runs before the reader is created, and so before any of the per-cell column-style
        // lookups made below.
        context.Styles.ColumnStyles.Prepare(rows);

        writer.WriteStartElement("cols");

        IRowReader reader = null;

        bool merged = false;

        reader = new RowReader(rows);

        string columnText = null;

        ColumnInfo column = null;

        EvaluationContext cell = null;

        // Starting at -2 makes previousColumn + 1 equal -1, which never matches a column index of
        // zero or more. The first written cell of a column therefore always gets a "min"
        // attribute.
        int previousColumn = -2;

        // Now we are ready to write.
        while (true)
        {
            // A null column ends the outer loop, and the closing "cols" element follows.
            column = reader.NextColumn();
            if (column == null)
            {
                break;
            }
            previousColumn = -2;
            // The column's zero-based Index is written one-based: Index 0 becomes "1". The same
            // text is reused as the suffix of each cell key in this column.
            columnText = ValueConverter2.FormatInteger(column.Index + 1);

            writer.WriteStartElement("col");
            writer.WriteAttributeString("min", columnText);

            bool hasStyle = column.HasStyle();

            int columnStyle = column.GetStyleIndex();

            // Width and outline level are passed only when the column has a custom width.
            // Otherwise -1 goes in for both.
            if (!merged && column.HasCustomWidth())
            {
                this.WriteCellAttributes(column, hasStyle
                    ? columnStyle
                    : -1, column.GetWidth(),
                        column.GetOutlineLevel(),
                        writer);
            }
            else
            {
                this.WriteCellAttributes(column, hasStyle ? columnStyle : -1, -1, -1, writer);
            }

            // Now loop thru the properties.
            while (true)
            {
                // A null cell ends this column's cell loop.
                cell = reader.NextCell();
                if (cell == null)
                {
                    break;
                }
                int styleIndex = cell.GetStyleIndex();

                // A styled cell whose index is -1 is skipped with no element. So is a cell with
                // index 15 when its column has no own style and the column-style lookup for its
                // column also gives 15. Skipped cells leave previousColumn unchanged.
                if (cell.HasStyle())
                {
                    if (styleIndex == -1)
                    {
                        continue;
                    }

                    if ((styleIndex == 15)
                        && !hasStyle
                        && (context.Styles.ColumnStyles.GetStyleIndex(cell.GetColumn()) == 15))
                    {
                        continue;
                    }
                }

                // A cell with no index of its own takes the column's style if the column has one,
                // and otherwise the lookup for its column. The result may still be -1.
                if (styleIndex == -1)
                {
                    if (column.HasStyle())
                    {
                        styleIndex = columnStyle;
                    }
                    else
                    {
                        styleIndex = context.Styles.ColumnStyles.GetStyleIndex(cell.GetColumn());
                    }
                }

                writer.WriteStartElement("col");

                // "min" is omitted only for a cell directly after the last written one, when
                // writeReference is off. Example: previous 3, cell 4 gets no "min"; cell 6 gets
                // one.
                if (writeReference
                    || (cell.GetColumn() != (previousColumn + 1)))
                {
                    writer.WriteAttributeString("min", this.GetCellKey(columnText, cell));
                }

                // Indexes -1 and 15, a null style-name entry and the name "Normal" all produce no
                // "style" attribute.
                if (styleIndex != -1 && styleIndex != 15)
                {
                    object styleEntry = sharedStrings.StyleNames[styleIndex];

                    if (styleEntry != null)
                    {
                        string styleName = (string)styleEntry;

                        if (styleName != "Normal")
                        {
                            writer.WriteAttributeString("style",
                                styleName);
                        }
                    }
                }

                string valueType = null;

                string text = null;

                bool hasValue = cell.HasValue();

                ValueKind4 kind = cell.GetValueKind();

                // Sets valueType for the "type" attribute and text for the "t" child. None leaves
                // both null, so neither is written. A Reference value that is neither a
                // ReferenceTarget nor a string also leaves both null.
                switch (kind)
                {
                    case ValueKind4.Auto:
                        {
                            valueType = "Automatic";
                            // Automatic values carry no "type" attribute (see the check below),
                            // only the marker text "percentile" or "val".
                            if (cell.IsPercentile())
                            {
                                text = "percentile";
                            }
                            else
                            {
                                text = "val";
                            }
                            break;
                        }
                    case ValueKind4.Number:
                    case ValueKind4.Percent:
                        {
                            valueType = "Number";
                            // Invariant culture keeps the decimal point fixed regardless of the
                            // machine's locale, so 0.5 is always written as "0.5".
                            text = cell.GetNumber().ToString(
                                CultureInfo.InvariantCulture);
                            break;
                        }
                    case ValueKind4.Text:
                        {
                            valueType = "Text";
                            // A null text and the literal "val" both end up written as "val".
                            if (null != cell.GetText()
                                && ("val" != cell.GetText().ToString()))
                            {
                                text = cell.GetText().ToString();
                            }
                            else
                            {
                                text = "val";
                            }
                            break;
                        }
                    case ValueKind4.None:
                        {
                            break;
                        }
                    case ValueKind4.Reference:
                        {
                            object value = cell.GetValue();

                            if (value is ReferenceTarget)
                            {
                                valueType = "Reference";
                                ReferenceTarget target = (ReferenceTarget)value;
                                int targetIndex = target.Index;
                                text = ValueConverter2.FormatInteger(targetIndex);
                            }
                            else if (value is string)
                            {
                                valueType = "Formula";
                                text = ValueConverter2.FormatFormula((string)value);
                            }
                        }
                        break;
                }

                if (valueType != null && valueType != "Automatic")
                {
                    writer.WriteAttributeString("type", valueType);
                }

                // Picks one kind of formula or format child. An array-formula cell writes one only
                // when it is the array master, so other cells of the array get nothing here.
                if (hasValue)
                {
                    if (cell.IsArrayFormula())
                    {
                        if (cell.IsArrayMaster())
                        {
                            this.WriteCell(writer,
                                cell, false,
                                    -1);
                        }
                    }
                    else if (cell.IsSharedFormula())
                    {
                        if (cell.IsSharedMaster())
                        {
                            // The master is stored first so that later cells of the same shared
                            // formula can find it, and the index returned by Add is written as its
                            // "eval".
                            int formulaIndex = formulaList.Add(cell);
                            this.WriteCell(writer, cell, true, formulaIndex);
                        }
                        else
                        {
                            EvaluationContext master = cell.GetSharedMaster();

                            // A dependent whose master is not in formulaList yet (index -1) writes
                            // no "f" element.
                            int masterIndex = formulaList.IndexOf(master);
                            if (masterIndex != -1)
                            {
                                writer.WriteStartElement("f");

                                if (cell.SharesFormulaWith(master))
                                {
                                    writer.WriteAttributeString("tmod", "avg");
                                }

                                writer.WriteAttributeString("type", "expression");
                                writer.WriteAttributeString("eval", ValueConverter2.FormatInteger(masterIndex));

                                writer.WriteEndElement();
                            }
                        }
                    }
                    else if (cell.HasNumberFormat())
                    {
                        // A null format writes nothing even though HasNumberFormat was true.
                        NumberFormatSettings format = cell.GetNumberFormat();

                        if (null != format)
                        {
                            writer.WriteStartElement("numberFormat");

                            string code = ValueConverter2.ToXmlText(format.FormatCode);
                            writer.WriteAttributeString("kind", "custom");
                            writer.WriteAttributeString("code", code);

                            writer.WriteAttributeString("dataHeading",
                                format.IsHeading()
                                ? "True"
                                : "False");

                            writer.WriteAttributeString("dataSeries",
                                format.IsSeries()
                                ? "True"
                                : "False");

                            // A heading format gets both "vertical" and "legend", a series format
                            // only "vertical", and any other format only "legend".
                            if (format.IsHeading())
                            {
                                writer.WriteAttributeString("vertical",
                                    format.GetVertical());
                                writer.WriteAttributeString("legend",
                                    format.GetLegend());
                            }
                            else if (format.IsSeries())
                            {
                                writer.WriteAttributeString("vertical",
                                    format.GetVertical());
                            }
                            else
                            {
                                writer.WriteAttributeString("legend",
                                    format.GetLegend());
                            }

                            if (format.IsTransparent())
                            {
                                writer.WriteAttributeString("transparent",
                                    "true");
                            }

                            if (format.IsWrapped())
                            {
                                writer.WriteAttributeString("wrap",
                                    "true");
                            }
                            writer.WriteEndElement();
                        }
                    }
                    else
                    {
                        // A null or empty formula writes no "f" element.
                        string formula = cell.GetFormula();
                        if (null != formula)
                        {
                            if (formula.Length > 0)
                            {
                                writer.WriteStartElement("f");

                                if (cell.SharesFormulaWith(
                                    null))
                                {
                                    writer.WriteAttributeString("tmod", "avg");
                                }

                                string escaped = ValueConverter2.EscapeFormula(formula);

                                writer.WriteString(escaped);

                                writer.WriteEndElement();
                            }
                        }
                    }
                }

                // Non-empty text is written as element content. Empty text still produces an empty
                // "t" element, while null text produces none.
                if (text != null)
                {
                    if (text.Length > 0)
                    {
                        writer.WriteStartElement("t");

                        writer.WriteString(text);

                        writer.WriteEndElement();
                    }
                    else
                    {
                        writer.WriteElementString("t", null);
                    }
                }

                // Done with the prop.
                writer.WriteEndElement();
                // Updated only for cells actually written, so the adjacency test for the next cell
                // compares against the last written cell.
                previousColumn = cell.GetColumn();
            }

            // Closes the column's own "col" element, which holds all of its cell elements.
            writer.WriteEndElement();
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the "f" element for an array or shared master cell. "ind" is "true" with the
    /// formulaList index as "eval" for a shared master, and "false" with no "eval" otherwise. The
    /// "style" attribute uses the cell's format id, so GetFormat must return a format here.
    /// </summary>
    private void WriteCell(XmlTextWriter writer, EvaluationContext cell, bool isShared, int formulaIndex)
    {
        string formula = cell.GetFormula();

        writer.WriteStartElement("f");

        if (cell.SharesFormulaWith(null))
        {
            writer.WriteAttributeString("tmod", "avg");
        }

        if (isShared)
        {
            writer.WriteAttributeString("ind", "true");
            writer.WriteAttributeString("eval", ValueConverter2.FormatInteger(formulaIndex));
        }
        else
        {
            writer.WriteAttributeString("ind", "false");
        }

        string style = ValueConverter2.ToXmlText(cell.GetFormat().GetId());

        writer.WriteAttributeString("style", style);

        string escaped = ValueConverter2.EscapeFormula(formula);

        writer.WriteString(escaped);

        writer.WriteEndElement();
    }

    /// <summary>
    /// Returns false only when previous exists and current sits in the very next column. Example:
    /// previous 4, current 5 gives false; current 7, or no previous cell, gives true.
    /// </summary>
    private bool IsSameRun(EvaluationContext current, EvaluationContext previous)
    {
        if (previous == null)
        {
            return true;
        }

        if (current.GetColumn() != (previous.GetColumn() + 1))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Looks up the column name for the cell's column in stringCache and computes it only on the
    /// first miss, so each column's name is built once. The result is that name followed by the
    /// suffix.
    /// </summary>
    private string GetCellKey(string suffix, EvaluationContext cell)
    {
        string key;

        int columnIndex = cell.GetColumn();

        object cached = stringCache[columnIndex];

        if (null == cached)
        {
            key = DateConverter.GetColumnName(cell.GetColumn());
            stringCache[columnIndex] = key;
        }
        else
        {
            key = (string)cached;
        }
        return key + suffix;

    }

    /// <summary>
    /// Writes the sheet's "sheetFormatPr" element from the default row and column settings in rows.
    /// </summary>
    private void WriteRowProperties(XmlTextWriter writer)
    {
        writer.WriteStartElement("sheetFormatPr");

        double rowHeight = 0;

        // A default row height of zero stays 0. Any other height is padded by 5 divided by the
        // standard font's size factor: height 15 with factor 2 gives 17.5.
        if ((rows.GetSheetFormat().GetDefaultRow().GetHeight() != 0d))
        {
            rowHeight = rows.GetSheetFormat().GetDefaultRow().GetHeight() + (5d / workbook.GetStandardFont().GetSizeFactor());
        }

        writer.WriteAttributeString("defaultRowHeight",
            ValueConverter2.FormatNumber(rowHeight));

        writer.WriteAttributeString("defaultColWidth",
            ValueConverter2.FormatNumber(rows.GetSheetFormat().GetDefaultColumnWidth()));

        // "outlineLevelCol" is written, as "0", only when the sheet has no outline columns.
        if (!rows.GetSheetFormat().HasOutlineColumns())
        {
            writer.WriteAttributeString("outlineLevelCol", "0");
        }

        if (rows.GetSheetFormat().HasCustomHeight())
        {
            writer.WriteAttributeString("customHeight", "True");
        }

        // Base column width and row outline level are written only when they are non-zero.
        if (rows.GetSheetFormat().GetBaseColumnWidth() != 0)
        {
            writer.WriteAttributeString("baseColWidth",
                ValueConverter2.FormatNumber(rows.GetSheetFormat().GetBaseColumnWidth()));
        }

        if (rows.GetSheetFormat().GetOutlineLevel() != 0)
        {
            writer.WriteAttributeString("outlineLevelRow",
                ValueConverter2.FormatNumber(rows.GetSheetFormat().GetOutlineLevel()));
        }

        writer.WriteEndElement();

    }
    #endregion
    #endregion
}
