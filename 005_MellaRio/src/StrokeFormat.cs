/*
 * Describes a line style: a color, a Geometry object and a ColorPreset kind, where a kind of None
 * makes the stroke count as absent. Color and IsVisible both depend on the kind, ApplyColor
 * assigns the color under a rule tied to kind and Enabled, and MatchesStyle compares two strokes
 * field by field.
 */
using System.Drawing;

internal class StrokeFormat : IAxis
{
	private SeriesSource owner;

	private Color color;

	private Geometry geometry;

	private ColorPreset kind;

	private bool enabled = true;

	internal SeriesSource Owner
	{
		get
		{
			return owner;
		}
	}

	internal StrokeFormat(SeriesSource A_0)
	{
		kind = ColorPreset.None;
		owner = A_0;
		color = Color.Black;
		geometry = new Geometry();
	}

	public IShapeStyle Parent
	{
		get
		{
			return null;
		}
	}

	public Color Color
	{
		get
		{
			// With kind None the stored color is hidden and Color.Empty is returned, even after a
			// color was assigned.
			if (kind == ColorPreset.None)
			{
				return Color.Empty;
			}
			return color;
		}
		set
		{
			color = value;
		}
	}

	Color IAxis.Color
	{
		get
		{
			return Color;
		}
		set
		{
			Color = value;
		}
	}

	public bool IsVisible
	{
		get
		{
			if (kind == ColorPreset.None)
			{
				return false;
			}
			return true;
		}
	}

	internal Geometry Geometry
	{
		get
		{
			return geometry;
		}
	}

	public IGeometryView GeometryView
	{
		get
		{
			return geometry;
		}
	}

	IGeometryView IAxis.GeometryView
	{
		get
		{
			return GeometryView;
		}
	}

	public ColorPreset Kind
	{
		get
		{
			return kind;
		}
		set
		{
			kind = value;
		}
	}

	ColorPreset IAxis.Kind
	{
		get
		{
			return Kind;
		}
	}

	public bool Enabled
	{
		get
		{
			return enabled;
		}
		set
		{
			enabled = value;
		}
	}

	bool IAxis.Enabled
	{
		get
		{
			return Enabled;
		}
	}

	internal void ApplyColor(Color A_0)
	{
		// The condition reduces to: apply unless a preset kind is set and the stroke is disabled.
		if (kind == ColorPreset.None || (Enabled && Kind != ColorPreset.None))
		{
			Color = A_0;
		}
	}

	/// <summary>
	/// Two invisible strokes match whatever their other fields hold; visible strokes must agree on
	/// kind, both geometry results and color.
	/// </summary>
	public bool MatchesStyle(StrokeFormat A_0)
	{
		if (IsVisible != A_0.IsVisible)
		{
			return false;
		}
		if (!IsVisible)
		{
			return true;
		}
		if (!A_0.IsVisible)
		{
			return true;
		}
		if (Kind != A_0.Kind)
		{
			return false;
		}
		if (GeometryView.ᜂ() != A_0.GeometryView.ᜂ())
		{
			return false;
		}
		if (!Color.Equals(A_0.Color))
		{
			return false;
		}
		if (GeometryView.ᜀ() != A_0.GeometryView.ᜀ())
		{
			return false;
		}
		return true;
	}
}
