/*
 * Holds the state of one pivot-table field and exposes it through getter and setter methods that
 * read and write packed bit flags and values in FieldLayout, FieldOptions and DataFieldSettings.
 * Many accessors go through Source, so a field built with the (axis, source) constructor reads and
 * writes the option state of the field it was made from; the other constructors that set Source
 * point it at the field itself. A grand-total field, recognised from Index, gets fixed getter
 * results and is rejected or ignored by most setters. Many setters clear the table's bool_1 after
 * a change. Item lists are built from the cache, merged with another field's items, or copied from
 * it.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;

internal class PivotField2
{
	internal PivotAxis Axis;

	internal FieldLayout Layout;

	internal FieldOptions Options;

	internal ItemCollection2 Items;

	internal AutoSortRecord Filter;

	/// <summary>
	/// Width override: get_Width uses it when it is above zero, ahead of the width stored in
	/// Options.byte_1.
	/// </summary>
	internal int CustomWidth;

	internal FieldCache Cache;

	internal DataFieldSettings DataSettings;

	internal FieldSort Sort;

	/// <summary>
	/// Field whose Options, ShowDetail, Index, Sort and Cache many accessors use instead of this
	/// one's. The (table, axis) and (axis) constructors set it to this, and the (axis, source)
	/// constructor sets it to the given field. The parameterless constructor leaves it null, so it
	/// must be set before those accessors are called.
	/// </summary>
	internal PivotField2 Source;

	/// <summary>
	/// Of the constructors, only the (table, axis) one sets Table; FindDataField, ListDataFields
	/// and the grand-total branches of get_Name and get_Caption read it.
	/// </summary>
	internal NameRecord Table;

	/// <summary>
	/// Used by the sorting, filtering and subtotal rules and by get_Position to choose which field
	/// list this field is looked up in.
	/// </summary>
	internal AxisTypeCode AxisType;

	internal bool Selected;

	internal bool UpToDate;

	internal bool IsPending;

	internal bool IsExpanded;

	internal bool IsCollapsed;

	/// <summary>
	/// Matched against each data field's int_0 in FindDataField and ListDataFields; the values -2
	/// and 65534 make get_IsGrandTotal true.
	/// </summary>
	internal int Index;

	internal bool ShowDetail;

	internal bool IsDetached;

	internal string ClassId = "{2946ED86-A175-432a-8AC1-64E0C546D7DE}";

	internal string DisplayName;

	internal string Caption;

	private bool isIncluded;

	private string defaultLabel;

	private bool isFiltered;

	private bool isSorted;

	private bool isGrouped;

	private bool isRequired;

	private string format;

	[global::System.Runtime.CompilerServices.SpecialName]
	public ItemCollection2 get_Items()
	{
		return this.Items;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public SourceFieldList get_SourceFields()
	{
		if (this.Cache != null)
		{
			return this.Cache.class1650_0;
		}
		return null;
	}

	/// <summary>
	/// Walks the table's method_46() list in order and returns the first data field whose enum577_0
	/// equals kind and whose int_0 equals this Index, or null if none matches. The list is fetched
	/// again on every pass.
	/// </summary>
	public PivotDataField2 FindDataField(AxisKind kind)
	{
		int index = 0;
		PivotDataField2 dataField;
		while (true)
		{
			if (index < this.Table.method_46().Count)
			{
				dataField = this.Table.method_46().method_0(index);
				if (dataField.enum577_0 == kind && this.Index == dataField.int_0)
				{
					break;
				}
				index++;
				continue;
			}
			return null;
		}
		return dataField;
	}

	/// <summary>
	/// Same scan as FindDataField but with no kind filter. It collects every match in list order
	/// and returns an empty list when nothing matches.
	/// </summary>
	public ArrayList ListDataFields()
	{
		ArrayList arrayList = new ArrayList();
		for (int i = 0; i < this.Table.method_46().Count; i++)
		{
			PivotDataField2 dataField = this.Table.method_46().method_0(i);
			if (this.Index == dataField.int_0)
			{
				arrayList.Add(dataField);
			}
		}
		return arrayList;
	}

	/// <summary>
	/// Copies up to two fields from axis into new items, so an axis holding one field gives one
	/// item and one holding five gives two. Each item gets its position i through method_20.
	/// Layout, Options and DataSettings stay null, so the accessors that use them need those set
	/// first.
	/// </summary>
	internal PivotField2(NameRecord table, PivotAxis axis)
	{
		this.Table = table;
		this.Axis = table.method_45();
		this.Items = new ItemCollection2(this);
		this.AxisType = AxisTypeCode.const_2;
		for (int i = 0; i < 2; i++)
		{
			if (i >= axis.method_2())
			{
				break;
			}
			PivotItem2 item = new PivotItem2(this.Items);
			this.Items.method_0(item);
			item.method_20(i);
			item.class1614_0 = axis.method_3(i);
		}
		this.Source = this;
	}

	/// <summary>
	/// The only constructor that builds Layout and Options; DataSettings gets the parameterless
	/// constructor.
	/// </summary>
	internal PivotField2(PivotAxis axis)
	{
		this.Axis = axis;
		this.DataSettings = new DataFieldSettings();
		this.Layout = new FieldLayout(this);
		this.Options = new FieldOptions(this);
		this.Items = new ItemCollection2(this);
		this.Source = this;
	}

	/// <summary>
	/// Creates Items, Layout and Options for none of them, so CopyFrom's null checks matter for
	/// fields built here. AxisType const_4 is the case SetSubtotal and HasSubtotal treat specially
	/// when ShowDetail is set.
	/// </summary>
	internal PivotField2(PivotAxis axis, PivotField2 source)
	{
		this.Axis = axis;
		this.Source = source;
		this.DataSettings = new DataFieldSettings(this);
		this.AxisType = AxisTypeCode.const_4;
	}

	internal PivotField2()
	{
		this.Items = new ItemCollection2(this);
	}

	[SpecialName]
	internal bool get_HasMultipleItems()
	{
		// For the five listed report layouts the answer depends on Layout.method_1() being above
		// 1, with a null Layout counting as true; every other layout always gives true.
		switch (this.Axis.class1628_0.method_74())
		{
			case ReportLayout2.const_2:
			case ReportLayout2.const_4:
			case ReportLayout2.const_7:
			case ReportLayout2.const_9:
			case ReportLayout2.const_11:
				{
					FieldLayout layout = this.Layout;
					return layout == null || layout.method_1() > 1;
				}
		}
		return true;
	}

	[SpecialName]
	internal bool get_IsOuterItem()
	{
		NameRecord table = this.Axis.class1628_0;
		bool result;
		// False when the table's method_76() is false. The first field on the axis takes the
		// table's method_27(). Any other field is outer only when it is the last one on the axis
		// and the layout is const_5 through const_8 or const_21.
		if (!table.method_76())
		{
			result = false;
		}
		else if (this.Axis.method_3(0) == this)
		{
			result = table.method_27();
		}
		else
		{
			ReportLayout2 layout = table.method_74();
			result = ((this.Axis.method_3(this.Axis.method_2() - 1) == this) && ((layout >= ReportLayout2.const_5 && layout <= ReportLayout2.const_8) || layout == ReportLayout2.const_21));
		}
		return result;
	}

	internal void MergeItems(PivotField2 other)
	{
		// An empty other list clears this field's items entirely instead of running the merge.
		if (other.Items.method_3() == 0)
		{
			this.ResetItems();
			return;
		}
		// Items are keyed by method_19(). Two items in this field with the same key make
		// Hashtable.Add throw an ArgumentException.
		Hashtable hashtable = new Hashtable(this.Items.method_3());
		for (int i = 0; i < this.Items.method_3(); i++)
		{
			PivotItem2 item = this.Items.method_1(i);
			hashtable.Add(item.method_19(), item);
		}
		// Keys shared with other are dropped from the table so those items are kept. Keys only in
		// other have other's item passed to method_0 and appended. Example: this has A, B, C and
		// other has B, D, so B is kept, D is appended, and A and C stay in the table.
		for (int j = 0; j < other.Items.method_3(); j++)
		{
			PivotItem2 otherItem = other.Items.method_1(j);
			if (hashtable.Contains(otherItem.method_19()))
			{
				hashtable.Remove(otherItem.method_19());
			}
			else
			{
				this.Items.method_0(otherItem);
			}
		}
		// Keys still in the table exist only in this field, so their items are removed, and the
		// list ends as the shared items in their old order followed by the new ones. In the
		// example above the result is B, D.
		if (hashtable.Count > 0)
		{
			foreach (DictionaryEntry dictionaryEntry in hashtable)
			{
				this.Items.arrayList_0.Remove(dictionaryEntry.Value);
			}
		}
	}

	internal void CopyFrom(PivotField2 other)
	{
		// Each part is copied only when this field already has it, so a field without Layout,
		// Options, DataSettings or Sort keeps none after the copy.
		if (this.Layout != null)
		{
			this.Layout.method_0(other.Layout);
		}
		if (this.Options != null)
		{
			this.Options.method_2(other.Options);
		}
		if (this.DataSettings != null)
		{
			this.DataSettings.method_0(other.DataSettings);
		}
		if (this.Sort != null)
		{
			this.Sort.method_0(other.Sort);
		}
		this.set_IsIncluded(other.get_IsIncluded());
		this.UpToDate = other.UpToDate;
		this.ShowDetail = other.ShowDetail;
		if (this.Items != null && other.Items != null)
		{
			// The item list is replaced rather than merged, so any earlier items are dropped
			// before other's items are appended one by one.
			this.Items.arrayList_0 = new ArrayList(other.Items.method_3());
			for (int i = 0; i < other.Items.method_3(); i++)
			{
				this.Items.method_0(other.Items.method_1(i));
			}
		}
	}

	[SpecialName]
	internal int get_Index()
	{
		return this.Index;
	}

	[SpecialName]
	internal void set_Index(int value)
	{
		this.Index = value;
	}

	public void CreateItemsFromCache()
	{
		// Does nothing once any item exists, so repeated calls never add items twice. Otherwise
		// one item per entry in the cache's arrayList_0 is added, with its position set to the
		// entry's index.
		if (this.Items.method_3() != 0)
		{
			return;
		}
		if (this.Cache != null && this.Cache.arrayList_0 != null)
		{
			int count = this.Cache.arrayList_0.Count;
			for (int i = 0; i < count; i++)
			{
				PivotItem2 item = new PivotItem2(this.Items);
				this.Items.method_0(item);
				item.method_20(i);
			}
		}
	}

	/// <summary>
	/// Same as CreateItemsFromCache but sized from the cache's class1650_0 list. Cache.class1650_0
	/// must be non-null whenever Cache is.
	/// </summary>
	internal void CreateItemsFromSource()
	{
		if (this.Items.method_3() != 0)
		{
			return;
		}
		if (this.Cache != null && this.Cache.class1650_0.arrayList_0 != null)
		{
			int count = this.Cache.class1650_0.arrayList_0.Count;
			for (int i = 0; i < count; i++)
			{
				PivotItem2 item = new PivotItem2(this.Items);
				this.Items.method_0(item);
				item.method_20(i);
			}
		}
	}

	/// <summary>
	/// Replaces the collection instead of emptying it, so code still holding the old
	/// ItemCollection2 keeps seeing the old items.
	/// </summary>
	internal void ResetItems()
	{
		this.Items = new ItemCollection2(this);
	}

	internal void RefreshItemValues()
	{
		if (this.Items.method_3() > 0)
		{
			int num = 0;
			while (num < this.Items.method_3())
			{
				PivotItem2 item = this.Items.method_1(num);
				// Stores each item's method_16() result in its object_0; with no items nothing
				// happens.
				item.object_0 = item.method_16();
				num++;
			}
		}
	}

	[SpecialName]
	internal bool get_HasCacheValues()
	{
		return this.Source.Cache.method_6();
	}

	[SpecialName]
	internal bool get_ShowDetail()
	{
		return this.Source.ShowDetail;
	}

	[SpecialName]
	internal void set_ShowDetail(bool value)
	{
		this.Source.ShowDetail = value;
	}

	/// <summary>
	/// False rather than an exception when Source or its Cache is missing.
	/// </summary>
	[SpecialName]
	public bool get_IsCached()
	{
		return this.Source != null && this.Source.Cache != null && this.Source.Cache.method_20();
	}

	public string GetCacheText()
	{
		if (this.Source != null && this.Source.Cache != null)
		{
			return TextUtil.smethod_102(this.Source.Cache.string_1);
		}
		return null;
	}

	[SpecialName]
	internal bool get_IsGrandTotal()
	{
		// Both -2 and 65534 count as the grand-total marker, and every grand-total check in this
		// class goes through here.
		return this.Index == -2 || this.Index == 65534;
	}

	[SpecialName]
	public int get_ItemIndex()
	{
		return this.Source.get_Index();
	}

	[SpecialName]
	public void set_ItemIndex(int value)
	{
		this.Source.set_Index(value);
	}

	internal void UpdateIndex(int value)
	{
		this.Source.set_Index(value);
	}

	[SpecialName]
	public int get_Position()
	{
		// Asks the table for the field list matching AxisType and returns this field's position in
		// it through method_16.
		return this.Axis.class1628_0.method_39(this.AxisType).method_16(this);
	}

	[SpecialName]
	public string get_Name()
	{
		// Grand totals take their name from the table's class1655_0.string_1; other fields use the
		// Source cache's string_0, or null without a cache.
		if (this.get_IsGrandTotal())
		{
			return this.Table.class1655_0.string_1;
		}
		if (this.Source.Cache != null)
		{
			return this.Source.Cache.string_0;
		}
		return null;
	}

	[SpecialName]
	internal bool get_IsDataField()
	{
		// Decided by the axis's enum576_0 rather than this field's AxisType, so the two can
		// disagree.
		return this.Axis != null && this.Axis.enum576_0 == AxisTypeCode.const_4;
	}

	[SpecialName]
	public string get_Caption()
	{
		if (this.get_IsGrandTotal())
		{
			return this.Table.class1655_0.string_1;
		}
		if (this.get_IsDataField())
		{
			return this.DataSettings.method_3();
		}
		return this.Layout.string_0;
	}

	[SpecialName]
	public void set_Caption(string value)
	{
		if (this.get_IsGrandTotal())
		{
			this.Table.class1655_0.string_1 = value;
			return;
		}
		if (this.get_IsDataField())
		{
			this.DataSettings.method_4(value);
			return;
		}
		this.Layout.string_0 = value;
	}

	/// <summary>
	/// Layout.ushort_0 holds the subtotal state. Per HasSubtotal, 0 means the const_0 kind, 1 means
	/// the const_1 kind, and any other value is a set of bits, one per kind. Grand totals throw,
	/// and so do data fields with ShowDetail set. bool_1 is cleared before any change is tested, so
	/// it is cleared even when nothing changes.
	/// </summary>
	public void SetSubtotal(PivotItemKind kind, bool value)
	{
		this.EnsureNotGrandTotal();
		if (this.get_ShowDetail() && this.AxisType == AxisTypeCode.const_4)
		{
			throw new FormulaException(ErrorCode2.const_12, "Subtotals can not use for data fields");
		}
		this.Axis.class1628_0.bool_1 = false;
		if (kind == PivotItemKind.const_0)
		{
			// Turning const_0 on stores the kind's own value. Turning it off while it is on stores
			// 1, the const_1 state.
			if (value)
			{
				this.Layout.ushort_0 = (ushort)kind;
			}
			else if (this.HasSubtotal(PivotItemKind.const_0))
			{
				this.Layout.ushort_0 = 1;
			}
		}
		else if (kind == PivotItemKind.const_1)
		{
			// Writes only when the visible state would change. Turning it off stores 0, which
			// HasSubtotal then reports as const_0.
			if (this.get_SubtotalsVisible() != value)
			{
				if (value)
				{
					this.Layout.ushort_0 = (ushort)kind;
				}
				else
				{
					this.Layout.ushort_0 = 0;
				}
			}
		}
		else if (this.HasSubtotal(kind) != value)
		{
			// When the state is the plain value 1, bit 0 is cleared before the kind's bit is
			// changed. Example: ushort_0 = 1 and a kind valued 4 switched on: 1 & 254 = 0, the bit
			// for 4 is cleared (still 0), and OR 4 leaves 4.
			if (this.get_SubtotalsVisible())
			{
				this.Layout.ushort_0 &= 254;
			}
			int num = (ushort)kind;
			this.Layout.ushort_0 &= (ushort)(~(ushort)num);
			FieldLayout layout = this.Layout;
			layout.ushort_0 = (ushort)(layout.ushort_0 | (value ? num : 0));
		}
	}

	public bool HasSubtotal(PivotItemKind kind)
	{
		bool result;
		if (this.get_IsGrandTotal() || (this.get_ShowDetail() && this.AxisType == AxisTypeCode.const_4))
		{
			result = false;
		}
		else
		{
			// const_0 and const_1 are compared as whole values (0 and 1); every other kind is
			// tested as a bit mask.
			result = ((kind == PivotItemKind.const_0) ? (this.Layout.ushort_0 == 0) : ((kind == PivotItemKind.const_1) ? (this.Layout.ushort_0 == 1) : ((this.Layout.ushort_0 & (ushort)kind) != 0)));
		}
		return result;
	}

	internal bool TestFlag(int flag)
	{
		return (this.Layout.ushort_0 & (ushort)flag) != 0;
	}

	[SpecialName]
	internal bool get_HasNoSubtotals()
	{
		return this.get_IsGrandTotal() || (this.get_ShowDetail() && this.AxisType == AxisTypeCode.const_4) || this.Layout.ushort_0 == 0;
	}

	[SpecialName]
	public bool get_SubtotalsVisible()
	{
		// Grand totals report true. Otherwise true only when the subtotal value is exactly 1; a
		// bit combination that includes bit 0 does not count.
		return this.get_IsGrandTotal() || (!this.get_HasNoSubtotals() && this.Layout.ushort_0 == 1);
	}

	[SpecialName]
	public void set_SubtotalsVisible(bool value)
	{
		this.EnsureNotGrandTotal();
		if (this.get_IsDataField())
		{
			throw new FormulaException(ErrorCode2.const_12, "Subtotals can not use for data fields");
		}
		// Turning visibility off only resets the value when it is exactly 1, so a bit combination
		// is left as it is.
		if (value)
		{
			this.Layout.ushort_0 = 1;
		}
		else if (this.Layout.ushort_0 == 1)
		{
			this.Layout.ushort_0 = 0;
		}
		this.Axis.class1628_0.bool_1 = false;
	}

	[SpecialName]
	public bool get_ShowRowTotals()
	{
		// Option bits in Source.Options: 1 visible, 2 empty items, 4 row totals, 8 repeat labels,
		// 16 column totals. Grand totals report true for each except RepeatLabels, and their
		// setters return without writing.
		return this.get_IsGrandTotal() || this.Source.Options.method_3(4);
	}

	[SpecialName]
	public void set_ShowRowTotals(bool value)
	{
		if (this.get_IsGrandTotal())
		{
			return;
		}
		this.Source.Options.method_4(value, 4);
	}

	[SpecialName]
	public bool get_ShowColumnTotals()
	{
		return this.get_IsGrandTotal() || this.Source.Options.method_3(16);
	}

	[SpecialName]
	public void set_ShowColumnTotals(bool value)
	{
		if (this.get_IsGrandTotal())
		{
			return;
		}
		this.Source.Options.method_4(value, 16);
	}

	[SpecialName]
	public bool get_ShowEmptyItems()
	{
		return this.get_IsGrandTotal() || this.Source.Options.method_3(2);
	}

	[SpecialName]
	public void set_ShowEmptyItems(bool value)
	{
		if (this.get_IsGrandTotal())
		{
			return;
		}
		this.Source.Options.method_4(value, 2);
	}

	[SpecialName]
	public bool get_RepeatLabels()
	{
		return !this.get_IsGrandTotal() && this.Source.Options.method_3(8);
	}

	[SpecialName]
	public void set_RepeatLabels(bool value)
	{
		if (this.get_IsGrandTotal())
		{
			return;
		}
		this.Source.Options.method_4(value, 8);
	}

	[SpecialName]
	public bool get_ShowDetails()
	{
		// Bit 32 is stored inverted: set means details hidden. Unlike the neighbouring setters,
		// set_ShowDetails has no grand-total check.
		return this.get_IsGrandTotal() || !this.Source.Options.method_3(32);
	}

	[SpecialName]
	public void set_ShowDetails(bool value)
	{
		this.Source.Options.method_4(!value, 32);
	}

	[SpecialName]
	public bool get_Selected()
	{
		return this.Selected;
	}

	[SpecialName]
	public void set_Selected(bool value)
	{
		this.Selected = value;
	}

	[SpecialName]
	public bool get_IsExpanded()
	{
		return this.IsExpanded;
	}

	[SpecialName]
	public void set_IsExpanded(bool value)
	{
		this.IsExpanded = value;
	}

	[SpecialName]
	public bool get_IsCollapsed()
	{
		return this.IsCollapsed;
	}

	[SpecialName]
	public void set_IsCollapsed(bool value)
	{
		this.IsCollapsed = value;
	}

	[SpecialName]
	public bool get_IsOutline()
	{
		return this.Source.Options.method_3(16384);
	}

	[SpecialName]
	public void set_IsOutline(bool value)
	{
		this.Source.Options.method_4(value, 16384);
	}

	[SpecialName]
	public bool get_IsVisible()
	{
		return this.get_IsGrandTotal() || this.Source.Options.method_3(1);
	}

	[SpecialName]
	public void set_IsVisible(bool value)
	{
		if (this.get_IsGrandTotal())
		{
			return;
		}
		this.Source.Options.method_4(value, 1);
	}

	[SpecialName]
	public bool get_AllowSorting()
	{
		bool result;
		if (this.get_IsGrandTotal())
		{
			result = true;
		}
		else
		{
			AxisTypeCode axisType = this.AxisType;
			// Relies on the enum order: types up to const_2 and const_3 read bit 512 of this
			// field's own Options, and every other type reports false.
			if (axisType > AxisTypeCode.const_2)
			{
				if (axisType != AxisTypeCode.const_3)
				{
					result = false;
					return result;
				}
			}
			result = this.Options.method_3(512);
		}
		return result;
	}

	[SpecialName]
	public void set_AllowSorting(bool value)
	{
		if (this.get_IsGrandTotal())
		{
			return;
		}
		AxisTypeCode axisType = this.AxisType;
		// Axis types that cannot sort leave the bit untouched, but bool_1 is cleared either way.
		if (axisType <= AxisTypeCode.const_2 || axisType == AxisTypeCode.const_3)
		{
			this.Options.method_4(value, 512);
		}
		this.Axis.class1628_0.bool_1 = false;
	}

	[SpecialName]
	public bool get_AllowFilter()
	{
		// When sorting is not allowed, filtering reports true whatever bit 1024 holds, and
		// set_AllowFilter does not write the bit.
		return this.get_IsGrandTotal() || !this.get_AllowSorting() || this.Options.method_3(1024);
	}

	[SpecialName]
	public void set_AllowFilter(bool value)
	{
		this.EnsureNotGrandTotal();
		if (this.get_AllowSorting())
		{
			this.Options.method_4(value, 1024);
		}
		this.Axis.class1628_0.bool_1 = false;
	}

	[SpecialName]
	public int get_SortIndex()
	{
		int result;
		if (this.get_IsGrandTotal())
		{
			result = -1;
		}
		else
		{
			AxisTypeCode axisType = this.AxisType;
			// Only const_1, const_2 and const_3 have a sort index; every other type and grand
			// totals give -1.
			if (axisType != AxisTypeCode.const_1 && axisType != AxisTypeCode.const_2)
			{
				if (axisType != AxisTypeCode.const_3)
				{
					result = -1;
					return result;
				}
			}
			result = this.Options.method_6();
		}
		return result;
	}

	[SpecialName]
	public void set_SortIndex(int value)
	{
		this.EnsureNotGrandTotal();
		AxisTypeCode axisType = this.AxisType;
		if (axisType == AxisTypeCode.const_1 || axisType == AxisTypeCode.const_2 || axisType == AxisTypeCode.const_3)
		{
			if (!this.get_AllowSorting())
			{
				return;
			}
			// The value is stored only when sorting is allowed; otherwise the call returns without
			// clearing bool_1.
			this.Options.short_1 = (short)value;
			this.Axis.class1628_0.bool_1 = false;
		}
	}

	[SpecialName]
	public bool get_IsCompact()
	{
		// Grand totals and fields with ShowDetail are never compact, whatever bit 2048 holds.
		return !this.get_IsGrandTotal() && !this.get_ShowDetail() && this.Options.method_3(2048);
	}

	[SpecialName]
	public void set_IsCompact(bool value)
	{
		this.EnsureNotGrandTotal();
		if (!this.get_ShowDetail())
		{
			this.Options.method_4(value, 2048);
		}
		this.Axis.class1628_0.bool_1 = false;
	}

	[SpecialName]
	public bool get_ShowInTooltip()
	{
		// A field that is not compact always reports true; bit 4096 is read, and written, only
		// while compact.
		return !this.get_IsCompact() || this.Options.method_3(4096);
	}

	[SpecialName]
	public void set_ShowInTooltip(bool value)
	{
		this.EnsureNotGrandTotal();
		if (this.get_IsCompact())
		{
			this.Options.method_4(value, 4096);
		}
		this.Axis.class1628_0.bool_1 = false;
	}

	[SpecialName]
	public int get_Width()
	{
		int result;
		// Grand totals and fields with ShowDetail always report width 10.
		if (!this.get_IsGrandTotal() && !this.get_ShowDetail())
		{
			if (this.CustomWidth > 0)
			{
				result = this.CustomWidth;
			}
			else
			{
				result = (int)this.Options.byte_1;
			}
		}
		else
		{
			result = 10;
		}
		return result;
	}

	[SpecialName]
	public void set_Width(int value)
	{
		this.EnsureNotGrandTotal();
		if (this.get_IsCompact())
		{
			// Written only while compact, and cut to a byte, so 300 is stored as 44. CustomWidth
			// is not touched and still takes precedence in the getter when above zero.
			this.Options.byte_1 = (byte)value;
			this.Axis.class1628_0.bool_1 = false;
		}
	}

	[SpecialName]
	public int get_Indent()
	{
		int result;
		if (!this.get_IsGrandTotal() && !this.get_ShowDetail())
		{
			result = (int)this.Options.method_5();
		}
		else
		{
			result = -1;
		}
		return result;
	}

	[SpecialName]
	public void set_Indent(int value)
	{
		this.EnsureNotGrandTotal();
		// Indent is written only for compact fields without ShowDetail; the getter reports -1 for
		// grand totals and ShowDetail fields.
		if (this.get_ShowDetail() || !this.get_IsCompact())
		{
			return;
		}
		this.Options.short_2 = (short)value;
	}

	[SpecialName]
	public DisplayMode3 get_DisplayMode()
	{
		DisplayMode3 result;
		if (this.get_IsGrandTotal())
		{
			result = DisplayMode3.const_0;
		}
		else if (this.get_ShowDetail())
		{
			// DisplayMode, SummaryType, BaseField and BaseItemIndex are read from DataSettings
			// only when ShowDetail is set; otherwise they report the const_0 or zero default.
			result = this.DataSettings.enum550_0;
		}
		else
		{
			result = DisplayMode3.const_0;
		}
		return result;
	}

	[SpecialName]
	public void set_DisplayMode(DisplayMode3 value)
	{
		this.EnsureNotGrandTotal();
		if (this.get_ShowDetail())
		{
			this.DataSettings.enum550_0 = value;
		}
		this.Axis.class1628_0.bool_1 = false;
	}

	[SpecialName]
	public SummaryType get_SummaryType()
	{
		SummaryType result;
		if (this.get_IsGrandTotal())
		{
			result = SummaryType.const_0;
		}
		else if (this.get_ShowDetail())
		{
			result = this.DataSettings.enum574_0;
		}
		else
		{
			result = SummaryType.const_0;
		}
		return result;
	}

	[SpecialName]
	public void set_SummaryType(SummaryType value)
	{
		this.EnsureNotGrandTotal();
		if (!this.get_ShowDetail())
		{
			return;
		}
		// The type is stored before the case-specific values are reset. const_0 zeroes int_0 and
		// int_1; const_3 through const_8 set short_0 to 10, and const_4 and const_8 also set int_1
		// to 32763. const_1, const_2 and values outside the listed cases change nothing else.
		this.Axis.class1628_0.bool_1 = false;
		this.DataSettings.enum574_0 = value;
		switch (value)
		{
			case SummaryType.const_1:
			case SummaryType.const_2:
				break;
			case SummaryType.const_0:
				this.DataSettings.int_0 = 0;
				this.DataSettings.int_1 = 0;
				break;
			case SummaryType.const_3:
			case SummaryType.const_5:
			case SummaryType.const_6:
			case SummaryType.const_7:
			case SummaryType.const_4:
			case SummaryType.const_8:
				this.DataSettings.short_0 = 10;
				if (value == SummaryType.const_4 || value == SummaryType.const_8)
				{
					this.DataSettings.int_1 = 32763;
				}
				break;
		}
	}

	[SpecialName]
	public int get_BaseField()
	{
		int result;
		if (this.get_IsGrandTotal())
		{
			result = 0;
		}
		else if (this.get_ShowDetail())
		{
			result = (int)this.DataSettings.int_0;
		}
		else
		{
			result = 0;
		}
		return result;
	}

	[SpecialName]
	public void set_BaseField(int value)
	{
		this.EnsureNotGrandTotal();
		if (this.get_ShowDetail())
		{
			SummaryType summaryType = this.DataSettings.enum574_0;
			// Only summary types const_1 through const_4 take a base field. For them, value is
			// passed to the table's method_45().method_3 before it is stored. Other types leave
			// int_0 as it was, but bool_1 is still cleared.
			if (summaryType >= SummaryType.const_1 && summaryType <= SummaryType.const_4)
			{
				this.Axis.class1628_0.method_45().method_3(value);
				this.DataSettings.int_0 = value;
			}
			this.Axis.class1628_0.bool_1 = false;
		}
	}

	[SpecialName]
	public ShowAs get_SortDirection()
	{
		ShowAs result;
		if (this.get_IsGrandTotal())
		{
			result = ShowAs.const_0;
		}
		else if (this.get_ShowDetail())
		{
			int baseItem = (int)this.DataSettings.int_1;
			// Reads the same int_1 as get_BaseItemIndex: 32764 gives const_1, and every other
			// value gives const_0.
			if (baseItem != 32763)
			{
				if (baseItem != 32764)
				{
					result = ShowAs.const_0;
					return result;
				}
				result = ShowAs.const_1;
			}
			else
			{
				result = ShowAs.const_0;
			}
		}
		else
		{
			result = ShowAs.const_0;
		}
		return result;
	}

	[SpecialName]
	public void set_SortDirection(ShowAs value)
	{
		this.EnsureNotGrandTotal();
		if (this.get_ShowDetail())
		{
			// The enum's numeric value is written into the int_1 slot that get_BaseItemIndex also
			// reads.
			this.DataSettings.int_1 = (short)value;
			this.Axis.class1628_0.bool_1 = false;
		}
	}

	[SpecialName]
	public int get_BaseItemIndex()
	{
		int result;
		if (this.get_IsGrandTotal())
		{
			result = 0;
		}
		else if (this.get_ShowDetail())
		{
			result = (int)this.DataSettings.int_1;
		}
		else
		{
			result = 0;
		}
		return result;
	}

	[SpecialName]
	public void set_BaseItemIndex(int value)
	{
		this.EnsureNotGrandTotal();
		if (this.get_ShowDetail())
		{
			SummaryType summaryType = this.DataSettings.enum574_0;
			// Only const_1 through const_3 take a base item. value is looked up through method_1
			// on the Items of the field at the stored base field index (int_0), so set_BaseField
			// must run first.
			if (summaryType >= SummaryType.const_1 && summaryType <= SummaryType.const_3)
			{
				this.Axis.class1628_0.method_45().method_3((int)this.DataSettings.int_0).Items.method_1(value);
				this.DataSettings.int_1 = (short)value;
			}
			this.Axis.class1628_0.bool_1 = false;
		}
	}

	[SpecialName]
	public short get_SortRank()
	{
		short result;
		// Without a Sort on Source the rank reads as 32765, and the setter neither stores nor
		// clears bool_1.
		if (this.Source.Sort != null)
		{
			result = this.Source.Sort.short_0;
		}
		else
		{
			result = 32765;
		}
		return result;
	}

	[SpecialName]
	public void set_SortRank(short value)
	{
		if (this.Source.Sort != null)
		{
			this.Source.Sort.short_0 = value;
			this.Axis.class1628_0.bool_1 = false;
		}
	}

	[SpecialName]
	public int get_CustomNumber()
	{
		int result;
		if (this.get_IsGrandTotal())
		{
			result = 0;
		}
		else if (this.get_IsDataField())
		{
			result = (int)this.DataSettings.short_0;
		}
		else
		{
			result = (int)this.Options.short_0;
		}
		return result;
	}

	[SpecialName]
	public void set_CustomNumber(int value)
	{
		this.EnsureNotGrandTotal();
		// Data fields keep the number in DataSettings.short_0 and others in Options.short_0.
		// Setting a number first clears the label, and set_Label in turn zeroes the number, so
		// only the last one set remains.
		if (this.get_IsDataField())
		{
			this.DataSettings.method_2(null);
			this.DataSettings.short_0 = (short)value;
		}
		else
		{
			this.Options.method_1(null);
			this.Options.short_0 = (short)value;
		}
		this.Axis.class1628_0.bool_1 = false;
	}

	[SpecialName]
	public bool get_IsRepeated()
	{
		// Bits 32, 64 and 128 of Options.byte_0 hold auto-sorted, repeated and inserted. Each
		// clear uses the complement mask, so 224 & 191 gives 160 and only bit 64 drops.
		return this.get_IsGrandTotal() || (this.Options.byte_0 & 64) != 0;
	}

	[SpecialName]
	public void set_IsRepeated(bool value)
	{
		if (this.get_IsGrandTotal())
		{
			return;
		}
		if (value)
		{
			this.Options.byte_0 |= 64;
		}
		else
		{
			this.Options.byte_0 &= 191;
		}
	}

	[SpecialName]
	public bool get_IsInserted()
	{
		return this.get_IsGrandTotal() || (this.Options.byte_0 & 128) != 0;
	}

	[SpecialName]
	public void set_IsInserted(bool value)
	{
		if (this.get_IsGrandTotal())
		{
			return;
		}
		if (value)
		{
			this.Options.byte_0 |= 128;
		}
		else
		{
			this.Options.byte_0 &= 127;
		}
	}

	[SpecialName]
	public bool get_IsAutoSorted()
	{
		return this.get_IsGrandTotal() || (this.Options.byte_0 & 32) != 0;
	}

	[SpecialName]
	public void set_IsAutoSorted(bool value)
	{
		if (this.get_IsGrandTotal())
		{
			return;
		}
		if (value)
		{
			this.Options.byte_0 |= 32;
		}
		else
		{
			this.Options.byte_0 &= 223;
		}
	}

	/// <summary>
	/// Writes the same slot as set_CustomNumber but leaves the label and bool_1 as they are.
	/// </summary>
	internal void SetNumericValue(int value)
	{
		if (this.get_IsDataField())
		{
			this.DataSettings.short_0 = (short)value;
		}
		else
		{
			this.Options.short_0 = (short)value;
		}
	}

	[SpecialName]
	public string get_Label()
	{
		string result = "";
		if (this.get_IsGrandTotal())
		{
			result = "";
		}
		else if (this.get_IsDataField())
		{
			result = this.DataSettings.method_1();
		}
		else
		{
			result = this.Options.method_0();
		}
		// A missing label comes back as an empty string, never null.
		if (result == null)
		{
			result = "";
		}
		return result;
	}

	[SpecialName]
	public void set_Label(string value)
	{
		this.EnsureNotGrandTotal();
		if (this.get_IsDataField())
		{
			this.DataSettings.short_0 = 0;
			this.DataSettings.method_2(value);
		}
		else
		{
			this.Options.short_0 = 0;
			this.Options.method_1(value);
		}
		this.Axis.class1628_0.bool_1 = false;
	}

	public bool IsItemHidden(int index)
	{
		// Reports false, without reading any item, when ShowDetail is set or there are no items.
		return !this.get_ShowDetail() && this.Items.method_3() != 0 && this.Items.method_1(index).method_1();
	}

	public void SetItemHidden(int index, bool value)
	{
		if (this.get_IsDataField())
		{
			throw new FormulaException(ErrorCode2.const_12, "You can't hide/unhide one of the ");
		}
		this.Items.method_1(index).method_2(value);
	}

	public bool IsItemCollapsed(int index)
	{
		return !this.get_ShowDetail() && this.Items.method_3() != 0 && this.Items.method_1(index).method_4();
	}

	public void SetItemCollapsed(int index, bool value)
	{
		if (this.get_IsDataField())
		{
			throw new FormulaException(ErrorCode2.const_12, "Can not hide/unhide.");
		}
		this.Items.method_1(index).method_5(value);
	}

	public void SetAllItemsCollapsed(bool value)
	{
		if (this.get_IsDataField())
		{
			throw new FormulaException(ErrorCode2.const_12, "Can not hide/unhide.");
		}
		// Runs from 0 to count - 1 inclusive; with no items the loop body never runs.
		int num = this.Items.method_3() - 1;
		for (int i = 0; i <= num; i++)
		{
			this.Items.method_1(i).method_5(value);
		}
	}

	public void SetItemCollapsedByName(string name, bool value)
	{
		if (this.get_IsDataField())
		{
			throw new FormulaException(ErrorCode2.const_12, "Can not hide/unhide. ");
		}
		PivotItem2 item = this.Items.method_2(name);
		if (item != null)
		{
			// This by-name variant sets the item's collapsed state through method_5. An unknown
			// name is ignored.
			item.method_5(value);
		}
	}

	[SpecialName]
	public string[] get_ItemLabels()
	{
		int num = this.Items.method_3();
		// Sized to the item count, so a field with no items gives an empty array. Items whose
		// method_17() is null are shown as "(blank)".
		string[] array = new string[num - 1 + 1];
		int num2 = num - 1;
		for (int i = 0; i <= num2; i++)
		{
			array[i] = this.Items.method_1(i).method_17();
			if (array[i] == null)
			{
				array[i] = "(blank)";
			}
		}
		return array;
	}

	[SpecialName]
	public string[] get_CacheValues()
	{
		if (this.Cache != null && this.Cache.arrayList_0 != null)
		{
			// An empty list is handed to method_0().class1606_0.method_1 once to be filled, unless
			// method_29() reports true before or after that, in which case null is returned.
			if (this.Cache.arrayList_0.Count == 0)
			{
				if (this.Cache.method_29())
				{
					return null;
				}
				if (this.Cache.method_0().class1606_0 != null)
				{
					this.Cache.method_0().class1606_0.method_1(this.Cache);
				}
				if (this.Cache.method_29())
				{
					return null;
				}
			}
			int count = this.Cache.arrayList_0.Count;
			string[] array = new string[count];
			for (int i = 0; i < count; i++)
			{
				object value = ((CacheValue)this.Cache.arrayList_0[i]).object_0;
				// Null cache values come back as "(blank)"; others use ToString().
				array[i] = ((value == null) ? "(blank)" : value.ToString());
			}
			return array;
		}
		return null;
	}

	[SpecialName]
	public int get_ItemCount()
	{
		return this.Items.method_3();
	}

	public void AddCalculatedField(string name, string formula)
	{
		// Axis types const_3 and const_4 are skipped with no error and no change.
		AxisTypeCode axisType = this.AxisType;
		if (axisType != AxisTypeCode.const_3 && axisType != AxisTypeCode.const_4)
		{
			CalculatedField calculatedField = null;
			PivotField2 owner;
			if (this.Source == null)
			{
				owner = this;
			}
			else
			{
				owner = this.Source;
			}
			PivotTableCache cache = owner.Axis.class1628_0.class1603_0;
			if (owner.Cache.arrayList_0 == null)
			{
				owner.Cache.arrayList_0 = new ArrayList();
			}
			// The position given to the new field is the entry count before the append. Example:
			// with 3 cache entries the field gets 3, and the name entry added below lands at index
			// 3.
			calculatedField = new CalculatedField(cache, this, name, formula, this.AxisType, owner.Cache.arrayList_0.Count);
			CacheValue cacheValue = new CacheValue();
			cacheValue.bool_0 = true;
			cacheValue.object_0 = name;
			owner.Cache.arrayList_0.Add(cacheValue);
			cache.DetectValueTypes(this.get_Index());
			if (cache.fieldInfos == null)
			{
				cache.fieldInfos = new ChangeTracker();
			}
			// fieldInfos is created on first use, then the calculated field is registered and its
			// formula attached at ItemIndex, which is Source's Index.
			cache.fieldInfos.method_1(calculatedField);
			calculatedField.method_2(this.get_ItemIndex(), formula);
			if (this.Source != null && this.Items != null)
			{
				PivotItem2 item = new PivotItem2(this.Items);
				// The new item's position is the item count before it is added, so it matches its
				// place at the end of the list; method_7(true) is set on it.
				item.method_20(this.Items.method_3());
				this.Items.method_0(item);
				item.method_7(true);
			}
		}
	}

	[SpecialName]
	internal bool HasItemsChecked()
	{
		if (this.Items != null)
		{
			int num = 0;
			while (num < this.Items.method_3())
			{
				// Stops at the first item whose method_6() is true; null Items or an empty list
				// give false.
				if (this.Items.method_1(num).method_6())
				{
					return true;
				}
				num++;
			}
		}
		return false;
	}

	[SpecialName]
	internal int get_SubtotalCount()
	{
		return this.Layout.method_1();
	}

	[SpecialName]
	public bool get_IsIncluded()
	{
		return this.isIncluded;
	}

	[SpecialName]
	public void set_IsIncluded(bool value)
	{
		this.isIncluded = value;
	}

	private void EnsureNotGrandTotal()
	{
		if (this.get_IsGrandTotal())
		{
			throw new FormulaException(ErrorCode2.const_12, "You can't operate the field ");
		}
	}

	[SpecialName]
	internal int get_CacheIndex()
	{
		int result;
		if (this.get_IsGrandTotal())
		{
			result = -1;
		}
		else if (this.get_ShowDetail())
		{
			if (this.Source.Cache != null)
			{
				result = this.Source.Cache.method_42();
			}
			else
			{
				result = -1;
			}
		}
		else if (this.Cache != null)
		{
			result = this.Cache.method_42();
		}
		else
		{
			result = -1;
		}
		return result;
	}

	[SpecialName]
	internal string get_DefaultLabel()
	{
		return this.defaultLabel;
	}

	[SpecialName]
	internal void set_DefaultLabel(string value)
	{
		this.defaultLabel = value;
	}

	[SpecialName]
	internal bool get_IsFiltered()
	{
		return this.isFiltered;
	}

	[SpecialName]
	internal void set_IsFiltered(bool value)
	{
		this.isFiltered = value;
	}

	[SpecialName]
	internal bool get_IsSorted()
	{
		return this.isSorted;
	}

	[SpecialName]
	internal void set_IsSorted(bool value)
	{
		this.isSorted = value;
	}

	[SpecialName]
	internal bool get_IsGrouped()
	{
		return this.isGrouped;
	}

	[SpecialName]
	internal void set_IsGrouped(bool value)
	{
		this.isGrouped = value;
	}

	[SpecialName]
	internal bool get_IsRequired()
	{
		return this.isRequired;
	}

	[SpecialName]
	internal void set_IsRequired(bool value)
	{
		this.isRequired = value;
	}

	[SpecialName]
	internal string get_Format()
	{
		return this.format;
	}

	[SpecialName]
	internal void set_Format(string value)
	{
		this.format = value;
	}
}
