/*
 * Holds text formatting values for a ShapeCursor and exposes them under its own property names and
 * through IBaseParagraphFormat. The constructor seeds the font and a color from the cursor and
 * sets line spacing to 100, pre-spacing to 0 and Enabled to true. Color and Height are guarded by
 * flags: until a value is assigned they report a default (a color looked up from the cursor, or
 * 0), and assigning clears the flag. The interface members Width, Italic and Underline forward to
 * Size, Enabled and OffsetUnset.
 */
using System.Drawing;
using Spire.Presentation.Collections;

internal class TextStyleSettings : IBaseParagraphFormat
{
	#region Variable Declarations

	private ShapeCursor divider;

	/// <summary>
	/// 字体
	/// </summary>
	private Font font;

	/// <summary>
	/// 默认颜色
	/// </summary>
	private bool defaultColor = true;
	/// <summary>
	/// 颜色
	/// </summary>
	private Color color;

	private string latin;

	private int lineSpacing;

	private int preSpacing;
	private bool defaultPre = true;

	/// <summary>
	/// Bold starts as true and is not changed by the constructor.
	/// </summary>
	private bool bold = true;

	private bool parRTL;
	private int alignInstance;

	#endregion

	#region Property Access

	/// <summary>
	/// 构造函数初始化
	/// </summary>
	internal TextStyleSettings(ShapeCursor Divider)
	{
		divider = Divider;
		font = Divider.ᜈ().ᜧ();
		defaultColor = true;
		color = Divider.ᜈ().ᜩ().ᜀ().ᜂ(TextLineFormatCollection.b("", 11));
		latin = "";
		lineSpacing = 100;
		preSpacing = 0;
		parRTL = true;
	}

	internal ShapeCursor ParentObject
	{
		get
		{
			return divider;
		}
	}

	/// <summary>
	/// 获取或设置字体
	/// </summary>
	public Font Font
	{
		get
		{
			return font;
		}
		set
		{
			font = value;
		}
	}

	/// <summary>
	/// 获取或设置颜色
	/// </summary>
	public Color Color
	{
		get
		{
			if (!defaultColor)
				return color;
			// With no assigned color, the value is looked up from the cursor on every read,
			// branching on whether a cursor value is at most 40.
			if (divider.ᜈ().__n9ba8e90e2376b82eff7294a5() <= 40)
				return divider.ᜈ().ᜩ().ᜀ().ᜂ(TextLineFormatCollection.b("", 14));
			return divider.ᜈ().ᜩ().ᜀ().ᜂ(TextLineFormatCollection.b("", 14));
		}
		set
		{
			defaultColor = false;
			color = value;
		}
	}

	public string Label
	{
		get
		{
			return latin;
		}
		set
		{
			latin = value;
		}
	}

	public bool Bold
	{
		get
		{
			return bold;
		}
		set
		{
			bold = value;
		}
	}

	public int Size
	{
		get
		{
			return lineSpacing;
		}
		set
		{
			lineSpacing = value;
		}
	}

	public int Height
	{
		get
		{
			// Example: Height = 12 clears defaultPre and reads back 12. Setting OffsetUnset to
			// true then zeroes preSpacing, so setting it back to false reads 0, not 12.
			if(defaultPre)
				return 0;
			return preSpacing;
		}
		set
		{
			defaultPre = false;
			preSpacing = value;
		}
	}

	public bool Enabled
	{
		get
		{
			return parRTL;
		}
		set
		{
			parRTL = value;
		}
	}

	public bool OffsetUnset
	{
		get
		{
			return defaultPre;
		}
		set
		{
			defaultPre = value;
			if (value)
				preSpacing = 0;
		}
	}

	/// <summary>
	/// This internal Width stores alignInstance and is separate from the interface Width below,
	/// which maps to Size (lineSpacing).
	/// </summary>
	internal int Width
	{
		get
		{
			return alignInstance;
		}
		set
		{
			alignInstance = value;
		}
	}

	int IBaseParagraphFormat.Width
	{
		get
		{
			return Size;
		}
		set
		{
			Size = value;
		}
	}

	bool IBaseParagraphFormat.Italic
	{
		get
		{
			return Enabled;
		}
		set
		{
			Enabled = value;
		}
	}

	bool IBaseParagraphFormat.Underline
	{
		get
		{
			return OffsetUnset;
		}
		set
		{
			OffsetUnset = value;
		}
	}

	internal float FontHeight()
	{
		// The font is measured through an object reached from the cursor, and the result is
		// converted by UnitConverter.
		return UnitConverter.ᜄ(divider.ᜈ().ᝀ().ᜀ().ᜀ(font));
	}
	#endregion
}
