/*
 * Reads a worksheet's extension XML into an XlsWorksheet, filling its sparkline groups and
 * conditional formats. ReadWorksheetExtensions walks the child elements and either hands them to
 * ReadSparklineGroups or passes the worksheet's conditional-format entries to ReadFormatContainer.
 * ReadSparklineGroups builds each group with ReadSparklineGroup and appends it to
 * worksheet.SparklineGroups. ReadSparklineGroup reads attributes first, then child elements, using
 * a name-to-index table in LookupTables.SparklineGroupChildIndexes that is built once and shared
 * by later calls. Each method expects the reader to sit on its own start element and throws
 * XmlException otherwise.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetReader2
{
	/// <summary>
	/// On return the final Read has moved the reader past this element, whether it was empty or had
	/// children, so the caller continues at the next sibling.
	/// </summary>
	private void ReadWorksheetExtensions(XlsWorksheet worksheet, XmlReader reader)
	{
		if (worksheet == null)
			throw new ArgumentNullException(RecordTableEnumerator.Decrypt("", 3));

		if (reader == null)
			throw new ArgumentNullException(RecordTableEnumerator.Decrypt("", 3));

		if (reader.LocalName != RecordTableEnumerator.Decrypt("文㑦", 3))
			throw new XmlException();

		// An empty element has no children and no end tag, so only the final Read below is needed.
		if (!reader.IsEmptyElement)
		{
			reader.Read();

			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType != XmlNodeType.Element)
				{
					// Text, whitespace and comment nodes are passed over so that only elements are
					// dispatched.
					reader.Skip();
					continue;
				}

				string name = reader.LocalName;

				if (name == RecordTableEnumerator.Decrypt("文㑤", 3))
				{
					ReadSparklineGroups(worksheet, reader);
				}
				else if (name == RecordTableEnumerator.Decrypt("文㑏", 3))
				{
					// Steps into the element before ReadFormatContainer runs; the entry list comes
					// from the worksheet's chart context, and true is passed through unchanged.
					reader.Read();

					ChartContext context = worksheet.DataHolder.GetContext();
					List<ConditionalFormatEntry> entries = context.GetConditionalFormatEntries();
					ReadFormatContainer(reader, worksheet.ConditionalFormats, entries, true);
				}
				else
				{
					// An unrecognised element is skipped together with its whole subtree.
					reader.Skip();
				}
			}
		}

		reader.Read();
	}

	/// <summary>
	/// Adds one SparklineGroup for each child element whose name matches; all other children are
	/// skipped.
	/// </summary>
	private void ReadSparklineGroups(XlsWorksheet worksheet, XmlReader reader)
	{
		if (worksheet == null)
			throw new ArgumentNullException(RecordTableEnumerator.Decrypt("", 18));

		if (reader == null)
			throw new ArgumentNullException(RecordTableEnumerator.Decrypt("", 18));

		if (reader.LocalName != RecordTableEnumerator.Decrypt("", 18))
			throw new XmlException();

		// An empty element adds nothing; Read just moves past it.
		if (reader.IsEmptyElement)
		{
			reader.Read();
			return;
		}

		reader.Read();

		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}

			if (reader.LocalName == RecordTableEnumerator.Decrypt("文㑥", 18))
			{
				worksheet.SparklineGroups.Add(ReadSparklineGroup(reader, worksheet));
				// One more Read advances the reader after ReadSparklineGroup returns, before the
				// loop checks the next node.
				reader.Read();
				continue;
			}

			reader.Skip();
		}
	}

	private SparklineGroup ReadSparklineGroup(XmlReader reader, XlsWorksheet worksheet)
	{
		if (reader == null)
			throw new ArgumentNullException(RecordTableEnumerator.Decrypt("文㑥", 6));

		if (worksheet == null)
			throw new ArgumentNullException(RecordTableEnumerator.Decrypt("文㑥", 6));

		if (reader.LocalName != RecordTableEnumerator.Decrypt("文㑥", 6))
			throw new XmlException();

		// The group is tied to the worksheet's ParentWorkbook.
		SparklineGroup group = new SparklineGroup(worksheet.ParentWorkbook);

		// MoveToAttribute works by name from any position, so the order of these attribute checks
		// does not depend on the order of attributes in the document.
		if (reader.MoveToAttribute(RecordTableEnumerator.Decrypt("文㑥", 6)))
			group.LineWeight = XmlConvert.ToDouble(reader.Value);

		// A value matching none of the three compared strings leaves SparklineType unchanged.
		if (reader.MoveToAttribute(RecordTableEnumerator.Decrypt("文㑥", 6)))
		{
			string type = reader.Value;
			if (type == RecordTableEnumerator.Decrypt("文㑫", 6))
				group.SparklineType = SparklineType.Line;
			else if (type == RecordTableEnumerator.Decrypt("", 6))
				group.SparklineType = SparklineType.Column;
			else if (type == RecordTableEnumerator.Decrypt("", 6))
				group.SparklineType = SparklineType.Stacked;
		}

		// Only the presence of this attribute matters; its value is never read.
		if (reader.MoveToAttribute(RecordTableEnumerator.Decrypt("文㑥", 6)))
			group.IsHorizontalDateAxis = true;

		if (reader.MoveToAttribute(RecordTableEnumerator.Decrypt("文㑥", 6)))
		{
			string emptyCells = reader.Value;
			if (emptyCells == RecordTableEnumerator.Decrypt("", 6))
				group.EmptyCellsType = SparklineEmptyCells.Line;
			else if (emptyCells == RecordTableEnumerator.Decrypt("", 6))
				group.EmptyCellsType = SparklineEmptyCells.Gaps;
			else if (emptyCells == RecordTableEnumerator.Decrypt("", 6))
				group.EmptyCellsType = SparklineEmptyCells.Zero;
		}

		// XmlConvert.ToBoolean accepts "true", "false", "1" or "0" and throws FormatException for
		// anything else.
		if (reader.MoveToAttribute(RecordTableEnumerator.Decrypt("文㑥", 6)))
			group.ShowMarkers = XmlConvert.ToBoolean(reader.Value);

		if (reader.MoveToAttribute(RecordTableEnumerator.Decrypt("文㑥", 6)))
			group.ShowHighPoint = XmlConvert.ToBoolean(reader.Value);

		if (reader.MoveToAttribute(RecordTableEnumerator.Decrypt("文㑥", 6)))
			group.ShowLowPoint = XmlConvert.ToBoolean(reader.Value);

		if (reader.MoveToAttribute(RecordTableEnumerator.Decrypt("文㑥", 6)))
			group.ShowFirstPoint = XmlConvert.ToBoolean(reader.Value);

		if (reader.MoveToAttribute(RecordTableEnumerator.Decrypt("文㑥", 6)))
			group.ShowLastPoint = XmlConvert.ToBoolean(reader.Value);

		if (reader.MoveToAttribute(RecordTableEnumerator.Decrypt("文㑥", 6)))
			group.ShowNegativePoint = XmlConvert.ToBoolean(reader.Value);

		if (reader.MoveToAttribute(RecordTableEnumerator.Decrypt("文㑥", 6)))
			group.ShowHorizontalAxis = XmlConvert.ToBoolean(reader.Value);

		if (reader.MoveToAttribute(RecordTableEnumerator.Decrypt("文㑥", 6)))
			group.IsDisplayHidden = XmlConvert.ToBoolean(reader.Value);

		if (reader.MoveToAttribute(RecordTableEnumerator.Decrypt("文㑥", 6)))
		{
			string maxType = reader.Value;
			if (maxType == RecordTableEnumerator.Decrypt("", 6))
				group.VerticalAxisMaximum.SetValue(SpartlineVerticalAxisType.Automatic);
			else if (maxType == RecordTableEnumerator.Decrypt("", 6))
				group.VerticalAxisMaximum.SetValue(SpartlineVerticalAxisType.Same);
			else if (maxType == RecordTableEnumerator.Decrypt("", 6))
				group.VerticalAxisMaximum.SetValue(SpartlineVerticalAxisType.Custom);
		}

		if (reader.MoveToAttribute(RecordTableEnumerator.Decrypt("文㑥", 6)))
		{
			string minType = reader.Value;
			if (minType == RecordTableEnumerator.Decrypt("", 6))
				group.VerticalAxisMinimum.SetValue(SpartlineVerticalAxisType.Automatic);
			else if (minType == RecordTableEnumerator.Decrypt("", 6))
				group.VerticalAxisMinimum.SetValue(SpartlineVerticalAxisType.Same);
			else if (minType == RecordTableEnumerator.Decrypt("", 6))
				group.VerticalAxisMinimum.SetValue(SpartlineVerticalAxisType.Custom);
		}

		// When both attributes are present, VerticalAxisMaximum gets SetValue twice: first the
		// axis type from above, then this number.
		if (reader.MoveToAttribute(RecordTableEnumerator.Decrypt("文㑥", 6)))
			group.VerticalAxisMaximum.SetValue(Convert.ToDouble(reader.Value));

		if (reader.MoveToAttribute(RecordTableEnumerator.Decrypt("文㑥", 6)))
			group.VerticalAxisMinimum.SetValue(Convert.ToDouble(reader.Value));

		// As with the date-axis flag, presence alone sets PlotRightToLeft.
		if (reader.MoveToAttribute(RecordTableEnumerator.Decrypt("文㑥", 6)))
			group.PlotRightToLeft = true;

		if (reader.IsEmptyElement)
		{
			reader.Read();
			return group;
		}

		reader.Read();

		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Read();
				continue;
			}

			string name = reader.LocalName;
			if (name == null)
			{
				reader.Read();
				continue;
			}

			// The table is filled on first use and then reused; its ten names map to the indexes 0
			// to 9 handled by the switch below.
			if (LookupTables.SparklineGroupChildIndexes == null)
			{
				var indexes = new Dictionary<string, int>(10);
				indexes.Add(RecordTableEnumerator.Decrypt("文㑦", 6), 0);
				indexes.Add(RecordTableEnumerator.Decrypt("文㑥", 6), 1);
				indexes.Add(RecordTableEnumerator.Decrypt("文㑤", 6), 2);
				indexes.Add(RecordTableEnumerator.Decrypt("文㑏", 6), 3);
				indexes.Add(RecordTableEnumerator.Decrypt("文㑨", 6), 4);
				indexes.Add(RecordTableEnumerator.Decrypt("文㑧", 6), 5);
				indexes.Add(RecordTableEnumerator.Decrypt("文㑱", 6), 6);
				indexes.Add(RecordTableEnumerator.Decrypt("文㑰", 6), 7);
				indexes.Add(RecordTableEnumerator.Decrypt("文㑩", 6), 8);
				indexes.Add(RecordTableEnumerator.Decrypt("文㑴", 6), 9);
				LookupTables.SparklineGroupChildIndexes = indexes;
			}

			int index;
			// An unknown name advances only one node with Read, not Skip, so its children are then
			// visited by this same loop.
			if (!LookupTables.SparklineGroupChildIndexes.TryGetValue(name, out index))
			{
				reader.Read();
				continue;
			}

			switch (index)
			{
				case 0:
					// Cases 0 to 7 each read a colour element, convert it with ToColor(asmy) and
					// assign one colour property.
					group.SparklineColor = ReadColorElement(reader).ToColor(asmy);
					break;
				case 1:
					group.NegativePointColor = ReadColorElement(reader).ToColor(asmy);
					break;
				case 2:
					group.HorizontalAxisColor = ReadColorElement(reader).ToColor(asmy);
					break;
				case 3:
					group.MarkersColor = ReadColorElement(reader).ToColor(asmy);
					break;
				case 4:
					group.FirstPointColor = ReadColorElement(reader).ToColor(asmy);
					break;
				case 5:
					group.LastPointColor = ReadColorElement(reader).ToColor(asmy);
					break;
				case 6:
					group.HighPointColor = ReadColorElement(reader).ToColor(asmy);
					break;
				case 7:
					group.LowPointColor = ReadColorElement(reader).ToColor(asmy);
					break;
				case 8:
				{
					// Emptiness is recorded before Read, because Read changes the current node.
					bool isEmpty = reader.IsEmptyElement;
					if (!isEmpty)
						reader.Read();

					// The cast throws InvalidCastException if worksheet.Range returns something
					// that is not a CellRange.
					group.HorizontalDateAxisRange = (CellRange)worksheet.Range[reader.Value];

					if (!isEmpty)
						reader.Skip();
					reader.Skip();
					break;
				}
				case 9:
					// ReadSparklines reads this child, and its result is added to the group.
					group.Add(ReadSparklines(reader, worksheet));
					break;
				default:
					reader.Read();
					break;
			}
		}

		// Moves past the group's end tag, so the caller starts at the next node.
		reader.Read();

		return group;
	}
}
