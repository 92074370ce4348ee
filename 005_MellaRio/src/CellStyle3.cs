/*
 * Reads and writes a shape's crop edges directly in the option block taken from its container,
 * keyed by numeric id. It also keeps a single fill colour as a start/end colour pair. Size,
 * opacity, lock and hidden flags live only in local fields. Colours are always created through the
 * styles of the option block's owner.
 */
using System.Collections;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal class CellStyle3
{
	/// <summary>
	/// Each crop property reads 0 when its id is absent from the block.
	/// </summary>
	private const ushort CropTopId = 256;

	private const ushort CropBottomId = 257;

	private const ushort CropLeftId = 258;

	private const ushort CropRightId = 259;

	private IndexBlock indexBlock;

	private double width;

	private double height;

	private bool isHidden;

	private bool isLocked;

	private double opacity;

	internal ColorPair colorPair;

	internal ArrayList Entries;

	internal CellStyle3(ShapeRecord shape)
	{
		indexBlock = shape.GetContainer().GetOptions();
	}

	public double CropTop
	{
		get { return indexBlock.GetFloat(CropTopId, 0f); }
		// The setter narrows to float, so a round trip can lose double precision.
		set { indexBlock.SetFloat(CropTopId, (float)value); }
	}

	public double CropBottom
	{
		get { return indexBlock.GetFloat(CropBottomId, 0f); }
		set { indexBlock.SetFloat(CropBottomId, (float)value); }
	}

	public double CropLeft
	{
		get { return indexBlock.GetFloat(CropLeftId, 0f); }
		set { indexBlock.SetFloat(CropLeftId, (float)value); }
	}

	public double CropRight
	{
		get { return indexBlock.GetFloat(CropRightId, 0f); }
		set { indexBlock.SetFloat(CropRightId, (float)value); }
	}

	public CellsColor Color
	{
		// Returns a colour only for a flat fill, meaning both ends are set with equal type and
		// value, Direction -1 and GradientType 0. A red-to-blue pair yields null.
		get
		{
			if (colorPair == null)
			{
				return null;
			}
			if (colorPair.StartColor == null || colorPair.EndColor == null)
			{
				return null;
			}
			if (colorPair.StartColor.ColorValue.GetColorType() != colorPair.EndColor.ColorValue.GetColorType())
			{
				return null;
			}
			if (colorPair.StartColor.ColorValue.GetValue() != colorPair.EndColor.ColorValue.GetValue())
			{
				return null;
			}
			if (colorPair.Direction != -1 || colorPair.GradientType != 0)
			{
				return null;
			}
			CellsColor color = indexBlock.GetOwner().GetStyles().CreateColor();
			color.ColorValue = colorPair.StartColor.ColorValue;
			return color;
		}
		set
		{
			// A null or empty colour clears the pair, so the getter then returns null.
			if (value == null || value.ColorValue.IsEmpty())
			{
				colorPair = null;
				return;
			}
			colorPair = new ColorPair();
			// Each end gets its own colour object with the same value, matching what the getter
			// compares.
			colorPair.StartColor = indexBlock.GetOwner().GetStyles().CreateColor();
			colorPair.StartColor.ColorValue = value.ColorValue;
			colorPair.EndColor = indexBlock.GetOwner().GetStyles().CreateColor();
			colorPair.EndColor.ColorValue = value.ColorValue;
			colorPair.GradientType = 0;
		}
	}

	/// <summary>
	/// Width through IsHidden are not written to the option block.
	/// </summary>
	public double Width
	{
		get { return width; }
		set { width = value; }
	}

	public double Height
	{
		get { return height; }
		set { height = value; }
	}

	public bool IsLocked
	{
		get { return isLocked; }
		set { isLocked = value; }
	}

	public double Opacity
	{
		get { return opacity; }
		set { opacity = value; }
	}

	public bool IsHidden
	{
		get { return isHidden; }
		set { isHidden = value; }
	}
}
