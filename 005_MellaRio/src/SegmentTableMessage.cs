/// <summary>
/// Builds an 18-byte record that BuildSegments may enlarge with a padded copy of record.fux(). It
/// also sets alignment and fill bits from the binding and returns RangeEntry boundaries that pair
/// text offsets with fonts. Offset 10 holds length and offset 12 holds the list's byte size at
/// eight per entry; the list is null when length is zero.
/// </summary>
internal class SegmentTableMessage : BiffRecord3 {
	internal SegmentTableMessage() {
		fwg((short)438);
		fwc(18);
		buffer = new byte[18];
		buffer[1] = 2;
	}
	/// <summary>
	/// Each call that takes the render path adds to the length from fwb() and replaces buffer, so
	/// earlier bytes other than byte 1 are lost.
	/// </summary>
	internal System.Collections.ArrayList BuildSegments(RecordBase record, BindingHandler binding, int defaultFont, ushort length) {
		bool render = false;
		// Only kinds 1–4, 6, 9 and 30 with a non-null fux() get the extra block.
		if (record.fux() != null)
		{
			RecordKind3 recordKind = record.fsn();
			switch (recordKind)
			{
			case (RecordKind3)1:
			case (RecordKind3)2:
			case (RecordKind3)3:
			case (RecordKind3)4:
			case (RecordKind3)6:
			case (RecordKind3)9:
				render = true;
				break;
			case (RecordKind3)5:
			case (RecordKind3)7:
			case (RecordKind3)8:
				break;
			default:
				if (recordKind == (RecordKind3)30)
				{
					render = true;
				}
				break;
			}
		}
		if (render)
		{
			// The block is a six-byte header plus the data, padded to an even length; e.g. 5 data
			// bytes give 11, rounded to 12, so a starting length of 18 becomes 30, with the data
			// at 24–28.
			int num = 6 + record.fux().Length;
			bool flag = !(num % 2 == 0);
			if (flag)
			{
				num++;
			}
			fwc((short)(fwb() + (short)num));
			buffer = new byte[(int)fwb()];
			buffer[1] = 2;
			System.Array.Copy(System.BitConverter.GetBytes((ushort)num), 0, buffer, 16, 2);
			System.Array.Copy(System.BitConverter.GetBytes((ushort)record.fux().Length), 0, buffer, 18, 2);
			System.Array.Copy(System.BitConverter.GetBytes(174200844), 0, buffer, 20, 4);
			System.Array.Copy(record.fux(), 0, buffer, 24, record.fux().Length);
			if (flag)
			{
				// The pad byte copies fux()[3], so odd-length data must hold at least four bytes.
				buffer[buffer.Length - 1] = record.fux()[3];
			}
		}
		// Horizontal and vertical values are OR-ed into separate bit groups of byte 0; unlisted
		// values fall back to 2 and 16.
		ValueKind3 horizontal = binding.vbr();
		switch (horizontal)
		{
		case (ValueKind3)1:
			buffer[0] |= 4;
			break;
		case (ValueKind3)3:
			buffer[0] |= 14;
			break;
		case (ValueKind3)6:
			buffer[0] |= 8;
			break;
		case (ValueKind3)7:
			buffer[0] |= 2;
			break;
		case (ValueKind3)8:
			buffer[0] |= 6;
			break;
		default:
			buffer[0] |= 2;
			break;
		}
		ValueKind3 vertical = binding.vbs();
		switch (vertical)
		{
		case (ValueKind3)0:
			buffer[0] |= 48;
			break;
		case (ValueKind3)1:
			buffer[0] |= 32;
			break;
		case (ValueKind3)3:
			buffer[0] |= 112;
			break;
		case (ValueKind3)6:
			buffer[0] |= 64;
			break;
		default:
			buffer[0] |= 16;
			break;
		}
		// Fill kinds other than 0, 1 and 3 leave byte 2 at zero.
		FillKind fill = binding.vbq();
		switch (fill)
		{
		case (FillKind)0:
			buffer[2] = 3;
			break;
		case (FillKind)1:
			buffer[2] = 2;
			break;
		case (FillKind)3:
			buffer[2] = 1;
			break;
		}
		if (!binding.vbv())
		{
			buffer[1] = 0;
		}
		// With no text, offset 12 gets zero and offset 14 gets defaultFont, and no list is
		// returned.
		if (length == 0)
		{
			System.Array.Copy(System.BitConverter.GetBytes(length), 0, buffer, 10, 2);
			System.Array.Copy(System.BitConverter.GetBytes(0), 0, buffer, 12, 2);
			System.Array.Copy(System.BitConverter.GetBytes(defaultFont), 0, buffer, 14, 2);
			return null;
		}
		System.Collections.ArrayList list = new System.Collections.ArrayList();
		RangeEntry t;
		// Without runs, the whole text uses defaultFont: one entry at 0 and a closing one at
		// length.
		if (binding.vca() == null || binding.vca().Count == 0)
		{
			t = default(RangeEntry);
			t.alxc = 0;
			t.alxd = defaultFont;
			list.Add(t);
			t = default(RangeEntry);
			t.alxc = length;
			t.alxd = defaultFont;
			list.Add(t);
		}
		else
		{
			binding.vca().Sort(new SegmentEntryComparer());
			// num2 tracks the end of the text covered so far.
			int num2 = 0;
			System.Collections.IEnumerator enumerator = binding.vca().GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					RichTextRun run = (RichTextRun)enumerator.Current;
					// A run starting inside covered text is dropped unless it reaches past num2;
					// then a default-font entry at num2 is added and num2 moves to the run's end.
					if (run.alhe() < num2)
					{
						if (run.alhe() + run.alhd() > num2)
						{
							t = default(RangeEntry);
							t.alxc = num2;
							t.alxd = defaultFont;
							list.Add(t);
							num2 = run.alhe() + run.alhd();
						}
						continue;
					}
					// A gap before the run gets a default-font entry.
					if (run.alhe() > num2)
					{
						t = default(RangeEntry);
						t.alxc = num2;
						t.alxd = defaultFont;
						list.Add(t);
					}
					t = default(RangeEntry);
					t.alxc = run.alhe();
					if (run.alhg() != null)
					{
						t.alxd = run.alhf().wuy();
					}
					else
					{
						t.alxd = defaultFont;
					}
					list.Add(t);
					num2 = run.alhe() + run.alhd();
				}
			}
			finally
			{
				System.IDisposable disposable = enumerator as System.IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
			// E.g. length 10 and one run at 2 of length 3 give entries at 0, 2, 5 and 10, so 32
			// goes to offset 12.
			if (num2 < length)
			{
				t = default(RangeEntry);
				t.alxc = num2;
				t.alxd = defaultFont;
				list.Add(t);
			}
			t = default(RangeEntry);
			t.alxc = length;
			t.alxd = defaultFont;
			list.Add(t);
		}
		System.Array.Copy(System.BitConverter.GetBytes(length), 0, buffer, 10, 2);
		System.Array.Copy(System.BitConverter.GetBytes(list.Count * 8), 0, buffer, 12, 2);
		return list;
	}
}
