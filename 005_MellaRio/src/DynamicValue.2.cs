/*
 * Holds an integer tag together with an untyped payload, and classifies the payload by its runtime
 * type. Category and Scalar are two such classifications. The As methods cast or convert the
 * payload to match whichever kind was found.
 */
using System;

internal partial class DynamicValue
{
    internal int Tag;
    internal object Payload;

    internal DynamicValue(int tag, object payload)
    {
        Tag = tag;
        Payload = payload;
    }

    #region Get

    /// <summary>
    /// A string that RecordCodeLookup accepts as a name token counts as an error, not as text.
    /// </summary>
    internal CellKind5 Category()
    {
        if (Payload == null)
            return CellKind5.Empty;
        if (Payload is ErrorValue)
            return CellKind5.Error;
        switch (Type.GetTypeCode(Payload.GetType()))
        {
            case TypeCode.Boolean:
                return CellKind5.Boolean;
            // Int32 counts as a number here, but Scalar treats it as text through its default
            // branch.
            case TypeCode.Int32:
            case TypeCode.Double:
                return CellKind5.Number;
            case TypeCode.String:
                if (RecordCodeLookup.IsValidNameToken((string)Payload))
                    return CellKind5.Error;
                return CellKind5.Text;
            default:
                return CellKind5.Text;
        }
    }

    internal ScalarKind Scalar()
    {
        if (Payload == null)
            return ScalarKind.Empty;
        if (Payload is ErrorValue)
            return ScalarKind.Error;
        switch (Type.GetTypeCode(Payload.GetType()))
        {
            case TypeCode.Boolean:
                return ScalarKind.Boolean;
            case TypeCode.Double:
                return ScalarKind.Number;
            case TypeCode.String:
                if (RecordCodeLookup.IsValidNameToken((string)Payload))
                    return ScalarKind.Error;
                return ScalarKind.Text;
            default:
                return ScalarKind.Text;
        }
    }

    /// <summary>
    /// The payload must be a boxed double. Unboxing a boxed int would throw InvalidCastException.
    /// </summary>
    internal double AsDouble()
    {
        return (double)Payload;
    }

    /// <summary>
    /// A string payload is parsed through RecordCodeLookup, and the success flag is discarded. Any
    /// other payload must already be an ErrorValue.
    /// </summary>
    internal ErrorValue AsFormula()
    {
        if (Payload is string)
        {
            bool isSuccess;
            return RecordCodeLookup.ParseRecordKind((string)Payload, out isSuccess);
        }
        return (ErrorValue)Payload;
    }

    internal string AsText()
    {
        // A null payload throws a NullReferenceException here.
        return Payload.ToString();
    }

    internal bool AsBoolean()
    {
        return (bool)Payload;
    }
    #endregion
}
