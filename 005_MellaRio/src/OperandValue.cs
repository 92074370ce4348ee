/*
 * Pairs an int tag with a boxed operand value and classifies that value by its runtime type. Null,
 * ErrorValue instances and strings that ErrorConverter.ᜂ accepts are handled before the type
 * switch. The As methods cast or convert Value directly, so a caller is expected to check the kind
 * first.
 */
using System;

internal class OperandValue
{
	internal int Tag;
	internal object Value;

	[System.Runtime.CompilerServices.SpecialName]
	internal CellKind6 GetValueKind()
	{
		if (Value == null)
		{
			return CellKind6.ᜃ;
		}
		if (Value is ErrorValue)
		{
			return CellKind6.ᜂ;
		}
		switch (Type.GetTypeCode(Value.GetType()))
		{
		case TypeCode.Int32:
		case TypeCode.Double:
			return CellKind6.ᜄ;
		case TypeCode.String:
			if (ErrorConverter.ᜂ((string)Value))
			{
				return CellKind6.ᜂ;
			}
			return CellKind6.ᜅ;
		case TypeCode.Boolean:
			return CellKind6.ᜀ;
		default:
			return CellKind6.ᜅ;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal sprᝳ GetValueCategory()
	{
		if (Value == null)
		{
			return sprᝳ.ᜀ;
		}
		if (Value is ErrorValue)
		{
			return sprᝳ.ᜃ;
		}
		// Unlike GetValueKind, Int32 is not listed here, so it falls to the default case.
		switch (Type.GetTypeCode(Value.GetType()))
		{
		case TypeCode.String:
			if (ErrorConverter.ᜂ((string)Value))
			{
				return sprᝳ.ᜃ;
			}
			return sprᝳ.ᜂ;
		case TypeCode.Double:
			return sprᝳ.ᜁ;
		case TypeCode.Boolean:
			return sprᝳ.ᜄ;
		default:
			return sprᝳ.ᜂ;
		}
	}

	internal OperandValue(int tag, object value)
	{
		Tag = tag;
		Value = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal double AsDouble()
	{
		// Unboxes directly, so Value must hold a double; a boxed int throws InvalidCastException.
		return (double)Value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ErrorValue AsColorValue()
	{
		if (Value is string)
		{
			bool converted;
			// The out flag is ignored, and whatever ErrorConverter.ᜁ returns is passed on.
			return ErrorConverter.ᜁ((string)Value, out converted);
		}
		return (ErrorValue)Value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal string AsString()
	{
		// Value must be non-null here.
		return Value.ToString();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool AsBool()
	{
		return (bool)Value;
	}
}
