/*
 * Captures a chart object's position, size, layout values and name, and derives form-control
 * strings from the object's kind. The shape constructor reads geometry only when method_69 returns
 * false. It scales width and height by 72 over method_142, rounded to two decimals, and for style
 * Code0 it switches the shape to Code2 while reading, then restores the original style. The
 * setters overwrite these values afterwards, and TopInPixels reverses the same scaling. Group
 * shapes get an empty Children list.
 */
using System;
using System.Collections;

internal class ChartShapeInfo
{
	internal ChartShapeInfo(int row)
	{
		// Only row is recorded; shape stays null and every other field keeps its default, so
		// members that read shape need the other constructor.
		this.row = row;
	}

	internal ChartShapeInfo(ChartObject shape, int index, string name)
	{
		this.shape = shape;
		this.index = index;
		this.name = name;
		// The original style is kept so the Code0 branch can restore it after temporarily
		// switching to Code2.
		BorderStyle7 style = shape.method_86();
		if (this.shape.method_82() == ShapeKind4.Group)
		{
			this.Children = new ArrayList();
		}
		// When method_69 is true, position, size and layout all stay at zero.
		if (!this.shape.method_69())
		{
			switch (style)
			{
			// Left and top are read under the original Code0 style before the switch, and the rest
			// under Code2. Reordering these lines changes which style each value is read under.
			case BorderStyle7.Code0:
				this.left = (double)shape.method_114();
				this.top = (double)shape.method_124();
				shape.method_87(BorderStyle7.Code2);
				this.row = shape.method_88();
				this.column = shape.method_92();
				// Example: method_136 returning 144 with method_142 returning 96 gives 144 * 72 /
				// 96 = 108.
				this.width = Math.Round((double)(shape.method_136() * 72f / (float)shape.method_60().method_142()), 2);
				this.height = Math.Round((double)(shape.method_129() * 72f / (float)shape.method_60().method_142()), 2);
				this.level = shape.method_97();
				this.priority = shape.method_101();
				shape.method_87(style);
				return;
			case BorderStyle7.Code1:
				this.row = shape.method_88();
				this.column = shape.method_92();
				this.width = Math.Round((double)(shape.method_136() * 72f / (float)shape.method_60().method_142()), 2);
				this.height = Math.Round((double)(shape.method_129() * 72f / (float)shape.method_60().method_142()), 2);
				this.left = (double)shape.method_114();
				this.top = (double)shape.method_124();
				this.level = shape.method_97();
				this.priority = shape.method_101();
				return;
			case BorderStyle7.Code2:
				this.row = shape.method_88();
				this.column = shape.method_92();
				this.width = Math.Round((double)(shape.method_136() * 72f / (float)shape.method_60().method_142()), 2);
				this.height = Math.Round((double)(shape.method_129() * 72f / (float)shape.method_60().method_142()), 2);
				this.level = shape.method_97();
				this.priority = shape.method_101();
				this.left = (double)shape.method_114();
				this.top = (double)shape.method_124();
				return;
			// Any other style leaves all geometry and layout fields at their defaults.
			default:
				return;
			}
		}
	}

	internal int Index()
	{
		return this.index;
	}

	public double Width()
	{
		return this.width;
	}

	public void SetWidth(double value)
	{
		this.width = value;
	}

	public double Height()
	{
		return this.height;
	}

	public void SetHeight(double value)
	{
		this.height = value;
	}

	public int Row()
	{
		return this.row;
	}

	public int Level()
	{
		return this.level;
	}

	public int Column()
	{
		return this.column;
	}

	public int Priority()
	{
		return this.priority;
	}

	public void SetLayout(int level, int row, int column, int priority)
	{
		this.level = level;
		this.row = row;
		this.column = column;
		this.priority = priority;
	}

	public double Left()
	{
		return this.left;
	}

	public void SetLeft(double value)
	{
		this.left = value;
	}

	public double Top()
	{
		return this.top;
	}

	public void SetTop(double value)
	{
		this.top = value;
	}

	public int TopInPixels()
	{
		// Reverses the constructor's scaling and rounds half up for non-negative values. Example:
		// top 108 with method_142 at 96 gives 144 + 0.5, which truncates to 144.
		return (int)(this.top * (double)this.shape.method_60().method_142() / 72.0 + 0.5);
	}

	public string Name()
	{
		return this.name;
	}

	internal string ControlTypeName()
	{
		ShapeKind4 kind = this.shape.method_82();
		if (kind == ShapeKind4.CheckBox)
		{
			return "CheckBox";
		}
		if (kind == ShapeKind4.RadioButton)
		{
			return "RadioButton";
		}
		if (kind == ShapeKind4.TextBox || kind == ShapeKind4.Button)
		{
			return "Text";
		}
		// A label counts as a text control only when method_31 returns true. Every other kind
		// yields an empty string.
		if (kind == ShapeKind4.Label && this.shape.method_31())
		{
			return "Text";
		}
		return "";
	}

	internal string GeneratedName()
	{
		// Example: method_127 returning 3 and index 5 give "3_5", so a check box becomes
		// "checkBox_3_5".
		string text = this.shape.method_61().method_127() + "_" + this.index.ToString();
		ShapeKind4 kind = this.shape.method_82();
		if (kind == ShapeKind4.CheckBox)
		{
			return "checkBox_" + text;
		}
		if (kind != ShapeKind4.RadioButton)
		{
			if (kind != ShapeKind4.Label && kind != ShapeKind4.TextBox && kind != ShapeKind4.Button)
			{
				return "";
			}
			return "text_" + text;
		}
		else
		{
			// Radio buttons omit the index, so every radio button with the same method_127 value
			// gets the same name, such as "radioButton3".
			string str = "radioButton";
			int num = this.shape.method_61().method_127();
			return str + num.ToString();
		}
	}

	internal string Caption()
	{
		ShapeKind4 kind = this.shape.method_82();
		// Radio buttons and unlisted kinds return null here, while GroupCaption returns the radio
		// button caption or an empty string.
		switch (kind)
		{
		case ShapeKind4.TextBox:
			return ((TextBoxShape)this.shape).method_211();
		case ShapeKind4.Label:
			return ((LabelShape)this.shape).method_204().method_21();
		case ShapeKind4.Button:
			return ((ButtonShape)this.shape).method_211();
		case ShapeKind4.CheckBox:
			return ((CheckBoxShape)this.shape).method_211();
		default:
			return null;
		}
	}

	internal string GroupCaption()
	{
		ShapeKind4 kind = this.shape.method_82();
		if (kind == ShapeKind4.CheckBox)
		{
			return ((CheckBoxShape)this.shape).method_211();
		}
		// Only check boxes and radio buttons have a group caption; every other kind gives an empty
		// string.
		if (kind != ShapeKind4.RadioButton)
		{
			return "";
		}
		return ((RadioButtonShape)this.shape).method_211();
	}

	internal ShapeKind4 Kind()
	{
		return this.shape.method_82();
	}

	internal ChartObject Shape()
	{
		return this.shape;
	}

	private int row;

	private int column;

	private double width;

	private double height;

	private double left;

	private double top;

	private int level;

	private int priority;

	private ChartObject shape;

	private int index;

	/// <summary>
	/// Stays null unless the shape constructor saw a Group shape.
	/// </summary>
	internal ArrayList Children;

	internal bool IsSelected;

	internal object Tag;

	private string name;
}
