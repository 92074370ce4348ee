/*
 * Holds per-element settings behind getter and setter pairs, with a kind chosen by Create from a
 * sprἋ value. SetLabel and SetWidth also raise the public nameAssigned and widthAssigned flags, so
 * callers can tell explicit values from the constructor defaults. Width is stored as a ushort
 * count of twentieths, and the ExtraData payload is created only on first request.
 */
using MellaRio.Core.Spreadsheet.Collections;

internal class ChartElementSettings
{
	protected sprᤸ kind;

	private string text;

	private bool visible;

	private bool enabled;

	private ExtraData payload;

	private bool locked;

	private CalculationSettings primary;

	private CalculationSettings secondary;

	private bool autoSize;

	internal bool nameAssigned;

	internal bool widthAssigned;

	private string label;

	private ushort width;

	private FontInfo format;

	private bool hidden;

	private bool frozen;

	public sprᤸ Kind()
	{
		return kind;
	}

	/// <summary>
	/// Groups of sprἋ values map to sprᤸ kinds. Eight listed values throw FormulaException, and
	/// every other value, listed or not, gets the parameterless constructor with kind sprᤸ.ᜀ.
	/// </summary>
	internal static ChartElementSettings Create(sprἋ A_0)
	{
		ChartElementSettings obj;
		switch (A_0)
		{
		case sprἋ.ᜂ:
		case sprἋ.ᜃ:
		case sprἋ.ᜄ:
		case sprἋ.ᜁ:
			obj = new ChartElementSettings(sprᤸ.ᜇ);
			break;
		case sprἋ.ᜆ:
		case sprἋ.ᜈ:
		case sprἋ.ᜊ:
		case sprἋ.ᜌ:
			obj = new ChartElementSettings(sprᤸ.ᜂ);
			break;
		case (sprἋ)15:
			obj = new ChartElementSettings(sprᤸ.ᜈ);
			break;
		case (sprἋ)14:
			obj = new ChartElementSettings(sprᤸ.ᜆ);
			break;
		case (sprἋ)16:
			obj = new ChartElementSettings(sprᤸ.ᜉ);
			break;
		case (sprἋ)23:
		case sprἋ.ᜑ:
		case (sprἋ)25:
		case (sprἋ)22:
		case (sprἋ)24:
		case (sprἋ)21:
		case (sprἋ)20:
		case sprἋ.ᜡ:
			throw new FormulaException(ErrorCode2.ᜄ, RecordTableEnumerator.b("", 19));
		case sprἋ.ᜎ:
		case sprἋ.ᜏ:
		case (sprἋ)12:
		case sprἋ.ᜐ:
		case (sprἋ)18:
		case (sprἋ)19:
		case (sprἋ)26:
		case sprἋ.ᜟ:
		case sprἋ.ᜠ:
		case (sprἋ)29:
		default:
			obj = new ChartElementSettings();
			break;
		}
		return obj;
	}

	internal void SetKind(sprᤸ A_0)
	{
		kind = A_0;
	}

	/// <summary>
	/// The defaults are visible, auto-sized and 200 twentieths wide, which Width reports as 10. The
	/// two constructors fetch the default label with different arguments.
	/// </summary>
	public ChartElementSettings()
	{
		visible = true;
		autoSize = true;
		label = RecordTableEnumerator.b("", 5);
		width = 200;
		kind = sprᤸ.ᜀ;
	}

	public ChartElementSettings(sprᤸ A_0)
	{
		visible = true;
		autoSize = true;
		label = RecordTableEnumerator.b("", 7);
		width = 200;
		kind = A_0;
	}

	public string Text()
	{
		return text;
	}

	public void SetText(string A_0)
	{
		text = A_0;
	}

	public bool Visible()
	{
		return visible;
	}

	public void SetVisible(bool A_0)
	{
		visible = A_0;
	}

	public bool Enabled()
	{
		return enabled;
	}

	public void SetEnabled(bool A_0)
	{
		enabled = A_0;
	}

	public bool Locked()
	{
		return locked;
	}

	public void SetLocked(bool A_0)
	{
		locked = A_0;
	}

	internal ExtraData Payload()
	{
		if (payload == null)
		{
			payload = new ExtraData();
		}
		return payload;
	}

	internal void SetPayload(ExtraData A_0)
	{
		payload = A_0;
	}

	public CalculationSettings Primary()
	{
		return primary;
	}

	public void SetPrimary(CalculationSettings A_0)
	{
		primary = A_0;
	}

	public CalculationSettings Secondary()
	{
		return secondary;
	}

	public void SetSecondary(CalculationSettings A_0)
	{
		secondary = A_0;
	}

	public bool AutoSize()
	{
		return autoSize;
	}

	public void SetAutoSize(bool A_0)
	{
		autoSize = A_0;
	}

	public string Label()
	{
		return label;
	}

	public void SetLabel(string A_0)
	{
		label = A_0;
		nameAssigned = true;
	}

	public double Width()
	{
		// For example, the default 200 gives 10.0, computed in float precision.
		double num = width / 20f;
		return num;
	}

	public void SetWidth(double A_0)
	{
		// Scales to twentieths and rounds half up for non-negative input: 10.03 gives 201.1, which
		// stores 201. A ushort holds at most 65535, which is 3276.75 in these units.
		width = (ushort)(A_0 * 20.0 + 0.5);
		widthAssigned = true;
	}

	public FontInfo Format()
	{
		return format;
	}

	public void SetFormat(FontInfo A_0)
	{
		format = A_0;
	}

	public bool Hidden()
	{
		return hidden;
	}

	public void SetHidden(bool A_0)
	{
		hidden = A_0;
	}

	internal bool Frozen()
	{
		return frozen;
	}

	internal void SetFrozen(bool A_0)
	{
		frozen = A_0;
	}
}
