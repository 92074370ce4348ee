/*
 * Serializes a shape's anchor into a byte record, finds the group shape that holds it, sends
 * saving and bounds to one of two renderers, and stores the shape's formula as bytes in Data.
 * EncodeHeader frames a record around EncodePayload. Both they and GetOwnerShape call
 * ArrangeLayout(DirectionKind.Start), which rewrites the anchor in place, so each of them saves
 * the current values first and restores them afterwards. ParseAndStore writes the Data bytes, and
 * ResolveValue and Text2 read them. A cell reference written by ParseAndStore is looked up again
 * by ResolveValue.
 */
using System;
using System.Collections;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;

using MellaRio.Core.Converter.Exporting.EMF;

internal partial class ShapeFrameLayout
{
	/// <summary>
	/// Fills only offset+2 to offset+4 of the first 8-byte block and leaves its other bytes
	/// untouched. It then writes a one-byte placement code in a two-byte slot, the payload and two
	/// trailing bytes. It returns the constant 34, not the advanced offset.
	/// </summary>
	internal int EncodeHeader(byte[] buffer, int offset)
	{
		buffer[offset + 2] = 0x10;
		buffer[offset + 3] = 0xF0;
		buffer[offset + 4] = 18;
		offset += 8;

		// End writes 3 and Center2 writes 2. Any other placement writes 1 if the anchor is
		// movable; otherwise the byte keeps what the caller's buffer held.
		switch (GetHost().GetAnchor().GetPlacement())
		{
			case DirectionKind.End:
				buffer[offset] = 3;
				break;
			case DirectionKind.Center2:
				buffer[offset] = 2;
				break;
			default:
				if (GetHost().GetAnchor().IsMovable())
					buffer[offset] = 1;
				break;
		}
		offset += 2;

		// The payload is always encoded in Start form. Any other alignment is converted for the
		// write and then put back.
		if (GetAlignment() == DirectionKind.Start)
		{
			offset = EncodePayload(buffer, offset);
		}
		else
		{
			// ArrangeLayout overwrites these eight anchor values and the placement, so they are
			// saved here and restored below in the same set.
			int topOffset = GetHost().GetAnchor().GetTopOffset();
			int leftOffset = GetHost().GetAnchor().GetLeftOffset();
			int bottomOffset = GetHost().GetAnchor().GetBottomOffset();
			int rightOffset = GetHost().GetAnchor().GetRightOffset();
			int topRow = GetHost().GetAnchor().GetTopRow();
			int leftColumn = GetHost().GetAnchor().GetLeftColumn();
			int bottomRow = GetHost().GetAnchor().GetBottomRow();
			int rightColumn = GetHost().GetAnchor().GetRightColumn();
			DirectionKind alignment = GetAlignment();

			ArrangeLayout(DirectionKind.Start);
			offset = EncodePayload(buffer, offset);

			GetHost().GetAnchor().SetTopOffset(topOffset);
			GetHost().GetAnchor().SetTopRow(topRow);
			GetHost().GetAnchor().SetLeftOffset(leftOffset);
			GetHost().GetAnchor().SetLeftColumn(leftColumn);
			GetHost().GetAnchor().SetBottomOffset(bottomOffset);
			GetHost().GetAnchor().SetBottomRow(bottomRow);
			GetHost().GetAnchor().SetRightOffset(rightOffset);
			GetHost().GetAnchor().SetRightColumn(rightColumn);
			GetHost().GetAnchor().SetPlacement(alignment);
		}

		// The trailing bytes go at the end position returned by EncodePayload, after the payload.
		buffer[offset + 2] = 0x11;
		buffer[offset + 3] = 0xF0;
		return 34;
	}

