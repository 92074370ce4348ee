/*
 * Reads a worksheet's data-validation and auto-filter XML into the spreadsheet model using a
 * forward-only XmlReader. ReadDataValidations turns a DVal element into a validation record,
 * registers it with the sheet, and hands each dataValidation child to ReadValidation, which fills
 * an XlsValidation from attributes and formula children before adding it to the collection.
 * ReadAutoFilters looks up the filter for a column and sends filters, top10 and customFilters
 * children to their own readers. Each reader expects to start on its element and leaves the reader
 * positioned for its caller's next Skip or Read.
 */
using System;
using System.Xml;

internal partial class WorkbookXmlReader
{
    public void ReadDataValidations(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsWorksheet sheet)
    {
        // Stays null until the reader, the sheet and the element name have all been checked, so it
        // is only assigned on the path that does not throw.
        ValidationRecordBuilder record = null;

        if (reader != null)
        {
            if (sheet != null)
            {
                if (reader.LocalName == "DVal")
                {
                    // The factory returns a general record that is cast to the builder; the three
                    // optional DVal attributes are copied onto it, and any attribute that is
                    // absent is left at the record's initial value.
                    record = (ValidationRecordBuilder)BiffRecordFactory.GetRecord(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.DVal);

                    if (reader.MoveToAttribute("NoPrmpt"))
                    {
                        record.SetBooleanValue(XmlConvert.ToBoolean(reader.Value));
                    }

                    if (reader.MoveToAttribute("XWindow"))
                    {
                        record.SetIntegerAttr(XmlConvert.ToInt32(reader.Value));
                    }

                    if (reader.MoveToAttribute("YWindow"))
                    {
                        record.SetSecondIntegerAttr(XmlConvert.ToInt32(reader.Value));
                    }
                }
                else
                {
                    throw new XmlException("DVal");
                }
            }
            else
            {
                throw new ArgumentNullException("DVal");
            }
        }
        else
        {
            throw new ArgumentNullException("DVal");
        }
        // Adding the record gives back the collection that later holds the individual validations,
        // so every dataValidation child below is tied to this one DVal record.
        MellaRio.Core.Spreadsheet.Collections.XlsDataValidationCollection dvtable =
            sheet.DVTable.Add(record);

        // Read moves off the DVal start tag onto its first child. The loop then runs until DVal's
        // end tag, and the last Skip moves past that end tag.
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            if ((reader.NodeType == System.Xml.XmlNodeType.Element) && (reader.LocalName == "dataValidation"))
            {
                this.ReadValidation(reader, dvtable);
            }
            else
            {
                // Whitespace, comments and unknown elements are skipped whole, so anything nested
                // inside an unknown element is never read as a validation.
                reader.Skip();
            }
        }

