/*
 * Copies parsed border settings into an extended-format record and reads workbook relationship and
 * sheet-list XML into the workbook object held in asmd. ReadRelation fills a RelationsCollection
 * keyed by relationship id. ReadWorksheets then walks the sheet-list child elements and passes
 * each to ReadSheetEntry, which looks up that sheet's relation, creates a worksheet or chart
 * sheet, and removes the used relation from the collection. Relations must therefore be read
 * before the sheet list. WriteBorders uses IsSameBorder to decide, edge by edge, whether to
 * overwrite the record's border color and line style.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class WorksheetXmlReader
{
	/// <summary>
	/// Each edge is copied only when the record already reports a border change or the incoming
	/// border differs from what the record holds. Any copy also sets the include-border flag. An
	/// absent edge (null) leaves the record's values untouched.
	/// </summary>
	private void WriteBorders(XlsBordersCollection borders, XfRecord xf)
	{
		if (borders == null)
		{
			throw new ArgumentNullException("borders");
		}
		if (xf == null)
		{
			throw new ArgumentNullException("xf");
		}

		IBorder border = borders[BordersLineType.EdgeLeft];
		if (border != null && (xf.IsBorderChanged() || IsSameBorder(border, xf.LeftBorderColor(), xf.LeftBorderLineStyle())))
		{
			xf.SetIncludeBorder(true);
			xf.LeftBorderColor().CopyFrom(border.OColor, true);
			xf.SetLeftBorderLineStyle(border.LineStyle);
		}

		border = borders[BordersLineType.EdgeRight];
		if (border != null && (xf.IsBorderChanged() || IsSameBorder(border, xf.RightBorderColor(), xf.RightBorderLineStyle())))
		{
			xf.SetIncludeBorder(true);
			xf.RightBorderColor().CopyFrom(border.OColor, true);
			xf.SetRightBorderLineStyle(border.LineStyle);
		}

		border = borders[BordersLineType.EdgeTop];
		if (border != null && (xf.IsBorderChanged() || IsSameBorder(border, xf.TopBorderColor(), xf.TopBorderLineStyle())))
		{
			xf.SetIncludeBorder(true);
			xf.TopBorderColor().CopyFrom(border.OColor, true);
			xf.SetTopBorderLineStyle(border.LineStyle);
		}

		border = borders[BordersLineType.EdgeBottom];
		if (border != null && (xf.IsBorderChanged() || IsSameBorder(border, xf.BottomBorderColor(), xf.BottomBorderLineStyle())))
		{
			xf.SetIncludeBorder(true);
			xf.BottomBorderColor().CopyFrom(border.OColor, true);
			xf.SetBottomBorderLineStyle(border.LineStyle);
		}

		// Both diagonals write into the single DiagonalBorderColor, so when both are applied the
		// DiagonalUp color, copied last, is the one kept. The show-diagonal flag is set whenever
		// the border exists, even if its color and style were not copied.
		border = borders[BordersLineType.DiagonalDown];
		if (border != null)
		{
			if (xf.IsBorderChanged() || IsSameBorder(border, xf.DiagonalBorderColor(), xf.DiagonalDownLineStyle()))
			{
				xf.SetIncludeBorder(true);
				xf.DiagonalBorderColor().CopyFrom(border.OColor, true);
				xf.SetDiagonalDownLineStyle(border.LineStyle);
			}
			xf.SetShowDiagonalDown(border.ShowDiagonalLine);
		}

		border = borders[BordersLineType.DiagonalUp];
		if (border != null)
		{
			if (xf.IsBorderChanged() || IsSameBorder(border, xf.DiagonalBorderColor(), xf.DiagonalUpLineStyle()))
			{
				xf.SetIncludeBorder(true);
				xf.DiagonalBorderColor().CopyFrom(border.OColor, true);
				xf.SetDiagonalUpLineStyle(border.LineStyle);
			}
			xf.SetShowDiagonalUp(border.ShowDiagonalLine);
		}
	}

	/// <summary>
	/// Returns true when the border differs from the given color and style, despite the name. Color
	/// type is compared first, then color value, then line style. For example, equal type and value
	/// with Thin versus Medium line styles returns true.
	/// </summary>
	private static bool IsSameBorder(IBorder border, OColor color, LineStyleType lineStyle)
	{
		OColor borderColor = border.OColor;
		if (borderColor.ColorType != color.ColorType)
		{
			return true;
		}
		if (borderColor.Value != color.Value)
		{
			return true;
		}
		return border.LineStyle != lineStyle;
	}

	/// <summary>
	/// Attributes that are missing stay null, or false for TargetMode. TargetMode counts as
	/// external only for the exact, case-sensitive value "External".
	/// </summary>
	private static void ReadRelation(XmlReader reader, RelationsCollection relations)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (relations == null)
		{
			throw new ArgumentNullException("relations");
		}

		string id = null;
		string target = null;
		string type = null;
		bool isExternal = false;
		string runtimeType = "runtime";

		if (reader.MoveToAttribute("Id"))
		{
			id = reader.Value;
		}
		if (reader.MoveToAttribute("Target"))
		{
			target = reader.Value;
		}
		if (reader.MoveToAttribute("Type"))
		{
			type = reader.Value;
			// Any type whose lowercase form contains "runtime" is replaced by the bare string
			// "runtime". That normalized value is what gets stored in the entry.
			if (type.ToLower().Contains(runtimeType))
			{
				type = runtimeType;
			}
		}
		if (reader.MoveToAttribute("TargetMode"))
		{
			isExternal = reader.Value == "External";
		}

		RelationEntry relation = new RelationEntry(type, target, isExternal);
		relations[id] = relation;

		// Only hyperlink relationships are also recorded in asmo, with the type as key and the
		// relationship id as value.
		if (type != null && type.Contains("http://schemas.openxmlformats.org/officeDocument/2006/relationships/hyperlink"))
		{
			asmo.Add(type, id);
		}
	}

	/// <summary>
	/// The reader must be positioned on the container element. The asmd sheet, chart and object
	/// collections are cleared first, so the sheets are rebuilt from this XML alone.
	/// </summary>
	private void ReadWorksheets(XmlReader reader, RelationsCollection relations, WorkbookSerializer chartData, string path)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (relations == null)
		{
			throw new ArgumentNullException("relations");
		}
		if (reader.LocalName != "sheetPr")
		{
			throw new XmlException("sheetPr" + reader.Name);
		}

		asmd.Objects.Clear();
		asmd.InnerWorksheets.Clear();
		asmd.InnerCharts.Clear();
		reader.Read();

		// ReadSheetEntry ends each element with Skip, which moves the reader forward. The loop
		// ends at the container's end element, and the final Read consumes it.
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				if (reader.LocalName != "sheetPr")
				{
					throw new XmlException("sheetPr" + reader.Value);
				}
				ReadSheetEntry(reader, relations, chartData, path);
			}
			else
			{
				reader.Read();
				if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "sheetPr")
				{
					reader.Read();
				}
			}
		}
		reader.Read();
	}

	private void ReadSheetEntry(XmlReader reader, RelationsCollection relations, WorkbookSerializer chartData, string path)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (relations == null)
		{
			throw new ArgumentNullException("relations");
		}

		string name = null;
		string state = null;
		string relationId = null;
		string sheetId = null;

		if (reader.MoveToAttribute("name"))
		{
			name = reader.Value;
		}
		if (reader.MoveToAttribute("state"))
		{
			state = reader.Value;
		}
		// The relationship id comes from the namespaced attribute, while the plain attribute of
		// the same local name supplies the sheet id.
		if (reader.MoveToAttribute("sheetId", "http://schemas.openxmlformats.org/officeDocument/2006/relationships"))
		{
			relationId = reader.Value;
		}
		if (reader.MoveToAttribute("sheetId"))
		{
			sheetId = reader.Value;
		}

		// A very hidden entry with no relationship id is skipped before the relation lookup, so it
		// cannot cause the missing r:id exception.
		if ("veryHidden".Equals(state) && string.IsNullOrEmpty(relationId))
		{
			reader.Skip();
			return;
		}

		RelationEntry relation = relations[relationId];
		if (relation == null)
		{
			throw new XmlException("r:id");
		}
		if (relation.GetRelationType() == "Id")
		{
			reader.Skip();
			return;
		}
		// Entries whose names begin with these prefixes are skipped, so no sheet is created for
		// them.
		if (name.StartsWith("localSheetId") || name.StartsWith("pane"))
		{
			reader.Skip();
			return;
		}

		XlsWorksheetBase sheet;
		string type = relation.GetRelationType();
		if (type == "sheet")
		{
			sheet = (XlsWorksheetBase)asmd.InnerWorksheets.Add(name);
		}
		else if (type == "chartsheet")
		{
			sheet = (XlsWorksheetBase)asmd.InnerCharts.Add(name);
		}
		else
		{
			throw new XmlException("sheet" + relation.GetRelationType());
		}

		sheet.DataHolder = new WorksheetDataHolder(chartData, relation, path);
		sheet.SheetInfo.SetRelationId(relationId);
		sheet.SheetInfo.SetSheetId(sheetId);
		sheet.IsSaved = true;
		ApplyVisibility(sheet, state);
		// Removing the consumed relation leaves only relations that no sheet has used yet.
		relations.Remove(relationId);
		reader.Skip();
	}

	/// <summary>
	/// A null state keeps the sheet's current visibility. Any value other than the three known
	/// states throws.
	/// </summary>
	private void ApplyVisibility(XlsWorksheetBase sheet, string state)
	{
		if (state == null)
		{
			return;
		}
		if (state == "hidden")
		{
			sheet.Visibility = WorksheetVisibility.Hidden;
			return;
		}
		if (state == "veryHidden")
		{
			sheet.Visibility = WorksheetVisibility.StrongHidden;
			return;
		}
		if (state == "visible")
		{
			sheet.Visibility = WorksheetVisibility.Visible;
			return;
		}
		throw new ArgumentException("state");
	}
}
