/*
 * Reads worksheet data-validation and sort-state XML into spreadsheet objects. ReadDataValidations
 * builds a validation header record from the element's attributes, registers a collection for it
 * on the worksheet, and passes each matching child to ReadDataValidation. ReadDataValidation fills
 * one XlsValidation from attributes and formula children, adjusts it through
 * NormalizeStringFormula, then adds it. ReadSortState applies sorter-wide attributes through
 * ReadSortProperties, then hands matching children to ReadSortConditions, which expands one range
 * into a condition per row or column. Each reader method starts on its own start element and moves
 * the reader past that element.
 */
using System;
using System.Xml;

using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Sorting;

internal partial class ShapeXmlReader
{
	/// <summary>
	/// Validates the arguments and the current element name, then reads up to three optional header
	/// attributes before the collection is created from the record.
	/// </summary>
	public void ReadDataValidations(XmlReader reader, XlsWorksheet worksheet)
	{
		int stringKey = 8;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
		}
		if (worksheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
		}
		if (reader.LocalName != RecordTableEnumerator.b("", stringKey))
		{
			throw new XmlException(RecordTableEnumerator.b("", stringKey));
		}

		ValidationRecordBuilder record = (ValidationRecordBuilder)RecordFactory.GetRecord(TBIFFRecord.DVal);
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", stringKey)))
		{
			record.SetHeaderOption(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", stringKey)))
		{
			record.SetHeaderOption(XmlConvert.ToInt32(reader.Value));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", stringKey)))
		{
			record.SetHeaderTop(XmlConvert.ToInt32(reader.Value));
		}

		// The collection is created only after the header attributes are applied, so it is built
		// from the finished record.
		XlsDataValidationCollection validations = worksheet.DVTable.CreateCollection(record);
		// Steps into the children; the loop runs until the container's closing tag, and the final
		// Skip consumes that tag.
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", stringKey))
			{
				this.ReadDataValidation(reader, validations);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.Skip();
	}

	/// <summary>
	/// Expects the reader on a single validation element and leaves it after that element, so the
	/// caller's loop sees the next sibling.
	/// </summary>
	private void ReadDataValidation(XmlReader reader, XlsDataValidationCollection validations)
	{
		int stringKey = 17;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
		}
		if (validations == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
		}
		if (reader.LocalName != RecordTableEnumerator.b("", stringKey))
		{
			throw new XmlException(RecordTableEnumerator.b("", stringKey));
		}

		XlsValidation validation = new XlsValidation(validations);
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", stringKey)))
		{
			// An address-list attribute may hold several ranges; each parsed address is added to
			// the same validation.
			TAddr[] addresses = ParseAddressList(reader.Value);
			for (int index = 0; index < addresses.Length; index++)
			{
				validation.AddRange(addresses[index]);
			}
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", stringKey)))
		{
			validation.AllowType = ParseCellDataType(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", stringKey)))
		{
			validation.IgnoreBlank = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", stringKey)))
		{
			validation.ErrorMessage = this.NormalizeText(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", stringKey)))
		{
			validation.AlertStyle = ParseAlertStyleType(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", stringKey)))
		{
			validation.ErrorTitle = reader.Value;
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", stringKey)))
		{
			validation.CompareOperator = ParseComparisonOperator(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", stringKey)))
		{
			validation.InputMessage = this.NormalizeText(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", stringKey)))
		{
			validation.InputTitle = reader.Value;
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", stringKey)))
		{
			validation.IsSuppressDropDownArrow = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", stringKey)))
		{
			validation.ShowError = XmlConvert.ToBoolean(reader.Value);
		}
		else
		{
			// A missing attribute sets ShowError to false explicitly, while the other properties
			// keep the defaults of XlsValidation.
			validation.ShowError = false;
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", stringKey)))
		{
			validation.ShowInput = XmlConvert.ToBoolean(reader.Value);
		}
		// The attribute reads left the reader on an attribute node, where IsEmptyElement is false;
		// returning to the element makes the check below reliable.
		reader.MoveToElement();

		if (!reader.IsEmptyElement)
		{
			reader.Read();
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				// Only two child names are read as formulas; ReadFormulaElement leaves the reader
				// on that child's closing tag, so the Skip below steps past it, while for any
				// other node it skips the whole subtree.
				if (reader.LocalName == RecordTableEnumerator.b("", stringKey) || reader.LocalName == RecordTableEnumerator.b("", stringKey))
				{
					this.ReadFormulaElement(reader, validation);
				}
				reader.Skip();
			}
		}

		// Runs after both formulas are set, because its test looks at both of them.
		this.NormalizeStringFormula(validation);
		reader.Read();
		validations.Add(validation);
	}

	/// <summary>
	/// Sets the record's ignore-blank flag to true only when the data type is User, the first
	/// formula is exactly one string-constant token, and there is no second formula; in every other
	/// case it sets the flag to false.
	/// </summary>
	private void NormalizeStringFormula(XlsValidation validation)
	{
		DataValidationRecord record = validation.DVRecord;
		Ptg[] firstFormula = record.GetFirstFormula();
		record.SetIgnoreBlank(record.GetDataType() == CellDataType.User
			&& firstFormula != null
			&& record.GetSecondFormula() == null
			&& firstFormula.Length == 1
			&& firstFormula[0].TokenCode == FormulaToken.tStringConstant);
	}

	/// <summary>
	/// The element name is kept before Read, because Read moves the reader onto the child's text
	/// content.
	/// </summary>
	private void ReadFormulaElement(XmlReader reader, XlsValidation validation)
	{
		int stringKey = 7;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
		}
		if (validation == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
		}

		string elementName = reader.LocalName;
		reader.Read();
		// The last argument of SetFormula tells the two accepted element names apart; reader.Value
		// here is the text node just read.
		if (elementName == RecordTableEnumerator.b("", stringKey))
		{
			validation.SetFormula(reader.Value, aslo, true);
		}
		else
		{
			validation.SetFormula(reader.Value, aslo, false);
		}
		reader.Skip();
	}

	/// <summary>
	/// ReadSortProperties consumes the attributes first, and the reader must then be back on the
	/// element for the empty-element check.
	/// </summary>
	internal void ReadSortState(XmlReader reader, DataSorter sorter, XlsWorksheet worksheet)
	{
		int stringKey = 3;
		this.ReadSortProperties(reader, sorter, worksheet);
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}

		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			// Moves past whitespace and comments so the element test below sees the next real
			// node.
			reader.MoveToContent();
			if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", stringKey))
			{
				this.ReadSortConditions(reader, sorter, worksheet);
			}
			else
			{
				reader.Skip();
			}
		}
		// Consumes the closing tag; ReadEndElement throws an XmlException if the reader is not on
		// an end element.
		reader.ReadEndElement();
	}

	/// <summary>
	/// Reads one condition's attributes in any order, then turns its range into one condition per
	/// key along the sort direction.
	/// </summary>
	private void ReadSortConditions(XmlReader reader, DataSorter sorter, XlsWorksheet worksheet)
	{
		int stringKey = 11;
		if (!reader.HasAttributes)
		{
			reader.Skip();
			return;
		}

		SortCondition condition = new SortCondition(sorter);
		string rangeAddress = null;
		while (reader.MoveToNextAttribute())
		{
			if (reader.LocalName == RecordTableEnumerator.b("", stringKey))
			{
				condition.SetCustomList(reader.Value);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", stringKey))
			{
				condition.SetDescending(ConditionalFormatTypeParser.ParseBool(reader.Value) ? FlagState.On : FlagState.Off);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", stringKey))
			{
				int formatId = ConditionalFormatTypeParser.ParseInt(reader.Value);
				condition.SetFormatId(formatId);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", stringKey))
			{
				// SetIcon takes both the icon set and the icon id, so each of these two branches
				// passes along the value the other one stored, and attribute order does not
				// matter.
				condition.SetIcon(condition.GetIconSet(), ConditionalFormatTypeParser.ParseInt(reader.Value));
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", stringKey))
			{
				condition.SetIcon(ConditionalFormatTypeParser.ParseIconSet(reader.Value), condition.GetIconId());
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", stringKey))
			{
				rangeAddress = reader.Value;
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", stringKey))
			{
				string sortBy = reader.Value;
				// An unrecognised value leaves the condition's default sort kind.
				if (sortBy == RecordTableEnumerator.b("", stringKey))
				{
					condition.SetSortBy(SortConditionKind.Values);
				}
				else if (sortBy == RecordTableEnumerator.b("", stringKey))
				{
					condition.SetSortBy(SortConditionKind.BackgroundColor);
				}
				else if (sortBy == RecordTableEnumerator.b("", stringKey))
				{
					condition.SetSortBy(SortConditionKind.FontColor);
				}
				else if (sortBy == RecordTableEnumerator.b("", stringKey))
				{
					condition.SetSortBy(SortConditionKind.CellIcon);
				}
			}
		}

		// With no range attribute the condition is dropped and never added to the sorter.
		if (rangeAddress == null)
		{
			return;
		}

		sorter.AddCondition(condition);
		TAddr address = this.ParseAddress(rangeAddress);
		CellRange range = ConditionalFormatTypeParser.GetRange(address, worksheet);

		int key;
		int lastKey;
		// Left-to-right sorting uses rows as keys, otherwise columns are the keys; for example,
		// columns 1 to 3 give three conditions with keys 1, 2 and 3.
		if (condition.GetSorter().SortLeftToRight)
		{
			key = range.FirstRow;
			lastKey = range.LastRow;
		}
		else
		{
			key = range.FirstColumn;
			lastKey = range.LastColumn;
		}
		condition.SetKey(key);

		while (key < lastKey)
		{
			key++;
			SortCondition nextCondition = new SortCondition(sorter);
			// Each extra condition copies the first one's settings and changes only its key.
			nextCondition.CopyFrom(condition);
			nextCondition.SetKey(key);
			sorter.AddCondition(nextCondition);
		}

		// Returns from the attributes to the element, so Skip passes the whole element instead of
		// one attribute.
		reader.MoveToElement();
		reader.Skip();
	}

	/// <summary>
	/// Applies case sensitivity, direction, range and sort method from the attributes; any other
	/// attribute is ignored.
	/// </summary>
	private void ReadSortProperties(XmlReader reader, DataSorter sorter, XlsWorksheet worksheet)
	{
		int stringKey = 19;
		if (!reader.HasAttributes)
		{
			reader.Skip();
			return;
		}

		while (reader.MoveToNextAttribute())
		{
			if (reader.LocalName == RecordTableEnumerator.b("", stringKey))
			{
				sorter.CaseSensitive = ConditionalFormatTypeParser.ParseBool(reader.Value);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", stringKey))
			{
				sorter.SortLeftToRight = ConditionalFormatTypeParser.ParseBool(reader.Value);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", stringKey))
			{
				TAddr address = this.ParseAddress(reader.Value);
				sorter.SortRange = ConditionalFormatTypeParser.GetRange(address, worksheet);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", stringKey))
			{
				sorter.SortMethodName = reader.Value;
			}
		}
		// Leaves the reader back on the element so ReadSortState can test IsEmptyElement and read
		// the children.
		reader.MoveToElement();
	}
}
