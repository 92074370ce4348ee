/*
 * Holds the settings of one pivot field as private fields, each read and written through a pair of
 * same-named methods: one with no argument returns the value, one with an argument replaces it,
 * with no checks. Besides the plain flags and counts, it keeps a range, an axis, an area type and
 * a collection of field items.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.PivotTables;

using System;



class PivotFieldSettings
{
	private AxisTypes axis;

	private bool isVisible;

	private bool isHidden;

	private bool isCollapsed = false;

	private int itemCount;

	private int itemIndex;

	private bool isFiltered;

	private bool isDefault;

	private bool isSelected;

	private IXLSRange range;

	private bool isEnabled;

	private PivotAreaType areaType;

	/// <summary>
	/// Created by the constructor and never replaced in the code shown, so callers reach the same
	/// collection through FieldItems.
	/// </summary>
	private PivotItemCollection fieldItems;

	public AxisTypes Axis()
	{
		return this.axis;
	}

	public void Axis(AxisTypes value)
	{
		this.axis = value;
	}

	public bool IsVisible()
	{
		return this.isVisible;
	}

	public void IsVisible(bool value)
	{
		this.isVisible = value;
	}

	public bool IsHidden()
	{
		return this.isHidden;
	}

	public void IsHidden(bool value)
	{
		this.isHidden = value;
	}

	public bool IsCollapsed()
	{
		return this.isCollapsed;
	}

	public void IsCollapsed(bool value)
	{
		this.isCollapsed = value;
	}

	public int ItemCount()
	{
		return this.itemCount;
	}

	public void ItemCount(int value)
	{
		this.itemCount = value;
	}

	public int ItemIndex()
	{
		return this.itemIndex;
	}

	public void ItemIndex(int value)
	{
		this.itemIndex = value;
	}

	public bool IsFiltered()
	{
		return this.isFiltered;
	}

	public void IsFiltered(bool value)
	{
		this.isFiltered = value;
	}

	public bool IsDefault()
	{
		return this.isDefault;
	}

	public void IsDefault(bool value)
	{
		this.isDefault = value;
	}

	public bool IsSelected()
	{
		return this.isSelected;
	}

	public void IsSelected(bool value)
	{
		this.isSelected = value;
	}

	public IXLSRange Range()
	{
		return this.range;
	}

	public void Range(IXLSRange value)
	{
		this.range = value;
	}

	public bool IsEnabled()
	{
		return this.isEnabled;
	}

	public void IsEnabled(bool value)
	{
		this.isEnabled = value;
	}

	public PivotAreaType AreaType()
	{
		return this.areaType;
	}

	public void AreaType(PivotAreaType value)
	{
		this.areaType = value;
	}

	internal PivotItemCollection FieldItems()
	{
		return this.fieldItems;
	}

	/// <summary>
	/// Returns -1 only when the collection reference is null; otherwise it returns kwa() of the
	/// element at index 0.
	/// </summary>
	internal int FirstItemId()
	{
		if (this.fieldItems != null)
		{
			return this.fieldItems[0].kwa();
		}
		return -1;
	}

	/// <summary>
	/// Sets axis and area type to None through their setters, so a new field starts on no axis and
	/// in no area; every other flag, count, index and the range keep their language defaults
	/// (false, 0, null).
	/// </summary>
	public PivotFieldSettings(XlsPivotCacheField cacheField)
	{
		this.fieldItems = new PivotItemCollection();
		this.Axis(AxisTypes.None);
		this.AreaType(PivotAreaType.None);
	}
}
