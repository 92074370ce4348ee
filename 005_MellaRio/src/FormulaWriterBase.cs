using System;
using System.Text;

internal abstract class FormulaWriterBase : IOwnerProvider
{
	protected SheetContext owner;

	/// <summary>
	/// Gets the kind of value this writer produces.
	/// </summary>
	public abstract CellKind4 ValueKind();

	/// <summary>
	/// Emits the parsed content.
	/// </summary>
	public abstract void Emit(FormatEngine engine);

	/// <summary>
	/// Parses the pattern characters.
	/// </summary>
	protected abstract void ParseChars(char[] chars, int start, int end);

	protected CellData output = new CellData();

	internal FormulaWriterBase(SheetContext context, string pattern)
	{
		owner = context;
		if (pattern == null)
			pattern = context.ᜂ();
		char[] chars = pattern.ToCharArray();
		this.ParseChars(chars, 0, chars.Length);
	}

	/// <summary>
	/// Writes a value using the type code of its runtime type.
	/// </summary>
	/// <param name="writer"> writer </param>
	/// <param name="value"> value to write </param>
	public virtual CellData Format(ShapeWriter2 writer, object value)
	{
		return this.FormatTyped(writer, Type.GetTypeCode(value.GetType()), value);
	}

	/// <summary>
	/// Returns the output object holding the written value.
	/// </summary>
	/// <param name="writer"> writer </param>
	/// <param name="typeCode"> type code of value </param>
	/// <param name="value"> value to write </param>
	public virtual CellData FormatTyped(ShapeWriter2 writer, TypeCode typeCode, object value)
	{
		output.ᜂ();
		if (typeCode == TypeCode.String && ValueConverter5.ᜀ((string) value))
		{
			output.ᜀ(CellKind4.ᜁ, value.ToString());
			return output;
		}
		if (!SheetCheck.ᜅ(owner.ᜃ()))
			output.ᜀ(owner.ᜃ());
		return output;
	}

	/// <summary>
	/// Gets parser context.
	/// </summary>
	public SheetContext Parent() => owner;

	SheetContext IOwnerProvider.ᜀ() => this.Parent();

	/// <summary>
	/// Gets the offsets of the writer.
	/// </summary>
	internal virtual int[] Offsets() => null;

	/// <summary>
	/// Writes a value according to its type code.
	/// </summary>
	/// <param name="value"> value to write </param>
	/// <param name="typeCode"> type code of value </param>
	/// <param name="target"> output object </param>
	protected void WriteTypedValue(object value, TypeCode typeCode, CellData target)
	{
		switch (typeCode)
		{
			case TypeCode.Boolean:
			{
				target.ᜀ(CellKind4.ᜁ, ((bool) value) ? "1" : "0");
				break;
			}
			default:
			{
				target.ᜀ(CellKind4.ᜁ, value.ToString());
				break;
			}
		}
	}

	/// <summary>
	/// Writes values without any formats.
	/// </summary>
	/// <param name="value"> value to write </param>
	/// <param name="target"> output object </param>
	protected void WriteValue(object value, CellData target)
	{
		if (value is bool)
		{
			target.ᜀ(CellKind4.ᜁ, ((bool) value) ? "1" : "0");
		}
		else
		{
			target.ᜀ(CellKind4.ᜁ, value.ToString());
		}
	}

	/// <summary>
	/// Converts a stored serial number to a date.
	/// </summary>
	/// <param name="value"> stored serial number </param>
	protected DateTime ToDateTime(double value)
	{
		return ValueConverter5.ᜀ(value, owner.ᜁ().ᜁ());
	}

	/// <summary>
	/// Converts a date to a stored serial number.
	/// </summary>
	/// <param name="value"> date </param>
	protected double ToOADate(DateTime value)
	{
		return ValueConverter5.ᜀ(value, owner.ᜁ().ᜁ());
	}

	/// <summary>
	/// Appends the text of a source object and copies its positions shifted by the current text length.
	/// </summary>
	/// <param name="target"> object receiving positions </param>
	/// <param name="source"> object holding the text </param>
	/// <param name="builder"> text builder </param>
	/// <param name="index"> next position index </param>
	protected int AppendRow(CellData target, CellData source, StringBuilder builder, int index)
	{
		int count = source.ᜃ();
		if (count > 0)
		{
			int length = builder.Length;
			for (int j = 0; j < count; j++)
			{
				target.ᜀ(index, length + source.ᜂ(j));
				index++;
			}
		}
		builder.Append(source.ᜈ());
		return index;
	}

