/*
 * Serializes a sheet's range cells to XML through an XmlTextWriter. WriteNode handles one cell: it
 * sorts the cell's parent record kind into flags, and those flags decide which child elements it
 * writes, in a fixed order, inside one element. It calls WriteFormula, WriteOptionalChild and
 * other writer helpers along the way. WriteChildren writes one sheet-level element from the
 * comment value of the first non-empty cell in the shared sheetContext. QualifyReference turns a
 * stream's reference text into a prefixed, quoted string, and all element and value names come
 * from RecordTableEnumerator.b.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Shapes;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Chart;
using MellaRio.Core.Spreadsheet.Charts.Trendlines;
internal partial class SheetXmlWriter2
{
	/// <summary>
	/// Each cell becomes one element, and the children appear in the output in the order of the
	/// write calls below, so a new child must go in at the right position rather than at the end.
	/// The cell's own index is written first, then `order` as given.
	/// </summary>
	private void WriteNode(System.Xml.XmlTextWriter writer, RangeCell cell, int order)
	{
		// Every optional section below depends on these flags, and one kind can set several of
		// them. For example, a kind that is both line and XY sets hasMarker and isXy, so it gets
		// marker properties once and also takes the XY branch for comment and formula.
		RecordKind kind = cell.GetParent().GetKind();
		bool invertible = AttributeRules.IsBarKind(kind) || AttributeRules.IsBubbleKind(kind);
		bool hasMarker = AttributeRules.IsLineKind(kind) || AttributeRules.IsScatterKind(kind);
		bool hasExplosion = AttributeRules.IsPieKind(kind) || AttributeRules.IsDoughnutKind(kind);
		bool hasPictureOptions = AttributeRules.IsAreaKind(kind);
		bool isXy = AttributeRules.IsXyKind(kind);
		bool isThreeD = ValueFormatter.IsThreeDKind(kind);
		bool isValueOnly = AttributeRules.IsValueOnlyKind(kind);
		bool hasShape = AttributeRules.IsShapeKind(kind);
		AttributeRules.IsSurfaceKind(kind);
		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
		this.WriteListElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), ValueFormatter.FormatNumber(cell.GetIndex()));
		this.WriteListElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), ValueFormatter.FormatNumber(order));
		this.WriteCellText(writer, cell);
		// Combined kinds normalize their drawing list in place before it is written, so the
		// drawing relation reflects the normalized list.
		if (kind == RecordKind.Combined || kind == RecordKind.CombinedStacked)
		{
			cell.DrawingList().Normalize();
		}
		this.WriteDrawingRelation(writer, cell.DrawingList());
		// Only pie and doughnut kinds write explosion at series level; points below repeat it only
		// where their value differs.
		if (hasExplosion)
		{
			this.WriteListElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), ValueFormatter.FormatNumber(cell.GetExplosion()));
		}
		if (invertible || isValueOnly)
		{
			// One of two values is written, chosen by whether formatting is enabled. The raw XML
			// is written verbatim right after, only when formatting is enabled and RawXml is not
			// null, so it must already be well formed.
			this.WriteListElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), cell.GetFormatting().IsEnabled() ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) : MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
			if (cell.GetFormatting().IsEnabled() && cell.attributes.RawXml != null)
			{
				writer.WriteRaw(cell.attributes.RawXml);
			}
		}
		// Bar, bubble and area kinds get the picture fill options, but WriteFormula writes nothing
		// unless the fill is a non-empty picture fill.
		if (invertible || hasPictureOptions)
		{
			this.WriteFormula(writer, cell);
		}
		// Cell format properties are written only when PeekCellFormat returns a format, and the
		// hidden flag is passed along with it.
		if ((hasMarker || isXy || isThreeD) && cell.PeekCellFormat() != null)
		{
			this.WriteProperty(writer, cell.GetCellFormat(), cell.IsHiddenCell(), cell);
		}
		if (cell.PeekNotes() != null)
		{
			// Each non-default point becomes its own child holding its index, then optional
			// explosion, inversion value, drawing relation and marker. Default points are skipped,
			// so the written indices can have gaps.
			NodeCollection points = cell.Notes();
			for (int i = 0; i < points.Count(); i++)
			{
				BoundsSource point = points.GetAt(i);
				if (point.IsDefault())
				{
					continue;
				}
				writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), (string)null);
				this.WriteListElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), ValueFormatter.FormatNumber(point.Index));
				// Example: with series explosion 10, a point at 25 writes 25, while a point at 10
				// writes no explosion entry.
				if (hasExplosion && point.GetExplosion() != cell.GetExplosion())
				{
					this.WriteListElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), ValueFormatter.FormatNumber(point.GetExplosion()));
				}
				if (invertible)
				{
					this.WriteListElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), point.GetFormat().IsEnabled() ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) : MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
				}
				this.WriteDrawingRelation(writer, point.GetDrawing());
				if ((hasMarker || isXy || isThreeD) && point.PeekMarker() != null)
				{
					this.WriteProperty(writer, point.GetMarker(), point.IsMarkerHidden(), point);
				}
				writer.WriteEndElement();
			}
		}
		this.WriteContainer(writer, cell);
		// Merged ranges are skipped for pie, doughnut and 3D kinds, and also when the collection
		// exists but is empty.
		if (!hasExplosion && !isThreeD && cell.PeekMergedRanges() != null && cell.MergedRanges().Count > 0)
		{
			this.WriteRows(writer, cell.MergedRanges());
		}
		if (!hasExplosion && !isThreeD && cell.PeekFillStyle() != null && cell.FillStyle().GetAlignment() != AlignmentKind2.None)
		{
			this.WriteTableProperties(writer, cell.FillStyle());
		}
		if (isXy && cell.PeekBorderStyle() != null && cell.BorderStyle().GetAlignment() != AlignmentKind2.None)
		{
			this.WriteTableProperties(writer, cell.BorderStyle());
		}
		// XY and value-only kinds write the comment value and the formula, each in its own
		// wrapper, with the first flag true only for the comment. Other kinds hand this part to
		// WriteOptionalChild and WriteSection instead.
		if (isXy || isValueOnly)
		{
			if (cell.GetCommentValue() != null)
			{
				writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), (string)null);
				this.WriteNode(writer, cell.GetCommentValue(), true, false);
				writer.WriteEndElement();
			}
			if (cell.GetFormula() != null)
			{
				writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), (string)null);
				this.WriteNode(writer, cell.GetFormula(), false, false);
				writer.WriteEndElement();
			}
		}
		else
		{
			this.WriteOptionalChild(writer, cell);
			this.WriteSection(writer, cell);
		}
		if (isValueOnly)
		{
			if (cell.GetErrorMessageValue() != null)
			{
				writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), (string)null);
				this.WriteNode(writer, cell.GetErrorMessageValue(), false, false);
				writer.WriteEndElement();
			}
			// Only value-only kinds write the visibility entry, and only when the cell is visible.
			if (cell.IsVisibleCell())
			{
				this.WriteListElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
			}
		}
		// Marker and XY kinds always write this entry, with its value picked by HasValidation.
		if (hasMarker || isXy)
		{
			if (cell.HasValidation())
			{
				this.WriteListElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
			}
			else
			{
				this.WriteListElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
			}
		}
		// Shape is written only for bar or bubble kinds that are also shape kinds, and it is
		// skipped when FormatEnum returns null for it.
		if (invertible && hasShape)
		{
			string shape = ValueFormatter.FormatEnum(cell.GetShape());
			if (shape != null)
			{
				this.WriteListElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), shape);
			}
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes the picture fill options element only when formatting exists, its border style is
	/// Custom, its fill mode is Picture and the formula info is not empty; in every other case
	/// nothing is written.
	/// </summary>
	private void WriteFormula(XmlTextWriter writer, RangeCell cell)
	{
		if (cell.PeekFormattingStyle() != null && cell.GetFormatting().GetBorderStyle() == BorderStyle8.Custom && cell.GetFormatting().GetFill().GetFillMode() == FillMode.Picture)
		{
			FormulaInfo info = cell.GetFormatting().GetFill().GetFormulaInfo();
			if (!info.IsEmpty())
			{
				FlagsRecord3 flags = info.GetFlags();
				writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), (string)null);
				// Each option entry is written when its flag is absent, so a set flag produces no
				// entry.
				if (!flags.HasOptionA())
				{
					WriteListElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
				}
				if (!flags.HasOptionB())
				{
					WriteListElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
				}
				if (!flags.HasOptionC())
				{
					WriteListElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
				}
				string text = ValueFormatter.FormatEnum(flags.GetMode());
				WriteListElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), text);
				// The unit entry follows the mode only when the mode is Scaled.
				if (flags.GetMode() == FillType3.Scaled)
				{
					WriteListElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), ValueFormatter.FormatEnum(flags.GetUnit()));
				}
				writer.WriteEndElement();
			}
		}
	}

	/// <summary>
	/// Only the first non-empty cell is examined. If its comment value is null, the loop has
	/// already stopped and no element is written, even when later cells have a comment value.
	/// </summary>
	private void WriteChildren(XmlTextWriter writer)
	{
		BinaryStream stream = null;
		foreach (RangeCell cell in this.sheetContext.GetCells())
		{
			if (!cell.IsEmptyCell())
			{
				stream = cell.GetCommentValue();
				break;
			}
		}
		if (stream != null)
		{
			writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), (string)null);
			this.WriteNode(writer, stream, true, false);
			writer.WriteEndElement();
		}
	}

	/// <summary>
	/// SheetValueConverter compares the stream against the sheet settings to get the mismatch flag,
	/// which is passed to WriteNode with the first flag true.
	/// </summary>
	private void WriteOptionalChild(System.Xml.XmlTextWriter writer, RangeCell cell)
	{
		BinaryStream stream = cell.GetCommentValue();
		if (stream != null)
		{
			writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), (string)null);
			bool mismatch = SheetValueConverter.HasMismatch(stream, this.sheetContext.GetSettings());
			this.WriteNode(writer, stream, true, mismatch);
			writer.WriteEndElement();
		}
	}

	/// <summary>
	/// Returns null when the stream has no reference text.
	/// </summary>
	private string QualifyReference(BinaryStream stream)
	{
		string text = stream.GetReferenceText();
		if (text != null)
		{
			// A reference with no '!' gets a prefix, and a leading '=' is dropped first. For
			// example, "=A1" and "A1" both become the prefix followed by "A1".
			if (stream.GetCellType() == CellType.Reference && text.IndexOf('!') == -1)
			{
				if (text[0] == '=')
				{
					text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19) + text.Substring(1);
				}
				else
				{
					text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19) + text;
				}
			}
			// After quoting, only Literal and List types are changed any further.
			text = ValueFormatter.QuoteReference(text);
			if (stream.GetCellType() != CellType.Literal && stream.GetCellType() != CellType.List)
			{
				return text;
			}
			// Literal or List text that starts with '(' or '{', or contains no comma, is returned
			// as it is. Text such as "1,2" gets the same piece added before and after it.
			if (text[0] == '(' || text.IndexOf(',') == -1 || text[0] == '{')
			{
				return text;
			}
			text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19) + text + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19);
			return text;
		}
		return null;
	}
}
