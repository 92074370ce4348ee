/*
 * Holds CellFormat9 rules in a CollectionBase list, and each rule is created with this collection
 * as its owner. The add methods build a rule from a number, a colour and an index, then append it.
 * CopyFrom rebuilds the list from another collection, item by item.
 */
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Collections;
using System.Reflection;
[DefaultMember("Item")]
internal class FormatCollection : CollectionBase
{
	private ContainerOwner owner;

	[SpecialName]
	internal ContainerOwner Owner()
	{
		return owner;
	}

	internal FormatCollection(ContainerOwner containerOwner)
	{
		owner = containerOwner;
	}

	public void AddRule(double value, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor color, int index)
	{
		CellFormat9 rule = new CellFormat9(this);
		rule.lqd(value);
		rule.lqa = color.bet;
		rule.lqc(index);
		Add(rule);
	}

	public void AddColoredRule(double value, Color color, int index)
	{
		CellFormat9 rule = new CellFormat9(this);
		rule.lqd(value);
		rule.lqa = new ColorValue(true);
		// Builds a fresh ColorValue set to RGB mode from the colour's packed ARGB integer.
		rule.lqa.gpy(ColorMode.Rgb, color.ToArgb());
		rule.lqc(index);
		Add(rule);
	}

	internal void Add(CellFormat9 item)
	{
		// Writes to InnerList directly, which bypasses CollectionBase's OnInsert and OnValidate
		// hooks.
		base.InnerList.Add(item);
	}

	[SpecialName]
	public CellFormat9 GetItem(int index)
	{
		return (CellFormat9)base.InnerList[index];
	}

	[SpecialName]
	public void SetItem(int index, CellFormat9 item)
	{
		base.InnerList[index] = item;
	}

	internal void Insert(int index, CellFormat9 item)
	{
		base.InnerList.Insert(index, item);
	}

	internal void CopyFrom(FormatCollection source)
	{
		// Clearing first means that passing this collection as its own source leaves it empty,
		// since its Count is then zero.
		base.InnerList.Clear();
		for (int i = 0; i < source.Count; i++)
		{
			// Each copy is a new CellFormat9 owned by this collection and filled from the source
			// item through lqc, not the source object itself.
			CellFormat9 value = new CellFormat9(this);
			value.lqc(source.GetItem(i));
			base.InnerList.Add(value);
		}
	}
}
