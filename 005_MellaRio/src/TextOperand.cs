/*
 * Holds a constant string in an expression tree: it reports kind Text and type code 23, counts as
 * constant and resolves to itself. It converts to a boolean by a case-insensitive match on TRUE or
 * FALSE, and to a number through ParseHelper only when ParseHelper.arcw accepts the element type.
 * Bind stores a pattern from workbook.fms, and EqualsText prefers that pattern over plain text
 * comparison. A shared Empty instance is built in the static constructor.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

internal partial class TextOperand : ExpressionBase
{
    public TextOperand(string value)
    {
        text = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string ReadText()
    {
        return text;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void WriteText(string value)
    {
        text = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override TokenType Kind()
    {
        return TokenType.Text;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override object Value()
    {
        return text;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override byte TypeCode()
    {
        return 23;
    }

    /// <summary>
    /// Returns false for every expression, even another TextOperand with the same text.
    /// </summary>
    public override bool Matches(Expression obj)
    {
        return false;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override bool IsConstant()
    {
        return true;
    }

    public override NumberConstant Evaluate(EvalContext workbook, EvalContext2 elementType)
    {
        // When arcw rejects the element type, no number is produced and null is returned.
        if (ParseHelper.arcw(elementType))
        {
            return ParseHelper.arcu(text, workbook);
        }
        return null;
    }

    public override TextOperand Resolve(EvalContext workbook)
    {
        return this;
    }

    public override BoolResult ToBoolean(EvalContext workbook)
    {
        // For example, "true" or "True" gives true, "false" gives false, and "yes" gives null.
        string appo = text.ToUpper();
        if (!appo.Equals("TRUE"))
        {
            if (appo.Equals("FALSE"))
            {
                return new BoolResult(false);
            }
            return null;
        }
        else
        {
            return new BoolResult(true);
        }
    }

    public override void AppendTo(StringBuilder result, EvalContext workbook)
    {
        result.Append('"');
        // Inner quotes are doubled, so the text a"b is written as "a""b".
        result.Append(text.Replace("\"", "\"\""));
        result.Append('"');
    }

    public void Bind(EvalContext workbook)
    {
        // Null or empty text leaves any existing pattern unchanged.
        if (text == null)
        {
            return;
        }
        else if (text == "")
        {
            return;
        }
        pattern = workbook.fms(text);
    }

    public bool EqualsText(TextOperand item)
    {
        // This operand's pattern takes precedence; when both operands have one, the pattern on
        // item is ignored.
        if (pattern != null)
        {
            return Compare(pattern, item.text);
        }
        if (item.pattern != null)
        {
            return Compare(item.pattern, text);
        }
        return string.Compare(text, item.text, true) == 0;
    }

    private static bool Compare(object value, string target)
    {
        if (value is System.Text.RegularExpressions.Regex)
        {
            return ((System.Text.RegularExpressions.Regex)value).IsMatch(target);
        }
        // A pattern that is not a Regex is cast to string and compared to the target ignoring
        // case.
        return string.Compare((string)value, target, true) == 0;
    }

    static TextOperand()
    {
        Empty = new TextOperand("");
    }
}
