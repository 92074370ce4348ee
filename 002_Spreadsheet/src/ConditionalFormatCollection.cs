/*
 * Holds the cell ranges and the list of format conditions for one conditional-formatting entry,
 * and implements IConditionalFormatting over two ArrayLists. Ranges are only appended. Conditions
 * are re-sorted with ModifiedStateComparer whenever one is added or the whole list is replaced.
 * Conditions built from parts are tied to the spreadsheet given to the constructor.
 */
using System;
using System.Collections;
using System.Reflection;

using Spire.Spreadsheet.Forms.Collections;
using Spire.Spreadsheet.Forms;

/// <summary>
/// The collection of Conditional Formatting Conditions.
/// </summary>
[DefaultMember("Item")]
internal class ConditionalFormatCollection : Spire.Spreadsheet.Forms.Collections.IConditionalFormatting
{
	/// <summary>
	/// Holds the QuadValues ranges added through AddRange.
	/// </summary>
	private ArrayList areas;
	private ArrayList formatConditions;
	/// <summary>
	/// Passed to each DataFormatCondition that AddCondition builds.
	/// </summary>
	internal Spire.Spreadsheet.Forms.Spreadsheet spreadsheet;

	#region IConditionalFormat Members
	ArrayList IConditionalFormatting.Areas { get { return areas; } set { areas = value; } }

	/// <summary>
	/// The assigned list is sorted in place, so the caller's own ArrayList is reordered too;
	/// assigning null fails at the Sort call.
	/// </summary>
	ArrayList IConditionalFormatting.FormatConditions { get { return formatConditions; } set { formatConditions = value; formatConditions.Sort(new ModifiedStateComparer() ); } }
	#endregion

	#region initialize
	internal ConditionalFormatCollection(Spire.Spreadsheet.Forms.Spreadsheet spreadsheet)
	{
		areas = new ArrayList();
		formatConditions = new ArrayList();
		this.spreadsheet = spreadsheet;
	}
	#endregion


	#region IConditionalFormatting Members

	IDataFormatCondition Spire.Spreadsheet.Forms.Collections.IConditionalFormatting.this[int ind]
	{
		// The cast expects a DataFormatCondition, so an element of another IDataFormatCondition
		// type throws InvalidCastException here.
		get {return (DataFormatCondition)formatConditions[ind];}
	}

	/// <summary>
	/// Adds a range to which the conditions apply.
	/// </summary>
	/// <param name="r1">The first row.</param>
	/// <param name="c1">The first column.</param>
	/// <param name="r2">The second row.</param>
	/// <param name="c2">The second column.</param>
	/// <returns>return the index of new range.</returns>
	public int AddRange(int r1, int c1, int r2, int c2)
	{
		QuadValues range = new QuadValues(r1, c1,r2,c2);
		return AddRange(range);
	}

	internal int AddRange(QuadValues cr)
	{
		// ArrayList.Add returns the count before the add, so the first range gets 0, the second 1,
		// and so on.
		return areas.Add(cr);
	}

	public int AddCondition(Spire.Spreadsheet.Forms.ConditionType condition, 
		                    ComparisonOperationType arithmeticOper, 
		                    string attr1, 
		                    string attr2)
	{
		DataFormatCondition wdfc = new DataFormatCondition(spreadsheet);
		wdfc.Attribute1 = attr1;
		wdfc.Attribute2 = attr2;
		wdfc.Condition = condition;
		wdfc.Operation = arithmeticOper;
		return AddCondition(wdfc);
	}

	public int AddCondition(IDataFormatCondition dfc)
	{
		// ret is the slot Add used. The sort that follows can move the condition, so the returned
		// index need not be where it ends up.
		int ret = formatConditions.Add(dfc);
		formatConditions.Sort(new ModifiedStateComparer());
		return ret;
	}

	public void RemoveCondition(IDataFormatCondition dfc)
	{
		// ArrayList.Remove drops only the first equal element and does nothing when the condition
		// is absent.
		formatConditions.Remove(dfc);
	}

	void Spire.Spreadsheet.Forms.Collections.IConditionalFormatting.RemoveCondition(int index)
	{
		// Valid indexes are 0 through Count-1; both out-of-range cases throw the same
		// ArgumentException.
		if (index<0)
			throw new ArgumentException(HeaderClickEventHandler.b("»¹ã§þæ¡ì÷däÐÔ", 4));
		if (index >= formatConditions.Count)
			throw new ArgumentException(HeaderClickEventHandler.b("»¹ã§þæ¡ì÷däÐÔ", 4));

		formatConditions.RemoveAt(index);
	}

	#endregion

}//end of class
