/*
 * Holds a record source together with an optional array of argument elements and acts as one
 * operand in expression evaluation. SetItems stores the elements and checks their count against
 * two limits taken from the source's argument list. Validate and Resolve read that list's token
 * kind and each element's kind to choose between a TokenVisitor, the record itself, or the value
 * from ᜂ(context). AppendTo writes the source text followed by the elements in parentheses.
 * IsEqualTo and FindMatch compare and search the stored elements.
 */
using System.Text;

internal partial class ValueArrayRecord : RecordBase
{
	public ValueArrayRecord(RecordSource recordSource)
	{
		this.source = recordSource;
	}

	public RecordSource Source
	{
		get
		{
			return this.source;
		}
	}

	public override OperandKind Kind
	{
		get
		{
			return OperandKind.ᜇ;
		}
	}

	public override object Value
	{
		get
		{
			return this.source;
		}
	}

	public override TokenKind6 Validate(EvaluationContext2 context)
	{
		ArgumentList arguments = this.source.ᜂ();
		TokenKind6 kind = ((TokenReader2)arguments).ᜀ();
		// The list's kind is returned unchanged if it is already ᜂ or if there are no items.
		// Otherwise, any unresolved argument forces the result to ᜂ.
		if (kind == TokenKind6.ᜂ || this.items == null || this.items.Length <= 0)
		{
			return kind;
		}
		if (this.HasUnresolvedArgument(context))
		{
			return TokenKind6.ᜂ;
		}
		return kind;
	}

	private bool HasUnresolvedArgument(EvaluationContext2 context)
	{
		ArgumentList arguments = this.source.ᜂ();
		for (int i = 0; i < this.items.Length; i++)
		{
			ArrayElement item = this.items[i];
			// Items are matched to argument slots by position i. Null items and slots whose own
			// kind is ᜂ are skipped.
			if (item != null && arguments.ᜁ(i) != TokenKind6.ᜂ && item.ᜀ(context) == TokenKind6.ᜂ)
			{
				return true;
			}
		}
		return false;
	}

	public override byte TypeCode
	{
		get
		{
			if (this.source.ᜂ().__n31947bfb9e0da96472aaac41())
			{
				return 33;
			}
			return 34;
		}
	}

	public int Count
	{
		get
		{
			if (this.items != null)
			{
				return this.items.Length;
			}
			return 0;
		}
	}

	public ArrayElement[] Items
	{
		get
		{
			return this.items;
		}
	}

	public void SetItems(ArrayElement[] values)
	{
		// An empty array is stored as null, so Count reports 0 and later checks only need to test
		// for null.
		if (values != null && values.Length < 1)
		{
			values = null;
		}
		this.items = values;
		if (values == null)
		{
			return;
		}
		ArgumentList arguments = this.source.ᜂ();
		// The item count must not exceed the first limit or fall below the second. Because items
		// is assigned before these checks, an array that fails them stays stored when
		// FormulaException is thrown.
		if (values.Length > arguments.__n72e339a6c48df2d7f70e5ceb())
		{
			throw new FormulaException(ErrorCode2.ᜅ, "" + this.source.ᜃ());
		}
		if (values.Length < arguments.__nf49f21b85715087a7275ff65())
		{
			throw new FormulaException(ErrorCode2.ᜅ, "" + this.source.ᜃ());
		}
	}

	public override void AppendTo(StringBuilder builder, EvaluationContext2 context)
	{
		builder.Append(this.source.ᜃ());
		builder.Append('(');
		if (this.items != null && this.items.Length > 0)
		{
			// A null context or any other record type gives ','.
			char separator = (context != null && context.ᜊ() == BiffRecordType.ᜉ) ? ';' : ',';
			ArrayElement[] elements = this.items;
			for (int i = 0; i < elements.Length; i++)
			{
				ArrayElement item = elements[i];
				if (item != null)
				{
					item.AppendTo(builder, context);
				}
				// A separator follows every item, including null ones, which leave an empty slot.
				// The trailing separator is then cut off, so items [a, null, b] produce
				// "name(a,,b)".
				builder.Append(separator);
			}
			builder.Length = builder.Length - 1;
		}
		builder.Append(')');
	}

	protected override ArrayElement CreateDefault(EvaluationContext2 context)
	{
		return null;
	}

	public override sprᾨ Resolve(EvaluationContext2 context, TokenKind6 kind)
	{
		OperatorKind operatorKind = this.source.ᜀ();
		// For operator value 63, the record is wrapped as its own result without evaluating any
		// arguments.
		if (operatorKind == (OperatorKind)63)
		{
			return new EvaluationResult((ArrayElement)this);
		}
		if (operatorKind != OperatorKind.ᝎ && ((TokenReader2)this.source.ᜂ()).ᜀ() != TokenKind6.ᜂ && this.items != null && this.items.Length > 0)
		{
			if (IsValidFor(context, kind) || this.HasUnresolvedArgument(context))
			{
				return new TokenVisitor(this, context, kind);
			}
		}
		// This fallback runs when no TokenVisitor is returned. A null value produces an
		// EvaluationResult holding null.
		ArrayElement value = this.ᜂ(context);
		if (value == null)
		{
			return new EvaluationResult((ArrayElement)null);
		}
		return value.Resolve(context, kind);
	}

	internal static bool IsValidFor(EvaluationContext2 context, TokenKind6 kind)
	{
		// If context.ᜀ() is false, only kind ᜂ qualifies.
		if (!context.ᜀ())
		{
			return kind == TokenKind6.ᜂ;
		}
		return true;
	}

	public override bool IsEqualTo(ArrayElement other)
	{
		// The kind check runs before the cast to ValueArrayRecord.
		if (other.Kind != OperandKind.ᜇ)
		{
			return false;
		}
		ValueArrayRecord record = (ValueArrayRecord)other;
		if (this.source.ᜃ() != record.source.ᜃ())
		{
			return false;
		}
		return ExpressionHelper.SequenceEquals(this.items, record.items);
	}

	public override ArrayElement FindMatch(ArrayElement target)
	{
		// The record is first tested against target itself. After that, each non-null item is
		// searched in order and the first non-null match is returned.
		if (((ExpressionBase)this).ᜀ(target))
		{
			return this;
		}
		if (this.items == null || this.items.Length <= 0)
		{
			return null;
		}
		for (int i = 0; i < this.items.Length; i++)
		{
			if (this.items[i] == null)
			{
				continue;
			}
			ArrayElement match = this.items[i].ᜂ(target);
			if (match != null)
			{
				return match;
			}
		}
		return null;
	}
}
