/*
 * Builds a code-438 record describing a shape's text layout and returns the text's formatting
 * runs. The constructor sets an 18-byte payload. CollectEntries may then grow that payload with
 * the shape's ImageData bytes before it sets the alignment bits in byte 0, the rotation in byte 2,
 * and the text length and run-table size.
 */
using System;
using System.Collections;

internal class IndexRecord2 : PacketBase
{
	internal IndexRecord2()
	{
		base.SetCode(438);
		base.SetLength(18);
		this.Data = new byte[18];
		this.Data[1] = 2;
	}

	internal ArrayList CollectEntries(ChartShape shape, CellValueSource source, int fontIndex, ushort textLength)
	{
		bool hasExtraData = false;
		// Extra bytes are appended only when ImageData is non-null and Dock is one of the seven
		// listed kinds.
		if (shape.ImageData() != null)
		{
			switch (shape.Dock())
			{
			case ElementKind4.Line:
			case ElementKind4.Rectangle:
			case ElementKind4.Oval:
			case ElementKind4.Arc:
			case ElementKind4.Text:
			case ElementKind4.Polygon:
			case ElementKind4.OfficeArt:
				hasExtraData = true;
				break;
			}
		}
		if (hasExtraData)
		{
			// The appended block is 6 header bytes plus the data, rounded up to an even size; 5
			// data bytes give 11, which is padded to 12.
			int extraLength = 6 + shape.ImageData().Length;
			bool padded = extraLength % 2 != 0;
			if (padded)
			{
				extraLength++;
			}
			this.SetLength((short)(this.GetLength() + (short)extraLength));
			// Reallocating wipes the earlier payload, so byte 1 has to be set again.
			this.Data = new byte[(int)this.GetLength()];
			this.Data[1] = 2;
			Array.Copy(BitConverter.GetBytes((ushort)extraLength), 0, this.Data, 16, 2);
			Array.Copy(BitConverter.GetBytes((ushort)shape.ImageData().Length), 0, this.Data, 18, 2);
			Array.Copy(BitConverter.GetBytes(174200844), 0, this.Data, 20, 4);
			Array.Copy(shape.ImageData(), 0, this.Data, 24, shape.ImageData().Length);
			if (padded)
			{
				// The odd padding byte takes data byte 3 rather than zero.
				this.Data[this.Data.Length - 1] = shape.ImageData()[3];
			}
		}

		// Horizontal values fill bits 1-3 of byte 0 and vertical values fill bits 4-6; both are
		// ORed in, so the byte is expected to start at zero.
		switch (source.GetHorizontalAlignment())
		{
		case TextAlignment3.Center:
			this.Data[0] |= 4;
			break;
		case TextAlignment3.Distributed:
			this.Data[0] |= 14;
			break;
		case TextAlignment3.Justify:
			this.Data[0] |= 8;
			break;
		case TextAlignment3.Right:
			this.Data[0] |= 6;
			break;
		case TextAlignment3.Left:
		default:
			this.Data[0] |= 2;
			break;
		}

		switch (source.GetVerticalAlignment())
		{
		case TextAlignment3.Bottom:
			this.Data[0] |= 48;
			break;
		case TextAlignment3.Center:
			this.Data[0] |= 32;
			break;
		case TextAlignment3.Distributed:
			this.Data[0] |= 112;
			break;
		case TextAlignment3.Justify:
			this.Data[0] |= 64;
			break;
		case TextAlignment3.Top:
		default:
			this.Data[0] |= 16;
			break;
		}

		// Any other rotation leaves byte 2 at zero.
		switch (source.GetRotation())
		{
		case PageLayout2.Downward:
			this.Data[2] = 3;
			break;
		case PageLayout2.Upward:
			this.Data[2] = 2;
			break;
		case PageLayout2.Vertical:
			this.Data[2] = 1;
			break;
		}

		if (!source.IsTextLocked())
		{
			this.Data[1] = 0;
		}

		// With empty text, the font index's low two bytes go to offset 14 and no runs are
		// returned.
		if (textLength == 0)
		{
			Array.Copy(BitConverter.GetBytes(textLength), 0, this.Data, 10, 2);
			Array.Copy(BitConverter.GetBytes(0), 0, this.Data, 12, 2);
			Array.Copy(BitConverter.GetBytes(fontIndex), 0, this.Data, 14, 2);
			return null;
		}

		ArrayList runs = new ArrayList();
		if (source.GetRuns() == null || source.GetRuns().Count == 0)
		{
			// With no runs, the whole text uses the default font, marked by entries at 0 and at
			// the end.
			runs.Add(CreateEntry(0, fontIndex));
			runs.Add(CreateEntry(textLength, fontIndex));
		}
		else
		{
			// The sort changes the source's own list; GetRowIndex acts as the run start and
			// GetColumnIndex as its length. For text of length 10 and one cell starting at 3 with
			// length 4, the entries come out at 0, 3, 7 and 10.
			source.GetRuns().Sort(new RankComparer());
			int position = 0;
			foreach (GridCell cell in source.GetRuns())
			{
				if (cell.GetRowIndex() >= position)
				{
					if (cell.GetRowIndex() > position)
					{
						runs.Add(CreateEntry(position, fontIndex));
					}
					EntryRecord entry = new EntryRecord();
					entry.Position = cell.GetRowIndex();
					if (cell.PeekEntry() != null)
					{
						entry.FontIndex = cell.GetEntry().GetFontIndex();
					}
					else
					{
						entry.FontIndex = fontIndex;
					}
					runs.Add(entry);
					position = cell.GetRowIndex() + cell.GetColumnIndex();
				}
				else if (cell.GetRowIndex() + cell.GetColumnIndex() > position)
				{
					// A cell that begins inside the previous run but extends past it adds a
					// default-font entry at the current position.
					runs.Add(CreateEntry(position, fontIndex));
					position = cell.GetRowIndex() + cell.GetColumnIndex();
				}
			}
			if (position < textLength)
			{
				runs.Add(CreateEntry(position, fontIndex));
			}
			runs.Add(CreateEntry(textLength, fontIndex));
		}

		Array.Copy(BitConverter.GetBytes(textLength), 0, this.Data, 10, 2);
		// Each run takes 8 bytes in the run table.
		Array.Copy(BitConverter.GetBytes(runs.Count * 8), 0, this.Data, 12, 2);
		return runs;
	}

	private static EntryRecord CreateEntry(int position, int fontIndex)
	{
		EntryRecord entry = new EntryRecord();
		entry.Position = position;
		entry.FontIndex = fontIndex;
		return entry;
	}
}
