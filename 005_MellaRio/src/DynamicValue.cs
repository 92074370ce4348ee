/*
 * Wraps a boxed cell payload with an integer position and classifies it two ways: Kind returns a
 * CellKind6 and Category an EntryKind. The typed accessors cast the payload directly, so callers
 * are expected to check the classification first.
 */
using System;

internal partial class DynamicValue
{
    internal int Position;
    internal object Payload;

    internal CellKind6 Kind()
    {
        if (this.Payload == null)
        {
            return CellKind6.Empty;
        }
        if (this.Payload is ErrorValue)
        {
            return CellKind6.Error;
        }
        // Int32 and Double both count as Number here. Strings accepted by
        // CodeConverter.IsValidName are reported as Error, and any other type, such as a long or a
        // DateTime, falls through to String.
        TypeCode typeCode = Type.GetTypeCode(this.Payload.GetType());
        switch (typeCode)
        {
            case TypeCode.Boolean:
                return CellKind6.Boolean;
            case TypeCode.Int32:
            case TypeCode.Double:
                return CellKind6.Number;
            case TypeCode.String:
                if (CodeConverter.IsValidName((string)this.Payload))
                {
                    return CellKind6.Error;
                }
                return CellKind6.String;
        }
        return CellKind6.String;
    }

    internal EntryKind Category()
    {
        if (this.Payload == null)
        {
            return EntryKind.Empty;
        }
        if (this.Payload is ErrorValue)
        {
            return EntryKind.Error;
        }
        TypeCode typeCode = Type.GetTypeCode(this.Payload.GetType());
        // Unlike Kind, only Double maps to Number; a boxed Int32 falls through to String.
        switch (typeCode)
        {
            case TypeCode.Boolean:
                return EntryKind.Boolean;
            case TypeCode.Double:
                return EntryKind.Number;
            case TypeCode.String:
                if (CodeConverter.IsValidName((string)this.Payload))
                {
                    return EntryKind.Error;
                }
                return EntryKind.String;
        }
        return EntryKind.String;
    }

    internal DynamicValue(int position, object payload)
    {
        this.Position = position;
        this.Payload = payload;
    }

    internal double AsDouble()
    {
        // Unboxing needs an exact boxed double; a boxed Int32 payload throws InvalidCastException.
        return (double)this.Payload;
    }

    internal ErrorValue ToNumeric()
    {
        // String payloads are converted with TryParseKind and its success flag is ignored. Any
        // other payload must already be an ErrorValue, or the cast throws.
        if (this.Payload is string)
        {
            bool parsed;
            ErrorValue result = CodeConverter.TryParseKind((string)this.Payload, out parsed);
            return result;
        }
        return (ErrorValue)this.Payload;
    }

    internal string AsString()
    {
        // A null payload throws NullReferenceException here.
        return this.Payload.ToString();
    }

    internal bool AsBool()
    {
        return (bool)this.Payload;
    }
}
