/*
 * Maps formula-engine enumeration values to and from their text forms. Every string is built at
 * call time by RecordTableEnumerator.GetString from a literal and an integer key that is local to
 * each method. The Parse and Lookup methods compare their input with these strings in a fixed
 * order and return the first match. The Get methods return the string for a given value. Any value
 * or text that no branch handles raises a FormulaException with ErrorCode.InvalidValue, except
 * DetectShapeKind, which falls back to a default. The methods are static and share no state, so
 * they can be called in any order.
 */
using System;
using System.Text;
using System.Data;
using MellaRio.Core.Spreadsheet.Collections;
internal partial class CodeConverter
{
    /// <summary>
    /// Exact, case-sensitive ordinal equality (string ==) against three strings, checked in turn.
    /// The first match wins, so an earlier string hides any later one that equals it.
    /// </summary>
    internal static FlagValue ParseFlagValue(string name)
    {
        // The same key is passed with every literal in this method, so changing it changes every
        // string compared against.
        int key = 9;
        string text = name;
        if (text != null)
        {
            if (text == RecordTableEnumerator.GetString("\x1011", key))
            {
                return FlagValue.Value1;
            }
            if (text == RecordTableEnumerator.GetString("\x10", key))
            {
                return FlagValue.Value2;
            }
            if (text == RecordTableEnumerator.GetString("\x1009", key))
            {
                return FlagValue.Value0;
            }
        }
        // Reached when the text is null or matches none of the three strings, so callers never get
        // a default FlagValue.
        throw new FormulaException(ErrorCode.InvalidValue, RecordTableEnumerator.GetString("\x7ffffff9", key));
    }
    /// <summary>
    /// Each of Kind0 through Kind5 has its own case. Any other CodeKind value, such as an integer
    /// cast to the enum, leaves the switch and throws.
    /// </summary>
    internal static string GetCodeName(CodeKind kind)
    {
        int key = 15;
        switch (kind)
        {
            case CodeKind.Kind0:
                return RecordTableEnumerator.GetString("\x7f", key);
            case CodeKind.Kind1:
                return RecordTableEnumerator.GetString("\x7f", key);
            case CodeKind.Kind2:
                return RecordTableEnumerator.GetString("\x7f", key);
            case CodeKind.Kind3:
                return RecordTableEnumerator.GetString("\x7f", key);
            case CodeKind.Kind4:
                return RecordTableEnumerator.GetString("\x7f", key);
            case CodeKind.Kind5:
                return RecordTableEnumerator.GetString("\x7f", key);
        }
        throw new FormulaException(ErrorCode.InvalidValue, RecordTableEnumerator.GetString("\x7f", key));
    }
    /// <summary>
    /// Six sequential equality checks, where the first match wins. Null input skips them all and
    /// throws.
    /// </summary>
    internal static CodeKind LookupCodeByName(string name)
    {
        int key = 12;
        string text = name;
        if (text != null)
        {
            if (text == RecordTableEnumerator.GetString("\x5\x7f", key))
            {
                return CodeKind.Kind1;
            }
            if (text == RecordTableEnumerator.GetString("\x5\x7f~", key))
            {
                return CodeKind.Kind0;
            }
            if (text == RecordTableEnumerator.GetString("\x5\x7f^", key))
            {
                return CodeKind.Kind2;
            }
            if (text == RecordTableEnumerator.GetString("\x5\x7fz", key))
            {
                return CodeKind.Kind3;
            }
            if (text == RecordTableEnumerator.GetString("\x5\x7fZ", key))
            {
                return CodeKind.Kind4;
            }
            if (text == RecordTableEnumerator.GetString("\x5\x7f{", key))
            {
                return CodeKind.Kind5;
            }
        }
        // Unrecognised or null names end here rather than mapping to a fallback kind.
        throw new FormulaException(ErrorCode.InvalidValue, RecordTableEnumerator.GetString("m\x7ffffff4", key));
    }
    /// <summary>
    /// Only Type0, Type1 and Type3 are handled. Any other TypeKind value reaches the throw below.
    /// </summary>
    internal static string GetTypeName(TypeKind kind)
    {
        int key = 18;
        switch (kind)
        {
            case TypeKind.Type0:
                return RecordTableEnumerator.GetString("\x6\x11", key);
            case TypeKind.Type1:
                return RecordTableEnumerator.GetString("\x6\x11", key);
            case TypeKind.Type3:
                return RecordTableEnumerator.GetString("\x6\x11", key);
        }
        throw new FormulaException(ErrorCode.InvalidValue, RecordTableEnumerator.GetString("\x1", key));
    }
    /// <summary>
    /// Recognises the same three members that GetTypeName accepts. No input string can produce any
    /// other TypeKind.
    /// </summary>
    internal static TypeKind ParseTypeName(string name)
    {
        int key = 16;
        string text = name;
        if (text != null)
        {
            if (text == RecordTableEnumerator.GetString("\x4\x14", key))
            {
                return TypeKind.Type0;
            }
            if (text == RecordTableEnumerator.GetString("\x5\x14", key))
            {
                return TypeKind.Type1;
            }
            if (text == RecordTableEnumerator.GetString("\x3\x14", key))
            {
                return TypeKind.Type3;
            }
        }
        // Thrown for null or for any text that matches none of the three strings.
        throw new FormulaException(ErrorCode.InvalidValue, RecordTableEnumerator.GetString("\u0010\u0014", key));
    }
    /// <summary>
    /// Five units have cases. A value outside Unit0 to Unit4 throws instead of returning text.
    /// </summary>
    internal static string GetUnitName(UnitKind unit)
    {
        int key = 1;
        switch (unit)
        {
            case UnitKind.Unit0:
                return RecordTableEnumerator.GetString("\x2", key);
            case UnitKind.Unit1:
                return RecordTableEnumerator.GetString("\x2", key);
            case UnitKind.Unit2:
                return RecordTableEnumerator.GetString("\x2", key);
            case UnitKind.Unit3:
                return RecordTableEnumerator.GetString("\x2", key);
            case UnitKind.Unit4:
                return RecordTableEnumerator.GetString("\x2", key);
        }
        throw new FormulaException(ErrorCode.InvalidValue, RecordTableEnumerator.GetString("\x2", key));
    }
    /// <summary>
    /// Strings are compared one after another, and the first equal one decides the result. Null
    /// input goes straight to the throw.
    /// </summary>
    internal static UnitKind ParseUnitName(string name)
    {
        int key = 13;
        string text = name;
        if (text != null)
        {
            if (text == RecordTableEnumerator.GetString("\r\u0001", key))
            {
                return UnitKind.Unit1;
            }
            if (text == RecordTableEnumerator.GetString("\r\t\u0005", key))
            {
                return UnitKind.Unit2;
            }
            if (text == RecordTableEnumerator.GetString("\r\u0005", key))
            {
                return UnitKind.Unit3;
            }
            if (text == RecordTableEnumerator.GetString("\r\0", key))
            {
                return UnitKind.Unit4;
            }
            if (text == RecordTableEnumerator.GetString("\r\0", key))
            {
                return UnitKind.Unit0;
            }
        }
        throw new FormulaException(ErrorCode.InvalidValue, RecordTableEnumerator.GetString("\u000e\u0004", key));
    }
    /// <summary>
    /// Each of Shape0 through Shape5 returns the string built from its own literal. Unlisted values
    /// throw.
    /// </summary>
    internal static string GetShapeName(ShapeKind shape)
    {
        int key = 2;
        switch (shape)
        {
            case ShapeKind.Shape0:
                return RecordTableEnumerator.GetString("\a\u0003", key);
            case ShapeKind.Shape1:
                return RecordTableEnumerator.GetString("\u0005\u0003", key);
            case ShapeKind.Shape2:
                return RecordTableEnumerator.GetString("\u0005\u0003", key);
            case ShapeKind.Shape3:
                return RecordTableEnumerator.GetString("\u0004\u0003", key);
            case ShapeKind.Shape4:
                return RecordTableEnumerator.GetString("\u0003\u0003", key);
            case ShapeKind.Shape5:
                return RecordTableEnumerator.GetString("\u0001\u0003", key);
        }
        throw new FormulaException(ErrorCode.InvalidValue, RecordTableEnumerator.GetString("\u0002\u0003", key));
    }
    /// <summary>
    /// Searches for markers inside the text rather than matching the whole string, so this does not
    /// invert GetShapeName. The text must not be null, because IndexOf is called on it directly.
    /// String.IndexOf(string) compares using the current culture, so results can vary with culture
    /// settings.
    /// </summary>
    internal static ShapeKind DetectShapeKind(string text)
    {
        int key = 2;
        // Checks run in this order, and the first marker found decides the kind. For example, text
        // containing both the first and second markers yields Shape2, not Shape4.
        if (text.IndexOf(RecordTableEnumerator.GetString("\f\u0002", key)) != -1)
        {
            return ShapeKind.Shape2;
        }
        if (text.IndexOf(RecordTableEnumerator.GetString("\u0002", key)) != -1)
        {
            return ShapeKind.Shape4;
        }
        if (text.IndexOf(RecordTableEnumerator.GetString("\n\u0002", key)) != -1)
        {
            return ShapeKind.Shape3;
        }
        if (text.IndexOf(RecordTableEnumerator.GetString("\b\u0002", key)) != -1)
        {
            return ShapeKind.Shape1;
        }
        if (text.IndexOf(RecordTableEnumerator.GetString("\u0004\u0002", key)) != -1)
        {
            return ShapeKind.Shape5;
        }
        // With no marker present the method returns Shape2 rather than throwing, so callers cannot
        // tell a match on the first marker from no match.
        return ShapeKind.Shape2;
    }
    /// <summary>
    /// Sorts ErrorCode2 values into seven groups. Each group assigns both out parameters before
    /// returning. Unlisted codes throw, leaving the out values unassigned, which C# allows on the
    /// throw path.
    /// </summary>
    internal static void GetLocalizedNames(ErrorCode2 code, out string firstName, out string secondName)
    {
        int key = 4;
        switch (code)
        {
            case ErrorCode2.Code6:
            case ErrorCode2.Code9:
            case ErrorCode2.Code24:
            case ErrorCode2.Code31:
            case ErrorCode2.Code53:
                // This group shares its firstName literal with several other groups, so those
                // codes return the same first name.
                firstName = RecordTableEnumerator.GetString("\u000f\u0019\b\a", key);
                secondName = RecordTableEnumerator.GetString("", key);
                return;
            case ErrorCode2.Code7:
            case ErrorCode2.Code10:
            case ErrorCode2.Code25:
            case ErrorCode2.Code32:
            case ErrorCode2.Code54:
                firstName = RecordTableEnumerator.GetString("\u000f\u0019\b\a", key);
                secondName = RecordTableEnumerator.GetString("", key);
                return;
            case ErrorCode2.Code8:
            case ErrorCode2.Code11:
            case ErrorCode2.Code26:
            case ErrorCode2.Code33:
            case ErrorCode2.Code55:
                firstName = RecordTableEnumerator.GetString("\u000f\u0019\b\a", key);
                secondName = RecordTableEnumerator.GetString("", key);
                return;
            case ErrorCode2.Code14:
            case ErrorCode2.Code18:
            case ErrorCode2.Code21:
            case ErrorCode2.Code28:
            case ErrorCode2.Code50:
                firstName = RecordTableEnumerator.GetString("\u000f\u0019\b\a", key);
                secondName = RecordTableEnumerator.GetString("", key);
                return;
            case ErrorCode2.Code15:
            case ErrorCode2.Code19:
            case ErrorCode2.Code22:
            case ErrorCode2.Code29:
            case ErrorCode2.Code51:
                // This group, and the one at the next case label set, use different firstName
                // literals from the other five groups.
                firstName = RecordTableEnumerator.GetString("\a\t\u0019\b", key);
                secondName = RecordTableEnumerator.GetString("", key);
                return;
            case ErrorCode2.Code16:
            case ErrorCode2.Code20:
            case ErrorCode2.Code23:
            case ErrorCode2.Code30:
            case ErrorCode2.Code52:
                firstName = RecordTableEnumerator.GetString("\u0001\u0011\u000f\u0010", key);
                secondName = RecordTableEnumerator.GetString("", key);
                return;
            // This group has four codes, unlike the five-code groups above.
            case ErrorCode2.Code17:
            case ErrorCode2.Code27:
            case ErrorCode2.Code34:
            case ErrorCode2.Code56:
                firstName = RecordTableEnumerator.GetString("\u000f\u0019\b\a", key);
                secondName = RecordTableEnumerator.GetString("", key);
                return;
        }
        // Any ErrorCode2 not listed in a case lands here. Callers that need names for every code
        // must handle the exception.
        throw new FormulaException(ErrorCode.InvalidValue, RecordTableEnumerator.GetString("\u000f\u0019\b\a", key));
    }
}
