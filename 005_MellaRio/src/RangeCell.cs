/*
 * RangeCell keeps one cell's value text, its three parsed token streams (formula, comment, error
 * message) and a set of child objects that are created only when first needed. Most display and
 * layout properties are not stored on the cell. They are forwarded to a DrawingObject that lives
 * in the workbook's Drawings collection and can be shared by many cells. Formatting reads first
 * look at the cell's own CellRecord3 and, when that is absent or silent, fall back to the shared
 * drawing's group record. SetCellKind and SetEmptyCell move the cell between shared drawings: they
 * reuse a match, convert a compatible one or create a new one. CopyFrom rebuilds every parsed
 * stream against this cell's own contexts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Text;
using System.Xml;
using System.Runtime.CompilerServices;
using MellaRio.Core;
using MellaRio.Core.Collections;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.ConditionalFormatting;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.HtmlExport.Attributes;
using MellaRio.Core.Spreadsheet.HtmlExport;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.PivotTables;
using MellaRio.Core.Spreadsheet.Theme;
using MellaRio.Core.Spreadsheet.QueryTables;
using MellaRio.Core.Spreadsheet.Rendering;
using MellaRio;
using MellaRio.Core.Spreadsheet.Formatting;
using MellaRio.Core.Spreadsheet.Autofilters;
using MellaRio.Core.Spreadsheet.ExternalLinks;
using MellaRio.Core.Spreadsheet.Styles;
internal class RangeCell
{
	/// <summary>
	/// Stored position returned by GetIndex. It is separate from GetColumnIndex, which finds the
	/// cell's actual slot by scanning the owning collection.
	/// </summary>
	private int index;

	private NodeCollection notes;

	/// <summary>
	/// Cell-specific formatting record, created on first use by Formatting(). While it is null,
	/// most readers fall back to the shared drawing's group record.
	/// </summary>
	private CellRecord3 formatting;

	internal TextHolder attributes;

	private CellCollection cells;

	/// <summary>
	/// Holds null, a plain string or a byte[] of parsed formula tokens. GetValueText treats any
	/// other type as empty, and CopyFrom does not copy it.
	/// </summary>
	private object value;

	internal string formulaText;

	/// <summary>
	/// Parsed streams for the three text properties. Each is null when its text was null, blank or
	/// only "=".
	/// </summary>
	private BinaryStream formula;

	private BinaryStream comment;

	private BinaryStream errorMessage;

	private EntryList5 mergedRanges;

	internal int rank;

	private BorderRecord2 validationRule;

	/// <summary>
	/// Shared with other cells through the workbook's Drawings collection, so forwarding setters
	/// below affect every cell pointing at the same instance. Most members dereference it without a
	/// check, so it must be assigned through SetDrawing or CopyFrom before use.
	/// </summary>
	private DrawingObject drawing;

	private bool changed;

	private BorderStyle7 borderStyle;

	private BorderStyle7 fillStyle;

	private bool processed;

	private bool marked;

	private bool selected;

	private CellRange3 range;

	private AttributeNode extent;

	private ChartGroup2 shapeList;

	private ChartGroup2 drawingList;

	/// <summary>
	/// -1 means unset, and GetOutlineLevel then falls back to the stored index.
	/// </summary>
	private int outlineLevel = -1;

	private string tag = "";

	private bool isActive = true;

	internal int sortKey = -1;

	/// <summary>
	/// Only the index, the owner and the attribute holder are set here. The sheet and workbook
	/// contexts are later reached through the owning collection.
	/// </summary>
	internal RangeCell(SheetContext3 sheet, CellCollection owner, int cellIndex)
	{
		index = cellIndex;
		cells = owner;
		attributes = new TextHolder();
	}

	public int GetIndex()
	{
		return index;
	}

	public void SetIndex(int newIndex)
	{
		index = newIndex;
	}

	/// <summary>
	/// For example, with outlineLevel still -1 and index 5 this returns 5; after SetOutlineLevel(2)
	/// it returns 2.
	/// </summary>
	internal int GetOutlineLevel()
	{
		if (outlineLevel == -1)
		{
			return GetIndex();
		}
		return outlineLevel;
	}

	internal void SetOutlineLevel(int level)
	{
		outlineLevel = level;
	}

	/// <summary>
	/// Negative offset example: a cell at column 3 with offset -5 gives a target of -2, clamped to
	/// 0, so ShiftBackward(3, 0) runs. Positive example: column 2, offset 3 and 10 cells give
	/// ShiftForward(2, 6). An offset of zero takes the forward branch with end = start + 1.
	/// </summary>
	public void ShiftCells(int offset)
	{
		if (offset < 0)
		{
			int from = GetColumnIndex();
			int to = GetColumnIndex() + offset;
			if (to < 0)
			{
				to = 0;
			}
			cells.ShiftBackward(from, to);
			return;
		}
		int start = GetColumnIndex();
		int end = start + offset + 1;
		if (end >= cells.Count)
		{
			end = cells.Count - 1;
		}
		cells.ShiftForward(start, end);
	}

	/// <summary>
	/// Created on first request; PeekNotes returns the current collection, possibly null, without
	/// creating one.
	/// </summary>
	public NodeCollection Notes()
	{
		if (notes == null)
		{
			notes = new NodeCollection(this);
		}
		return notes;
	}

	internal NodeCollection PeekNotes()
	{
		return notes;
	}

	internal void ClearNotes()
	{
		notes = null;
	}

	/// <summary>
	/// Goes through Formatting(), so reading this creates the cell's own record if it did not
	/// exist.
	/// </summary>
	public CellFormat7 GetFormatting()
	{
		return Formatting().Format();
	}

	internal CellFormat7 PeekFormattingStyle()
	{
		if (formatting == null)
		{
			return null;
		}
		return formatting.PeekFormat();
	}

	public AttributeNode GetPrimaryStyle()
	{
		return Formatting().PrimaryStyle();
	}

	public AttributeNode GetPrimaryStyleValue()
	{
		return Formatting().PrimaryStyle();
	}

	internal AttributeNode PeekSecondaryStyle()
	{
		if (formatting == null)
		{
			return null;
		}
		return formatting.SecondaryStyle();
	}

	/// <summary>
	/// On first call the new record is seeded from the drawing's group record when there is one, so
	/// later edits start from the inherited settings instead of blanks.
	/// </summary>
	internal CellRecord3 Formatting()
	{
		if (formatting == null)
		{
			formatting = new CellRecord3(this);
			if (drawing.Group() != null)
			{
				formatting.CopyFrom(drawing.Group());
			}
		}
		return formatting;
	}

	internal void SetFormatting(CellRecord3 record)
	{
		formatting = record;
	}

	internal CellRecord3 PeekFormatting()
	{
		return formatting;
	}

	internal CellCollection GetRowTable()
	{
		return cells;
	}

	internal SheetContext3 GetSheetContext()
	{
		return cells.GetSheetContext();
	}

	internal WorkbookContext GetColumnTable()
	{
		return cells.GetWorkbookContext();
	}

	/// <summary>
	/// Strings come back as stored. Token arrays are turned back into text by the sheet's
	/// formatter. Null, or any other stored type, yields an empty string.
	/// </summary>
	public string GetValueText()
	{
		if (value == null)
		{
			return "";
		}
		if (value is string)
		{
			return (string)value;
		}
		if (!(value is byte[]))
		{
			return "";
		}
		byte[] data = (byte[])value;
		return GetSheetContext().Formatter().FormatTokens(-1, -1, data, 0, 0, false);
	}

	/// <summary>
	/// Text is trimmed before testing. Null clears the value. Blank text stores "" in both value
	/// and formulaText. Text not starting with '=' is stored as a literal string. " =A1+1 " is
	/// parsed as "A1+1" and stored as token bytes. formulaText is reset to null first in every
	/// non-blank case.
	/// </summary>
	public void SetFormulaText(string text)
	{
		formulaText = null;
		if (text == null)
		{
			value = null;
			return;
		}
		string trimmed = text.Trim();
		if (trimmed == "")
		{
			value = "";
			formulaText = "";
			return;
		}
		if (trimmed[0] != '=')
		{
			value = trimmed;
			return;
		}
		trimmed = trimmed.Substring(1);
		BinaryStream parsed = FormulaFactory.Parse(GetSheetContext(), GetColumnTable(), trimmed);
		value = parsed.ToTokens();
	}

	internal void SetValue(object newValue)
	{
		value = newValue;
	}

	internal object GetValue()
	{
		return value;
	}

	public string GetTag()
	{
		return tag;
	}

	internal void SetTag(string newTag)
	{
		tag = newTag;
	}

	/// <summary>
	/// Zero when no formula has been set.
	/// </summary>
	public int GetFormulaLength()
	{
		if (formula == null)
		{
			return 0;
		}
		return formula.Length();
	}

	public bool HasFormulaRange()
	{
		return !(formula.StartToken() == formula.EndToken());
	}

	public string GetLinkTarget()
	{
		if (formula == null)
		{
			return null;
		}
		return formula.ToText();
	}

	/// <summary>
	/// Clearing through null or blank input only drops the stream. A successful parse also marks
	/// the cell changed and truncates any notes.
	/// </summary>
	public void SetFormula(string text)
	{
		string normalized = NormalizeFormula(text);
		if (normalized == null || normalized == "")
		{
			formula = null;
			return;
		}
		formula = FormulaFactory.Parse(GetSheetContext(), GetColumnTable(), normalized);
		changed = true;
		if (notes != null)
		{
			notes.TruncateAt();
		}
	}

	/// <summary>
	/// Examples: null, "  " and "=" give null; " =SUM(A1) " gives "SUM(A1)"; "A1" stays "A1". Only
	/// one leading '=' is removed, so "==A1" gives "=A1".
	/// </summary>
	private string NormalizeFormula(string text)
	{
		if (text == null)
		{
			return null;
		}
		text = text.Trim();
		if (text == "")
		{
			return null;
		}
		if (text[0] == '=')
		{
			text = text.Substring(1);
		}
		if (text == "")
		{
			return null;
		}
		return text;
	}

	internal BinaryStream GetFormula()
	{
		return formula;
	}

	internal void SetFormula(BinaryStream stream)
	{
		formula = stream;
	}

	public string GetComment()
	{
		if (comment == null)
		{
			return null;
		}
		return comment.ToText();
	}

	/// <summary>
	/// Uses the same normalization and parser as SetFormula, so comment text is stored as a parsed
	/// stream, not as a raw string.
	/// </summary>
	public void SetComment(string text)
	{
		string normalized = NormalizeFormula(text);
		if (normalized == null || normalized == "")
		{
			comment = null;
			return;
		}
		comment = FormulaFactory.Parse(GetSheetContext(), GetColumnTable(), normalized);
	}

	internal BinaryStream GetCommentValue()
	{
		return comment;
	}

	internal void SetComment(BinaryStream stream)
	{
		comment = stream;
	}

	public string GetErrorMessage()
	{
		if (errorMessage == null)
		{
			return null;
		}
		return errorMessage.ToText();
	}

	public void SetErrorMessage(string text)
	{
		string normalized = NormalizeFormula(text);
		if (normalized == null || normalized == "")
		{
			errorMessage = null;
			return;
		}
		errorMessage = FormulaFactory.Parse(GetSheetContext(), GetColumnTable(), normalized);
	}

	internal BinaryStream GetErrorMessageValue()
	{
		return errorMessage;
	}

	internal void SetErrorMessage(BinaryStream stream)
	{
		errorMessage = stream;
	}

	public EntryList5 MergedRanges()
	{
		if (mergedRanges == null)
		{
			mergedRanges = new EntryList5(this);
		}
		return mergedRanges;
	}

	internal EntryList5 PeekMergedRanges()
	{
		return mergedRanges;
	}

	/// <summary>
	/// The cell's own answer is used only when its record carries its own validation setting.
	/// Otherwise the shared drawing's group decides, and the result is false when there is no
	/// group.
	/// </summary>
	public bool HasValidation()
	{
		if (formatting != null && formatting.HasOwnValidation())
		{
			return Formatting().HasValidation();
		}
		if (drawing.GetGroup() == null)
		{
			return false;
		}
		return drawing.Group().HasValidation();
	}

	public void SetPrimaryStyleEnabled(bool enabled)
	{
		Formatting().SetPrimaryStyleEnabled(enabled);
	}

	/// <summary>
	/// Only the cell's own record is consulted, with no fallback to the drawing group. A cell
	/// without its own record reports false.
	/// </summary>
	public bool IsHiddenCell()
	{
		if (formatting == null)
		{
			return false;
		}
		return Formatting().IsHidden();
	}

	public void SetLocked(bool locked)
	{
		Formatting().SetLocked(locked);
	}

	/// <summary>
	/// Kinds that are not formattable always report false. After that the own record wins only when
	/// it has a visibility setting; otherwise the drawing group decides.
	/// </summary>
	public bool IsVisibleCell()
	{
		if (!AttributeRules.IsFormattable(GetCellKind()))
		{
			return false;
		}
		if (formatting != null && formatting.HasVisibility())
		{
			return Formatting().IsVisible();
		}
		if (drawing.Group() == null)
		{
			return false;
		}
		return drawing.Group().IsVisible();
	}

	/// <summary>
	/// Silently ignored for kinds that are not formattable.
	/// </summary>
	public void SetVisibleCell(bool visible)
	{
		if (AttributeRules.IsFormattable(GetCellKind()))
		{
			Formatting().SetVisible(visible);
		}
	}

	/// <summary>
	/// Any existing own record wins here, with no per-setting check. Otherwise the drawing group is
	/// used, and General is the final default.
	/// </summary>
	public CellAlignment GetAlignment()
	{
		if (!AttributeRules.HasAlignment(GetCellKind()))
		{
			return CellAlignment.General;
		}
		if (formatting != null)
		{
			return Formatting().Alignment();
		}
		if (drawing.Group() != null)
		{
			return drawing.Group().Alignment();
		}
		return CellAlignment.General;
	}

	public void SetAlignment(CellAlignment alignment)
	{
		if (AttributeRules.HasAlignment(GetCellKind()))
		{
			Formatting().SetAlignment(alignment);
		}
	}

	/// <summary>
	/// Skips the HasAlignment kind check that SetAlignment applies.
	/// </summary>
	internal void SetAlignmentUnchecked(CellAlignment alignment)
	{
		Formatting().SetAlignmentDirect(alignment);
	}

	/// <summary>
	/// Same result and kind checks as GetAlignment and SetAlignment.
	/// </summary>
	public CellAlignment GetValidationRule()
	{
		return GetAlignment();
	}

	public void SetValidationRule(CellAlignment alignment)
	{
		SetAlignment(alignment);
	}

	/// <summary>
	/// The drawing is looked up by the source drawing's index in this cell's workbook collection,
	/// so both collections must line up by index. Notes and merged ranges are copied only when the
	/// source has entries; otherwise the target's existing ones stay. marked, selected, range,
	/// outlineLevel, tag, rank, attributes and drawingList are not copied. extent is shared by
	/// reference.
	/// </summary>
	internal void CopyFrom(RangeCell source, CopyOptions options)
	{
		SetDrawing(cells.Workbook().Drawings.GetAt(source.GetDrawing().Index()));
		if (source.formatting != null)
		{
			formatting = new CellRecord3(this);
			formatting.CopyFrom(source.formatting);
		}
		if (source.borderStyle != null)
		{
			BorderStyle().CopyFrom(source.BorderStyle());
		}
		if (source.fillStyle != null)
		{
			FillStyle().CopyFrom(source.FillStyle());
		}
		// A token array is loaded into a stream bound to the source contexts. It is then copied
		// into a stream bound to this cell's contexts, using the source's reference context, so
		// references are rewritten for the target.
		if (source.value != null)
		{
			formulaText = source.formulaText;
			if (source.value is string)
			{
				value = source.value;
			}
			else if (source.value is byte[])
			{
				BinaryStream sourceStream = FormulaFactory.Create(source.GetSheetContext(), source.GetColumnTable());
				sourceStream.Load((byte[])source.value);
				BinaryStream targetStream = FormulaFactory.Create(GetSheetContext(), GetColumnTable());
				targetStream.CopyFrom(sourceStream, source.GetColumnTable().ReferenceContext(), options);
				value = targetStream.ToTokens();
			}
		}
		// These three streams are rebuilt against this cell's contexts, using this cell's
		// reference context.
		if (source.formula != null)
		{
			formula = FormulaFactory.Create(GetSheetContext(), GetColumnTable());
			formula.CopyFrom(source.formula, GetColumnTable().ReferenceContext(), options);
		}
		if (source.comment != null)
		{
			comment = FormulaFactory.Create(GetSheetContext(), GetColumnTable());
			comment.CopyFrom(source.comment, GetColumnTable().ReferenceContext(), options);
		}
		if (source.errorMessage != null)
		{
			errorMessage = FormulaFactory.Create(GetSheetContext(), GetColumnTable());
			errorMessage.CopyFrom(source.errorMessage, GetColumnTable().ReferenceContext(), options);
		}
		// A source without a rule clears the target's rule; otherwise an existing target rule is
		// reused and overwritten.
		if (source.validationRule == null)
		{
			validationRule = null;
		}
		else
		{
			if (validationRule == null)
			{
				validationRule = new BorderRecord2(this, GetRowTable().Workbook());
			}
			validationRule.CopyFrom(source.validationRule);
		}
		if (source.notes != null && source.notes.Count() != 0)
		{
			Notes().CopyFrom(source.notes);
		}
		if (source.mergedRanges != null && source.mergedRanges.Count != 0)
		{
			MergedRanges().CopyFrom(source.MergedRanges());
		}
		index = source.index;
		changed = source.changed;
		isActive = source.isActive;
		extent = source.extent;
		// The copy is created with the CopiedShapes kind, not the CellShapes kind that ShapeList()
		// uses.
		if (source.shapeList != null)
		{
			shapeList = new ChartGroup2(drawing.Owner().GetWorkbook(), this, CollectionKind.CopiedShapes);
			shapeList.CopyFrom(source.shapeList);
		}
		processed = source.processed;
		sortKey = source.sortKey;
	}

	public BorderRecord2 ValidationRule()
	{
		if (validationRule == null)
		{
			validationRule = new BorderRecord2(this, GetRowTable().Workbook());
		}
		return validationRule;
	}

	internal BorderRecord2 PeekValidationRule()
	{
		return validationRule;
	}

	internal int GetCellKindValue()
	{
		return drawing.Index();
	}

	public RecordKind GetCellKind()
	{
		return drawing.ObjectKind();
	}

	/// <summary>
	/// Cases are tried in order. If the kind is unchanged, nothing happens. If the collection holds
	/// one cell, or the new kind or the workbook default kind has alignment, only the workbook
	/// default changes and the drawing is left alone. Restricted kinds throw. Switches within radar
	/// kinds, and between matching bar and column variants, only adjust styles. Everything else
	/// moves the cell to another shared drawing.
	/// </summary>
	public void SetCellKind(RecordKind kind)
	{
		if (drawing.ObjectKind() == kind)
		{
			return;
		}
		WorkbookContext2 workbook = cells.Workbook();
		if (cells.Count == 1)
		{
			workbook.SetDefaultKind(kind);
			return;
		}
		if (AttributeRules.HasAlignment(kind))
		{
			workbook.SetDefaultKind(kind);
			return;
		}
		if (AttributeRules.HasAlignment(workbook.DefaultKind()))
		{
			workbook.SetDefaultKind(kind);
			return;
		}
		if (AttributeRules.IsRestricted(kind))
		{
			throw new RecordException(ErrorCode.General, RecordTableEnumerator.GetString("", 19));
		}
		// Both kinds are radar types, so only the primary style and the line style change, and the
		// drawing keeps its kind.
		if (AttributeRules.IsRadar(kind) && AttributeRules.IsRadar(drawing.ObjectKind()))
		{
			switch (kind)
			{
			case RecordKind.RadarPlain:
				GetPrimaryStyle().SetEnabled(false);
				SetCellStyle(BorderLineStyle.Solid);
				return;
			case RecordKind.RadarMarkers:
				GetPrimaryStyle().SetEnabled(true);
				SetPrimaryStyleEnabled(true);
				SetCellStyle(BorderLineStyle.None);
				return;
			case RecordKind.RadarFilled:
				GetPrimaryStyle().SetEnabled(true);
				SetPrimaryStyleEnabled(true);
				SetCellStyle(BorderLineStyle.Solid);
				return;
			case RecordKind.RadarLines:
				GetPrimaryStyle().SetEnabled(true);
				SetPrimaryStyleEnabled(false);
				SetCellStyle(BorderLineStyle.Solid);
				return;
			case RecordKind.RadarSmooth:
				GetPrimaryStyle().SetEnabled(true);
				SetPrimaryStyleEnabled(false);
				SetCellStyle(BorderLineStyle.Solid);
				return;
			default:
				return;
			}
		}
		// Example: switching from ColumnStacked to BarStacked only sets a solid line. Pairs that
		// do not match break out and continue to the general path below.
		if (AttributeRules.IsBar(kind))
		{
			RecordKind current = drawing.ObjectKind();
			switch (kind)
			{
			case RecordKind.BarClustered:
				if (current == RecordKind.ColumnClustered)
				{
					SetCellStyle(BorderLineStyle.Solid);
					return;
				}
				break;
			case RecordKind.BarStacked:
				if (current == RecordKind.ColumnStacked)
				{
					SetCellStyle(BorderLineStyle.Solid);
					return;
				}
				break;
			case RecordKind.BarPercent:
				if (current == RecordKind.ColumnPercent)
				{
					SetCellStyle(BorderLineStyle.Solid);
					return;
				}
				break;
			case RecordKind.ColumnClustered:
				if (current == RecordKind.BarClustered)
				{
					SetCellStyle(BorderLineStyle.None);
					return;
				}
				break;
			case RecordKind.ColumnStacked:
				if (current == RecordKind.BarStacked)
				{
					SetCellStyle(BorderLineStyle.None);
					return;
				}
				break;
			case RecordKind.ColumnPercent:
				if (current == RecordKind.BarPercent)
				{
					SetCellStyle(BorderLineStyle.None);
					return;
				}
				break;
			}
		}
		// Moving from ScatterSmooth to markers or lines rewrites the shared drawing's kind in
		// place. Choosing ScatterSmooth itself also rewrites it and then continues through the
		// general path.
		if (AttributeRules.IsScatter(drawing.ObjectKind()))
		{
			RecordKind current = drawing.ObjectKind();
			switch (kind)
			{
			case RecordKind.ScatterMarkers:
				if (current == RecordKind.ScatterLine)
				{
					GetFormatting().SetBorderStyle(BorderStyle8.Single);
					SetCellStyle(BorderLineStyle.Solid);
					return;
				}
				if (current == RecordKind.ScatterSmooth)
				{
					drawing.ObjectKind(kind);
					return;
				}
				break;
			case RecordKind.ScatterLine:
				if (current == RecordKind.ScatterLine)
				{
					GetFormatting().SetBorderStyle(BorderStyle8.Single);
					SetCellStyle(BorderLineStyle.None);
					return;
				}
				if (current == RecordKind.ScatterSmooth)
				{
					drawing.ObjectKind(kind);
					return;
				}
				break;
			case RecordKind.ScatterSmooth:
				drawing.ObjectKind(kind);
				break;
			}
		}
		// single is true when the drawing's item count is 1; such a drawing can be converted in
		// place or dropped from the collection.
		DrawingObject previous = drawing;
		bool single = previous.ItemCount() == 1;
		bool readOnly = previous.IsReadOnly();
		ClearNotes();
		// Crossing kind groups forces the target onto a read-only drawing, and all read-only
		// drawings must share one group. A drawing that is already read-only cannot change group.
		if (!AttributeRules.IsSameGroup(previous.ObjectKind(), kind))
		{
			if (previous.IsReadOnly())
			{
				throw new RecordException(ErrorCode.General, RecordTableEnumerator.GetString("", 19));
			}
			readOnly = true;
			if (!workbook.Drawings.ContainsReadOnly())
			{
				if (!single)
				{
					drawing.Index();
					drawing = new DrawingObject(workbook.Drawings, kind, true);
					workbook.Drawings.Add(drawing);
					return;
				}
				drawing.ObjectKind(kind);
				GetDrawing().IsReadOnly(true);
				return;
			}
			if (!AttributeRules.IsSameGroup(workbook.Drawings.FindByReadOnly(true).ObjectKind(), kind))
			{
				throw new RecordException(ErrorCode.General, RecordTableEnumerator.GetString("", 19));
			}
		}
		// The current drawing is removed first, so the search below never picks the drawing being
		// abandoned.
		if (single)
		{
			workbook.Drawings.Remove(drawing);
		}
		// Only drawings with the same read-only flag are considered. An exact kind match is taken
		// as is, and a convertible one is rewritten to the new kind, which affects every cell
		// sharing it. The first hit in enumeration order wins.
		IEnumerator enumerator = workbook.Drawings.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				DrawingObject candidate = (DrawingObject)enumerator.Current;
				if (candidate.IsReadOnly() != readOnly)
				{
					continue;
				}
				if (candidate.ObjectKind() == kind)
				{
					drawing = candidate;
					return;
				}
				if (AttributeRules.IsConvertible(candidate.ObjectKind(), kind))
				{
					drawing = candidate;
					candidate.ObjectKind(kind);
					return;
				}
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		// No suitable drawing exists, so a new one with the requested kind and flag is added.
		drawing = new DrawingObject(workbook.Drawings, kind, readOnly);
		workbook.Drawings.Add(drawing);
	}

	/// <summary>
	/// Points the cell at the drawing at position 0 of the workbook's Drawings collection.
	/// </summary>
	internal void ResetCellKind(RecordKind kind)
	{
		drawing = cells.Workbook().Drawings.GetAt(0);
	}

	internal RecordKind PeekCellKind()
	{
		return drawing.ObjectKind();
	}

	internal DrawingObject GetDrawing()
	{
		return drawing;
	}

	internal void SetDrawing(DrawingObject newDrawing)
	{
		drawing = newDrawing;
	}

	internal bool HasChanged()
	{
		return changed;
	}

	internal void SetChanged(bool isChanged)
	{
		changed = isChanged;
	}

	/// <summary>
	/// When the workbook is not tracking changes, every cell reports dirty. Otherwise only cells
	/// with a formula that needs recalculation do.
	/// </summary>
	internal bool IsDirtyCell()
	{
		if (!cells.Workbook().IsTracking())
		{
			return true;
		}
		if (formula != null)
		{
			return formula.NeedsRecalc();
		}
		return false;
	}

	/// <summary>
	/// Creates the own formatting record if needed, so every line, pattern and color getter below
	/// allocates one as a side effect.
	/// </summary>
	public AttributeRecord GetCellFormat()
	{
		return Formatting().Attributes();
	}

	internal AttributeRecord PeekCellFormat()
	{
		if (formatting == null)
		{
			return null;
		}
		return formatting.PeekAttributes();
	}

	/// <summary>
	/// Read-only fallback that creates nothing: own attributes first, then the drawing group's,
	/// else null.
	/// </summary>
	internal AttributeRecord GetEffectiveCellFormat()
	{
		if (formatting != null && formatting.PeekAttributes() != null)
		{
			return formatting.PeekAttributes();
		}
		if (drawing.GetGroup() == null)
		{
			return null;
		}
		return drawing.GetGroup().PeekAttributes();
	}

	public BorderLineStyle GetCellStyle()
	{
		return GetCellFormat().LineStyle();
	}

	public void SetCellStyle(BorderLineStyle style)
	{
		GetCellFormat().SetLineStyle(style);
	}

	public int GetLineWeight()
	{
		return GetCellFormat().Weight();
	}

	/// <summary>
	/// Only weights from 2 to 72 inclusive are applied. For example, 1 or 100 is ignored without
	/// error.
	/// </summary>
	public void SetLineWeight(int weight)
	{
		if (weight >= 2 && weight <= 72)
		{
			GetCellFormat().SetWeight(weight);
		}
	}

	public Color GetLineColor()
	{
		return GetCellFormat().LineColor();
	}

	public void SetLineColor(Color color)
	{
		GetCellFormat().SetLineColor(color);
	}

	public BorderStyle8 GetBorderStyleKind()
	{
		return GetCellFormat().Style();
	}

	public void SetBorderStyleKind(BorderStyle8 style)
	{
		GetCellFormat().SetStyle(style);
	}

	public Color GetBackColor()
	{
		return GetCellFormat().BackColor();
	}

	public void SetBackColor(Color color)
	{
		GetCellFormat().SetBackColor(color);
	}

	public BorderStyle8 GetPatternStyle()
	{
		return GetCellFormat().PatternStyle();
	}

	public void SetPatternStyle(BorderStyle8 style)
	{
		GetCellFormat().SetPatternStyle(style);
	}

	/// <summary>
	/// Emptiness is stored as the read-only flag of the shared drawing, so it changes by moving to
	/// a drawing with the other flag.
	/// </summary>
	public bool IsEmptyCell()
	{
		return drawing.IsReadOnly();
	}

	/// <summary>
	/// Throws for alignment kinds. It also throws when emptying would leave CountCells(false) at
	/// one or fewer, keeping at least one non-empty cell. A drawing with item count 1 is removed
	/// before the search.
	/// </summary>
	public void SetEmptyCell(bool empty)
	{
		if (drawing.IsReadOnly() == empty)
		{
			return;
		}
		if (AttributeRules.HasAlignment(drawing.ObjectKind()))
		{
			throw new RecordException(ErrorCode.General, RecordTableEnumerator.GetString("", 14));
		}
		if (!drawing.IsReadOnly() && cells.CountCells(false) <= 1)
		{
			throw new RecordException(ErrorCode.General, RecordTableEnumerator.GetString("", 14));
		}
		WorkbookContext2 workbook = cells.Workbook();
		if (drawing.ItemCount() == 1)
		{
			workbook.Drawings.Remove(drawing);
		}
		// With no drawing carrying the target flag, the current one is cloned under the new flag.
		// When that clone is for an empty cell and neither protection nor calculation is locked
		// and the options mode is zero, the calculation value kind becomes Mixed.
		DrawingObject existing = workbook.Drawings.FindByReadOnly(empty);
		if (existing == null)
		{
			DrawingObject created = new DrawingObject(workbook.Drawings);
			created.CopyFrom(drawing);
			created.IsReadOnly(empty);
			drawing = created;
			workbook.Drawings.Add(created);
			if (!empty)
			{
				return;
			}
			if (workbook.Protection().IsLocked())
			{
				return;
			}
			if (workbook.Calculation().IsLocked())
			{
				return;
			}
			if ((int)workbook.Options().Mode() != 0)
			{
				return;
			}
			workbook.Calculation().SetValueKind(ValueKind5.Mixed);
			return;
		}
		// Every drawing with the target flag must belong to the same kind group as the current
		// drawing.
		if (!AttributeRules.IsSameGroup(existing.ObjectKind(), drawing.ObjectKind()))
		{
			throw new RecordException(ErrorCode.General, RecordTableEnumerator.GetString("", 14));
		}
		// Same search as in SetCellKind, keyed by the current kind: an exact match is taken, a
		// convertible one is rewritten, and a fresh clone is the fallback.
		IEnumerator enumerator = workbook.Drawings.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				DrawingObject candidate = (DrawingObject)enumerator.Current;
				if (candidate.IsReadOnly() != empty)
				{
					continue;
				}
				if (candidate.ObjectKind() == drawing.ObjectKind())
				{
					drawing = candidate;
					return;
				}
				if (AttributeRules.IsConvertible(candidate.ObjectKind(), drawing.ObjectKind()))
				{
					candidate.ObjectKind(drawing.ObjectKind());
					drawing = candidate;
					return;
				}
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		DrawingObject replacement = new DrawingObject(workbook.Drawings);
		replacement.CopyFrom(drawing);
		replacement.IsReadOnly(empty);
		drawing = replacement;
		workbook.Drawings.Add(replacement);
	}

	/// <summary>
	/// BorderStyle and FillStyle share one type; the constructor flag tells them apart (false for
	/// border, true for fill).
	/// </summary>
	public BorderStyle7 BorderStyle()
	{
		if (borderStyle == null)
		{
			borderStyle = new BorderStyle7(this, false);
		}
		return borderStyle;
	}

	internal BorderStyle7 PeekBorderStyle()
	{
		return borderStyle;
	}

	public BorderStyle7 FillStyle()
	{
		if (fillStyle == null)
		{
			fillStyle = new BorderStyle7(this, true);
		}
		return fillStyle;
	}

	internal BorderStyle7 PeekFillStyle()
	{
		return fillStyle;
	}

	/// <summary>
	/// These accessors forward to the shared drawing; any setter changes every cell that uses the
	/// same drawing.
	/// </summary>
	public bool IsEnabled()
	{
		return drawing.IsEnabled();
	}

	public void SetEnabled(bool enabled)
	{
		drawing.IsEnabled(enabled);
	}

	public AttributeNode PrimaryLink()
	{
		return drawing.PrimaryLink();
	}

	public bool IsAllowed()
	{
		return drawing.IsAllowed();
	}

	public void SetAllowed(bool allowed)
	{
		drawing.IsAllowed(allowed);
	}

	public AttributeNode SecondaryLink()
	{
		return drawing.SecondaryLink();
	}

	public bool IsDrawingLocked()
	{
		return drawing.IsLocked();
	}

	public void SetDrawingLocked(bool locked)
	{
		drawing.IsLocked(locked);
	}

	public AttributeNode TertiaryLink()
	{
		return drawing.TertiaryLink();
	}

	public bool IsVisible()
	{
		return drawing.IsVisible();
	}

	public void SetVisible(bool visible)
	{
		drawing.IsVisible(visible);
	}

	public CellBorderInfo GetFormatStyle()
	{
		return drawing.FormatStyle();
	}

	public CellBorderInfo GetFormatOverride()
	{
		return drawing.FormatOverride();
	}

	public bool IsDirty()
	{
		return drawing.IsDirty();
	}

	public void SetDirty(bool dirty)
	{
		drawing.IsDirty(dirty);
	}

	/// <summary>
	/// The drawing stores ints; values outside the short range are narrowed by the cast and do not
	/// round-trip.
	/// </summary>
	public short GetLeftMargin()
	{
		return (short)drawing.LeftMargin();
	}

	public void SetLeftMargin(short margin)
	{
		drawing.LeftMargin((int)margin);
	}

	public short GetRotation()
	{
		return (short)drawing.Rotation();
	}

	public void SetRotation(short rotation)
	{
		drawing.Rotation((int)rotation);
	}

	public short GetTransparency()
	{
		return (short)drawing.Transparency();
	}

	public void SetTransparency(short transparency)
	{
		drawing.Transparency((int)transparency);
	}

	public short GetScale()
	{
		return (short)drawing.Scale();
	}

	public void SetScale(short scale)
	{
		drawing.Scale((int)scale);
	}

	public DateValue GetTextFormat()
	{
		return drawing.TextFormat();
	}

	/// <summary>
	/// Setting an explicit text format also turns auto scaling off on the shared drawing.
	/// </summary>
	public void SetTextFormat(DateValue format)
	{
		drawing.TextFormat(format);
		drawing.IsAutoScale(false);
	}

	public double GetScaleFactor()
	{
		return drawing.ScaleFactor();
	}

	public void SetScaleFactor(double factor)
	{
		drawing.ScaleFactor(factor);
	}

	public bool IsAutoScale()
	{
		return drawing.IsAutoScale();
	}

	public int GetSpacing()
	{
		return drawing.Spacing();
	}

	public void SetSpacing(int spacing)
	{
		drawing.Spacing(spacing);
	}

	public AnchorPosition GetAnchor()
	{
		return drawing.Anchor();
	}

	public void SetAnchor(AnchorPosition anchor)
	{
		drawing.Anchor(anchor);
	}

	public bool IsHidden()
	{
		return drawing.IsHidden();
	}

	public void SetHidden(bool hidden)
	{
		drawing.IsHidden(hidden);
	}

	public int GetSkew()
	{
		return drawing.Skew();
	}

	public void SetSkew(int skew)
	{
		drawing.Skew(skew);
	}

	/// <summary>
	/// The cell's own group info wins. Otherwise the drawing group's level is used, and 0 when
	/// neither exists.
	/// </summary>
	public int GetGroupValue()
	{
		if (formatting != null && formatting.PeekGroupInfo() != null)
		{
			return formatting.PeekGroupInfo().Level();
		}
		if (drawing.GetGroup() == null)
		{
			return 0;
		}
		if (drawing.Group().PeekGroupInfo() == null)
		{
			return 0;
		}
		return drawing.Group().GroupInfo().Level();
	}

	/// <summary>
	/// Applied only for line and text box kinds; other kinds ignore the call.
	/// </summary>
	public void SetGroupValue(int level)
	{
		if (AttributeRules.IsLine(drawing.ObjectKind()) || AttributeRules.IsTextBox(drawing.ObjectKind()))
		{
			Formatting().GroupInfo().SetLevel(level);
		}
	}

	/// <summary>
	/// True exactly when GetGroupValue would fall through to its 0 defaults.
	/// </summary>
	internal bool HasNoGroupValue()
	{
		if (formatting != null && formatting.PeekGroupInfo() != null)
		{
			return false;
		}
		if (drawing.GetGroup() == null)
		{
			return true;
		}
		return drawing.Group().PeekGroupInfo() == null;
	}

	public bool IsEditable()
	{
		return drawing.IsEditable();
	}

	public void SetEditable(bool editable)
	{
		drawing.IsEditable(editable);
	}

	public bool IsRepeatable()
	{
		return drawing.IsRepeatable();
	}

	public void SetRepeatable(bool repeatable)
	{
		drawing.IsRepeatable(repeatable);
	}

	internal bool IsProcessed()
	{
		return processed;
	}

	internal void SetProcessed(bool isProcessed)
	{
		processed = isProcessed;
	}

	internal bool IsMarked()
	{
		return marked;
	}

	internal void SetMarked(bool isMarked)
	{
		marked = isMarked;
	}

	internal bool IsSelected()
	{
		return selected;
	}

	internal void SetSelected(bool isSelected)
	{
		selected = isSelected;
	}

	internal CellRange3 GetRange()
	{
		return range;
	}

	internal void SetRange(CellRange3 newRange)
	{
		range = newRange;
	}

	/// <summary>
	/// Reads from the shared drawing, not the extent field. That field is only returned by
	/// PeekExtent and copied by CopyFrom.
	/// </summary>
	public AttributeNode GetExtent()
	{
		return drawing.DefaultLink();
	}

	internal AttributeNode PeekExtent()
	{
		return extent;
	}

	/// <summary>
	/// Created on first use with the CellShapes kind.
	/// </summary>
	internal ChartGroup2 ShapeList()
	{
		if (shapeList == null)
		{
			shapeList = new ChartGroup2(drawing.Owner().GetWorkbook(), this, CollectionKind.CellShapes);
		}
		return shapeList;
	}

	/// <summary>
	/// Linear scan comparing by reference. A cell not found also returns 0, which cannot be told
	/// apart from slot 0.
	/// </summary>
	internal int GetColumnIndex()
	{
		for (int i = 0; i < GetRowTable().Count; i++)
		{
			if ((object)cells.GetCell(i) == this)
			{
				return i;
			}
		}
		return 0;
	}

	/// <summary>
	/// Creates the column slot if missing; PeekColumnInfo only looks it up and returns null when no
	/// slots exist.
	/// </summary>
	public CellFormat6 GetColumnInfo()
	{
		SlotList slots = GetRowTable().Workbook().Columns().Slots();
		return slots.GetOrCreate(GetColumnIndex());
	}

	internal CellFormat6 PeekColumnInfo()
	{
		if (GetRowTable().Workbook().Columns().PeekSlots() == null)
		{
			return null;
		}
		return GetRowTable().Workbook().Columns().Slots().FindById(GetColumnIndex());
	}

	/// <summary>
	/// Own record's IsDefault first, then the drawing group's. The result is false when neither
	/// record exists.
	/// </summary>
	internal bool HasNoFormatting()
	{
		if (formatting != null)
		{
			return formatting.IsDefault;
		}
		if (drawing.GetGroup() == null)
		{
			return false;
		}
		return drawing.Group().IsDefault;
	}

	/// <summary>
	/// Created on first use from the owner's workbook with the CellDrawings kind.
	/// </summary>
	public ChartGroup2 DrawingList()
	{
		if (drawingList == null)
		{
			drawingList = new ChartGroup2(cells.Workbook(), this, CollectionKind.CellDrawings);
		}
		return drawingList;
	}

	internal ChartGroup2 PeekDrawingList()
	{
		return drawingList;
	}
}
