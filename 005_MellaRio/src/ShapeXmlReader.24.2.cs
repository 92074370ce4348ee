/*
 * Reads worksheet data-validation rules, auto-filter settings and workbook theme colours from an
 * XML stream into the spreadsheet model. Each reader method expects the XmlReader to be positioned
 * on its own element, copies the optional attributes onto a model object, then walks the child
 * elements with Read and Skip until the matching end element. ReadValidations builds one
 * XlsValidation, fills its formulas through ReadValidationFormula, finalises it with
 * ApplyListFormula and only then adds it to the collection. ReadAutoFilters looks up an existing
 * filter by index and hands each child element to the simple, top-10 or custom filter readers.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Xml;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ShapeXmlReader
{
    /// <summary>
    /// The reader must be on a DataValidation element; when this returns, the reader has moved past
    /// that element and the finished validation has been added to dataValidation.
    /// </summary>
    private void ReadValidations(XmlReader reader, XlsDataValidationCollection dataValidation)
    {
        if (reader == null)
            throw new ArgumentNullException("higlewoeQwoePwnRq");

        if (dataValidation == null)
            throw new ArgumentNullException("higlewoeQwoePwnRq");

        if (reader.LocalName != "DataValidation")
        {
            throw new XmlException("higlewoeQwoePwnRq");
        }

        // The validation is built completely before it is added to dataValidation.
        XlsValidation validation = new XlsValidation(dataValidation);

        // ValidationRange is split by ParseAddressList, and each resulting range is added to the
        // validation in the order it is returned.
        if (reader.MoveToAttribute("ValidationRange"))
        {
            TAddr[] ranges = ParseAddressList(reader.Value);
            foreach (TAddr range in ranges)
            {
                validation.AddRange(range);
            }
        }

        if (reader.MoveToAttribute("AllowType"))
        {
            validation.AllowType = ParseCellDataType(reader.Value);
        }

        if (reader.MoveToAttribute("IgnoreBlank"))
        {
            validation.IgnoreBlank = XmlConvert.ToBoolean(reader.Value);
        }

        if (reader.MoveToAttribute("ErrorMessage"))
        {
            validation.ErrorMessage = ReplaceMarkers(reader.Value);
        }

        if (reader.MoveToAttribute("AlertStyle"))
        {
            validation.AlertStyle = ParseAlertStyle(reader.Value);
        }

        if (reader.MoveToAttribute("ErrorTitle"))
        {
            validation.ErrorTitle = reader.Value;
        }

        if (reader.MoveToAttribute("CompareOperator"))
        {
            validation.CompareOperator = ParseComparisonOperator(reader.Value);
        }

        if (reader.MoveToAttribute("InputMessage"))
        {
            validation.InputMessage = ReplaceMarkers(reader.Value);
        }

        if (reader.MoveToAttribute("InputTitle"))
        {
            validation.InputTitle = reader.Value;
        }

        if (reader.MoveToAttribute("IsSuppressDropDownArrow"))
        {
            validation.IsSuppressDropDownArrow = XmlConvert.ToBoolean(reader.Value);
        }

        // ShowError is the one attribute given an explicit default: when it is absent, errors are
        // turned off instead of the value being left as it is.
        if (reader.MoveToAttribute("ShowError"))
        {
            validation.ShowError = XmlConvert.ToBoolean(reader.Value);
        }
        else
        {
            validation.ShowError = false;
        }

        if (reader.MoveToAttribute("ShowInput"))
        {
            validation.ShowInput = XmlConvert.ToBoolean(reader.Value);
        }

        // The attribute lookups above leave the reader on an attribute node, so it is moved back
        // to the element before IsEmptyElement and the child walk can be used.
        reader.MoveToElement();

        if (!reader.IsEmptyElement)
        {
            reader.Read();

            // Each child is handled, then skipped, so the loop stops at the DataValidation end
            // element; children other than Value1 and Value2 are skipped without being read.
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.LocalName == "Value1")
                {
                    ReadValidationFormula(reader, validation);
                }
                else if (reader.LocalName == "Value2")
                {
                    ReadValidationFormula(reader, validation);
                }
                reader.Skip();
            }
        }

        // This runs after both formulas have been read, because the check depends on which formula
        // token arrays are filled in.
        ApplyListFormula(validation);
        // Consumes the end element, or the empty element itself, so the caller resumes at the next
        // sibling.
        reader.Read();

        dataValidation.Add(validation);
    }

    /// <summary>
    /// Marks the record as using one formula only when all of these hold: the allow type is User,
    /// there is a first formula, there is no second formula, and the first formula is a single
    /// string-constant token. Otherwise the flag is cleared.
    /// </summary>
    private void ApplyListFormula(XlsValidation validation)
    {
        FormulaSizeCalculator record = validation.DVRecord;
        Ptg[] ptgs = record.GetFirstFormulaTokens();

        record.SetOneFormulaUsed(record.GetAllowType() == CellDataType.User
            && ptgs != null && record.GetSecondFormulaTokens() == null
            && ptgs.Length == 1 && ptgs[0].TokenCode == FormulaToken.tStringConstant);
    }

    private void ReadValidationFormula(XmlReader reader, XlsValidation validation)
    {
        if (reader == null)
            throw new ArgumentNullException("higlewoeQwoePwnRq");

        if (validation == null)
            throw new ArgumentNullException("higlewoeQwoePwnRq");

        // The element name is captured before Read moves the reader onto the text content, where
        // LocalName no longer names the element.
        string name = reader.LocalName;
        reader.Read();

        if (name == "Value1")
        {
            // The third argument tells SetFormulaValue which slot to fill: true for Value1 and
            // false for Value2. The text is parsed with the shared formulaUtil.
            validation.SetFormulaValue(reader.Value, formulaUtil, true);
        }
        else
        {
            validation.SetFormulaValue(reader.Value, formulaUtil, false);
        }
        // Skips the text node, which leaves the reader on the Value end element; the caller's own
        // Skip then moves past that end element.
        reader.Skip();
    }

    private void ReadAutoFilters(XmlReader reader, XlsAutoFiltersCollection filters)
    {
        if (reader == null)
            throw new ArgumentNullException("higlewoeQwoePwnRq");

        if (filters == null)
            throw new ArgumentNullException("higlewoeQwoePwnRq");

        // FilterIndex is required, and the filter it selects must already exist in filters; this
        // method fills in that filter instead of creating a new one.
        if (!reader.MoveToAttribute("FilterIndex"))
            throw new ParseFailureException("higlewoeQwoePwnRq");

        int iIndex = XmlConvert.ToInt32(reader.Value);
        XlsAutoFilter filter = filters[iIndex] as XlsAutoFilter;
        filter.Index = iIndex;
        reader.Read();

        // The three checks are separate if statements, not else-if, so the node a handler leaves
        // the reader on is checked again against the remaining names before the Skip.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == "AutoFilterProperties")
            {
                ReadCustomFilters(reader, filter);
            }

            if (reader.LocalName == "Top10Group")
            {
                ReadTop10Filter(reader, filter);
            }

            if (reader.LocalName == "Items")
            {
                ReadSimpleFilter(reader, filter);
            }

            reader.Skip();
        }

        // Moves past the auto-filter end element.
        reader.Skip();
    }

    private void ReadSimpleFilter(XmlReader reader, XlsAutoFilter filter)
    {
        if (reader == null)
            throw new ArgumentNullException("higlewoeQwoePwnRq");

        if (filter == null)
            throw new ArgumentNullException("higlewoeQwoePwnRq");

        // Only the first child is examined. When it is an Item element with a Value attribute, it
        // becomes a single string-equality first condition; any further Item children are ignored.
        reader.Read();

        if (reader.LocalName == "Item")
        {
            if (reader.MoveToAttribute("Value"))
            {
                filter.IsSimple1 = true;
                XlsAutoFilterCondition condition = filter.FirstCondition as XlsAutoFilterCondition;
                condition.DataType = FilterDataType.String;
                condition.ConditionOperator = FilterConditionType.Equal;
                condition.String = reader.Value;
                reader.Skip();
            }
        }
    }

    private void ReadTop10Filter(XmlReader reader, XlsAutoFilter filter)
    {
        if (reader == null)
            throw new ArgumentNullException("higlewoeQwoePwnRq");

        if (filter == null)
            throw new ArgumentNullException("higlewoeQwoePwnRq");

        // Top-10 mode and showing top items are switched on before the attributes are read, so a
        // missing IsTop attribute means top items.
        filter.IsTop10Items = true;
        filter.ShowTopItem = true;

        if (reader.MoveToAttribute("IsTop"))
        {
            filter.ShowTopItem = XmlConvert.ToBoolean(reader.Value);
        }

        if (reader.MoveToAttribute("IsPercent"))
        {
            filter.IsTop10Percent = XmlConvert.ToBoolean(reader.Value);
        }

        if (reader.MoveToAttribute("ShowTopItem"))
        {
            filter.Top10Items = XmlConvert.ToInt32(reader.Value);
        }

        // A Value attribute turns the first condition into a floating-point greater-or-equal
        // comparison against that number.
        if (reader.MoveToAttribute("Value"))
        {
            XlsAutoFilterCondition condition = filter.FirstCondition as XlsAutoFilterCondition;
            condition.ConditionOperator = FilterConditionType.GreaterOrEqual;
            condition.DataType = FilterDataType.FloatingPoint;
            condition.Double = XmlConvert.ToDouble(reader.Value);
        }
    }

    private void ReadCustomFilters(XmlReader reader, XlsAutoFilter filter)
    {
        if (reader == null)
            throw new ArgumentNullException("higlewoeQwoePwnRq");

        if (filter == null)
            throw new ArgumentNullException("higlewoeQwoePwnRq");

        if (reader.MoveToAttribute("IsAnd"))
        {
            filter.IsAnd = XmlConvert.ToBoolean(reader.Value);
        }

        // Read moves from the IsAnd attribute, or from the element itself, to the first child
        // node.
        reader.Read();

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // Only Parameter1 children are turned into conditions; any other child is skipped.
            if (reader.LocalName == "Parameter1")
            {
                ReadCustomFilter(reader, filter);
            }
            reader.Skip();
        }
    }

    private void ReadCustomFilter(XmlReader reader, XlsAutoFilter filter)
    {
        if (reader == null)
            throw new ArgumentNullException("higlewoeQwoePwnRq");

        if (filter == null)
            throw new ArgumentNullException("higlewoeQwoePwnRq");

        XlsAutoFilterCondition condition;

        // HasFirstCondition decides which of the two filter conditions this parameter is written
        // into.
        if (!filter.HasFirstCondition)
            condition = filter.SecondCondition as XlsAutoFilterCondition;
        else
            condition = filter.FirstCondition as XlsAutoFilterCondition;

        // Equal is the default operator when the FilterOperator attribute is absent.
        condition.ConditionOperator = FilterConditionType.Equal;

        if (reader.MoveToAttribute("FilterOperator"))
        {
            condition.ConditionOperator = ParseFilterCondition(reader.Value);
        }

        if (reader.MoveToAttribute("Value"))
        {
            condition.String = reader.Value;
            condition.DataType = FilterDataType.String;
        }
    }

    internal List<Color> ReadThemeColors(XmlReader reader)
    {
        if (reader == null)
            throw new ArgumentNullException("higlewoeQwoePwnRq");

        // Steps over leading non-element nodes, such as the XML declaration or whitespace, so the
        // root element can be checked.
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }

        if (reader.LocalName != "Theme")
            throw new XmlException("higlewoeQwoePwnRq");

        // An empty Theme element returns null before the workbook fonts are assigned.
        if (reader.IsEmptyElement)
        {
            return null;
        }

        reader.Read();

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == "ThemeColors")
            {
                // When several ThemeColors elements are present, the last one read wins. When
                // there are none, paletteColors keeps whatever value the field already held.
                paletteColors = ReadColors(reader);
            }
            reader.Skip();
        }

        // The workbook takes whatever the fontsByName and fontCache fields hold once the theme has
        // been read; nothing in this method fills them.
        workbook.MajorFonts = fontsByName;
        workbook.MinorFonts = fontCache;

        return paletteColors;
    }
}
