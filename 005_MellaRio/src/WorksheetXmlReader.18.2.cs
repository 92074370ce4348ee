/*
 * Translates spreadsheet XML into workbook objects: cell format attributes become font, fill and
 * border settings on a BorderWriter, relationship elements fill a RelationsCollection, and sheet
 * entries become worksheets or charts. ReadWorksheets clears the workbook's objects, worksheets
 * and charts, then calls ReadWorksheet once per child element. ReadWorksheet resolves each entry's
 * relation id in the RelationsCollection, so relations are expected to be read before the sheets.
 * Each sheet it creates removes its relation from that collection.
 */
using System;
using System.Collections.Generic;

using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetXmlReader
{
	private void ReadCellFormat(global::System.Xml.XmlReader reader, BorderWriter writer, global::System.Collections.Generic.List<int> fontIndexes, global::System.Collections.Generic.List<global::MellaRio.Core.Spreadsheet.XlsFill> fills, global::System.Collections.Generic.List<global::MellaRio.Core.Spreadsheet.Collections.XlsBordersCollection> borders)
	{
		if (reader == null)
		{
			throw new global::System.ArgumentNullException(RecordTableEnumerator.b("向桚悬朰棲錴嶶寸喺揼ậ剶", 7));
		}
		if (writer == null)
		{
			throw new global::System.ArgumentNullException(RecordTableEnumerator.b("向桚悬朰棲錴嶶寸喺揼ậ剶", 7));
		}
		if (fontIndexes == null)
		{
			throw new global::System.ArgumentNullException(RecordTableEnumerator.b("", 7));
		}
		if (fills == null)
		{
			throw new global::System.ArgumentNullException(RecordTableEnumerator.b("", 7));
		}
		if (borders == null)
		{
			throw new global::System.ArgumentNullException(RecordTableEnumerator.b("", 7));
		}
		// Every setting below goes onto this one format object or onto the writer. An attribute
		// that is absent leaves its setting unchanged.
		CellFormatList format = writer.kqz();
		if (reader.MoveToAttribute(RecordTableEnumerator.b("向桚悬朰棲錴嶶寸喺揼ậ剶", 7)))
		{
			// The attribute is a position in fontIndexes, not a stored font index. For example,
			// with fontIndexes [0,1,2,3,5] an attribute of 4 stores 5. A non-integer value throws
			// FormatException, and a position past the list end throws
			// ArgumentOutOfRangeException.
			int fontIndex = global::System.Xml.XmlConvert.ToInt32(reader.Value);
			format.aeka((ushort)fontIndexes[fontIndex]);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("暑洤旘暍旚暑喞朰晞宨棲朡康晡旲晓", 7)))
		{
			int fillIndex = global::System.Xml.XmlConvert.ToInt32(reader.Value);
			global::MellaRio.Core.Spreadsheet.XlsFill xlsFill = fills[fillIndex];
			this.CopyFill(xlsFill, writer);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("暑洤旘暑揬朢旺", 7)))
		{
			int borderIndex = global::System.Xml.XmlConvert.ToInt32(reader.Value);
			// An index equal to Count is clamped to the last entry: with 3 borders, index 3 reads
			// borders[2]. Larger indexes throw ArgumentOutOfRangeException.
			if (borderIndex == borders.Count)
			{
				borderIndex = borders.Count - 1;
			}
			global::MellaRio.Core.Spreadsheet.Collections.XlsBordersCollection xlsBordersCollection = borders[borderIndex];
			this.WriteBorders(xlsBordersCollection, writer);
		}
	}

	private void WriteBorders(global::MellaRio.Core.Spreadsheet.Collections.XlsBordersCollection borders, BorderWriter writer)
	{
		if (borders == null)
		{
			throw new global::System.ArgumentNullException(RecordTableEnumerator.b("暦旈晐晦晙朄朡暘暘望暒朜暚晊", 12));
		}
		if (writer == null)
		{
			throw new global::System.ArgumentNullException(RecordTableEnumerator.b("", 12));
		}
		global::MellaRio.Core.IBorder border;
		// Each edge is handled the same way. If the collection has that border, it is written when
		// the writer's flag call returns true or when IsSameBorder reports a difference from the
		// writer's current color and style. Writing sets the flag, applies the color through apg
		// and then sets the edge's line style.
		border = borders[global::MellaRio.BordersLineType.EdgeLeft];
		if (border != null && (writer.__nb7a56873cd771f2c446d369b() || IsSameBorder(border, writer.__nc75cb66ae28d8ebc6eded002(), writer.__n96061e92f58e4bdcdee73df3())))
		{
			writer.__n4a44dc15364204a80fe80e90(true);
			writer.__nc75cb66ae28d8ebc6eded002().apg(border.OColor, true);
			writer.__n5feceb66ffc86f38d952786c(border.LineStyle);
		}
		border = borders[global::MellaRio.BordersLineType.EdgeRight];
		if (border != null && (writer.__nb7a56873cd771f2c446d369b() || IsSameBorder(border, writer.__n434c9b5ae514646bbd91b500(), writer.__n44cb730c420480a0477b505a())))
		{
			writer.__n4a44dc15364204a80fe80e90(true);
			writer.__n434c9b5ae514646bbd91b500().apg(border.OColor, true);
			writer.kqn(border.LineStyle);
		}
		border = borders[global::MellaRio.BordersLineType.EdgeTop];
		if (border != null && (writer.__nb7a56873cd771f2c446d369b() || IsSameBorder(border, writer.__nda4ea2a5506f2693eae190d9(), writer.__n7688b6ef52555962d008fff8())))
		{
			writer.__n4a44dc15364204a80fe80e90(true);
			writer.__nda4ea2a5506f2693eae190d9().apg(border.OColor, true);
			writer.krb(border.LineStyle);
		}
		border = borders[global::MellaRio.BordersLineType.EdgeBottom];
		if (border != null && (writer.__nb7a56873cd771f2c446d369b() || IsSameBorder(border, writer.__nc6f3ac57944a531490cd3990(), writer.__n3fdba35f04dc8c462986c992())))
		{
			writer.__n4a44dc15364204a80fe80e90(true);
			writer.__nc6f3ac57944a531490cd3990().apg(border.OColor, true);
			writer.__nef2d127de37b942baad06145(border.LineStyle);
		}
		// The two diagonals share the color returned by the same writer accessor, so when both are
		// written DiagonalUp's color is the one that remains. Each diagonal has its own style
		// comparison. ShowDiagonalLine is passed even when the color and style are not written.
		border = borders[global::MellaRio.BordersLineType.DiagonalDown];
		if (border != null)
		{
			if (writer.__nb7a56873cd771f2c446d369b() || IsSameBorder(border, writer.__neb1e33e8a81b697b75855af6(), writer.__n39fa9ec190eee7b6f4dff110()))
			{
				writer.__n4a44dc15364204a80fe80e90(true);
				writer.__neb1e33e8a81b697b75855af6().apg(border.OColor, true);
				writer.kqt(border.LineStyle);
			}
			writer.krb(border.ShowDiagonalLine);
		}
		border = borders[global::MellaRio.BordersLineType.DiagonalUp];
		if (border != null)
		{
			if (writer.__nb7a56873cd771f2c446d369b() || IsSameBorder(border, writer.__neb1e33e8a81b697b75855af6(), writer.__n2fca346db656187102ce806a()))
			{
				writer.__n4a44dc15364204a80fe80e90(true);
				writer.__neb1e33e8a81b697b75855af6().apg(border.OColor, true);
				writer.kqr(border.LineStyle);
			}
			writer.__n5feceb66ffc86f38d952786c(border.ShowDiagonalLine);
		}
	}

	private static bool IsSameBorder(global::MellaRio.Core.IBorder border, global::MellaRio.OColor color, global::MellaRio.LineStyleType lineStyle)
	{
		global::MellaRio.OColor oColor = border.OColor;
		// Returns true when the color type, the color value or the line style differs. Only when
		// all three match does it return false.
		return oColor.ColorType != color.ColorType || oColor.Value != color.Value || border.LineStyle != lineStyle;
	}

	private static void ReadRelation(global::System.Xml.XmlReader reader, global::MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations)
	{
		if (reader == null)
		{
			throw new global::System.ArgumentNullException(RecordTableEnumerator.b("", 11));
		}
		if (relations == null)
		{
			throw new global::System.ArgumentNullException(RecordTableEnumerator.b("", 11));
		}
		string text = null;
		string text2 = null;
		string text3 = null;
		bool flag = false;
		// A type attribute whose lowercase form contains this value is replaced by this value, so
		// every variant of that type is stored under one string.
		string knownType = RecordTableEnumerator.b("陙昜暊旛旍暐暞晤暎朠暑晥晙暏", 11);
		if (reader.MoveToAttribute(RecordTableEnumerator.b("陛櫤旤朵旍旚暏旾暚旚晦暒晠晐櫄旨暔晡旘", 11)))
		{
			text = reader.Value;
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("陛櫤旤昢暐晥朡暦暘朤旚昤晡朤旾朄", 11)))
		{
			text2 = reader.Value;
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("陙曤暏朤櫎暐暑旚暎暞旚晦暒晠晐櫄旨暔晡旘", 11)))
		{
			text3 = reader.Value;
			if (text3.ToLower().Contains(knownType))
			{
				text3 = knownType;
			}
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("陙暚暒櫍暔", 11)))
		{
			// The flag is true only when the value matches this string exactly, including case.
			flag = (reader.Value == RecordTableEnumerator.b("陘昤晐旤昦晤旜晠旍旈暞晦晤晙旜朗", 11));
		}
		RelationEntry relation = new RelationEntry(text3, text2, flag);
		// The entry is stored under the first attribute's value, which is null if that attribute
		// was missing.
		relations[text] = relation;
	}

	private void ReadWorksheets(global::System.Xml.XmlReader reader, global::MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations, ChartSeriesCollection chartSeries, string partPath)
	{
		if (reader == null)
		{
			throw new global::System.ArgumentNullException(RecordTableEnumerator.b("晡暐晦朱克晊朄旈", 3));
		}
		if (relations == null)
		{
			throw new global::System.ArgumentNullException(RecordTableEnumerator.b("晡暐晦朱克晊朄旈", 3));
		}
		// The reader must already be on the container element, otherwise XmlException is thrown
		// with the name of the element it is on.
		if (reader.LocalName != RecordTableEnumerator.b("晡暐晦朱克晊朄旈", 3))
		{
			throw new global::System.Xml.XmlException(RecordTableEnumerator.b("旙暏暚望旓朱暦朱朑暔朄晡旂旔昮暑昐晌暘朡晡晉旤朤曞狖朤旤暊昜暊旛旍暐暞晤暎朠玄", 3) + reader.Name);
		}
		// All three collections are cleared before reading, so the sheets read here replace the
		// workbook's existing ones.
		this.workbook.Objects.Clear();
		this.workbook.InnerWorksheets.Clear();
		this.workbook.InnerCharts.Clear();
		reader.Read();
		while (reader.NodeType != global::System.Xml.XmlNodeType.EndElement)
		{
			if (reader.NodeType == global::System.Xml.XmlNodeType.Element)
			{
				if (reader.LocalName != RecordTableEnumerator.b("晡暐晦朱克晊朄旈", 3))
				{
					throw new global::System.Xml.XmlException(RecordTableEnumerator.b("旊朤暐暞晤暎朠旛旊天晡昚晦曞暒昐晐晥昬", 3) + reader.Value);
				}
				// ReadWorksheet finishes with reader.Skip(), which moves the reader past the
				// element. That is how this loop advances on element nodes.
				this.ReadWorksheet(reader, relations, chartSeries, partPath);
			}
			else
			{
				reader.Read();
				// Any node that is not an element is stepped over. Reaching the matching end tag
				// reads one node further.
				if (reader.NodeType == global::System.Xml.XmlNodeType.EndElement && reader.Name == RecordTableEnumerator.b("晡暐晦朱克晊朄旈", 3))
				{
					reader.Read();
				}
			}
		}
		// This final read moves past the closing node of the container.
		reader.Read();
	}

	private void ReadWorksheet(global::System.Xml.XmlReader reader, global::MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations, ChartSeriesCollection chartSeries, string partPath)
	{
		if (reader == null)
		{
			throw new global::System.ArgumentNullException(RecordTableEnumerator.b("", 16));
		}
		if (relations == null)
		{
			throw new global::System.ArgumentNullException(RecordTableEnumerator.b("", 16));
		}
		string name = null;
		string state = null;
		string relationId = null;
		string sheetId = null;
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 16)))
		{
			name = reader.Value;
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 16)))
		{
			state = reader.Value;
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16)))
		{
			relationId = reader.Value;
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 16)))
		{
			sheetId = reader.Value;
		}
		// An entry whose state equals this constant and that has no relation id is skipped without
		// any relation lookup.
		if (RecordTableEnumerator.b("", 16).Equals(state) && string.IsNullOrEmpty(relationId))
		{
			return;
		}
		RelationEntry relation = relations[relationId];
		if (relation == null)
		{
			// A relation id with no entry in the collection is an error rather than a skip.
			throw new global::System.Xml.XmlException(RecordTableEnumerator.b("", 16));
		}
		// Entries whose relation type equals this value are ignored.
		if (relation.aecu() == RecordTableEnumerator.b("", 16))
		{
			return;
		}
		global::MellaRio.Core.Spreadsheet.XlsWorksheetBase sheet = null;
		if (name.StartsWith(RecordTableEnumerator.b("", 16)) || name.StartsWith(RecordTableEnumerator.b("", 16)))
		{
			return;
		}
		// The relation type decides which collection creates the sheet. Any other type throws
		// XmlException, with the type appended to the message.
		string relationType = relation.aecu();
		if (relationType != null && relationType == RecordTableEnumerator.b("", 16))
		{
			sheet = (global::MellaRio.Core.Spreadsheet.XlsWorksheetBase)this.workbook.InnerWorksheets.Add(name);
		}
		else if (relationType != null && relationType == RecordTableEnumerator.b("", 16))
		{
			sheet = (global::MellaRio.Core.Spreadsheet.XlsWorksheetBase)this.workbook.InnerCharts.Add(name);
		}
		else
		{
			throw new global::System.Xml.XmlException(RecordTableEnumerator.b("", 16) + relation.aecu());
		}
		sheet.DataHolder = new WorksheetDataHolder(chartSeries, relation, partPath);
		sheet.bpa.umn(relationId);
		sheet.bpa.ump(sheetId);
		// The sheet is marked as saved, since its content comes from the file being read.
		sheet.IsSaved = true;
		this.ApplyVisibility(sheet, state);
		// Removing the relation means that the entries still in the collection afterwards are the
		// ones no sheet used.
		relations.Remove(relationId);
		reader.Skip();
	}
}
