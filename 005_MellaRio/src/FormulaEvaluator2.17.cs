internal partial class FormulaEvaluator2 {
/// <summary>
/// Evaluation context shared by the methods below; each numeric conversion passes
/// Context.afnp().zqe() to ValueConverter.amix or DateConverter.avft, so it must be assigned before
/// any of these methods run or the first conversion dereferences null.
/// </summary>
internal EvaluationContext Context;
/// <summary>
/// Computes a remainder whose sign follows the divisor, from exactly two argument nodes evaluated
/// through aaqy. A null divisor gives ErrorValue.Div0, and a null dividend gives 0. Any converted
/// argument that is not a double is returned unchanged, which passes errors through. For example,
/// -7 and 3 give -1 from the C# % operator, and because the signs differ the divisor is added,
/// giving 2.
/// </summary>
private object EvaluateNumeric(FormulaNode node, CellValue8 cell)
{
        object numberValue=null, divisorValue=null;
        double number=0, divisor=0, result=0;
        FormulaNode argument;
        // Fails over to the WrongArgumentCount exception at the end when there is no argument list
        // or the count is not exactly two.
        if(node.rat()!=null)
        {
                if(node.rat().Count==2)
                {
                        argument = (FormulaNode)node.rat()[0];
                        numberValue = aaqy(argument, cell);
                        argument = (FormulaNode)node.rat()[1];
                        divisorValue = aaqy(argument, cell);
                        // The divisor is checked for null before the dividend, so when both are
                        // null the result is Div0 rather than 0.
                        if(divisorValue!=null)
                        {
                                if(numberValue!=null)
                                {
                                        // Both values are converted with the same context setting,
                                        // and only then are their types tested, so an argument
                                        // that converts to an error surfaces here as a non-double.
                                        numberValue = ValueConverter.amix(numberValue, Context.afnp().zqe());
                                        divisorValue = ValueConverter.amix(divisorValue, Context.afnp().zqe());
                                        if(numberValue is double)
                                        {
                                                if(divisorValue is double)
                                                {
                                                        number = (double)numberValue;
                                                        divisor = (double)divisorValue;
                                                        // No nonzero double has a magnitude below
                                                        // double.Epsilon, so this test is true only for
                                                        // positive or negative zero.
                                                        if(System.Math.Abs(divisor) < double.Epsilon)
                                                        {
                                                                return ErrorValue.Div0;
                                                        }
                                                        else
                                                        {
                                                                // A zero dividend returns 0 directly, before the
                                                                // remainder and sign adjustment run.
                                                                if(System.Math.Abs(number) < double.Epsilon)
                                                                {
                                                                        return 0d;
                                                                }
                                                                else
                                                                {
                                                                        // The C# % result takes the sign of the dividend,
                                                                        // for example 7 % -3 is 1.
                                                                        result = number % divisor;
                                                                        // A nonzero remainder whose dividend sign differs
                                                                        // from the divisor sign is shifted by one divisor,
                                                                        // so 7 and -3 give 1 + (-3) = -2, while an exact
                                                                        // multiple such as 6 and -3 stays 0.
                                                                        if(result != 0 && System.Math.Sign(number) != System.Math.Sign(divisor))
                                                                        {
                                                                                result += divisor;
                                                                        }
                                                                        return result;
                                                                }
                                                        }
                                                }
                                                else
                                                {
                                                        // The divisor converted to something other than a
                                                        // double (for example an error value) and is
                                                        // returned as the result.
                                                        return divisorValue;
                                                }
                                        }
                                        else
                                        {
                                                // The dividend is checked before the divisor, so
                                                // when both fail to convert, the dividend's value is
                                                // the one returned.
                                                return numberValue;
                                        }
                                }
                                else
                                {
                                        return 0d;
                                }
                        }
                        else
                        {
                                return ErrorValue.Div0;
                        }
                }
        }
        // Reached only when the argument list is null or has the wrong count. The message is
        // assembled from RecordTableEnumerator.b output, the sheet's agpp().lns() value and the
        // cell address.
        throw new RecordException(ErrorCode.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0) + cell.Sheet().agpp().lns() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0) + cell.ToAddress());
}
/// <summary>
/// Rounds the first argument to the nearest multiple of the second, with halves rounding away from
/// zero. A zero number or zero multiple gives 0, and opposite signs give ErrorValue.Num. For
/// example, 10 and 3 give 3 × (int)(3.333 + 0.5) = 9, while 11 and 3 give 3 × (int)(4.167) = 12.
/// </summary>
private object EvaluateMultipleRound(FormulaNode node, CellValue8 cell)
{
        object numberValue=null, multipleValue=null;
        double number=0, multiple=0;
        FormulaNode argument;
        if(node.rat()!=null)
        {
                if(node.rat().Count==2)
                {
                        argument = (FormulaNode)node.rat()[0];
                        numberValue = aaqy(argument, cell);
                        // The first argument is converted and checked for an error before the
                        // second is evaluated, so an error in the number short-circuits evaluation
                        // of the multiple.
                        numberValue = ValueConverter.amix(numberValue, Context.afnp().zqe());
                        if(numberValue is ErrorValue)
                        {
                                return numberValue;
                        }
                        argument = (FormulaNode)node.rat()[1];
                        multipleValue = ValueConverter.amix(aaqy(argument, cell), Context.afnp().zqe());
                        if(multipleValue is ErrorValue)
                        {
                                return multipleValue;
                        }
                        else
                        {
                                // These unboxing casts rely on amix producing either an ErrorValue
                                // or a boxed double; any other type reaching this point would
                                // throw InvalidCastException.
                                number = (double)numberValue;
                                multiple = (double)multipleValue;
                                // The number is tested for zero before the multiple, so 0 with any
                                // multiple, including one of opposite sign, returns 0 rather than
                                // Num.
                                if(number != 0)
                                {
                                        if(multiple == 0)
                                        {
                                                return 0d;
                                        }
                                        else
                                        {
                                                // A negative product means the signs differ; the
                                                // check happens after both zero cases, so a zero
                                                // operand never reaches it.
                                                if(number * multiple < 0)
                                                {
                                                        return ErrorValue.Num;
                                                }
                                                else
                                                {
                                                        // The quotient is positive here, so the (int)
                                                        // truncation acts as floor after adding 0.5. For -10
                                                        // and -3 the quotient 3.333 becomes 3, giving -9. A
                                                        // quotient beyond the int range does not produce a
                                                        // meaningful count.
                                                        return multiple * (int)(number / multiple + 0.5);
                                                }
                                        }
                                }
                                else
                                {
                                        return 0d;
                                }
                        }
                }
        }
        // Thrown when there is no argument list or the count is not exactly two, with a message
        // built the same way as in the other methods.
        throw new RecordException(ErrorCode.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16) + cell.Sheet().agpp().lns() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16) + cell.ToAddress());
}
/// <summary>
/// Hands the node to a new ArrayEvaluator2 built from this evaluator and the shared Context on
/// every call, so no evaluator state carries over between calls.
/// </summary>
private object EvaluateDelegated(FormulaNode node, CellValue8 cell)
{
        ArrayEvaluator2 evaluator = new ArrayEvaluator2(this, Context);
        return evaluator.gyt(node, cell);
}
/// <summary>
/// Returns the length of a single argument's text, counted by StringConverter.amkn when inBytes is
/// set or in characters otherwise. An array argument produces a jagged array of lengths of the same
/// shape. A null argument gives 0 and an error value is returned as is.
/// </summary>
private object EvaluateArrayTable(FormulaNode node, CellValue8 cell, bool inBytes)
{
        object value=null;
        System.Array rows=null;
        object[][] result=null;
        int row;
        System.Array columns=null;
        int column;
        string text=null;
        if(node.rat()!=null)
        {
                if(node.rat().Count==1)
                {
                        value = aaqy((FormulaNode)node.rat()[0], cell);
                        if(value!=null)
                        {
                                if(value is ErrorValue)
                                {
                                        return value;
                                }
                                else
                                {
                                        // Array arguments are expected to be arrays of row arrays;
                                        // each row is cast to System.Array, so a row element that
                                        // is not an array would throw.
                                        if(value is System.Array)
                                        {
                                                rows = (System.Array)value;
                                                result = new object[rows.Length][];
                                                for(row = 0; row < rows.Length; row++)
                                                {
                                                        columns = (System.Array)rows.GetValue(row);
                                                        // A null row leaves result[row] null in the output
                                                        // instead of creating an empty row, so callers must
                                                        // accept null rows.
                                                        if(columns != null)
                                                        {
                                                                result[row] = new object[columns.Length];
                                                                for(column = 0; column < columns.Length; column++)
                                                                {
                                                                        value = columns.GetValue(column);
                                                                        // A null element counts as length 0, so empty cells
                                                                        // in a range contribute 0 rather than an error.
                                                                        if(value == null)
                                                                        {
                                                                                result[row][column] = 0d;
                                                                        }
                                                                        else
                                                                        {
                                                                                if(inBytes)
                                                                                {
                                                                                        // Element lengths are taken from value.ToString()
                                                                                        // with no date conversion, unlike the scalar branch
                                                                                        // below, so DateTime elements are measured in their
                                                                                        // default string form.
                                                                                        result[row][column] = (double)StringConverter.amkn(value.ToString());
                                                                                }
                                                                                else
                                                                                {
                                                                                        result[row][column] = (double)value.ToString().Length;
                                                                                }
                                                                        }
                                                                }
                                                        }
                                                }
                                                return result;
                                        }
                                        else
                                        {
                                                // A scalar DateTime is first converted by
                                                // DateConverter.avft with the context setting, so
                                                // its length is measured on the converted value's
                                                // string rather than on the DateTime's own text.
                                                if(value is System.DateTime)
                                                {
                                                        value = DateConverter.avft((System.DateTime)value, Context.afnp().zqe());
                                                }
                                                text = value.ToString();
                                                if(inBytes)
                                                {
                                                        return (double)StringConverter.amkn(text);
                                                }
                                                else
                                                {
                                                        return (double)text.Length;
                                                }
                                        }
                                }
                        }
                        else
                        {
                                // A null argument is treated as empty text and gives 0.
                                return 0d;
                        }
                }
        }
        // Thrown when the argument list is null or does not hold exactly one node.
        throw new RecordException(ErrorCode.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1) + cell.Sheet().agpp().lns() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1) + cell.ToAddress());
}
/// <summary>
/// Returns the leading part of the text argument, taking one character when the count is omitted.
/// When inBytes is set, the slicing is handed to StringConverter.amko instead. The count is
/// truncated toward zero, so 2.9 takes two characters, and "Hello" with 3 gives "Hel".
/// </summary>
private object EvaluateLeft(FormulaNode node, CellValue8 cell, bool inBytes)
{
        int count;
        object textValue=null;
        string text=null;
        object value=null, lengthValue=null;
        string source=null;
        int length;
        if(node.rat()!=null)
        {
                count = node.rat().Count;
                if(count == 1)
                {
                        textValue = aaqy((FormulaNode)node.rat()[0], cell);
                        // The text argument goes through amiz and the count through amix with the
                        // context setting, so the two arguments are converted by different rules.
                        textValue = ValueConverter.amiz(textValue);
                        if(textValue is ErrorValue)
                        {
                                return textValue;
                        }
                        // With one argument, any non-error value is taken through ToString, so a
                        // null returned by amiz here would throw.
                        text = textValue.ToString();
                        if(inBytes)
                        {
                                return StringConverter.amko(text);
                        }
                        else
                        {
                                // An empty string returns "" because Substring(0, 1) would throw
                                // on it.
                                if(text.Length <= 0)
                                {
                                        return "";
                                }
                                else
                                {
                                        return text.Substring(0, 1);
                                }
                        }
                }
                else
                {
                        if(count == 2)
                        {
                                value = aaqy((FormulaNode)node.rat()[0], cell);
                                value = ValueConverter.amiz(value);
                                // The text is checked for an error before the count is evaluated,
                                // so an error in the text hides any error in the count.
                                if(value is ErrorValue)
                                {
                                        return value;
                                }
                                lengthValue = aaqy((FormulaNode)node.rat()[1], cell);
                                lengthValue = ValueConverter.amix(lengthValue, Context.afnp().zqe());
                                if(lengthValue is ErrorValue)
                                {
                                        return lengthValue;
                                }
                                else
                                {
                                        source = value.ToString();
                                        // The (int) cast truncates toward zero, so -0.5 becomes 0
                                        // and returns "" instead of an error, while -1 fails the
                                        // check below.
                                        length = (int)ValueConverter4.ToDouble(lengthValue);
                                        if(inBytes)
                                        {
                                                // The byte path receives the raw truncated count and
                                                // skips the negative check, so handling of negative
                                                // counts is left to amko.
                                                return StringConverter.amko(source, length);
                                        }
                                        else
                                        {
                                                if(length >= 0)
                                                {
                                                        // A count at or beyond the length returns the whole
                                                        // source, avoiding an out-of-range Substring; for
                                                        // example, "Hi" with 5 gives "Hi".
                                                        if(length >= source.Length)
                                                        {
                                                                return source;
                                                        }
                                                        else
                                                        {
                                                                return source.Substring(0, length);
                                                        }
                                                }
                                                else
                                                {
                                                        // A negative character count yields ErrorValue.Value
                                                        // rather than an exception.
                                                        return ErrorValue.Value;
                                                }
                                        }
                                }
                        }
                }
        }
        // Thrown when the argument list is null or has a count other than one or two.
        throw new RecordException(ErrorCode.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10) + cell.Sheet().agpp().lns() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10) + cell.ToAddress());
}
/// <summary>
/// Returns the trailing part of the text argument, taking one character when the count is omitted.
/// When inBytes is set, the work goes to StringConverter.amkm. For example, "Hello" with 3 takes
/// Substring(5 - 3, 3), which is "llo", and a count of 0 gives "".
/// </summary>
private object EvaluateRight(FormulaNode node, CellValue8 cell, bool inBytes)
{
        int count;
        object textValue=null;
        string text=null;
        object value=null;
        string source=null;
        object lengthValue=null;
        int length;
        if(node.rat()!=null)
        {
                count = node.rat().Count;
                if(count == 1)
                {
                        textValue = aaqy((FormulaNode)node.rat()[0], cell);
                        textValue = ValueConverter.amiz(textValue);
                        if(textValue is ErrorValue)
                        {
                                return textValue;
                        }
                        text = textValue.ToString();
                        if(inBytes)
                        {
                                return StringConverter.amkm(text);
                        }
                        else
                        {
                                // An empty string returns "" since Substring(-1, 1) would throw.
                                if(text.Length > 0)
                                {
                                        return text.Substring(text.Length - 1, 1);
                                }
                                else
                                {
                                        return "";
                                }
                        }
                }
                else
                {
                        if(count == 2)
                        {
                                value = aaqy((FormulaNode)node.rat()[0], cell);
                                value = ValueConverter.amiz(value);
                                if(value is ErrorValue)
                                {
                                        return value;
                                }
                                // Unlike the left variant, the converted text is cast directly to
                                // string, so this path relies on amiz yielding a string (or null)
                                // for every non-error value.
                                source = (string)value;
                                lengthValue = aaqy((FormulaNode)node.rat()[1], cell);
                                lengthValue = ValueConverter.amix(lengthValue, Context.afnp().zqe());
                                if(lengthValue is ErrorValue)
                                {
                                        return lengthValue;
                                }
                                else
                                {
                                        length = (int)ValueConverter4.ToDouble(lengthValue);
                                        if(inBytes)
                                        {
                                                // The byte path gets the truncated count unchecked,
                                                // leaving negative counts to amkm.
                                                return StringConverter.amkm(source, length);
                                        }
                                        else
                                        {
                                                if(length >= 0)
                                                {
                                                        // A count at or beyond the text length returns the
                                                        // whole source, so the start index source.Length -
                                                        // length never goes below zero.
                                                        if(length >= source.Length)
                                                        {
                                                                return source;
                                                        }
                                                        else
                                                        {
                                                                return source.Substring(source.Length - length, length);
                                                        }
                                                }
                                                else
                                                {
                                                        return ErrorValue.Value;
                                                }
                                        }
                                }
                        }
                }
        }
        // Thrown when the argument list is null or has a count other than one or two.
        throw new RecordException(ErrorCode.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18) + cell.Sheet().agpp().lns() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18) + cell.ToAddress());
}
/// <summary>
/// Extracts a substring from exactly three arguments: text, a one-based start and a length. Null
/// checks come first, then the text is reduced to a string, and only then are start and length
/// converted, so an error in the text wins over an error in start or length. For example, "Hello",
/// 2 and 3 give a zero-based start of 1 and return "ell".
/// </summary>
private object EvaluateMid(FormulaNode node, CellValue8 cell, bool inBytes)
{
        object textValue=null, startValue=null, lengthValue=null;
        string text=null;
        System.Array values=null;
        int start=0, length=0;
        System.TypeCode typeCode;
        if(node.rat()!=null)
        {
                if(node.rat().Count==3)
                {
                        textValue = aaqy((FormulaNode)node.rat()[0], cell);
                        startValue = aaqy((FormulaNode)node.rat()[1], cell);
                        lengthValue = aaqy((FormulaNode)node.rat()[2], cell);
                        // A missing start or length yields ErrorValue.Value before the text is
                        // examined, so a null text with a null start gives Value rather than "".
                        if(startValue == null)
                        {
                                return ErrorValue.Value;
                        }
                        if(lengthValue == null)
                        {
                                return ErrorValue.Value;
                        }
                        if(textValue == null)
                        {
                                return "";
                        }
                        if(textValue is ErrorValue)
                        {
                                return textValue;
                        }
                        // Booleans are detected by type code and replaced with text from
                        // RecordTableEnumerator.b instead of being converted with ToString.
                        typeCode = System.Type.GetTypeCode(textValue.GetType());
                        if(typeCode == System.TypeCode.Boolean)
                        {
                                if((bool)textValue)
                                {
                                        text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
                                }
                                else
                                {
                                        text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
                                }
                        }
                        else
                        {
                                // An array argument is accepted only when it holds a single row
                                // with a single element. Larger arrays give ErrorValue.Value, and
                                // that one element is then handled like a scalar.
                                if(textValue is System.Array)
                                {
                                        values = (System.Array)textValue;
                                        if(values.Length > 1)
                                        {
                                                return ErrorValue.Value;
                                        }
                                        // The first row is cast to System.Array, so an outer array
                                        // whose element is not itself an array, or an empty outer
                                        // array, would throw here.
                                        values = (System.Array)values.GetValue(0);
                                        if(values.Length > 1)
                                        {
                                                return ErrorValue.Value;
                                        }
                                        textValue = values.GetValue(0);
                                        if(textValue == null)
                                        {
                                                return "";
                                        }
                                        if(textValue is bool)
                                        {
                                                if((bool)textValue)
                                                {
                                                        text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
                                                }
                                                else
                                                {
                                                        text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
                                                }
                                        }
                                        else
                                        {
                                                text = textValue.ToString();
                                        }
                                }
                                else
                                {
                                        text = textValue.ToString();
                                }
                        }
                        // A start that does not convert to a double, such as an error, is returned
                        // as the result.
                        startValue = ValueConverter.amix(startValue, Context.afnp().zqe());
                        if(!(startValue is double))
                        {
                                return startValue;
                        }
                        // The one-based start becomes zero-based, so a start of 0 or a negative
                        // start, after truncation, gives ErrorValue.Value.
                        start = (int)ValueConverter4.ToDouble(startValue) - 1;
                        if(start < 0)
                        {
                                return ErrorValue.Value;
                        }
                        lengthValue = ValueConverter.amix(lengthValue, Context.afnp().zqe());
                        if(!(lengthValue is double))
                        {
                                return lengthValue;
                        }
                        length = (int)ValueConverter4.ToDouble(lengthValue);
                        // The byte path receives the start converted back to one-based form. It is
                        // reached before the negative-length check, so that case is left to amkm.
                        if(inBytes)
                        {
                                return StringConverter.amkm(text, start + 1, length);
                        }
                        if(length < 0)
                        {
                                return ErrorValue.Value;
                        }
                        // A start past the end of the text returns "" instead of letting Substring
                        // throw; for example, "Hi" with start 5 gives "".
                        if(start >= text.Length)
                        {
                                return "";
                        }
                        // Requests that run past the end are clipped: "Hello" with start 4 and
                        // length 10 has 10 + 3 > 5, so Substring(3) returns "lo".
                        if(length + start > text.Length)
                        {
                                return text.Substring(start);
                        }
                        else
                        {
                                return text.Substring(start, length);
                        }
                }
        }
        // Thrown when the argument list is null or does not hold exactly three nodes.
        throw new RecordException(ErrorCode.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13) + cell.Sheet().agpp().lns() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13) + cell.ToAddress());
}
}
