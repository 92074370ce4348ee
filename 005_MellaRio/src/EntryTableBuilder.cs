/*
 * Builds an 18-byte payload from a shape and attribute info, and returns a list of position/value
 * entries spanning 0 to length. Byte 0 gathers two OR-ed flag groups, byte 2 a style code, and
 * offsets 10–15 hold the length and the entries' size in bytes. For some alignments the shape's
 * image bytes are appended after a 6-byte header at offset 16.
 */
using System;
using System.Collections;
using System.Text;

internal class EntryTableBuilder : PacketBase {
	internal EntryTableBuilder() {
		fyz(438);
		fyv(18);
		fyr = new byte[18];
		fyr[2 - 1] = 2;
	}

	internal ArrayList BuildEntries(DrawingShape shape, AttributeInfo info, int defaultValue, ushort length) {
		int size;
		bool odd;
		ArrayList entries;
		IndexEntry2 entry;
		int position;
		bool hasImage = false;
		if (shape.GetImageData() != null) {
			switch (shape.GetAlignment()) {
				case NodeKind.ETO_ClusterValMetai_Pos:
				case NodeKind.ETO_ClusterValMetai_Neg:
				case NodeKind.ETO_ClusterValMetai_Num:
				case NodeKind.ETO_ClusterValGlyphLib2:
				case NodeKind.ETO_ClusterValGlyphLib4:
				case NodeKind.ETO_ClusterValGlyphLib7:
				case NodeKind.ETO_ClusterValMAEXP2_NEG_2:
				{
					hasImage = true;
					break;
				}
			}
		}
		if (hasImage) {
			// The appended block is 6 header bytes plus the image, rounded up to even; for
			// example, 7 image bytes give 13 and then 14.
			size = 6 + shape.GetImageData().Length;
			odd = (size % 2 != 0);
			if (odd) {
				size++;
			}
			fyv((short) (fyu() + size));
			// The payload is allocated again here, so the constructor's byte 1 is lost and must be
			// set again.
			fyr = new byte[fyu()];
			fyr[2 - 1] = 2;
			Array.Copy(BitConverter.GetBytes(((ushort) size)), 0, fyr, 16, 2);
			Array.Copy(BitConverter.GetBytes(((ushort) shape.GetImageData().Length)), 0, fyr, 18, 2);
			Array.Copy(BitConverter.GetBytes(174200844), 0, fyr, 20, 4);
			Array.Copy(shape.GetImageData(), 0, fyr, 24, shape.GetImageData().Length);
			if (odd) {
				// The padding byte is filled with the image's fourth byte, not a zero.
				fyr[fyr.Length - 1] = shape.GetImageData()[3];
			}
		}
		// This switch sets the low bits of byte 0 and the next switch sets bits 4–6; both OR into
		// the byte, so bits set earlier stay.
		switch (info.vye()) {
			case LineStyle3.ETO_XLSDataBarBorderColor:
			{
				fyr[1 - 1] |= 0x00000004;
				break;
			}
			case LineStyle3.ETO_XLSDatabarNegBarSameRelPos:
			{
				fyr[1 - 1] |= 0x0000000E;
				break;
			}
			case LineStyle3.ETO_XLSDataBarPercentageMinMax:
			{
				fyr[1 - 1] |= 0x00000008;
				break;
			}
			case LineStyle3.ETO_XLSDataBarNegBarColorSameMid:
			{
				fyr[1 - 1] |= 0x00000006;
				break;
			}
			default:
			{
				fyr[1 - 1] |= 0x00000002;
				break;
			}
		}
		switch (info.vyf()) {
			case LineStyle3.ETO_XLSDataBarAxisMid:
			{
				fyr[1 - 1] |= 0x00000030;
				break;
			}
			case LineStyle3.ETO_XLSDataBarBorderColor:
			{
				fyr[1 - 1] |= 0x00000020;
				break;
			}
			case LineStyle3.ETO_XLSDatabarNegBarSameRelPos:
			{
				fyr[1 - 1] |= 0x00000070;
				break;
			}
			case LineStyle3.ETO_XLSDataBarPercentageMinMax:
			{
				fyr[1 - 1] |= 0x00000040;
				break;
			}
			default:
			{
				fyr[1 - 1] |= 0x00000010;
				break;
			}
		}
		switch (info.vyd()) {
			case BorderStyle7.ETO_XLSDataBarGradFillRight:
			{
				fyr[3 - 1] = 2;
				break;
			}
			case BorderStyle7.ETO_XLSDataBarShowValue:
			{
				fyr[3 - 1] = 3;
				break;
			}
			case BorderStyle7.ETO_XLSDataBarRuleBarOnly:
			{
				fyr[3 - 1] = 1;
				break;
			}
		}
		// This clears the byte 1 value set in the constructor.
		if (!info.vyj()) {
			fyr[2 - 1] = 0;
		}
		// A zero length writes a zero entry size, puts defaultValue at offset 14 and returns null
		// instead of a list.
		if (length == 0) {
			Array.Copy(BitConverter.GetBytes(length), 0, fyr, 10, 2);
			Array.Copy(BitConverter.GetBytes(0), 0, fyr, 12, 2);
			Array.Copy(BitConverter.GetBytes(defaultValue), 0, fyr, 14, 2);
			return null;
		}
		entries = new ArrayList();
		// With no runs, the list gets only two default entries, at 0 and at length.
		if (info.vym() == null || info.vym().Count == 0) {
			entry = default(IndexEntry2);
			entry.anbr = 0;
			entry.anbs = defaultValue;
			entries.Add(entry);
			entry = default(IndexEntry2);
			entry.anbr = length;
			entry.anbs = defaultValue;
			entries.Add(entry);
		} else {
			// The sort is done in place on info's own list.
			info.vym().Sort(new EntryComparer());
			position = 0;
			foreach (TextRun2 run in info.vym()) {
				// position marks the end of the ground covered so far, and each gap before a run
				// gets a default entry. For example, runs (2,3) and (4,4) with length 10 give
				// entries at 0, 2, 5, 8 and 10. A run that starts inside covered ground adds a
				// default entry only if it reaches past position.
				if (run.amls() >= position) {
					if (run.amls() > position) {
						entry = default(IndexEntry2);
						entry.anbr = position;
						entry.anbs = defaultValue;
						entries.Add(entry);
					}
					entry = default(IndexEntry2);
					entry.anbr = run.amls();
					// A run's own value is used only when amlv() is non-null; otherwise the
					// default is used.
					if (run.amlv() != null) {
						entry.anbs = run.amlu().xqm();
					} else {
						entry.anbs = defaultValue;
					}
					entries.Add(entry);
					position = run.amls() + run.amlt();
				} else if (run.amls() + run.amlt() > position) {
					entry = default(IndexEntry2);
					entry.anbr = position;
					entry.anbs = defaultValue;
					entries.Add(entry);
					position = run.amls() + run.amlt();
				}
			}
			if (position < length) {
				entry = default(IndexEntry2);
				entry.anbr = position;
				entry.anbs = defaultValue;
				entries.Add(entry);
			}
			entry = default(IndexEntry2);
			entry.anbr = length;
			entry.anbs = defaultValue;
			entries.Add(entry);
		}
		Array.Copy(BitConverter.GetBytes(length), 0, fyr, 10, 2);
		// Each entry counts as 8 bytes, so 5 entries write 40.
		Array.Copy(BitConverter.GetBytes(entries.Count * 8), 0, fyr, 12, 2);
		return entries;
	}
}
