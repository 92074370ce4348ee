/// <summary>
/// Holds the settings for one delimited-text field: a separator string, a quote mode and a text
/// encoding. The constructors choose the separator from the argument kind, and turn Default into
/// JSF. Create reuses a source that is already a DelimitedTextField, or else wraps the other field
/// in a new one. It then sets the encoding from the context unless the context's zpy flag is set.
/// The Encoding setter clears useDefaultEncoding, so that flag shows whether an encoding was ever
/// assigned.
/// </summary>
internal class DelimitedTextField : BaseField
{
	private string separator;

	private QuoteMode quoteMode;

	private System.Text.Encoding encoding = System.Text.Encoding.Default;

	/// <summary>
	/// Starts true and is cleared only by the Encoding setter, even when the assigned value equals
	/// the default encoding.
	/// </summary>
	internal bool useDefaultEncoding = true;

	public DelimitedTextField()
	{
		int stringId = 17;
		this.kvg = ArgumentKind2.JSF;
		this.separator = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringId);
	}

	public DelimitedTextField(ArgumentKind2 kind)
	{
		int value = 0;
		this.kvg = kind;
		// Kinds not listed below keep kvg as passed and leave separator null, so Separator then
		// returns ','.
		switch (kind)
		{
		case ArgumentKind2.Default:
			this.kvg = ArgumentKind2.JSF;
			this.separator = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", value);
			break;
		case ArgumentKind2.JSF:
			this.separator = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", value);
			break;
		case ArgumentKind2.MF:
			this.separator = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", value);
			break;
		}
	}

	internal DelimitedTextField(ArgumentKind2 kind, BaseField source)
	{
		int value = 19;
		this.kvg = kind;
		switch (kind)
		{
		case ArgumentKind2.JSF:
			this.separator = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", value);
			break;
		case ArgumentKind2.Default:
			this.kvg = ArgumentKind2.JSF;
			this.separator = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", value);
			break;
		case ArgumentKind2.MF:
			this.separator = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", value);
			break;
		}
		this.kvs(source);
	}

	public char Separator
	{
		get
		{
			// A null or empty separator falls back to a comma; for a longer separator only its
			// first character is returned, e.g. "||" gives '|'.
			if (this.separator != null && this.separator.Length >= 1)
			{
				return this.separator[0];
			}
			return ',';
		}
		set
		{
			this.separator = value.ToString();
		}
	}

	public string Text
	{
		get
		{
			return this.separator;
		}
		set
		{
			this.separator = value;
		}
	}

	internal bool IsSingleCharacter
	{
		get
		{
			if (this.separator != null)
			{
				return this.separator.Length == 1;
			}
			return false;
		}
	}

	internal System.Text.Encoding Encoding
	{
		get
		{
			return this.encoding;
		}
		set
		{
			this.encoding = value;
			this.useDefaultEncoding = false;
		}
	}

	internal static DelimitedTextField Create(EvaluationContext context, ArgumentKind2 kind, BaseField source)
	{
		DelimitedTextField field = null;
		// An existing DelimitedTextField is returned as the same object, so kind is ignored and
		// the encoding change below alters the caller's instance.
		if (source is DelimitedTextField)
		{
			field = (DelimitedTextField)source;
		}
		else
		{
			field = new DelimitedTextField(kind, source);
		}
		if (!context.zpy)
		{
			field.Encoding = context.zsi();
		}
		return field;
	}

	public bool Quoted
	{
		get
		{
			// Only QuoteMode.Text reads as true; setting false stores Default, so any other stored
			// mode also reads as false.
			return this.quoteMode == QuoteMode.Text;
		}
		set
		{
			this.quoteMode = (value ? QuoteMode.Text : QuoteMode.Default);
		}
	}

	public QuoteMode Mode
	{
		get
		{
			return this.quoteMode;
		}
		set
		{
			this.quoteMode = value;
		}
	}
}
