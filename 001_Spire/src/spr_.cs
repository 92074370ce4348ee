/// <summary>
/// Holds one preset of seven settings: a kind, a size, X and Y offsets, a fill mode, a line style
/// and a flag. Write sends all seven to an IValueStream, and Matches reads values back from a
/// stream and compares them with this preset. Presets is a fixed table of twenty such entries,
/// built once by the static constructor.
/// </summary>
internal class sprⱨ
{
	private ShapeKind2 kind;

	private float size;

	private float offsetX;

	private float offsetY;

	private FillMode2 fillMode;

	private LineStyle2 lineStyle;

	private bool enabled;

	internal static readonly sprⱨ[] Presets;

	public sprⱨ(ShapeKind2 kind, float size, float offsetX, float offsetY, FillMode2 fillMode, LineStyle2 lineStyle, bool enabled)
	{
		this.kind = kind;
		this.size = size;
		this.offsetX = offsetX;
		this.offsetY = offsetY;
		this.fillMode = fillMode;
		this.lineStyle = lineStyle;
		this.enabled = enabled;
	}

	/// <summary>
	/// Writes in the order kind, size, X offset, Y offset, fill mode, line style, flag.
	/// </summary>
	public void Write(IValueStream stream)
	{
		stream.ᜀ(kind);
		stream.ᜈ(size);
		stream.ᜀ(offsetX);
		stream.ᜂ(offsetY);
		stream.ᜀ(fillMode);
		stream.ᜀ(lineStyle);
		stream.ᜀ(enabled);
	}

	/// <summary>
	/// Reads and compares in the order kind, line style, flag, size, Y offset, X offset, fill mode.
	/// It returns false at the first difference, so values after it are not read. Floats must be
	/// exactly equal.
	/// </summary>
	public bool Matches(IValueStream stream)
	{
		if (stream.msn() != kind)
		{
			return false;
		}
		if (stream.msu() != lineStyle)
		{
			return false;
		}
		if (stream.ᜄ() != enabled)
		{
			return false;
		}
		if (stream.ᜈ() != size)
		{
			return false;
		}
		if (stream.ᜐ() != offsetY)
		{
			return false;
		}
		if (stream.ᜆ() != offsetX)
		{
			return false;
		}
		if (stream.ᜟ() != fillMode)
		{
			return false;
		}
		return true;
	}

	static sprⱨ()
	{
		// Only the fourth entry uses ShapeKind2.ᜁ, and only the first four have the flag off.
		// Every entry with nonzero offsets uses FillMode2.ᜉ, and the sign pair picks the line
		// style: (25, 25) gives ᜃ, (25, -25) gives ᜁ, (-25, 25) gives ᜅ, (-25, -25) gives ᜇ.
		// Zero-offset entries use LineStyle2.ᜄ with fills ᜃ and ᜂ, and LineStyle2.ᜈ otherwise.
		Presets = new sprⱨ[20]
		{
			new sprⱨ(ShapeKind2.ᜀ, 36f, 0f, 0f, FillMode2.ᜃ, LineStyle2.ᜄ, enabled: false),
			new sprⱨ(ShapeKind2.ᜀ, 36f, 0f, 0f, FillMode2.ᜁ, LineStyle2.ᜈ, enabled: false),
			new sprⱨ(ShapeKind2.ᜀ, 36f, 0f, 0f, FillMode2.ᜇ, LineStyle2.ᜈ, enabled: false),
			new sprⱨ(ShapeKind2.ᜁ, 36f, 0f, 0f, FillMode2.ᜃ, LineStyle2.ᜄ, enabled: false),
			new sprⱨ(ShapeKind2.ᜀ, 36f, 25f, 25f, FillMode2.ᜉ, LineStyle2.ᜃ, enabled: true),
			new sprⱨ(ShapeKind2.ᜀ, 36f, 25f, -25f, FillMode2.ᜉ, LineStyle2.ᜁ, enabled: true),
			new sprⱨ(ShapeKind2.ᜀ, 72f, 0f, 0f, FillMode2.ᜆ, LineStyle2.ᜈ, enabled: true),
			new sprⱨ(ShapeKind2.ᜀ, 72f, 0f, 0f, FillMode2.ᜇ, LineStyle2.ᜈ, enabled: true),
			new sprⱨ(ShapeKind2.ᜀ, 36f, -25f, 25f, FillMode2.ᜉ, LineStyle2.ᜅ, enabled: true),
			new sprⱨ(ShapeKind2.ᜀ, 36f, -25f, -25f, FillMode2.ᜉ, LineStyle2.ᜇ, enabled: true),
			new sprⱨ(ShapeKind2.ᜀ, 72f, 0f, 0f, FillMode2.ᜃ, LineStyle2.ᜄ, enabled: true),
			new sprⱨ(ShapeKind2.ᜀ, 72f, 0f, 0f, FillMode2.ᜂ, LineStyle2.ᜄ, enabled: true),
			new sprⱨ(ShapeKind2.ᜀ, 72f, 25f, 25f, FillMode2.ᜉ, LineStyle2.ᜃ, enabled: true),
			new sprⱨ(ShapeKind2.ᜀ, 72f, 25f, -25f, FillMode2.ᜉ, LineStyle2.ᜁ, enabled: true),
			new sprⱨ(ShapeKind2.ᜀ, 9600f, 0f, 0f, FillMode2.ᜆ, LineStyle2.ᜈ, enabled: true),
			new sprⱨ(ShapeKind2.ᜀ, 9600f, 0f, 0f, FillMode2.ᜇ, LineStyle2.ᜈ, enabled: true),
			new sprⱨ(ShapeKind2.ᜀ, 72f, -25f, 25f, FillMode2.ᜉ, LineStyle2.ᜅ, enabled: true),
			new sprⱨ(ShapeKind2.ᜀ, 72f, -25f, -25f, FillMode2.ᜉ, LineStyle2.ᜇ, enabled: true),
			new sprⱨ(ShapeKind2.ᜀ, 9600f, 0f, 0f, FillMode2.ᜃ, LineStyle2.ᜄ, enabled: true),
			new sprⱨ(ShapeKind2.ᜀ, 9600f, 0f, 0f, FillMode2.ᜂ, LineStyle2.ᜄ, enabled: true)
		};
	}
}
