using System;
using System.Text;

internal abstract class ValueFormatter : BaseParser
{
	protected FormatContext2 context;

	public abstract NodeKind2 Kind { get; }

	public abstract void Accept(INodeVisitor visitor);

	protected abstract void ParseFormat(char[] chars, int start, int end);

	protected FormatResult buffer = new FormatResult();

	internal ValueFormatter(FormatContext2 context, string format)
	{
		this.context = context;
		if (format == null)
		{
			format = context.GetDefaultFormat();
		}
		char[] chars = format.ToCharArray();
		ParseFormat(chars, 0, chars.Length);
	}

	/// <summary>
	/// Returns the result that represents the specified value.
	/// </summary>
	public virtual FormatResult Format(FormatOptions options, object value)
	{
		return Format(options, Type.GetTypeCode(value.GetType()), value);
	}

	/// <summary>
	/// Returns the result that represents the specified value.
	/// </summary>
	public virtual FormatResult Format(FormatOptions options, TypeCode tc, object value)
	{
		FormatResult result = buffer;
		result.Reset();
		if (tc == TypeCode.String && DateConverter.IsValidText((string)value))
		{
			result.Append(NodeKind2.Operand, value.ToString());
			return result;
		}
		if (FormatChecker.IsEmpty(context.GetEmptyText()))
		{
			return result;
		}
		result.Append(context.GetEmptyText());
		return result;
	}

	public FormatContext2 Context
	{
		get { return context; }
	}

	internal virtual int[] Positions
	{
		get { return null; }
	}

	/// <summary>
	/// For intenal use by this class and subclasses only.
	/// </summary>
	protected void FormatBoolean(object value, TypeCode tc, FormatResult result)
	{
		if (tc == TypeCode.Boolean)
		{
			result.Append(NodeKind2.Operand, ((bool)value) ? Resources.ResourceManager.GetString("Boolean1", Resources.Culture) : Resources.ResourceManager.GetString("Boolean0", Resources.Culture));
			return;
		}
		result.Append(NodeKind2.Operand, value.ToString());
	}

	/// <summary>
	/// For intenal use by this class and subclasses only
	/// </summary>
	protected void FormatBoolean(object value, FormatResult result)
	{
		if (value is bool)
		{
			result.Append(NodeKind2.Operand, ((bool)value) ? Resources.ResourceManager.GetString("Boolean1", Resources.Culture) : Resources.ResourceManager.GetString("Boolean0", Resources.Culture));
			return;
		}
		result.Append(NodeKind2.Operand, value.ToString());
	}

	/// <summary>
	/// Converts a double value to its corresponding DateTime value.
	/// </summary>
	protected DateTime ToDate(double value)
	{
		return DateConverter.ToDateTime(value, context.GetSettings().GetDateMode());
	}

	/// <summary>
	/// Converts a DateTime value to its corresponding double value.
	/// </summary>
	protected double ConvertTimeToValue(DateTime time)
	{
		return DateConverter.FromDateTime(time, context.GetSettings().GetDateMode());
	}

	/// <summary>
	/// Appends the text of the source result and carries its positions over to the target.
	/// </summary>
	protected int AppendResult(FormatResult target, FormatResult source, StringBuilder result, int resultOffset)
	{
		int count = source.GetPositionCount();
		if (count > 0)
		{
			int length = result.Length;
			for (int i = 0; i < count; i++)
			{
				target.SetPosition(resultOffset, length + source.GetPosition(i));
				resultOffset++;
			}
		}
		result.Append(source.GetText());
		return resultOffset;
	}

	/// <summary>
	/// Reads one literal part of the format at the given position and returns the next position.
	/// </summary>
	protected virtual int ReadLiteral(char[] chars, int pos, int end, StringBuilder result)
	{
		char ch = chars[pos];
		if (ch == '"')
		{
			pos++;
			int start = pos;
			while (pos < end)
			{
				if (chars[pos] == '"')
				{
					TextAppender.Append(result, chars, start, pos);
					return pos + 1;
				}
				pos++;
			}
			TextAppender.Append(result, chars, start, pos);
			return pos;
		}
		switch (ch)
		{
			case '[':
				return context.ReadBracket(chars, pos, end, result, true);
			case '\\':
				pos++;
				if (pos < end)
				{
					TextAppender.Append(result, chars[pos]);
					pos++;
				}
				return pos;
			default:
				TextAppender.Append(result, chars[pos]);
				return pos + 1;
		}
	}

	protected virtual int Parse(char[] chars, int pos, int end, StringBuilder result)
	{
		return ParseString(chars, pos, end, result);
	}

	/// <summary>
	/// Copies one element of the format at the given position and returns the next position.
	/// </summary>
	internal static int ParseString(char[] chars, int pos, int end, StringBuilder result)
	{
		char ch = chars[pos];
		if (ch == '"')
		{
			result.Append('"');
			pos++;
			while (pos < end)
			{
				result.Append(chars[pos]);
				if (chars[pos] == '"')
				{
					return pos + 1;
				}
				pos++;
			}
			return pos;
		}
		switch (ch)
		{
			case '*':
			case '_':
			case '\\':
				result.Append(chars[pos]);
				pos++;
				if (pos < end)
				{
					result.Append(chars[pos]);
					pos++;
				}
				return pos;
			case '[':
				result.Append('[');
				pos++;
				while (pos < end)
				{
					result.Append(chars[pos]);
					if (chars[pos] == ']')
					{
						return pos + 1;
					}
					pos++;
				}
				return pos;
			default:
				result.Append(chars[pos]);
				return pos + 1;
		}
	}

	/// <summary>
	/// Skips one element of the format at the given position and returns the next position.
	/// </summary>
	internal static int SkipString(char[] chars, int pos, int end)
	{
		char ch = chars[pos];
		if (ch == '"')
		{
			pos++;
			while (pos < end && chars[pos] != '"')
			{
				pos++;
			}
			return pos + 1;
		}
		switch (ch)
		{
			case '*':
			case '_':
			case '\\':
				pos++;
				if (pos < end)
				{
					pos++;
				}
				return pos;
			case '[':
				pos++;
				while (pos < end && chars[pos] != ']')
				{
					pos++;
				}
				return pos + 1;
			default:
				return pos + 1;
		}
	}

	/// <summary>
	/// Replaces a character outside quoted text and escaped characters; returns true if any was replaced.
	/// </summary>
	internal static bool ReplaceUnescaped(char[] chars, int pos, int end, char find, char replace)
	{
		bool replaced = false;
		while (pos < end)
		{
			char ch = chars[pos];
			if (ch == '"')
			{
				pos++;
				while (pos < end && chars[pos] != '"')
				{
					pos++;
				}
				pos++;
				continue;
			}
			if (ch == '*' || ch == '\\' || ch == '_')
			{
				pos++;
				if (pos < end)
				{
					pos++;
				}
				continue;
			}
			if (chars[pos] == find)
			{
				replaced = true;
				chars[pos] = replace;
			}
			pos++;
		}
		return replaced;
	}
}
