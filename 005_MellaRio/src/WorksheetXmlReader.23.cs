/*
 * Reads data-validation and sort-state XML elements into a worksheet's own structures.
 * ReadDataValidations creates a DVal record and registers it in the sheet's DVTable. Each
 * DataValidationList child then becomes an XlsValidation through ReadDataValidation, which reads
 * attributes, message children and the string-list flag before adding it to the collection.
 * ReadSortState loads DataSorter settings from attributes and turns each sortCondition child into
 * one condition per row or column of its ref range.
 */
using System;
using System.Drawing;
using System.IO;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Sorting;

/// <summary>
/// Reads xml from file to library private structure.
/// </summary>
internal partial class WorksheetXmlReader {

	/// <summary>
	/// The reader must sit on the element's start tag. The final Skip leaves it past the closing
	/// tag.
	/// </summary>
	public void ReadDataValidations(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsWorksheet sheet)
	{
		if (reader == null)
			throw new ArgumentNullException("reader");
		if (sheet == null)
			throw new ArgumentNullException("sheet");
		if (reader.LocalName != "")
			throw new System.Xml.XmlException("");

		// The record is filled from attributes and then added to DVTable, which returns the
		// collection the child validations join.
		DataValidationRecord dval = (DataValidationRecord) RecordFactory2.Create(TBIFFRecord.DVal);

		if (reader.MoveToAttribute(""))
			dval.SetFlags(XmlConvert.ToBoolean(reader.Value));

		if (reader.MoveToAttribute("Xmax"))
			dval.SetMax(XmlConvert.ToInt32(reader.Value));

		if (reader.MoveToAttribute("Xmin"))
			dval.SetMin(XmlConvert.ToInt32(reader.Value));

		XlsDataValidationCollection dvCollection = sheet.DVTable.Add(dval);

		reader.Read();

		// Each child is consumed either by ReadDataValidation, which ends with a Read past the
		// child, or by Skip, so the loop stops at the parent's end tag.
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if(reader.NodeType == XmlNodeType.Element && reader.LocalName == "DataValidationList")
				this.ReadDataValidation(reader, dvCollection);
			else
			{
				reader.Skip();
			}
		}

