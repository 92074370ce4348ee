/*
 * Holds a named set of twelve color slots plus font and group data. Slots are built from a color
 * array, copied from another scheme, or filled with defaults, and are looked up by index or by
 * symbol name.
 */
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal class ColorScheme
{
	internal string Name;

	internal ColorSlot[] Colors;

	internal FontSchemeData FontScheme;

	internal ListGroups Groups;

	internal ColorScheme(string A_0, Color[] A_1)
	{
		Name = RecordTableEnumerator.b("", 13);
		
		Colors = new ColorSlot[12];
		
		FontScheme = new FontSchemeData();
		
		Groups = new ListGroups();
		
		Name = A_0;
		
		Colors = new ColorSlot[12];
		// A_1 may hold at most 12 colors. Each slot is named from its index through CodeMapper,
		// and positions past A_1.Length stay null.
		for (int i = 0; i < A_1.Length; i++)
		{
			ColorSlot slot = new ColorSlot();
			slot.xxg(A_1[i]);
			Colors[i] = slot;
			slot.xxd = CodeMapper.GetSymbolName(i);
		}
	}

	internal void CopyFrom(ColorScheme A_0)
	{
		Name = A_0.Name;
		
		// Fresh slots are made so later edits do not reach A_0. FontScheme and Groups are left as
		// they were.
		Colors = new ColorSlot[12];
		
		for (int i = 0; i < A_0.Colors.Length; i++)
		{
			ColorSlot slot = new ColorSlot();
			slot.xxd = A_0.Colors[i].xxd;
			slot.xxg(A_0.Colors[i].xxg());
			Colors[i] = slot;
		}
	}

	internal bool IsCustomized()
	{
		// The comparison ignores letter case, so a name that differs only in case still counts as
		// not customized.
		if (string.Compare(Name, RecordTableEnumerator.b("", 4), true) != 0)
		{
			return true;
		}
		return false;
	}

	internal ColorScheme()
	{
		Name = RecordTableEnumerator.b("", 11);
		
		Colors = new ColorSlot[12];
		
		FontScheme = new FontSchemeData();
		
		Groups = new ListGroups();
		FillSlots();
	}

	internal Color GetColorAt(int A_0)
	{
		// With 12 slots, an index of 12 or -1 yields Color.Empty instead of throwing.
		if (A_0 >= 0 && A_0 <= Colors.Length - 1)
		{
			return Colors[A_0].xxg();
		}
		return Color.Empty;
	}

	internal Color GetColorByName(string A_0)
	{
		if (A_0 == null)
		{
			return Color.Empty;
		}
		// Any index outside 0 to 11 becomes Color.Empty through GetColorAt.
		int index = CodeMapper.FindSymbolIndex(A_0);
		return GetColorAt(index);
	}

	internal void FillSlots()
	{
		for (int i = 0; i < 12; i++)
		{
			ColorSlot slot = Colors[i];
			// Only empty positions are filled, so slots already set keep their colors.
			if (slot == null)
			{
				Colors[i] = CreateDefaultSlot(i);
			}
		}
	}

	private ColorSlot CreateDefaultSlot(int A_0)
	{
		switch (A_0)
		{
		// Slots 0 and 1 also get the boolean setter and xxe assigned, unlike the slots CreateSlot
		// builds.
		case 0:
		case 1:
			{
				ColorSlot slot = new ColorSlot();
				slot.xxd = RecordTableEnumerator.b("", 18);
				slot.xxg(CodeMapper.ParseHexColor(RecordTableEnumerator.b("", 18)));
				slot.xxg(true);
				slot.xxe = RecordTableEnumerator.b("", 18);
				return slot;
			}
		default:
			return CreateSlot(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));
		}
	}

	private ColorSlot CreateSlot(string A_0, string A_1)
	{
		ColorSlot slot = new ColorSlot();
		slot.xxd = A_0;
		slot.xxg(CodeMapper.ParseHexColor(A_1));
		return slot;
	}
}
