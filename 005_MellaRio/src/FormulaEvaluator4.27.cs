/*
 * Evaluates spreadsheet functions that take a parse-tree node and the cell being computed. Each
 * argument comes from a child node, is evaluated through xgw for that cell, and is then counted,
 * coerced or tested. A wrong number of arguments throws FormulaException with the VALUE code and a
 * message built from the cell and its formatted position. Errors found in argument values are
 * returned as ErrorValue objects rather than thrown, so they pass through to the caller as
 * results. Averaging also reads the instance field levelOffset and resets it to zero, so that
 * field is state shared with other evaluator code.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator4
{
    /// <summary>
    /// Computes a logical AND over all arguments and returns a boxed bool. It starts true and
    /// becomes false on the first FALSE, integer 0 or double 0.0. For example, (1, TRUE, 0) gives
    /// false with count 3. If nothing qualifying was counted, the result is #VALUE instead of true.
    /// </summary>
    private object AggregateArguments2(RecordNode A_0, Cell4 A_1)
    {
        // Accepts between 1 and 255 arguments; zero or more than 255 throws instead of returning
        // an error value.
        if (A_0.Children.Count == 0 || A_0.Children.Count > 255) { throw new FormulaException(ErrorCode3.VALUE, RecordTableEnumerator.b("txt", 15) + A_1.uay().agqk().loo() + RecordTableEnumerator.b("chrs", 15) + A_1.FormatPosition()); }
        int count = 0;
        object value = null;
        bool flag = true;
        int num1 = 0;
        for (; num1 < A_0.Children.Count; ++num1)
        {
            RecordNode node = (RecordNode) A_0.Children[num1];
            value = this.xgw(node, A_1);
            if (value == null)
            {
                // A null result normally adds nothing, but a child whose first data byte is 22
                // counts as a false argument.
                if (node.Data[0] == 22)
                {
                    flag = false;
                    count++;
                }
                continue;
            }
            if (value is ErrorValue)
                return value;
            // Once the result is false, later scalar values are only counted; they can no longer
            // change the outcome, but error values checked above still stop evaluation.
            if (!flag)
            {
                count++;
                continue;
            }
            switch (Type.GetTypeCode(value.GetType()))
            {
                case TypeCode.Boolean:
                    if (!(bool) value)
                        flag = false;
                    count++;
                    continue;
                case TypeCode.Int32:
                    if ((int) value == 0)
                        flag = false;
                    count++;
                    continue;
                case TypeCode.Double:
                    if ((double) value == 0.0)
                        flag = false;
                    count++;
                    continue;
                // DateTime values count as arguments but never make the result false.
                case TypeCode.DateTime:
                    count++;
                    continue;
                // A string either returns #VALUE at once or, when amjr accepts the node's first
                // data byte, is skipped without being counted.
                case TypeCode.String:
                    if (!ValueConverter.amjr(node.Data[0]))
                        return ErrorValue.Value;
                    continue;
            }
            // Any value type not handled above is ignored unless it is an array, which is read as
            // an array of row arrays; null rows and cells are skipped.
            if (!(value is Array))
                continue;
            Array array1 = (Array) value;
            bool found = false;
            int num2 = 0;
            for (; num2 < array1.Length; ++num2)
            {
                Array array2 = (Array) array1.GetValue(num2);
                if (array2 == null)
                    continue;
                int num3 = 0;
                for (; num3 < array2.Length; ++num3)
                {
                    object obj = array2.GetValue(num3);
                    if (obj == null)
                        continue;
                    if (obj is ErrorValue)
                        return obj;
                    // Inside arrays, only bool, int and double cells are tested and counted, and
                    // once the result is false the remaining cells are only scanned for errors.
                    if (!flag)
                        continue;
                    switch (Type.GetTypeCode(obj.GetType()))
                    {
                        case TypeCode.Boolean:
                            if (!(bool) obj)
                                flag = false;
                            found = true;
                            break;
                        case TypeCode.Int32:
                            if ((int) obj == 0)
                                flag = false;
                            found = true;
                            break;
                        case TypeCode.Double:
                            if ((double) obj == 0.0)
                                flag = false;
                            found = true;
                            break;
                    }
                }
            }
            // A whole array adds at most one to count, however many qualifying cells it holds.
            if (found)
                count++;
        }
        if (count == 0)
            return ErrorValue.Value;
        return flag;
    }

    /// <summary>
    /// Returns the arithmetic mean as a boxed double. Array cells contribute only doubles and
    /// DateTimes; a DateTime is converted with DateConverter.avgo using a setting from the context.
    /// Other argument values go through ValueConverter.amjs. For example, (2, 4) gives 6 / 2 = 3.
    /// </summary>
    private object AverageArguments(RecordNode A_0, Cell4 A_1)
    {
        if (A_0.Children.Count == 0) { throw new FormulaException(ErrorCode3.VALUE, RecordTableEnumerator.b("data", 18) + A_1.uay().agqk().loo() + RecordTableEnumerator.b("subst", 18) + A_1.FormatPosition()); }
        double num1 = 0.0;
        int num2 = 0;
        int num3 = 0;
        for (; num3 < A_0.Children.Count; ++num3)
        {
            RecordNode node = (RecordNode) A_0.Children[num3];
            object obj1 = this.xgw(node, A_1);
            if (obj1 == null)
                continue;
            // The array test comes before the error test, so an array argument is always scanned
            // cell by cell and returns the first error cell it meets.
            if (obj1 is object[][] array1)
            {
                int index = 0;
                while (index < array1.Length)
                {
                    object[] objArray = array1[index];
                    if (objArray != null)
                    {
                        int num4 = 0;
                        for (; num4 < objArray.Length; ++num4)
                        {
                            object obj2 = objArray[num4];
                            if (obj2 == null)
                                continue;
                            if (obj2 is ErrorValue)
                                return obj2;
                            // Bools, ints and strings inside arrays are neither summed nor
                            // counted.
                            switch (Type.GetTypeCode(obj2.GetType()))
                            {
                                case TypeCode.Double:
                                    num1 += (double) obj2;
                                    ++num2;
                                    break;
                                case TypeCode.DateTime:
                                    num1 += DateConverter.avgo((DateTime) obj2, this.Context.afok().zqz());
                                    ++num2;
                                    break;
                            }
                        }
                    }
                    ++index;
                }
                // levelOffset is cleared after an array argument so that it does not add to a
                // later scalar's count.
                this.levelOffset = 0;
                continue;
            }
            if (obj1 is ErrorValue)
                return obj1;
            // The flag passed to amjs is false when the node's first data byte is 11, 23, 29, 33
            // or 34; otherwise it is true.
            bool flag = true;
            if (node.Data != null)
            {
                byte type = node.Data[0];
                if (type == (byte) 11 || type == (byte) 23 || type == (byte) 29 || type == (byte) 33 || type == (byte) 34)
                    flag = false;
            }
            obj1 = ValueConverter.amjs(this.Context, obj1, flag);
            if (obj1 is ErrorValue)
                return obj1;
            num1 += (double) obj1;
            // A scalar adds 1 plus the current levelOffset to the divisor, so a levelOffset of 2
            // makes one value count as three.
            num2 += this.levelOffset + 1;
            this.levelOffset = 0;
        }
        // If nothing was counted, for example when every argument is null or every array holds
        // only text, the result is #DIV/0! rather than a division by zero.
        if (num2 == 0)
            return ErrorValue.Div0;
        num1 /= num2;
        this.levelOffset = 0;
        return num1;
    }

    /// <summary>
    /// Each of these one-argument functions coerces its value with amjs and a context setting. When
    /// the result is a double, the Math function is applied to it; any other result, such as an
    /// error, is returned unchanged.
    /// </summary>
    private object Cosine(RecordNode A_0, Cell4 A_1)
    {
        if (A_0.Children.Count != 1) { throw new FormulaException(ErrorCode3.VALUE, RecordTableEnumerator.b("uri", 18) + A_1.uay().agqk().loo() + RecordTableEnumerator.b("fram", 18) + A_1.FormatPosition()); }
        RecordNode node = (RecordNode) A_0.Children[0];
        object obj = ValueConverter.amjs(this.xgw(node, A_1), this.Context.afok().zqz());
        return obj is double ? (object) Math.Cos((double) obj) : obj;
    }

    private object Sine(RecordNode A_0, Cell4 A_1)
    {
        if (A_0.Children.Count != 1) { throw new FormulaException(ErrorCode3.VALUE, RecordTableEnumerator.b("ws", 8) + A_1.uay().agqk().loo() + RecordTableEnumerator.b("UI", 8) + A_1.FormatPosition()); }
        RecordNode node = (RecordNode) A_0.Children[0];
        object obj = ValueConverter.amjs(this.xgw(node, A_1), this.Context.afok().zqz());
        return obj is double ? (object) Math.Sin((double) obj) : obj;
    }

    private object ArcCosine(RecordNode A_0, Cell4 A_1)
    {
        if (A_0.Children.Count != 1) { throw new FormulaException(ErrorCode3.VALUE, RecordTableEnumerator.b("pass", 19) + A_1.uay().agqk().loo() + RecordTableEnumerator.b("undo", 19) + A_1.FormatPosition()); }
        RecordNode node = (RecordNode) A_0.Children[0];
        object obj = ValueConverter.amjs(this.xgw(node, A_1), this.Context.afok().zqz());
        if (!(obj is double objd)) return obj;
        // Inputs outside [-1, 1] return #NUM; for example, 1.5 gives #NUM, while -1 gives π.
        return Math.Abs(objd) > 1.0 ? (object) ErrorValue.Num : Math.Acos(objd);
    }

    private object ArcSine(RecordNode A_0, Cell4 A_1)
    {
        if (A_0.Children.Count != 1) { throw new FormulaException(ErrorCode3.VALUE, RecordTableEnumerator.b("milli", 18) + A_1.uay().agqk().loo() + RecordTableEnumerator.b("sec", 18) + A_1.FormatPosition()); }
        RecordNode node = (RecordNode) A_0.Children[0];
        object obj = ValueConverter.amjs(this.xgw(node, A_1), this.Context.afok().zqz());
        if (!(obj is double d)) return obj;
        // Uses the same [-1, 1] domain rule as the arc cosine, with explicit bounds instead of
        // Math.Abs.
        return d > 1.0 || d < -1.0 ? (object) ErrorValue.Num : Math.Asin(d);
    }

    private object HyperbolicSine(RecordNode A_0, Cell4 A_1)
    {
        if (A_0.Children.Count != 1) { throw new FormulaException(ErrorCode3.VALUE, RecordTableEnumerator.b("image", 5) + A_1.uay().agqk().loo() + RecordTableEnumerator.b("text", 5) + A_1.FormatPosition()); }
        RecordNode node = (RecordNode) A_0.Children[0];
        object obj = ValueConverter.amjs(this.xgw(node, A_1), this.Context.afok().zqz());
        return obj is double ? (object) Math.Sinh((double) obj) : obj;
    }

    private object HyperbolicCosine(RecordNode A_0, Cell4 A_1)
    {
        if (A_0.Children.Count != 1) { throw new FormulaException(ErrorCode3.VALUE, RecordTableEnumerator.b("ws", 17) + A_1.uay().agqk().loo() + RecordTableEnumerator.b("UI", 17) + A_1.FormatPosition()); }
        RecordNode node = (RecordNode) A_0.Children[0];
        object obj = ValueConverter.amjs(this.xgw(node, A_1), this.Context.afok().zqz());
        return obj is double ? (object) Math.Cosh((double) obj) : obj;
    }
}
