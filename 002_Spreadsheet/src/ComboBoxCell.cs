/*
 * Holds a cell's drop-down list: the display items plus an optional list of values, with null
 * entries stripped from each list on its own. Lookups use the values list when it is non-empty and
 * otherwise the items themselves, so value i pairs with item i only by position. Setting
 * SelectedIndex through the interface repaints the spreadsheet, while the one-argument internal
 * SetSelectedIndex does not. Draw paints only a fixed-size combo button at the right edge of the
 * cell. Clone copies both lists shallowly and keeps the selection, but it does not copy width,
 * height or the drop-down flag.
 */
using System;
using System.Drawing;
using Spire.Spreadsheet.Forms;
using System.Collections;
using System.Windows.Forms;


internal partial class ComboBoxCell:EmbeddedControlBase,IComboBoxControl
{
	/// <summary>
	/// Draw uses these fixed sizes, not the width and height fields.
	/// </summary>
	internal static int DefaultButtonWidth = 20; 
	internal static int DefaultButtonHeight = 20; 

	private int width;
	private int height;
	private ArrayList items;
	private ArrayList itemValues;
	private bool dropDown = false;
	private int selectedIndex = -1;
	
	internal ComboBoxCell(Worksheet2 worksheet,int row,int col, System.Collections.IList itemList,System.Collections.ICollection valueList):base(worksheet,row,col,"")
	{
		items = new ArrayList(itemList);
		// The loop runs backwards so RemoveAt never shifts an entry that has not been checked yet.
		// Nulls are removed from each list separately, which can shift item/value pairing.
		for(int i = items.Count-1; i>=0;i--)
		{
			if (items[i] == null)
			{
				items.RemoveAt(i);
			}
		}
		
		if (valueList != null )
		{
			itemValues = new ArrayList(valueList);
			for(int i = itemValues.Count-1;i>=0 ;i--)
			{
				if (itemValues[i] == null)
				{
					itemValues.RemoveAt(i);
				}
			}
		}
		else
		{
			itemValues = new ArrayList();
		}
	}



	[System.Runtime.CompilerServices.SpecialName]
		internal bool GetDropDown()
	{
		return dropDown;
	}

	[System.Runtime.CompilerServices.SpecialName]
		internal void SetDropDown(bool value)
	{
		dropDown = value; 
	}


	#region IComboBoxControl Members

	IWorksheet IComboBoxControl.Worksheet
	{
		get
		{
			return worksheet;
		}
	}

	CellAdressInfo IComboBoxControl.Position
	{
		get
		{
			return new CellAdressInfo(Row,Column);
		}
	}

	int IComboBoxControl.SelectedIndex
	{
		get
		{
			return selectedIndex;
		}
		set
		{
			SetSelectedIndex(value,true);
		}
	}

	int IComboBoxControl.Width
	{
		get
		{
			return width;
		}
		set
		{
			width = value;
		}
	}

	int IComboBoxControl.Height
	{
		get
		{
			return height;
		}
		set
		{
			height = value;
		}
	}

	DropDownType IComboBoxControl.DropDownType
	{
		get
		{
			if (dropDown)
			{
				return DropDownType.DropDown;
			}

			return DropDownType.DropDownList;
		}
		set
		{
			// Any value other than DropDown is stored as false and reads back as DropDownList.
			dropDown = value == DropDownType.DropDown;
		}
	}

	ArrayList IComboBoxControl.Items
	{
		get
		{
			return items;
		}
	}
	#endregion



	[System.Runtime.CompilerServices.SpecialName]
	internal ArrayList GetItemValues()
	{
		return itemValues;
	}
	internal void SetSelectedIndex(int selectedIndex)
	{
		SetSelectedIndex(selectedIndex, false);
	}
	internal int IndexOf(object value)
	{
		var index = -1;
		if(value == null)
		{
			return index;
		}
		// When a values list exists, items are never searched, so passing a display text returns
		// -1 unless it also appears among the values.
		if(itemValues.Count > 0)
		{
			index = itemValues.IndexOf(value);
		}
		else
		{
			index = items.IndexOf(value);
		}
		return index;
	}
	internal object GetItemByValue(object value)
	{
		if(value == null)
		{
			return null;
		}
		if(itemValues.Count <= 0)
		{
			// With no values list, the value itself is returned as its own display item.
			return value;
		}
		var index = itemValues.IndexOf(value);
		// A value that is missing, or whose index lies past the end of items, yields an empty
		// string rather than null.
		if(index < 0 || index >= items.Count)
		{
			return "";
		}
		return items[index];
	}
	
	protected internal override void Draw(Graphics g, Rectangle rectBounds)
	{
		System.Windows.Forms.ButtonState state = System.Windows.Forms.ButtonState.Normal;
		// Example: bounds (0,0,100,30) place the 20x20 button at (80,5).
		Rectangle r = new Rectangle(rectBounds.Left+rectBounds.Width-DefaultButtonWidth,rectBounds.Top+(rectBounds.Height - DefaultButtonHeight)/2,DefaultButtonWidth,DefaultButtonHeight);
		r.Intersect(rectBounds);
		ControlPaint.DrawComboButton(g,r,state);

	}


	protected internal override CellObjectBase Clone() 
	{
		// ArrayList.Clone is shallow, so the clone shares the item objects themselves. The
		// constructor then filters nulls again, which changes nothing because they are already
		// gone.
		ArrayList newList = items;
		ArrayList newValList = itemValues;

		if (items!=null)
		{
			newList = (ArrayList)newList.Clone();
		}
		if (newValList!=null)
		{
			newValList = (ArrayList)newValList.Clone();
		}
		ComboBoxCell comboCell = new ComboBoxCell(_worksheet as Worksheet2,_row,_col,newList,newValList);
		comboCell.selectedIndex = this.selectedIndex;
		return comboCell;
	}

	/// <summary>
	/// Selects the item at the index; notify repaints the sheet so the cell shows it.
	/// </summary>
	internal void SetSelectedIndex(int index, bool notify)
	{
		selectedIndex = index;
		// A cell without a worksheet stores the index silently, even when notify is true.
		if (notify && _worksheet != null)
		{
			_worksheet.Spreadsheet.Invalidate();
		}
	}

	internal int GetSelectedIndex()
	{
		return selectedIndex;
	}
}