	/// <summary>
	/// Writes 16 bytes and returns offset + 16. In advancing form these are four 4-byte ints in
	/// machine byte order: left, top, right, bottom offsets. Otherwise they are four 4-byte cell
	/// slots, each holding a ushort cell index then a ushort offset; casting to ushort keeps only
	/// the low 16 bits. Example: left column 3, offset 100 gives 03 00 64 00 on a little-endian
	/// machine.
	/// </summary>
	internal int EncodePayload(byte[] buffer, int offset)
	{
		if (CanAdvance())
		{
			Array.Copy(BitConverter.GetBytes(GetHost().GetAnchor().GetLeftOffset()), 0, buffer, offset, 4);
			offset += 4;
			Array.Copy(BitConverter.GetBytes(GetHost().GetAnchor().GetTopOffset()), 0, buffer, offset, 4);
			offset += 4;
			Array.Copy(BitConverter.GetBytes(GetHost().GetAnchor().GetRightOffset()), 0, buffer, offset, 4);
			offset += 4;
			Array.Copy(BitConverter.GetBytes(GetHost().GetAnchor().GetBottomOffset()), 0, buffer, offset, 4);
			offset += 4;
			return offset;
		}

		if (GetHost().GetAnchor().GetLeftColumn() <= 255)
		{
			Array.Copy(BitConverter.GetBytes((ushort)GetHost().GetAnchor().GetLeftColumn()), 0, buffer, offset, 2);
			Array.Copy(BitConverter.GetBytes((ushort)GetHost().GetAnchor().GetLeftOffset()), 0, buffer, offset + 2, 2);
		}
		else
		{
			// A column above 255 is replaced by these fixed bytes instead of its index and offset.
			buffer[offset] = 255;
			buffer[offset + 1] = 0;
			buffer[offset + 2] = 0;
			buffer[offset + 3] = 4;
		}
		offset += 4;

		if (GetHost().GetAnchor().GetTopRow() <= 65535)
		{
			Array.Copy(BitConverter.GetBytes((ushort)GetHost().GetAnchor().GetTopRow()), 0, buffer, offset, 2);
			Array.Copy(BitConverter.GetBytes((ushort)GetHost().GetAnchor().GetTopOffset()), 0, buffer, offset + 2, 2);
		}
		else
		{
			// A row above 65535 cannot fit the ushort slot, so it is replaced by these fixed
			// bytes.
			buffer[offset] = 255;
			buffer[offset + 1] = 255;
			buffer[offset + 2] = 0;
			buffer[offset + 3] = 1;
		}
		offset += 4;

		if (GetHost().GetAnchor().GetRightColumn() <= 255)
		{
			Array.Copy(BitConverter.GetBytes((ushort)GetHost().GetAnchor().GetRightColumn()), 0, buffer, offset, 2);
			Array.Copy(BitConverter.GetBytes((ushort)GetHost().GetAnchor().GetRightOffset()), 0, buffer, offset + 2, 2);
		}
		else
		{
			buffer[offset] = 255;
			buffer[offset + 1] = 0;
			buffer[offset + 2] = 0;
			buffer[offset + 3] = 4;
		}
		offset += 4;

		if (GetHost().GetAnchor().GetBottomRow() <= 65535)
		{
			Array.Copy(BitConverter.GetBytes((ushort)GetHost().GetAnchor().GetBottomRow()), 0, buffer, offset, 2);
			Array.Copy(BitConverter.GetBytes((ushort)GetHost().GetAnchor().GetBottomOffset()), 0, buffer, offset + 2, 2);
		}
		else
		{
			buffer[offset] = 255;
			buffer[offset + 1] = 255;
			buffer[offset + 2] = 0;
			buffer[offset + 3] = 1;
		}
		offset += 4;

		return offset;
	}

