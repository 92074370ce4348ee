/// <summary>
/// Presents the property bag of a drawing shape's host as cell style settings: four numeric values
/// map to float entries under fixed keys, a solid color is kept in a snapshot whose two ends match,
/// and five more values are held only in fields.
/// </summary>
internal class CellStyleProxy
{
	private PropertyBag2 properties;

	private double scale;

	private double offset;

	private bool isWrapped;

	private bool isHidden;

	private double weight;

	internal StyleSnapshot Snapshot;

	internal System.Collections.ArrayList Entries;

	/// <summary>
	/// The bag is taken once here, and all the keyed properties share it.
	/// </summary>
	internal CellStyleProxy(DrawingShape shape)
	{
		properties = shape.GetHost().GetProperties();
	}

	public double Rotation
	{
		get
		{
			return properties.GetFloat(256, 0f);
		}
		set
		{
			// Narrowing to float loses precision, so a value of 0.1 reads back as about
			// 0.10000000149.
			properties.SetFloat(256, (float)value);
		}
	}

	public double Spacing
	{
		get
		{
			return properties.GetFloat(257, 0f);
		}
		set
		{
			properties.SetFloat(257, (float)value);
		}
	}

	public double Margin
	{
		get
		{
			return properties.GetFloat(258, 0f);
		}
		set
		{
			properties.SetFloat(258, (float)value);
		}
	}

	public double Padding
	{
		get
		{
			return properties.GetFloat(259, 0f);
		}
		set
		{
			properties.SetFloat(259, (float)value);
		}
	}

	public MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor StyleColor
	{
		get
		{
			// A color is returned only when both ends exist with equal type and value, Variant is
			// -1 and Style is 0; otherwise the result is null.
			if (Snapshot == null)
			{
				return null;
			}
			if (Snapshot.StartColor == null)
			{
				return null;
			}
			if (Snapshot.EndColor == null)
			{
				return null;
			}
			if (Snapshot.StartColor.InnerColor.GetColorType() != Snapshot.EndColor.InnerColor.GetColorType())
			{
				return null;
			}
			if (Snapshot.StartColor.InnerColor.GetValue() != Snapshot.EndColor.InnerColor.GetValue())
			{
				return null;
			}
			if (Snapshot.Variant != -1)
			{
				return null;
			}
			if (Snapshot.Style != 0)
			{
				return null;
			}
			MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor color = properties.GetWorkbook().GetColorFactory().CreateColor();
			color.InnerColor = Snapshot.StartColor.InnerColor;
			return color;
		}
		set
		{
			// Null or an empty inner color clears the snapshot.
			if (value == null || value.InnerColor.IsEmpty())
			{
				Snapshot = null;
				return;
			}
			// Both ends get the same inner value and Style is set to 0, while Variant keeps the
			// value the new snapshot starts with.
			Snapshot = new StyleSnapshot();
			Snapshot.StartColor = properties.GetWorkbook().GetColorFactory().CreateColor();
			Snapshot.StartColor.InnerColor = value.InnerColor;
			Snapshot.EndColor = properties.GetWorkbook().GetColorFactory().CreateColor();
			Snapshot.EndColor.InnerColor = value.InnerColor;
			Snapshot.Style = 0;
		}
	}

	/// <summary>
	/// This property and the four below it are held in fields, not in the bag.
	/// </summary>
	public double Scale
	{
		get
		{
			return scale;
		}
		set
		{
			scale = value;
		}
	}

	public double Offset
	{
		get
		{
			return offset;
		}
		set
		{
			offset = value;
		}
	}

	public bool IsHidden
	{
		get
		{
			return isHidden;
		}
		set
		{
			isHidden = value;
		}
	}

	public double Weight
	{
		get
		{
			return weight;
		}
		set
		{
			weight = value;
		}
	}

	public bool IsWrapped
	{
		get
		{
			return isWrapped;
		}
		set
		{
			isWrapped = value;
		}
	}
}