		reader.Skip();
	}

	private void ReadDataValidation(System.Xml.XmlReader reader,XlsDataValidationCollection list)
	{
		if (reader == null)
			throw new ArgumentNullException("reader");
		if (list == null)
			throw new ArgumentNullException("");
		if (reader.LocalName != "DataValidationList")
			throw new System.Xml.XmlException("DataValidationList");

		// The validation is tied to the list at creation but only added to it at the end, after
		// its formulas and string-list flag are settled.
		XlsValidation dv = new XlsValidation(list);

		if (reader.MoveToAttribute("TAddr"))
		{
			// Every address parsed from the attribute is added to the validation.
			TAddr[] addrs = ParseAddressList(reader.Value);
			foreach(TAddr addr in addrs)
			{
				dv.Add(addr);
			}
		}

		if (reader.MoveToAttribute(""))
			dv.AllowType = ParseCellDataType(reader.Value);

		if (reader.MoveToAttribute(""))
			dv.IgnoreBlank = XmlConvert.ToBoolean(reader.Value);

		if (reader.MoveToAttribute(""))
			dv.ErrorMessage = this.CleanText(reader.Value);

		if (reader.MoveToAttribute(""))
			dv.AlertStyle = ParseAlertStyle(reader.Value);

		if (reader.MoveToAttribute(""))
			dv.ErrorTitle = reader.Value;

		if (reader.MoveToAttribute(""))
			dv.CompareOperator = ParseComparisonOperator(reader.Value);

		if (reader.MoveToAttribute(""))
			dv.InputMessage = this.CleanText(reader.Value);

		if (reader.MoveToAttribute(""))
			dv.InputTitle = reader.Value;

		if (reader.MoveToAttribute(""))
			dv.IsSuppressDropDownArrow = XmlConvert.ToBoolean(reader.Value);

		// Unlike the other optional attributes, a missing value here explicitly sets ShowError to
		// false.
		if (reader.MoveToAttribute(""))
			dv.ShowError = XmlConvert.ToBoolean(reader.Value);
		else
			dv.ShowError = false;

		if (reader.MoveToAttribute(""))
			dv.ShowInput = XmlConvert.ToBoolean(reader.Value);

		// Returns from the last attribute to the element so that IsEmptyElement and Read act on
		// the element itself.
		reader.MoveToElement();

		if (!reader.IsEmptyElement)
		{
			reader.Read();

			while (reader.NodeType != XmlNodeType.EndElement)
			{
				// ReadFormulaElement leaves the reader on the message's end tag, and the following
				// Skip moves past it. Any other node is skipped directly.
				if(reader.LocalName == "ErrorMessage" || reader.LocalName == "PromptMessage")
					this.ReadFormulaElement(reader, dv);

				reader.Skip();
			}
		}

		this.ApplyStringListConstraint(dv);
		// Moves past the end tag, or past the element itself when it is empty.
		reader.Read();
		list.Add(dv);
	}

	private void ApplyStringListConstraint(XlsValidation dv)
	{
		FormulaSizeCalculator record = dv.DVRecord;
		Ptg[] formula1 = record.GetFormula1();
		// The string-formula flag is set only for the User allow type with exactly one formula of
		// a single string-constant token. For example, one tStringConstant token and no second
		// formula gives true; any second formula gives false.
		record.SetStringFormula(record.GetAllowType() == CellDataType.User && formula1 != null && record.GetFormula2() == null && formula1.Length == 1 && formula1[0].TokenCode == FormulaToken.tStringConstant);
	}

	private void ReadFormulaElement(System.Xml.XmlReader reader, XlsValidation dataValidation)
	{
		if (reader == null)
			throw new ArgumentNullException("reader");
		if (dataValidation == null)
			throw new ArgumentNullException("");

		// The name is saved first because Read moves onto the text node, whose LocalName no longer
		// names the element.
		string prev = reader.LocalName;
		reader.Read();

		if (prev == "PromptMessage")
		{
			// The third argument is true for PromptMessage text and false for ErrorMessage text.
			dataValidation.SetErrorMessage(reader.Value, asme, true);
		}
		else
		{
			dataValidation.SetErrorMessage(reader.Value, asme, false);
		}

		reader.Skip();
	}

	internal void ReadSortState(XmlReader reader, DataSorter dataSort, XlsWorksheet wsh)
	{
		// Attributes are read first. An empty element is then skipped whole, while a non-empty one
		// is walked until ReadEndElement consumes its closing tag.
		this.ReadSortStateAttributes(reader, dataSort, wsh);

		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}

		reader.Read();

		while (true)
		{
			if (reader.NodeType == XmlNodeType.EndElement)
			{
				reader.ReadEndElement();
				return;
			}

			// MoveToContent passes over whitespace and comments, and any remaining non-element
			// node is skipped.
			reader.MoveToContent();

			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}

			if(reader.LocalName == "sortCondition")
			{
				this.ReadSortConditions(reader, dataSort, wsh);
			}
			else
			{
				reader.Skip();
			}
		}
	}

	private void ReadSortStateAttributes(XmlReader reader, DataSorter dataSort, XlsWorksheet wsh)
	{
		TAddr addr;

		if (!reader.HasAttributes)
		{
			reader.Skip();
			return;
		}

		// Unrecognised attribute names are ignored. The reader returns to the element afterwards
		// so the caller can inspect it.
		while (reader.MoveToNextAttribute())
		{
			if(reader.LocalName == "ref")
			{
				addr = this.ParseAddress(reader.Value);
				dataSort.SortRange = IconTypeParser.GetRange(addr, wsh);
			}
			else if(reader.LocalName=="columnSort")
			{
				dataSort.SortLeftToRight = IconTypeParser.ParseBool(reader.Value);
			}
			else if(reader.LocalName=="caseSensitive")
			{
				dataSort.CaseSensitive = IconTypeParser.ParseBool(reader.Value);
			}
			else if(reader.LocalName=="")
			{
				dataSort.SortMethod = reader.Value;
			}
		}

		reader.MoveToElement();
	}

	private void ReadSortConditions(XmlReader reader, DataSorter dataSort, XlsWorksheet wsh)
	{
		if (!reader.HasAttributes)
		{
			reader.Skip();
			return;
		}

		// The builder collects all attributes before being added. Because the sortCondition
		// attributes are read in a while loop, their order in the XML does not matter.
		SortConditionBuilder sortItem = new SortConditionBuilder(dataSort);
		string refStr = null;

		while (reader.MoveToNextAttribute())
		{
			if(reader.LocalName == "customList")
			{
				sortItem.SetValue(reader.Value);
			}
			else if(reader.LocalName == "descending")
			{
				sortItem.SetOrder(IconTypeParser.ParseBool(reader.Value) ? SortFlagKind.Descending : SortFlagKind.Ascending);
			}
			else if(reader.LocalName == "")
			{
				sortItem.SetIndex(IconTypeParser.ParseInt(reader.Value));
			}
			else if(reader.LocalName == "")
			{
				// The icon index and icon set type are set together, each call keeping the other's
				// current value so either attribute can come first.
				sortItem.SetIcon(sortItem.GetIconSetType(), IconTypeParser.ParseInt(reader.Value));
			}
			else if(reader.LocalName == "")
			{
				sortItem.SetIcon(IconTypeParser.ParseIconSetType(reader.Value), sortItem.GetIconIndex());
			}
			else if(reader.LocalName == "ref")
			{
				refStr = reader.Value;
			}
			else if(reader.LocalName == "sortBy")
			{
				string sortBy = reader.Value;
				if(sortBy == "value")
				{
					sortItem.SetSortOn(SortConditionKind.Values);
				}
				else if(sortBy == "cellColor")
				{
					sortItem.SetSortOn(SortConditionKind.CellColor);
				}
				else if(sortBy == "fontColor")
				{
					sortItem.SetSortOn(SortConditionKind.FontColor);
				}
				else if(sortBy == "icon")
				{
					sortItem.SetSortOn(SortConditionKind.Icon);
				}
			}
		}

		// A condition without a ref attribute is not added to the sorter.
		if (refStr == null)
		{
			return;
		}

		dataSort.AddCondition(sortItem);
		TAddr addr = this.ParseAddress(refStr);
		CellRange range = IconTypeParser.GetRange(addr, wsh);

		int startRow, endRow;
		// Keys run over rows when the sorter's SortLeftToRight is set and over columns otherwise.
		if(sortItem.GetSorter().SortLeftToRight)
		{
			startRow = range.FirstRow;
			endRow = range.LastRow;
		}
		else
		{
			startRow = range.FirstColumn;
			endRow = range.LastColumn;
		}

		sortItem.SetKey(startRow);

		// Each further index gets a copy of the first condition with its own key. For example,
		// columns 2 to 4 give keys 2, 3 and 4, which makes three conditions.
		while (startRow < endRow)
		{
			startRow++;
			SortConditionBuilder nextItem = new SortConditionBuilder(dataSort);
			nextItem.CopyFrom(sortItem);
			nextItem.SetKey(startRow);
			dataSort.AddCondition(nextItem);
		}

		// Returns from the attributes to the element and skips past it along with any children.
		reader.MoveToElement();
		reader.Skip();
	}
}