	/// <summary>
	/// Reads one token of the pattern into the builder:
	/// quoted text, a bracketed section, an escaped character or a single character.
	/// </summary>
	/// <param name="chars"> pattern characters </param>
	/// <param name="pos"> begin of token </param>
	/// <param name="end"> end of pattern </param>
	/// <param name="builder"> text builder </param>
	protected virtual int ScanQuoted(char[] chars, int pos, int end, StringBuilder builder)
	{
		char current = chars[pos];
		if (current == '"')
		{
			pos++;
			int start = pos;
			while (pos < end)
			{
				if (chars[pos] == '"')
				{
					TextAppender.ᜀ(builder, chars, start, pos);
					return pos + 1;
				}
				pos++;
			}
			TextAppender.ᜀ(builder, chars, start, pos);
			return pos;
		}

		switch (current)
		{
			case '[':
			{
				return owner.ᜀ(chars, pos, end, builder, true);
			}
			case '\\':
			{
				pos++;
				if (pos >= end)
					return pos;
				TextAppender.ᜀ(builder, chars[pos]);
				pos++;
				return pos;
			}
			default:
			{
				TextAppender.ᜀ(builder, chars[pos]);
				pos++;
				return pos;
			}
		}
	}

	/// <summary>
	/// Copies one token of the pattern unchanged into the builder.
	/// </summary>
	/// <param name="chars"> pattern characters </param>
	/// <param name="pos"> begin of token </param>
	/// <param name="end"> end of pattern </param>
	/// <param name="builder"> text builder </param>
	protected virtual int ScanReference(char[] chars, int pos, int end, StringBuilder builder)
	{
		return ScanBracketed(chars, pos, end, builder);
	}

	/// <summary>
	/// Copies one token of the pattern, with its quotes, brackets or escape, into the builder.
	/// </summary>
	/// <param name="chars"> pattern characters </param>
	/// <param name="pos"> begin of token </param>
	/// <param name="end"> end of pattern </param>
	/// <param name="builder"> text builder </param>
	internal static int ScanBracketed(char[] chars, int pos, int end, StringBuilder builder)
	{
		char current = chars[pos];
		if (current == '"')
		{
			builder.Append('"');
			pos++;
			while (pos < end)
			{
				builder.Append(chars[pos]);
				if (chars[pos] == '"')
					return pos + 1;
				pos++;
			}
			return pos;
		}

		switch (current)
		{
			case '*':
			case '_':
			{
				builder.Append(chars[pos]);
				pos++;
				if (pos < end)
				{
					builder.Append(chars[pos]);
					pos++;
				}
				return pos;
			}
			case '[':
			{
				builder.Append('[');
				pos++;
				while (pos < end)
				{
					builder.Append(chars[pos]);
					if (chars[pos] == ']')
						return pos + 1;
					pos++;
				}
				return pos;
			}
			case '\\':
			{
				builder.Append('\\');
				pos++;
				if (pos < end)
				{
					builder.Append(chars[pos]);
					pos++;
				}
				return pos;
			}
			default:
			{
				builder.Append(chars[pos]);
				pos++;
				return pos;
			}
		}
	}

	/// <summary>
	/// Returns the position after one token of the pattern.
	/// </summary>
	/// <param name="chars"> pattern characters </param>
	/// <param name="pos"> begin of token </param>
	/// <param name="end"> end of pattern </param>
	internal static int SkipBracketed(char[] chars, int pos, int end)
	{
		char current = chars[pos];
		if (current == '"')
		{
			do
			{
				pos++;
			}
			while (pos < end && chars[pos] != '"');
			return pos + 1;
		}

		switch (current)
		{
			case '*':
			case '\\':
			case '_':
			{
				pos++;
				if (pos < end)
					pos++;
				return pos;
			}
			case '[':
			{
				do
				{
					pos++;
				}
				while (pos < end && chars[pos] != ']');
				return pos + 1;
			}
			default:
			{
				return pos + 1;
			}
		}
	}

	/// <summary>
	/// Replaces a character outside quoted text and escapes.
	/// Returns whether any character was replaced.
	/// </summary>
	/// <param name="chars"> pattern characters </param>
	/// <param name="pos"> begin of range </param>
	/// <param name="end"> end of range </param>
	/// <param name="from"> character to replace </param>
	/// <param name="to"> replacement character </param>
	internal static bool TryReplaceChar(char[] chars, int pos, int end, char from, char to)
	{
		bool replaced = false;
		while (pos < end)
		{
			char current = chars[pos];
			if (current == '"')
			{
				do
				{
					pos++;
				}
				while (pos < end && chars[pos] != '"');
				pos++;
				continue;
			}

			if (current == '\\' || current == '_' || current == '*')
			{
				pos++;
				if (pos < end)
					pos++;
				continue;
			}

			if (chars[pos] == from)
			{
				replaced = true;
				chars[pos] = to;
			}
			pos++;
		}
		return replaced;
	}
}
