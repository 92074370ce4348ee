/*
 * Keeps a tint, a fill mode, a visibility flag and a value map for a bounds owner. Mode None hides
 * the tint and marks the style inactive. ApplyColor changes the tint only in some modes, and
 * Equals treats any two inactive styles as equal.
 */
using System;
using System.Drawing;

internal partial class ColorStyle : BorderWriter
{
	private BoundsSource axbm;

	private Color axbn;

	private ValueMap axbo;

	private FillMode axbp;

	private bool axbq = true;

	internal ColorStyle(BoundsSource A_0)
	{
		axbp = FillMode.Automatic;
		axbm = A_0;
		axbn = Color.Black;
		axbo = new ValueMap();
	}

	internal BoundsSource Owner
	{
		get
		{
			return axbm;
		}
	}

	public GraphicsSurface Surface
	{
		get
		{
			return null;
		}
	}

	public Color Tint
	{
		get
		{
			if (axbp == FillMode.None)
			{
				return Color.Empty;
			}
			return axbn;
		}
		set
		{
			axbn = value;
		}
	}

	public bool IsActive
	{
		get
		{
			if (axbp == FillMode.None)
			{
				return false;
			}
			return true;
		}
	}

	internal ValueMap Values
	{
		get
		{
			return axbo;
		}
	}

	/// <summary>
	/// Exposes the same map object as Values.
	/// </summary>
	public ValueSink Sink
	{
		get
		{
			return axbo;
		}
	}

	public FillMode Mode
	{
		get
		{
			return axbp;
		}
		set
		{
			axbp = value;
		}
	}

	public bool IsVisible
	{
		get
		{
			return axbq;
		}
		set
		{
			axbq = value;
		}
	}

	internal void ApplyColor(Color A_0)
	{
		// Automatic mode takes the color even when the style is hidden.
		if (axbp == FillMode.Automatic || (IsVisible && Mode != FillMode.None))
		{
			Tint = A_0;
		}
	}

	public bool Equals(ColorStyle A_0)
	{
		if (IsActive != A_0.IsActive)
		{
			return false;
		}
		// Both styles share the same activity here, so one inactive means both are, and tint and
		// mode are ignored.
		if (!IsActive || !A_0.IsActive)
		{
			return true;
		}
		if (Mode != A_0.Mode)
		{
			return false;
		}
		if (Sink.Kind != A_0.Sink.Kind)
		{
			return false;
		}
		Color color = Tint;
		if (!color.Equals((object)A_0.Tint))
		{
			return false;
		}
		return Sink.Value == A_0.Sink.Value;
	}
}