	/// <summary>
	/// Returns the first Group-state shape in the environment that passes the containment tests
	/// below, or null if none does. Candidates with other alignments are skipped.
	/// </summary>
	internal FooterNode GetOwnerShape()
	{
		// This shape's cells and margins are read in Start form, then its own alignment is
		// restored before the search.
		DirectionKind alignment = GetAlignment();
		ArrangeLayout(DirectionKind.Start);
		int left = GetHorizontalStart();
		int top = GetVerticalStart();
		int right = GetHorizontalEnd();
		int bottom = GetVerticalEnd();
		int leftMargin = GetLeftMargin();
		int rightMargin = GetRightMargin();
		int topMargin = GetTopMargin();
		int bottomMargin = GetBottomMargin();
		ArrangeLayout(alignment);

		// -1 marks the absolute rectangle as not yet computed. It is filled only when the first
		// End-aligned candidate appears.
		int absTop = -1;
		int absLeft = -1;
		int absRight = -1;
		int absBottom = -1;

		// A manual enumerator whose finally block disposes it if it is IDisposable, like foreach.
		IEnumerator enumerator = GetEnvironment().GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ShapeFrameLayout candidate = (ShapeFrameLayout)enumerator.Current;
				if (candidate.GetState() != RecordKind2.Group)
					continue;

				DirectionKind kind = candidate.GetAlignment();
				if (kind == DirectionKind.End)
				{
					if (absTop == -1)
					{
						absTop = ReadHeaderMargin();
						absLeft = ReadFooterMargin();
						absRight = absLeft + GetWidth();
						absBottom = absTop + GetHeight();
					}

					int otherTop = candidate.ReadHeaderMargin();
					int otherLeft = candidate.ReadFooterMargin();
					int otherRight = otherLeft + candidate.GetWidth();
					int otherBottom = otherTop + candidate.GetHeight();

					// This rectangle must lie within the candidate's edges on all four sides.
					if (absTop < otherTop || absBottom > otherBottom || absLeft < otherLeft || absRight > otherRight)
						continue;
					return (FooterNode)(object)candidate;
				}
				else if (kind == DirectionKind.Center2 || kind == DirectionKind.Start)
				{
					int otherLeftCell = candidate.GetHorizontalStart();
					int otherTopCell = candidate.GetVerticalStart();
					int otherRightCell = candidate.GetHorizontalEnd();
					int otherBottomCell = candidate.GetVerticalEnd();

					// Starts and ends are compared as (horizontal, vertical) pairs: this shape's
					// pair must be at or after the candidate's. Example: this start (2,5) against
					// candidate (2,7) is skipped because 5 < 7.
					if (left < otherLeftCell || (left == otherLeftCell && top < otherTopCell))
						continue;
					if (right < otherRightCell || (right == otherRightCell && bottom < otherBottomCell))
						continue;

					// The candidate's margins are read in Start form and its alignment is
					// restored. This shape's margin pairs must not exceed the candidate's.
					DirectionKind candidateAlignment = candidate.GetAlignment();
					candidate.ArrangeLayout(DirectionKind.Start);
					int otherLeftMargin = candidate.GetLeftMargin();
					int otherRightMargin = candidate.GetRightMargin();
					int otherTopMargin = candidate.GetTopMargin();
					int otherBottomMargin = candidate.GetBottomMargin();
					candidate.ArrangeLayout(candidateAlignment);

					if (leftMargin > otherLeftMargin || (leftMargin == otherLeftMargin && rightMargin > otherRightMargin))
						continue;
					if (topMargin > otherTopMargin || (topMargin == otherTopMargin && bottomMargin > otherBottomMargin))
						continue;
					return (FooterNode)(object)candidate;
				}
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
				disposable.Dispose();
		}
		return null;
	}

	/// <summary>
	/// The renderer option chooses CellBinder or ImageWriter. The other Save overloads dispatch the
	/// same way.
	/// </summary>
	public void Save(Stream output, ImageFormat format)
	{
		if (SourceInfo().GetOptions().UseCellRenderer())
			CellBinder.Save(output, format, this);
		else
			ImageWriter.Save(output, format, this);
	}

	public void Save(Stream output, ConverterSetting setting)
	{

		if (SourceInfo().GetOptions().UseCellRenderer())
			CellBinder.Save(output, setting, this);
		else
			ImageWriter.Save(output, setting, this);
	}

	internal void Save(string strFilePath, ConverterSetting setting)
	{
		if (SourceInfo().GetOptions().UseCellRenderer())
			CellBinder.Save(strFilePath, setting, this);
		else
			ImageWriter.Save(strFilePath, setting, this);
	}

	/// <summary>
	/// Computed once and cached. Later calls return the stored rectangle without checking the
	/// renderer option again.
	/// </summary>
	internal RectangleF Bounds()
	{
		if (!boundsCached)
		{
			if (!SourceInfo().GetOptions().UseCellRenderer())
				bounds = ImageWriter.GetBounds(this);
			else
				bounds = CellBinder.GetBounds(this);
			boundsCached = true;
		}
		return bounds;
	}

	public bool IsEnabled()
	{
		// Stored as a flag in the host's properties; the final argument true is passed with the
		// read.
		return GetHost().GetProperties().GetFlag(831, 4, true);
	}

	public void SetEnabled(bool value)
	{
		GetHost().GetProperties().SetFlag(831, 4, value);
	}

	internal byte[] Data2()
	{
		return Data;
	}

	internal void SetData(byte[] value)
	{
		Data = value;
	}

	/// <summary>
	/// Returns null when Data is null, when the reference points outside the sheet list, or when
	/// the range fails to parse.
	/// </summary>
	internal EvaluationContext ResolveValue()
	{
		EvaluationContext result = null;
		if (Data2() == null)
			return result;

		byte[] formula = Data;
		byte marker = formula[0];
		// Marker 35 is the '#' that ParseAndStore writes. For these markers, bytes 1–2 hold a
		// 1-based cell index, and that cell's stored formula bytes replace Data. Example: index 5
		// reads cell 4.
		if (marker == 35 || marker == 67 || marker == 99)
		{
			int cellIndex = BitConverter.ToInt16(formula, 1) - 1;
			Cell cell = SourceInfo().GetCells().GetCell(cellIndex);
			byte[] stored = cell.GetFormulaBytes();
			if (!SourceInfo().GetOptions().IsExtendedFormat())
			{
				// Plain format drops a 2-byte prefix; extended format drops 4 leading and 4
				// trailing bytes.
				formula = new byte[stored.Length - 2];
				Array.Copy(stored, 2, formula, 0, formula.Length);
			}
			else
			{
				formula = new byte[stored.Length - 8];
				Array.Copy(stored, 4, formula, 0, formula.Length);
			}
		}

		Workbook3 sheet = SourceDetails().GetCalcSheet();
		// -1 means the formula has no sheet reference, so the shape's own calc sheet is used.
		int referenceIndex = ArrayCalculationEngine.GetReferenceIndex(SourceInfo(), formula, 0);
		if (referenceIndex != -1)
		{
			int sheetIndex = SourceInfo().GetReferences().GetSheetIndex(referenceIndex);
			if (sheetIndex < 0 || sheetIndex >= SourceInfo().Count)
				return null;
			sheet = SourceInfo().GetSheet(sheetIndex).GetCalcSheet();
		}

		bool parsed = false;
		CellRange range = FormulaRangeParser.ParseRange(SourceInfo(), formula, 0, 0, 0, out parsed);
		if (!parsed)
			return result;
		return sheet.CreateContext(range.StartCell, range.EndCell, false);
	}

	public virtual string Text2()
	{
		string text = null;
		if (Data == null)
			return null;

		text = SourceInfo().GetFormulaDecoder().Decode(0, Data.Length, Data, 0, 0, false);

		// Null, empty or unprefixed text is returned as is. Otherwise the leading '=' is removed,
		// so "=A1:B2" gives "A1:B2".
		if (text == null || text == "" || text [0] != '=')
			return text;
		return text.Substring(1);

	}

	public virtual void SetText(string text)
	{
		ParseAndStore(text);
	}

	internal void ParseAndStore(string text)
	{
		// Detached before any early return, so clearing the text also detaches the value.
		Detach(AttributeKind2.Value);

		if (text == null || text == "")
		{
			Data = null;
			return;
		}

		bool compiled = false;
		byte[] bytes = FormulaCompiler.Compile(SourceInfo(), SourceDetails().GetParseContext(), text, false, true, false, out compiled);
		if (compiled)
		{
			Data = bytes;
		}
		else
		{
			// When compiling fails, the text is stored as a cell formula instead. Data becomes '#'
			// followed by the 1-based index in two bytes; bytes 3–4 stay zero. Example: index 6
			// gives 23 07 00 00 00 on a little-endian machine. An index of -1 clears Data.
			int[] added = SourceInfo().GetCells().AddFormula(SourceDetails().GetParseContext(), text, false, false);
			int index = added[1];
			if (index == -1)
			{
				Data = null;
			}
			else
			{
				bytes = new byte[5];
				bytes [0] = (byte)'#';
				Array.Copy(BitConverter.GetBytes(index + 1), 0, bytes, 1, 2);
				Data = bytes;
			}
		}

		// A combo box's Items is set to null whenever this method gets past the empty-text return.
		if (GetState() == RecordKind2.ComboBox)
		{
			ComboBoxShape comboBox = (ComboBoxShape)(object)this;
			comboBox.Items = null;
		}
	}
}
