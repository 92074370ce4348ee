internal partial class WorksheetXmlReader {
	/// <summary>
	/// Builds one XlsValidation from the current element. Attributes set its ranges and options,
	/// child elements supply its formulas, and then the validation is added to the collection. The
	/// reader must be on the start tag with the expected name, or an XmlException is thrown before
	/// any validation is created.
	/// </summary>
	private void ReadValidations(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.Collections.XlsDataValidationCollection validations) {
		if (reader == null) {
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
		}

		if (validations == null) {
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
		}

		if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)) {
			throw new System.Xml.XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
		}

		// The explicit Add call is reached only after every attribute and child has been read, so
		// an exception thrown while parsing skips it.
		MellaRio.Core.Spreadsheet.XlsValidation validation = new MellaRio.Core.Spreadsheet.XlsValidation(validations);
		// One attribute value can list several addresses, and each parsed address is passed to btk
		// in list order.
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11))) {
			MellaRio.Core.Parser.Biff_Records.TAddr[] addresses = ParseAddressList(reader.Value);
			for (int index = 0; index < addresses.Length; index++) {
				validation.btk(addresses[index]);
			}
		}

		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11))) {
			validation.AllowType = ParseCellDataType(reader.Value);
		}

		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11))) {
			// XmlConvert.ToBoolean accepts only "true", "false", "1" or "0", ignoring surrounding
			// whitespace. Any other value throws a FormatException, which ends the whole
			// validation.
			validation.IgnoreBlank = System.Xml.XmlConvert.ToBoolean(reader.Value);
		}

		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11))) {
			// Both message texts go through SanitizeText, while both title texts are stored
			// exactly as read.
			validation.ErrorMessage = this.SanitizeText(reader.Value);
		}

		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11))) {
			validation.AlertStyle = ParseAlertStyle(reader.Value);
		}

		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11))) {
			validation.ErrorTitle = reader.Value;
		}

		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11))) {
			validation.CompareOperator = ParseComparisonOperator(reader.Value);
		}

		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11))) {
			validation.InputMessage = this.SanitizeText(reader.Value);
		}

		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11))) {
			validation.InputTitle = reader.Value;
		}

		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11))) {
			validation.IsSuppressDropDownArrow = System.Xml.XmlConvert.ToBoolean(reader.Value);
		}

		// ShowError is the only option with an explicit default. When its attribute is absent it
		// is set to false, while the other options keep whatever the new validation already holds.
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11))) {
			validation.ShowError = System.Xml.XmlConvert.ToBoolean(reader.Value);
		} else {
			validation.ShowError = false;
		}

		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11))) {
			validation.ShowInput = System.Xml.XmlConvert.ToBoolean(reader.Value);
		}

		// MoveToElement brings the reader back from the last attribute to the element node, so
		// that IsEmptyElement and Read act on the element itself.
		reader.MoveToElement();
		if (!reader.IsEmptyElement) {
			reader.Read();
			// Child nodes are walked until the closing tag. Every node, matched or not, is passed
			// over by Skip after any handling.
			while (reader.NodeType != System.Xml.XmlNodeType.EndElement) {
				if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)
					|| reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)) {
					this.ReadValidationFormula(reader, validation);
				}

				reader.Skip();
			}
		}

		// This runs after the child formulas are read because its decision depends on the record's
		// formulas.
		this.ApplyStringListFormula(validation);
		// Consumes the end tag, or the empty element, so the caller's reader ends up past this
		// validation.
		reader.Read();
		validations.Add(validation);
	}

	/// <summary>
	/// Calls ShowErrorAlert on the record with true only when the data type is User, the first
	/// formula is exactly one string-constant token and there is no second formula. In every other
	/// case it passes false. For example, a lone quoted string as the first formula with no second
	/// formula gives true, while two tokens give false.
	/// </summary>
	private void ApplyStringListFormula(MellaRio.Core.Spreadsheet.XlsValidation validation) {
		DataValidationRecord2 record = validation.DVRecord;
		MellaRio.Core.Parser.Biff_Records.Formula.Ptg[] formula = record.Formula1();
		record.ShowErrorAlert(record.DataType() == MellaRio.CellDataType.User && formula != null && record.Formula2() == null && formula.Length == 1 && formula[0].TokenCode == MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tStringConstant);
	}

	/// <summary>
	/// Reads the text content of a formula element and hands it, together with formulaUtil, to btk.
	/// The boolean tells btk which of the two formula element names was seen.
	/// </summary>
	private void ReadValidationFormula(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsValidation validation) {
		if (reader == null) {
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
		}

		if (validation == null) {
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
		}

		// The name is captured before Read moves the reader onto the child text node, because
		// LocalName no longer names the element after that move.
		string name = reader.LocalName;
		reader.Read();
		if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13)) {
			validation.btk(reader.Value, formulaUtil, true);
		} else {
			validation.btk(reader.Value, formulaUtil, false);
		}

		// Moves past the text node that holds the formula.
		reader.Skip();
	}

	/// <summary>
	/// Reads a sort element. Its attributes configure the sorter through ReadSortSettings, and each
	/// child element with the matching name becomes one or more sort conditions. Other elements and
	/// non-element nodes are skipped.
	/// </summary>
	internal void ReadSorting(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.Sorting.DataSorter sorter, MellaRio.Core.Spreadsheet.XlsWorksheet sheet) {
		this.ReadSortSettings(reader, sorter, sheet);
		// When the element has attributes, ReadSortSettings leaves the reader back on the element
		// node, so this check concerns the sort element.
		if (reader.IsEmptyElement) {
			reader.Skip();
			return;
		}

		reader.Read();
		while (reader.NodeType != System.Xml.XmlNodeType.EndElement) {
			// MoveToContent steps over whitespace, comments and processing instructions, so only
			// elements reach the name check.
			reader.MoveToContent();
			if (reader.NodeType == System.Xml.XmlNodeType.Element) {
				if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10)) {
					this.ReadSortConditions(reader, sorter, sheet);
				} else {
					reader.Skip();
				}
			} else {
				reader.Skip();
			}
		}

		// Consumes the end tag of the sort element.
		reader.ReadEndElement();
	}

	/// <summary>
	/// Turns one condition element into sort conditions. Its attributes fill a SortCondition, and
	/// if a reference attribute is present that condition is added and then copied once for each
	/// further row or column of the referenced range. An element without attributes is skipped
	/// whole.
	/// </summary>
	private void ReadSortConditions(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.Sorting.DataSorter sorter, MellaRio.Core.Spreadsheet.XlsWorksheet sheet) {
		if (!reader.HasAttributes) {
			reader.Skip();
			return;
		}

		SortCondition condition = new SortCondition(sorter);
		string reference = null;
		while (reader.MoveToNextAttribute()) {
			if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8)) {
				condition.evm(reader.Value);
			} else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8)) {
				// A true result from abzh selects Descending; any other result selects Ascending.
				condition.evm(IconTypeParser.abzh(reader.Value) ? MellaRio.Core.Spreadsheet.Sorting.SortOrder.Descending : MellaRio.Core.Spreadsheet.Sorting.SortOrder.Ascending);
			} else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8)) {
				int id = IconTypeParser.abzk(reader.Value);
				condition.evn(id);
			} else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8)) {
				condition.evm(condition.evt(), IconTypeParser.abzk(reader.Value));
			} else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8)) {
				condition.evm(IconTypeParser.abzl(reader.Value), condition.evm());
			} else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8)) {
				reference = reader.Value;
			} else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8)) {
				string sortOn = reader.Value;
				// A sortOn value that matches none of the four names leaves the condition's
				// sort-on type unchanged.
				if (sortOn == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8)) {
					condition.evm(MellaRio.Core.Spreadsheet.Sorting.SortOnType.Value);
				} else if (sortOn == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8)) {
					condition.evm(MellaRio.Core.Spreadsheet.Sorting.SortOnType.CellColor);
				} else if (sortOn == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8)) {
					condition.evm(MellaRio.Core.Spreadsheet.Sorting.SortOnType.FontColor);
				} else if (sortOn == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8)) {
					condition.evm(MellaRio.Core.Spreadsheet.Sorting.SortOnType.Icon);
				}
			}
		}

		// Without a reference, the condition is never passed to sorter.bka, so it is dropped.
		if (reference == null) {
			return;
		}

		sorter.bka(condition);
		MellaRio.Core.Parser.Biff_Records.TAddr address = this.ParseAddress(reference);
		MellaRio.CellRange range = IconTypeParser.abzi(address, sheet);
		int index;
		int last;
		// When SortLeftToRight from evo() is false, the conditions span the range's columns;
		// otherwise they span its rows.
		if (!condition.evo().SortLeftToRight) {
			index = range.FirstColumn;
			last = range.LastColumn;
		} else {
			index = range.FirstRow;
			last = range.LastRow;
		}

		// Worked example: with FirstColumn 2 and LastColumn 4, the original condition gets 2 and
		// the loop adds copies for 3 and 4, giving three conditions. A range one cell wide adds
		// only the original.
		condition.evm(index);
		while (index < last) {
			index++;
			SortCondition copy = new SortCondition(sorter);
			copy.evm(condition);
			copy.evm(index);
			sorter.bka(copy);
		}

		// Returns from the attributes to the element and skips it along with any children.
		reader.MoveToElement();
		reader.Skip();
	}

	/// <summary>
	/// Copies the sort element's attributes onto the sorter, ignoring any names it does not know.
	/// An element with no attributes is skipped whole; otherwise the reader is returned to the
	/// element node so the caller can read the children.
	/// </summary>
	private void ReadSortSettings(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.Sorting.DataSorter sorter, MellaRio.Core.Spreadsheet.XlsWorksheet sheet) {
		if (!reader.HasAttributes) {
			reader.Skip();
			return;
		}

		while (reader.MoveToNextAttribute()) {
			if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8)) {
				sorter.CaseSensitive = IconTypeParser.abzh(reader.Value);
			} else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8)) {
				sorter.SortLeftToRight = IconTypeParser.abzh(reader.Value);
			} else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8)) {
				MellaRio.Core.Parser.Biff_Records.TAddr address = this.ParseAddress(reader.Value);
				// The parsed address is resolved against the given sheet to produce the sort
				// range.
				sorter.SortRange = IconTypeParser.abzi(address, sheet);
			} else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8)) {
				sorter.bjy = reader.Value;
			}
		}

		reader.MoveToElement();
	}
}
