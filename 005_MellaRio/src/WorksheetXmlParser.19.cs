/*
 * Reads worksheet XML fragments into spreadsheet model objects: a dataValidation element becomes
 * an XlsValidation added to a collection, an autofilter entry fills in an XlsAutoFilter already
 * held by the filters collection, and a theme element yields a color list. Each reader method
 * expects the XmlReader to sit on its element. It reads that element's attributes first, then
 * walks the children until the matching end element, handing known child names to a helper.
 * Helpers only read attributes or their own content, and the caller's Skip moves past each child.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Drawing;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;

internal partial class WorksheetXmlParser
{
    #region parse ydatavalidation
    private void ReadDataValidations(XmlReader reader, XlsDataValidationCollection dvs)
    {
        if (reader == null)
            throw new ArgumentNullException("entry");

        if (dvs == null)
            throw new ArgumentNullException("basic");

        if (reader.LocalName != "dataValidation")
            throw new XmlException("Unexpected element, dataValidation expected.");

        // The validation is built and filled completely before it is added to dvs at the end, so a
        // parse error part-way leaves the collection unchanged.
        XlsValidation v = new XlsValidation(dvs);
        if (reader.MoveToAttribute("sqref"))
        {
            // sqref can hold several ranges; each parsed address is added to the same validation
            // as its own cell range.
            TAddr[] addrs = ParseAddressList(reader.Value);
            foreach (TAddr a in addrs)
            {
                v.AddCellRangeAddress(a);
            }
        }
        // property name=allowtype
        if (reader.MoveToAttribute("AllowType"))
        {
            v.AllowType = ParseCellDataType(reader.Value);
        }
        // property name = compareoperator
        if (reader.MoveToAttribute("CompareOperator"))
        {
            v.CompareOperator = ParseValidationOperator(reader.Value);
        }
        // property name = alertstyle
        if (reader.MoveToAttribute("AlertStyle"))
        {
            v.AlertStyle = ParseAlertStyle(reader.Value);
        }
        // property name = showinput
        if (reader.MoveToAttribute("ShowInput"))
        {
            v.ShowInput = XmlConvert.ToBoolean(reader.Value);
        }
        // property name = showerror
        if (reader.MoveToAttribute("ShowError"))
        {
            v.ShowError = XmlConvert.ToBoolean(reader.Value);

        }
        else
        {
            // Unlike the other attributes, a missing ShowError is not left at the object's default
            // but forced to false.
            v.ShowError = false;
        }
        // property name = error title
        if (reader.MoveToAttribute("ErrorTitle"))
        {
            v.ErrorTitle = reader.Value;
        }
        // property name = error messsage
        if (reader.MoveToAttribute("ErrorMessage"))
        {
            v.ErrorMessage = ReplaceTokens(reader.Value);
        }
        if (reader.MoveToAttribute("InputTitle"))
        {
            v.InputTitle = reader.Value;
        }
        // property name = input message
        if (reader.MoveToAttribute("InputMessage"))
        {
            v.InputMessage = ReplaceTokens(reader.Value);
        }
        // property name = ignore blank
        if (reader.MoveToAttribute("IgnoreBlank"))
        {
            v.IgnoreBlank = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute("IsSuppressDropDownArrow"))
        {
            v.IsSuppressDropDownArrow = XmlConvert.ToBoolean(reader.Value);
        }
        // The MoveToAttribute calls leave the reader on an attribute node, and IsEmptyElement only
        // reports on the element itself, so the reader must return to the element first.
        reader.MoveToElement();
        if (!reader.IsEmptyElement)
        {
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                // Both Items and entry children carry a formula; the helper is told which one it
                // got, and any other child is skipped unread.
                if (reader.LocalName == "Items" || reader.LocalName == "entry")
                {
                    ReadValidationFormula(reader, v);
                }
                reader.Skip();
            }
        }
        // Must run after all formulas are set, because it inspects the record's final formula
        // tokens.
        ApplyStringListConstraint(v);
        // Moves past the end tag, or past a self-closing element, so the caller's loop sees the
        // next sibling.
        reader.Read();
        dvs.Add(v);
    }

    private void ApplyStringListConstraint(XlsValidation v)
    {

        ValidationRecord dv = v.DVRecord;
        Ptg[] formula1 = dv.Formula1();
        // The flag is true only for a User type whose formula1 is a single string-constant token
        // and which has no formula2. A one-token quoted list gives true; a range reference or a
        // two-part formula gives false.
        dv.StringLookup(dv.DataType() == CellDataType.User && formula1 != null && dv.Formula2() == null
                && formula1.Length == 1 && formula1[0].TokenCode == FormulaToken.tStringConstant);
    }

    private void ReadValidationFormula(XmlReader reader, XlsValidation v)
    {
        if (reader == null)
            throw new ArgumentNullException("basic");

        if (v == null)
            throw new ArgumentNullException("v");

        // The name is captured before Read, because Read moves onto the child's text node, whose
        // LocalName is no longer Items or entry.
        string name = reader.LocalName;
        reader.Read();

        if (name == "Items")
        {
            // The last argument is true only for Items; entry passes false.
            v.SetDvFormula(reader.Value, adui, true);
        }
        else
        {
            v.SetDvFormula(reader.Value, adui, false);

        }
        reader.Skip();
    }

    private void ReadAutoFilters(XmlReader reader, XlsAutoFiltersCollection filters)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");

        if (filters == null)
            throw new ArgumentNullException("filters");

        XlsAutoFilter filter;
        if (reader.MoveToAttribute("name"))
        {
            // The name attribute is a number that indexes an existing filter in the collection, so
            // filters are not created here; the index is also written back onto the filter.
            int index = XmlConvert.ToInt32(reader.Value);
            filter = (XlsAutoFilter)filters[index];
            filter.Index = index;
            reader.Read();
            // Children are matched by name: property leads to and/or logic, entry to a top-ten
            // filter and filters to a single text value.
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.LocalName == "property")
                {
                    ReadFilterLogic(reader, filter);
                }
                if (reader.LocalName == "entry")
                {
                    ReadTopTenFilter(reader, filter);
                }
                if (reader.LocalName == "filters")
                {
                    ReadTextFilterValue(reader, filter);
                }
                reader.Skip();
            }
            // Skips the end tag of the autofilter entry so the reader is left after it.
            reader.Skip();
        }
        else
        {
            throw new ReaderException("autofilters->entry may contain a attribute with a key name");
        }
    }

    private void ReadTextFilterValue(XmlReader reader, XlsAutoFilter filter)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");

        if (filter == null)
            throw new ArgumentNullException("filter");

        // Only the first child is examined; if it is not a filter element with a value attribute,
        // nothing is changed.
        reader.Read();
        // string
        if (reader.LocalName == "filter" && reader.MoveToAttribute("value"))
        {
            // A text filter is stored as the first condition with an equal test against the
            // string, e.g. value="North" means equal to "North".
            filter.IsSimple1 = true;
            XlsAutoFilterCondition condition1 = (XlsAutoFilterCondition)filter.FirstCondition;
            //数据类型
            condition1.DataType = FilterDataType.String;
            //条件
            condition1.ConditionOperator = FilterConditionType.Equal;
            condition1.String = reader.Value;

            reader.Skip();
        }
    }

    private void ReadTopTenFilter(XmlReader reader, XlsAutoFilter filter)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");

        if (filter == null)
            throw new ArgumentNullException("filter");

        // Both flags are set before the attributes are read, so a missing visible attribute means
        // the top items are shown.
        filter.IsTop10Items = true;
        filter.ShowTopItem = true;

        if (reader.MoveToAttribute("visible"))
        {
            filter.ShowTopItem = XmlConvert.ToBoolean(reader.Value);
        }
        // top 10 percent
        if (reader.MoveToAttribute("percent"))
        {
            filter.IsTop10Percent = XmlConvert.ToBoolean(reader.Value);
        }
        // top n
        if (reader.MoveToAttribute("N"))
        {
            filter.Top10Items = XmlConvert.ToInt32(reader.Value);
        }
        if (reader.MoveToAttribute("value"))
        {
            // A value attribute is stored as the first condition, greater than or equal to that
            // number, e.g. value="50" means at least 50.0.
            XlsAutoFilterCondition condition1 = (XlsAutoFilterCondition)filter.FirstCondition;
            condition1.ConditionOperator = FilterConditionType.GreaterOrEqual;
            condition1.DataType = FilterDataType.FloatingPoint;
            condition1.Double = XmlConvert.ToDouble(reader.Value);
        }
    }

    private void ReadCustomFilters(XmlReader reader, XlsAutoFilter filter)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");

        if (filter == null)
            throw new ArgumentNullException("filter");

        XlsAutoFilterCondition condition = null;

        if (filter.HasFirstCondition)
        {
            condition = (XlsAutoFilterCondition)filter.FirstCondition;
        }
        else
        {
            condition = (XlsAutoFilterCondition)filter.SecondCondition;
        }

        // Equal is the fallback when the operator attribute is missing.
        condition.ConditionOperator = FilterConditionType.Equal;

        if (reader.MoveToAttribute("operator"))
        {
            condition.ConditionOperator = ParseFilterCondition(reader.Value);
        }

        if (reader.MoveToAttribute("value"))
        {
            condition.String = reader.Value;
            // The value is always kept as a string, even when it reads like a number.
            condition.DataType = FilterDataType.String;
        }
    }

    private void ReadFilterLogic(XmlReader reader, XlsAutoFilter filter)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");

        if (filter == null)
            throw new ArgumentNullException("filter");

        if (reader.MoveToAttribute("type"))
        {
            // The type attribute is read as an XML boolean, so only "true" or "1" gives an And
            // link, and "false" or "0" gives Or.
            filter.IsAnd = XmlConvert.ToBoolean(reader.Value);
        }
        reader.Read();
        // Each property child is one custom condition passed to ReadCustomFilters.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == "property")
                ReadCustomFilters(reader, filter);

            reader.Skip();
        }
    }


    #endregion
    #region parse yTheme
    /// <summary>
    /// theme
    /// </summary>
    internal List<Color> ReadColorPalette(XmlReader reader)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");

        // Advances past non-element nodes, such as the XML declaration, to reach the root.
        while (reader.NodeType != XmlNodeType.Element)
            reader.Read();

        if (reader.LocalName != "theme")
            throw new XmlException("color");

        // A self-closing theme returns null and leaves the workbook fonts untouched.
        if (reader.IsEmptyElement)
            return null;
        reader.Read();

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == "color")
            {
                // If several color children appear, the last one read wins.
                aduk = ReadIndexedColors(reader);
            }
            reader.Skip();
        }
        // Both font assignments run only for a theme element that is not empty.
        workbook.MajorFonts = adun;
        workbook.MinorFonts = MinorFonts;
        // Returns the aduk field, so without any color child this is whatever aduk already held.
        return aduk;
    }



    #endregion
}
