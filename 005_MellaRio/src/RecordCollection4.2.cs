/*
 * Holds FieldRun records for one owning cell, which is passed into every record created here.
 * Numbered records take their number from the rnf counter on the cell's RowOwner().akro(), read
 * and then incremented, so successive numbered adds get consecutive numbers.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections;

internal partial class RecordCollection4 : CollectionBase
{
	private WorksheetCell cell;

	internal RecordCollection4(WorksheetCell owner)
	{
		cell = owner;
	}

	public int AddRecord(CellType type)
	{
		FieldRun value = new FieldRun(cell, type);
		base.InnerList.Add(value);
		return Count - 1;
	}

	internal int AddIndexed(CellType type)
	{
		FieldRun value = new FieldRun(cell, type);
		value.aufs(cell.RowOwner().akro().rnf++);
		base.InnerList.Add(value);
		return Count - 1;
	}

	/// <summary>
	/// A null or empty name falls back to AddRecord, which assigns no number; a name over 255
	/// characters throws ArgumentException.
	/// </summary>
	public int AddNamedRecord(CellType type, string name)
	{
		if (name == "" || name == null)
		{
			return AddRecord(type);
		}
		if (name.Length <= 255)
		{
			FieldRun value = new FieldRun(cell, type, name);
			value.aufs(cell.RowOwner().akro().rnf++);
			base.InnerList.Add(value);
			return Count - 1;
		}
		throw new ArgumentException(RecordTableEnumerator.b("砱快怳›抁濵栏笅獱栏娉䉳ᭃ㽥߇Ⱉ㙋᩟〡塣䡥㡧ࡩ唫中㵯™㵳❵嵷✹ࡻώ忿㩁䉃ࠅ㱇䑉᱋Ⱍˏᑑ㥓ᕕₗ攙ℛ⹝̟㹡䐣₥旧ᩩ⵫㑭䡯㙱ﱳ፵㕷㩹㥻⍽㍿छ㉅㕇᱉⡋㕍㵏䑑恓敕套夙≛匝仟譡Ᵽⵥ੧〩౫㥭栯᝱ィ爵㩷㉹爻ⅽⅿँ㝃ⵅㅇ⭉昋捍힏and뭑꽓❕✗㭙࡛塝ᡟ∡_X?@A栟D~嶃G鑅䱇愉ꪋ䐍띏繑", 14));
	}

	public FieldRun this[int index] => (FieldRun)base.InnerList[index];

	internal void AddItem(FieldRun item)
	{
		base.InnerList.Add(item);
	}

	internal void AddRange(RecordCollection4 source)
	{
		int i = 0;
		while (i < source.Count)
		{
			// Builds a record for this cell from the source's aufs() and auft(), then applies aufq
			// with the source entry once it is in the list.
			FieldRun value = new FieldRun(cell, source[i].aufs(), source[i].auft());
			base.InnerList.Add(value);
			value.aufq(source[i]);
			i++;
		}
	}
}
