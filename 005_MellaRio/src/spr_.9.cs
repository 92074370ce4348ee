/*
 * Evaluates binary formula nodes. Each of the first two child nodes is evaluated by one of three
 * evaluators chosen by its node kind, and any other kind becomes null. ឥ spreads the byte
 * operation code over jagged arrays and passes each pair of scalars to ᜀ. ᜀ handles every mix of
 * null and non-null operands. ឤ turns its two operands into a DateTime and an int and hands both
 * to cu.ᜀ. ឣ settles null operands itself and sends the rest to sprᩜ.ᜀ or abe.ᜁ.
 */
using System;
using System.Data.OleDb;

internal partial class sprᮧ {

    /// <summary>
    /// Combines children 0 and 1 with the code formula.ᜁ()[0]. If the left value is an array, it
    /// decides the shape of the result. Only a non-array left lets a right array be broadcast. When
    /// neither side is an array, the two scalars are combined once.
    /// </summary>
    private object ឥ(wn formula, abl context) {
        object left = default(object), right = default(object);
        object[][] leftRows = default(object[][]), results = default(object[][]);
        int width = default(int), row = default(int);
        object[] values = default(object[]);
        object filler = default(object);
        int column = default(int), index = default(int);
        System.Array rightRows = default(System.Array);
        object[][] rightResults = default(object[][]);
        int rightRow = default(int);
        System.Array rightValues = default(System.Array);
        int rightColumn = default(int);
        spr᫁ rightKind = default(spr᫁);
        wn leftNode, rightNode;
        object value, rightValue;
        spr᫁ leftKind;
        // Children are read by index, so a formula with fewer than two children throws here.
        leftNode = (wn)formula.ᜃ()[0];
        rightNode = (wn)formula.ᜃ()[1];
        leftKind = leftNode.ᜄ();
        // The node kind picks the evaluator. An unlisted kind gives null, and ᜀ treats null as an
        // absent operand rather than an error.
        switch (leftKind) {
            case spr᫁.ᜁ:
                left = ធ(leftNode, context);
                break;
            case spr᫁.ᜂ:
                left = ឪ(leftNode, context);
                break;
            case spr᫁.ᜃ:
                left = ទ(leftNode, context);
                break;
            default:
                left = null;
                break;
        }
        rightKind = rightNode.ᜄ();
        switch (rightKind) {
            case spr᫁.ᜁ:
                right = ធ(rightNode, context);
                break;
            case spr᫁.ᜂ:
                right = ឪ(rightNode, context);
                break;
            case spr᫁.ᜃ:
                right = ទ(rightNode, context);
                break;
            default:
                right = null;
                break;
        }
        // The left value must really be object[][]. Any other array shape fails the cast. Every
        // result row is as wide as row 0, so an empty outer array, or a null row 0, throws when
        // the width is read.
        if (left is System.Array) {
            leftRows = (object[][])left;
            results = new object[leftRows.Length][];
            width = leftRows[0].Length;
            for (row=0; row < leftRows.Length; row++) {
                values = leftRows[row];
                results[row] = new object[width];
                // Each element is combined with the whole right value. A right-hand array is not
                // matched element by element here.
                if (values != null) {
                    for (index=0; index < values.Length; index++) {
                        value = values[index];
                        results[row][index] = ᜀ(value, right, formula.ᜁ()[0]);
                    }
                } else {
                    // A null row is computed once against right and copied into each column. For
                    // example, width 3 gives three references to the same result.
                    filler = ᜀ((object)null, right, formula.ᜁ()[0]);
                    for (column=0; column < width; column++) {
                        results[row][column] = filler;
                    }
                }
            }
            return results;
        }
        // Reached only when left is not an array. Each output row keeps the length of its own
        // input row, so ragged input gives ragged output. GetValue lets the inner arrays have any
        // element type, but each inner row must be a non-null System.Array.
        if (right is System.Array) {
            rightRows = (System.Array)right;
            rightResults = new object[rightRows.Length][];
            for (rightRow=0; rightRow < rightRows.Length; rightRow++) {
                rightValues = (System.Array)rightRows.GetValue(rightRow);
                rightResults[rightRow] = new object[rightValues.Length];
                for (rightColumn=0; rightColumn < rightValues.Length; rightColumn++) {
                    rightValue = rightValues.GetValue(rightColumn);
                    rightResults[rightRow][rightColumn] = ᜀ(left, rightValue, formula.ᜁ()[0]);
                }
            }
            return rightResults;
        }
        // Only on the scalar path, and only with a non-null context whose flag chain returns true,
        // a blank or whitespace-only string becomes 0d. For example, "   " is then handled as the
        // number zero. Array elements never get this conversion.
        if (context != null && context.kco().ouz().ᜌ()) {
            if (left is string && ((string)left).Trim() == "") {
                left = 0d;
            }
            if (right is string && ((string)right).Trim() == "") {
                right = 0d;
            }
        }
        return ᜀ(left, right, formula.ᜁ()[0]);
    }

