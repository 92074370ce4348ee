/*
 * Converts between an optional header record plus a list of attribute runs and the structures
 * exposed by a WorkbookContext. WriteTo copies the record's fields into the context's writer, then
 * registers an ExtraBytes and fills it with one PropertyBag per run. ReadFrom does the reverse,
 * rebuilding the record from the writer and one AttributeSet per bag in context.lpt().
 */
using System.Collections;

internal partial class ItemCollection3
{
	internal DocumentProperties2 Record;

	/// <summary>
	/// Every element must be an AttributeSet, because WriteTo casts each one directly.
	/// </summary>
	internal System.Collections.ArrayList Runs = new System.Collections.ArrayList();

	/// <summary>
	/// A null name, or one matching no branch, yields 3.
	/// </summary>
	internal static byte ParseFontCode(string name)
	{
		string text = name;
		if (text == null)
		{
			return 3;
		}
		if (text == "")
		{
			return 2;
		}
		if (text == "")
		{
			return 0;
		}
		if (text == "")
		{
			return 3;
		}
		if (text == "")
		{
			return 1;
		}
		return 3;
	}

	/// <summary>
	/// Any byte outside 0 to 3 falls through to the default branch.
	/// </summary>
	internal static string FormatFontCode(byte code)
	{
		switch (code)
		{
		case 0:
			return "";
		case 1:
			return "";
		case 2:
			return "";
		case 3:
			return "";
		default:
			return "";
		}
	}

	internal void WriteTo(WorkbookContext context)
	{
		if (Record != null)
		{
			CellWriter2 writer = context.lng();
			// abrs must be non-null here, because ToLower is called on it directly.
			string style = Record.abrs.ToLower();
			if (style != null && (style == "" || style == ""))
			{
				context.lnq(true);
			}
			writer.lvr(ParseFontCode(Record.abrw));
			if (Record.abrv != null)
			{
				int row;
				int col;
				DateConverter.avft(Record.abrv, out row, out col);
				writer.lvs(row);
				writer.lvw(col);
			}
			writer.lvu(Record.abrt);
			writer.lvp(Record.abru);
		}
		if (Runs == null)
		{
			return;
		}
		ExtraBytes extra = new ExtraBytes(context);
		// The ExtraBytes is registered before any bags are added, so the bags added in the loop
		// below end up in that registered object.
		context.lnf(extra);
		for (int num = 0; num < Runs.Count; num++)
		{
			AttributeSet attributes = (AttributeSet)Runs[num];
			PropertyBag bag = new PropertyBag(ParseFontCode(attributes.rzq));
			extra.Add(bag);
			string text = attributes.rzt;
			// A run with null or empty text still gets zero position values and one default range,
			// so its bag is never left without a range.
			if (text == null || text.Length <= 0)
			{
				bag.oee(0);
				bag.oeg(0);
				bag.oef(0);
				bag.oeg().Add(default(CellRange4));
				continue;
			}
			int row = 0;
			int col = 0;
			if (attributes.rzr != null)
			{
				DateConverter.avft(attributes.rzr, out row, out col);
			}
			bag.oee(row);
			bag.oeg(col);
			bag.oef(attributes.rzs);
			// Repeated spaces produce empty tokens, which are skipped. For example, "A1  B2"
			// splits into "A1", "", and "B2", giving two ranges.
			string[] array = text.Split(' ');
			for (int num2 = 0; num2 < array.Length; num2++)
			{
				string token = array[num2].Trim();
				if (token.Length > 0)
				{
					CellRange4 value = ValueFormatter.angi(token);
					bag.oeg().Add(value);
				}
			}
		}
	}

	internal static ItemCollection3 ReadFrom(WorkbookContext context)
	{
		ItemCollection3 result = new ItemCollection3();
		if (context.lnh() != null)
		{
			CellWriter2 writer = context.lng();
			DocumentProperties2 record = new DocumentProperties2();
			result.Record = record;
			record.abrw = FormatFontCode(writer.lvt());
			string style;
			if (context.loa())
			{
				style = "";
			}
			else
			{
				style = "";
			}
			record.abrs = style;
			record.abrv = DateConverter.avft(writer.lvu(), writer.lvv());
			record.abrt = writer.lvq();
			record.abru = writer.lvw();
		}
		// With no bags, Runs keeps the empty list from its initializer.
		if (context.lpt() == null || context.lpt().Count == 0)
		{
			return result;
		}
		result.Runs = new System.Collections.ArrayList();
		for (int index = 0; index < context.lpt().Count; index++)
		{
			PropertyBag bag = (PropertyBag)context.lpt()[index];
			AttributeSet attributes = new AttributeSet();
			result.Runs.Add(attributes);
			attributes.rzr = DateConverter.avft(bag.oeh(), bag.oei());
			attributes.rzs = bag.oej();
			// Joins every range in the bag, from index 0 through Count, back into one string.
			attributes.rzt = ValueFormatter.angb(bag.oeg(), 0, bag.oeg().Count);
			attributes.rzq = FormatFontCode(bag.oef());
		}
		return result;
	}
}
