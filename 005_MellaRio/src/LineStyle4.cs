/*
 * Holds the settings of a line style tied to a ShapeStyle5 owner: fore and back colors, pattern
 * kind, theme, opacity and two sets of protection and arrow values, almost all as plain get/set
 * pairs. Metrics creates its GradientBrushBuilder3 on first read, and Active works out its answer
 * from the fore color and Theme rather than only from the stored flag.
 */
using System.Drawing;

internal partial class LineStyle4
{
	// Variables
	private ShapeStyle5 shapeStyle;
	private bool active;
	private FillPattern2 renderer;
	private GradientBrushBuilder3 metrics;
	private bool locked;
	private DataKind alignment = DataKind.SolidPattern;
	private Color foreColor = Color.Black;
	private Color backColor = Color.White;
	private ThemeInfo theme;
	private float opacity;
	private ProtectionFlag padding;
	private ArrowSide fill;
	private ArrowPlacement stroke;
	private ProtectionFlag margin;
	private ArrowSide outline;
	private ArrowPlacement shadow;

	// Constructors
	internal LineStyle4(ShapeStyle5 shapeStyle)
	{
		this.shapeStyle = shapeStyle;
	}

	// Properties
	internal GradientBrushBuilder3 Metrics
	{
		get
		{
			// The first read creates the builder, and later reads return that same instance, so
			// changes made through it are kept.
			if (metrics != null)
			{
				return metrics;
			}
			metrics = new GradientBrushBuilder3();
			return metrics;
		}
	}

	internal bool Locked
	{
		get { return locked; }
		set { locked = value; }
	}

	public bool Active
	{
		get
		{
			// When ColorHelper.afzt accepts the fore color and no theme is set, the style counts
			// as active whatever the stored flag says.
			if(ColorHelper.afzt(foreColor))
			{
				if(Theme == ThemeInfo.None)
				{
					return true;
				}
			}
			// A fully transparent fore color (alpha 0) also gives true, so the value given to the
			// setter only decides the result when alpha is 1 to 255.
			if(ForeColor.A != 0)
			{
				return active;
			}
			else
			{
				return true;
			}
		}
		set { active = value; }
	}

	public FillPattern2 Renderer
	{
		get { return renderer; }
		set { renderer = value; }
	}

	public Color ForeColor
	{
		get { return foreColor; }
		set { foreColor = value; }
	}

	public Color BackColor
	{
		get { return backColor; }
		set { backColor = value; }
	}

	public DataKind Alignment
	{
		get { return alignment; }
		set { this.alignment = value; }
	}

	public ThemeInfo Theme
	{
		get { return theme; }
		set { this.theme = value; }
	}

	public float Opacity
	{
		get { return opacity; }
		set { opacity = value; }
	}

	public ProtectionFlag Padding
	{
		get { return padding; }
		set { padding = value; }
	}

	public ArrowSide Fill
	{
		get { return fill; }
		set { fill = value; }
	}

	public ArrowPlacement Stroke
	{
		get { return stroke; }
		set { stroke = value; }
	}

	public ProtectionFlag Margin
	{
		get { return margin; }
		set { this.margin = value; }
	}

	public ArrowSide Outline
	{
		get { return outline; }
		set { this.outline = value; }
	}

	public ArrowPlacement Shadow
	{
		get { return shadow; }
		set { this.shadow = value; }
	}

}