    /// <summary>
    /// Works on a single pair of scalars. A bfh operand is returned unchanged, and left is checked
    /// first, so when both are bfh the left one wins.
    /// </summary>
    private object ᜀ(object left, object right, byte operation) {
        if (left is bfh) {
            return left;
        }
        if (right is bfh) {
            return right;
        }
        // With both operands present, every code from 9 to 14 makes the same sprᩊ.ᜂ call, and the
        // code itself is not passed on. Codes outside 9 to 14 give null.
        if (left != null && right != null) {
            switch (operation) {
                case 9:
                    return sprᩊ.ᜂ(left, right, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), mpu.ᜧ().mdd());
                case 10:
                    return sprᩊ.ᜂ(left, right, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), mpu.ᜧ().mdd());
                case 11:
                    return sprᩊ.ᜂ(left, right, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), mpu.ᜧ().mdd());
                case 12:
                    return sprᩊ.ᜂ(left, right, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), mpu.ᜧ().mdd());
                case 13:
                    return sprᩊ.ᜂ(left, right, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), mpu.ᜧ().mdd());
                case 14:
                    return sprᩊ.ᜂ(left, right, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), mpu.ᜧ().mdd());
            }
            return null;
        }
        // With only left present, a Double or DateTime is compared against zero. The DateTime is
        // first turned into a number by bpk.ᜀ using mpu.ᜧ().mdd(). For example, left 5.0 gives
        // false under code 9 and true under code 12.
        if (left != null) {
            switch (operation) {
                case 9:
                    switch (System.Type.GetTypeCode(left.GetType())) {
                        case System.TypeCode.Double:
                            return (double)left < 0d;
                        case System.TypeCode.DateTime:
                            return bpk.ᜀ((System.DateTime)left, mpu.ᜧ().mdd()) < 0d;
                    }
                    // A type the inner switch does not list, such as a string, gets a fixed
                    // default. That default is false for codes 9 to 11 and true for codes 12 to
                    // 14.
                    return false;
                case 10:
                    switch (System.Type.GetTypeCode(left.GetType())) {
                        // Under codes 10 and 11, a Boolean false counts as matching zero.
                        case System.TypeCode.Boolean:
                            return !(bool)left;
                        case System.TypeCode.Double:
                            return (double)left <= 0d;
                        case System.TypeCode.DateTime:
                            return bpk.ᜀ((System.DateTime)left, mpu.ᜧ().mdd()) <= 0d;
                    }
                    return false;
                case 11:
                    switch (System.Type.GetTypeCode(left.GetType())) {
                        case System.TypeCode.Boolean:
                            return !(bool)left;
                        case System.TypeCode.Double:
                            return (double)left == 0d;
                        case System.TypeCode.DateTime:
                            return bpk.ᜀ((System.DateTime)left, mpu.ᜧ().mdd()) == 0d;
                    }
                    return false;
                case 12:
                    switch (System.Type.GetTypeCode(left.GetType())) {
                        case System.TypeCode.Double:
                            return (double)left >= 0d;
                        case System.TypeCode.DateTime:
                            return bpk.ᜀ((System.DateTime)left, mpu.ᜧ().mdd()) >= 0d;
                    }
                    return true;
                case 13:
                    switch (System.Type.GetTypeCode(left.GetType())) {
                        case System.TypeCode.Boolean:
                            return (bool)left;
                        case System.TypeCode.Double:
                            return (double)left > 0d;
                        case System.TypeCode.DateTime:
                            return bpk.ᜀ((System.DateTime)left, mpu.ᜧ().mdd()) > 0d;
                    }
                    return true;
                case 14:
                    switch (System.Type.GetTypeCode(left.GetType())) {
                        case System.TypeCode.Boolean:
                            return (bool)left;
                        case System.TypeCode.Double:
                            return !((double)left == 0d);
                        case System.TypeCode.DateTime:
                            return !(bpk.ᜀ((System.DateTime)left, mpu.ᜧ().mdd()) == 0d);
                    }
                    return true;
            }
            return null;
        }
        // With only right present, zero takes the left side of the comparison, so each code tests
        // 0 against right. For example, right -2.0 gives true under code 13, since -2 < 0.
        if (right != null) {
            switch (operation) {
                case 9:
                    switch (System.Type.GetTypeCode(right.GetType())) {
                        case System.TypeCode.Boolean:
                            return (bool)right;
                        case System.TypeCode.Double:
                            // This is the same as 0 < right. For example, right 3.0 gives true.
                            return !((double)right <= 0d);
                        case System.TypeCode.DateTime:
                            return !(bpk.ᜀ((System.DateTime)right, mpu.ᜧ().mdd()) <= 0d);
                    }
                    return true;
                case 10:
                    switch (System.Type.GetTypeCode(right.GetType())) {
                        case System.TypeCode.Double:
                            return (double)right >= 0d;
                        case System.TypeCode.DateTime:
                            return bpk.ᜀ((System.DateTime)right, mpu.ᜧ().mdd()) >= 0d;
                    }
                    return true;
                case 11:
                    switch (System.Type.GetTypeCode(right.GetType())) {
                        case System.TypeCode.Boolean:
                            return !(bool)right;
                        case System.TypeCode.Double:
                            return (double)right == 0d;
                        case System.TypeCode.DateTime:
                            return bpk.ᜀ((System.DateTime)right, mpu.ᜧ().mdd()) == 0d;
                        // Only codes 11 and 14 look at strings, and they treat the empty string as
                        // matching zero.
                        case System.TypeCode.String:
                            return (string)right == "";
                    }
                    // A right operand of a type that is not handled falls to the default below
                    // each switch. That default is true for codes 9, 10 and 14 and false for codes
                    // 11, 12 and 13.
                    return false;
                case 12:
                    switch (System.Type.GetTypeCode(right.GetType())) {
                        case System.TypeCode.Boolean:
                            return !(bool)right;
                        case System.TypeCode.Double:
                            return (double)right <= 0d;
                        case System.TypeCode.DateTime:
                            return bpk.ᜀ((System.DateTime)right, mpu.ᜧ().mdd()) <= 0d;
                    }
                    return false;
                case 13:
                    switch (System.Type.GetTypeCode(right.GetType())) {
                        case System.TypeCode.Double:
                            return (double)right < 0d;
                        case System.TypeCode.DateTime:
                            return bpk.ᜀ((System.DateTime)right, mpu.ᜧ().mdd()) < 0d;
                    }
                    return false;
                case 14:
                    switch (System.Type.GetTypeCode(right.GetType())) {
                        case System.TypeCode.Boolean:
                            return (bool)right;
                        case System.TypeCode.Double:
                            return (double)right != 0d;
                        case System.TypeCode.DateTime:
                            return bpk.ᜀ((System.DateTime)right, mpu.ᜧ().mdd()) != 0d;
                        case System.TypeCode.String:
                            return !((string)right == "");
                    }
                    return true;
            }
            return null;
        }
        // With both operands null, codes 10, 11 and 12 give true and codes 9, 13 and 14 give
        // false. Any other code gives null.
        switch (operation) {
            case 9:
                return false;
            case 10:
            case 11:
            case 12:
                return true;
            case 13:
                return false;
            case 14:
                return false;
        }
        return null;
    }

    /// <summary>
    /// Evaluates child 0 through ឫ and bbc.ᜁ. Any non-double result is returned before child 1 is
    /// ever evaluated, so the first failure cuts the work short.
    /// </summary>
    private object ឤ(wn formula, abl context) {
        System.DateTime date;
        int months;
        object second;
        object first = bbc.ᜁ(ឫ((wn)formula.ᜃ()[0], context), mpu.ᜧ().mdd());
        if (!(first is double)) {
            return first;
        }
        // The double is turned into a DateTime with the same mpu.ᜧ().mdd() setting used for the
        // second operand.
        date = bpk.ᜀ((double)first, mpu.ᜧ().mdd());
        second = bbc.ᜁ(ឫ((wn)formula.ᜃ()[1], context), mpu.ᜧ().mdd());
        if (!(second is double)) {
            return second;
        }
        // The second operand must also come out of bbc.ᜁ as a double. hp.ᜃ's result is then cast
        // to int and passed with the date to cu.ᜀ.
        months = (int)hp.ᜃ(second);
        return cu.ᜀ(date, months);
    }

    /// <summary>
    /// Uses the same two-child evaluation as ឥ but does no array handling. Whatever the children
    /// return goes straight into the null checks and then to the comparers.
    /// </summary>
    private object ឣ(wn formula, abl context) {
        object left = default(object), right = default(object);
        spr᫁ rightKind = default(spr᫁);
        wn leftNode, rightNode;
        spr᫁ leftKind;
        leftNode = (wn)formula.ᜃ()[0];
        rightNode = (wn)formula.ᜃ()[1];
        leftKind = leftNode.ᜄ();
        switch (leftKind) {
            case spr᫁.ᜁ:
                left = ធ(leftNode, context);
                break;
            case spr᫁.ᜂ:
                left = ឪ(leftNode, context);
                break;
            case spr᫁.ᜃ:
                left = ទ(leftNode, context);
                break;
            default:
                left = null;
                break;
        }
        rightKind = rightNode.ᜄ();
        switch (rightKind) {
            case spr᫁.ᜁ:
                right = ធ(rightNode, context);
                break;
            case spr᫁.ᜂ:
                right = ឪ(rightNode, context);
                break;
            case spr᫁.ᜃ:
                right = ទ(rightNode, context);
                break;
            default:
                right = null;
                break;
        }
        // Two nulls give true. If exactly one side is null, a bfh on the other side is passed
        // through, and any other value gives false.
        if (left == null) {
            if (right == null) {
                return true;
            }
            if (right is bfh) {
                return right;
            }
            return false;
        }
        if (right == null) {
            if (left is bfh) {
                return left;
            }
            return false;
        }
        // context is dereferenced here without a null check, so it must be non-null once both
        // operands are present. When kdi() is true, sprᩜ.ᜀ is used whatever the operation code.
        if (context.kdi()) {
            return sprᩜ.ᜀ(mpu, left, right);
        }
        // Otherwise the code selects the comparer. Code 97 goes to sprᩜ.ᜀ and every other code
        // goes to abe.ᜁ.
        if (formula.ᜁ()[0] != 97) {
            return abe.ᜁ(mpu, left, right);
        }
        return sprᩜ.ᜀ(mpu, left, right);
    }
}