        reader.Skip();
    }

    /// <summary>
    /// Sets the quoted-string flag only when the data type is User, the first value is a single
    /// string-constant token and there is no second value; for example, a list formula parsed to
    /// one string token with no formula2 sets it, while a range reference does not.
    /// </summary>
    private void MarkInlineList(MellaRio.Core.Spreadsheet.XlsValidation validation)
    {
        DataValidationRecord dvrecord = validation.DVRecord;
        MellaRio.Core.Parser.Biff_Records.Formula.Ptg[] ptgarray1 = dvrecord.GetValue1();
        dvrecord.SetIsQuotedStringUsed((((dvrecord.GetDataType() == MellaRio.CellDataType.User) && (ptgarray1 != null)) && (dvrecord.GetValue2() == null)) && ((ptgarray1.Length == 1) && (ptgarray1[0].TokenCode == MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tStringConstant)));
    }

    private void ReadValidation(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.Collections.XlsDataValidationCollection validations)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("dataValidation");
        }

        if (validations == null)
        {
            throw new ArgumentNullException("dataValidation");
        }

        if (reader.LocalName != "dataValidation")
        {
            throw new XmlException("dataValidation");
        }

        // The validation is built against the collection but is added to it only at the end of
        // this method, after every attribute and formula has been applied.
        MellaRio.Core.Spreadsheet.XlsValidation validation = new MellaRio.Core.Spreadsheet.XlsValidation(validations);

        if (reader.MoveToAttribute("sqref"))
        {
            // sqref can hold several space-separated ranges; each parsed address becomes its own
            // range on the same validation.
            MellaRio.Core.Parser.Biff_Records.TAddr[] addresses = ParseAddresses(reader.Value);
            MellaRio.Core.Parser.Biff_Records.TAddr addr;
            for (int i = 0; i < addresses.Length; i++)
            {
                addr = addresses[i];
                validation.AddRange(addr);
            }
        }

        if (reader.MoveToAttribute("type"))
        {
            validation.AllowType = ParseCellDataType(reader.Value);
        }

        if (reader.MoveToAttribute("allowBlank"))
        {
            validation.IgnoreBlank = XmlConvert.ToBoolean(reader.Value);
        }

        if (reader.MoveToAttribute("error"))
        {
            // The error and prompt texts pass through UnescapeText, while errorTitle and
            // promptTitle are stored exactly as read.
            validation.ErrorMessage = this.UnescapeText(reader.Value);
        }

        if (reader.MoveToAttribute("errorStyle"))
        {
            validation.AlertStyle = GetAlertStyle(reader.Value);
        }

        if (reader.MoveToAttribute("errorTitle"))
        {
            validation.ErrorTitle = reader.Value;
        }

        if (reader.MoveToAttribute("operator"))
        {
            validation.CompareOperator = ParseValidationOperator(reader.Value);
        }

        if (reader.MoveToAttribute("prompt"))
        {
            validation.InputMessage = this.UnescapeText(reader.Value);
        }

        if (reader.MoveToAttribute("promptTitle"))
        {
            validation.InputTitle = reader.Value;
        }

        if (reader.MoveToAttribute("showDropDown"))
        {
            validation.IsSuppressDropDownArrow = XmlConvert.ToBoolean(reader.Value);
        }

        if (reader.MoveToAttribute("showErrorMessage"))
        {
            validation.ShowError = XmlConvert.ToBoolean(reader.Value);
        }
        else
        {
            // ShowError is set to false whenever showErrorMessage is absent, so it does not keep
            // whatever default XlsValidation has. The other flags are left untouched when their
            // attribute is missing.
            validation.ShowError = false;
        }

        if (reader.MoveToAttribute("showInputMessage"))
        {
            validation.ShowInput = XmlConvert.ToBoolean(reader.Value);
        }

        // MoveToElement returns from the last attribute to the element node; without it
        // IsEmptyElement and the following Read would act on an attribute.
        reader.MoveToElement();
        if (!reader.IsEmptyElement)
        {
            reader.Read();
            while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
            {
                if ((reader.LocalName == "formula1") || (reader.LocalName == "formula2"))
                {
                    this.ReadFormulaText(reader, validation);
                }

                // Skip runs after every child, formula or not. After ReadFormulaText it moves past
                // the formula's end tag; for any other child it jumps over the whole subtree.
                reader.Skip();
            }
        }

        // MarkInlineList runs only after both formulas are read, because it checks whether a
        // second value exists.
        this.MarkInlineList(validation);
        // Moves past the dataValidation end tag, or past the element itself when it is empty, so
        // the caller's loop sees the next sibling.
        reader.Read();
        validations.Add(validation);
    }

    private void ReadFormulaText(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsValidation validation)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("dataValidation");
        }

        if (validation == null)
        {
            throw new ArgumentNullException("dataValidation");
        }

        string localName = reader.LocalName;
        // Read moves from the formula start tag to its text node, whose Value is the formula
        // string; true marks formula1, and false covers formula2.
        reader.Read();
        if (localName == "formula1")
        {
            validation.SetCondition(reader.Value, formulaUtil, true);
        }
        else
        {
            validation.SetCondition(reader.Value, formulaUtil, false);
        }

        // Skip moves off the text node to the formula's end tag, and the caller's Skip then moves
        // past that tag.
        reader.Skip();
    }

    private void ReadAutoFilters(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.Collections.XlsAutoFiltersCollection filters)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("filterColumn");
        }

        if (filters == null)
        {
            throw new ArgumentNullException("filterColumn");
        }

        // colId is required because it selects which filter in the collection is filled; when it
        // is missing, a ParseFailureException is thrown instead of a filter being guessed.
        if (!reader.MoveToAttribute("colId"))
        {
            throw new ParseFailureException("filterColumn");
        }

        int index = XmlConvert.ToInt32(reader.Value);
        MellaRio.Core.Spreadsheet.XlsAutoFilter filter = (MellaRio.Core.Spreadsheet.XlsAutoFilter)filters[index];
        filter.Index = index;
        reader.Read();
        // Each recognised child is handled by its reader and then skipped. Because Skip runs after
        // every child, the child readers only need to leave the reader inside or on their own
        // element.
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            if (reader.LocalName == "filters")
            {
                this.FiltersRead(reader, filter);
            }

            if (reader.LocalName == "top10")
            {
                this.ReadTop10Filter(reader, filter);
            }

            if (reader.LocalName == "customFilters")
            {
                ReadCustomFilter(reader, filter);
            }

            reader.Skip();
        }

        // Moves past the filterColumn end tag.
        reader.Skip();
    }

    private void ReadCustomFilter(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsAutoFilter filter)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("filterColumn");
        }

        if (filter == null)
        {
            throw new ArgumentNullException("filterColumn");
        }

        // Only the first node after the customFilters start tag is checked. When it is a filter
        // element with a val attribute, the first condition becomes a string-equals test for that
        // value; any later filters are not read here.
        reader.Read();
        if ((reader.LocalName == "filter") && reader.MoveToAttribute("val"))
        {
            filter.IsSimple1 = true;
            MellaRio.Core.Spreadsheet.XlsAutoFilterCondition c = (MellaRio.Core.Spreadsheet.XlsAutoFilterCondition)filter.FirstCondition;
            c.DataType = MellaRio.FilterDataType.String;
            c.ConditionOperator = MellaRio.FilterConditionType.Equal;
            c.String = reader.Value;
            reader.Skip();
        }
    }

    private void ReadTop10Filter(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsAutoFilter filter)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("filterColumn");
        }

        if (filter == null)
        {
            throw new ArgumentNullException("filterColumn");
        }

        // IsTop10Items and ShowTopItem are set to true first, so a top10 element with no
        // attributes still turns the filter on; the attributes below only override these values.
        filter.IsTop10Items = true;
        filter.ShowTopItem = true;
        if (reader.MoveToAttribute("percent"))
        {
            filter.ShowTopItem = XmlConvert.ToBoolean(reader.Value);
        }

        if (reader.MoveToAttribute("top"))
        {
            filter.IsTop10Percent = XmlConvert.ToBoolean(reader.Value);
        }

        if (reader.MoveToAttribute("val"))
        {
            filter.Top10Items = XmlConvert.ToInt32(reader.Value);
        }

        // filterVal becomes a greater-or-equal floating-point condition on the first condition,
        // for example filterVal="42.5" gives value >= 42.5.
        if (reader.MoveToAttribute("filterVal"))
        {
            MellaRio.Core.Spreadsheet.XlsAutoFilterCondition c = (MellaRio.Core.Spreadsheet.XlsAutoFilterCondition)filter.FirstCondition;
            c.ConditionOperator = MellaRio.FilterConditionType.GreaterOrEqual;
            c.DataType = MellaRio.FilterDataType.FloatingPoint;
            c.Double = XmlConvert.ToDouble(reader.Value);
        }
    }

    private void FiltersRead(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsAutoFilter filter)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("filterColumn");
        }

        if (filter == null)
        {
            throw new ArgumentNullException("filterColumn");
        }

        if (reader.MoveToAttribute("and"))
        {
            filter.IsAnd = XmlConvert.ToBoolean(reader.Value);
        }

        // The loop stops on the filters end tag without consuming it, and ReadAutoFilters' Skip
        // then moves past it.
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            if (reader.LocalName == "filter")
            {
                this.ReadFilterCondition(reader, filter);
            }

            reader.Skip();
        }
    }
}
