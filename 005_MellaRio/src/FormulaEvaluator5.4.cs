/*
 * Evaluates an encoded expression string with a stack: one character or token at a time, operands
 * (numbers, quoted text, resolved references, function results) are pushed, and single-character
 * operators pop their operands and push the result as text. An optional first pass replaces every
 * FunctionStart section with the output of a registered handler before the scan begins. Function
 * calls marked by 'q' expand their arguments by calling ExpandFormulas recursively, so callDepth
 * is instance state shared across nested calls and is checked against maxCallDepth. Most
 * exceptions become the returned string; some are rethrown depending on rethrowErrors,
 * ShouldRethrow and the pending error.
 */
using System;
using System.Collections;
using System.Globalization;

internal partial class FormulaEvaluator5 : IDisposable {
    /// <summary>
    /// Returns the evaluated text, an entry from messages on a syntax or lookup problem, or an
    /// exception message; input that IsEmpty accepts comes back unchanged without touching
    /// callDepth.
    /// </summary>
    public string ExpandFormulas(string A_0) {
        if (IsEmpty(A_0)) {
            return A_0;
        }

        try {
            // The depth check runs before any work, so a runaway recursion through function
            // arguments stops here; the thrown exception goes through the catch below, which may
            // turn it into the returned text.
            callDepth++;
            if (callDepth > maxCallDepth) {
                callDepth = 0;
                throw new ArgumentException(messages[DepthExceededIndex]);
            }

            // The non-generic stack holds strings and, after a percent step, doubles, so every
            // read goes through ToString.
            var col = new Stack(GetStackCapacity());
            var ctr = 0;
            col.Clear();
            var fh = "";
            var n = false;
            // Pre-pass: each FunctionStart section, ending at the separator FindLastSeparator
            // finds, is handed to the handler registered under the key "m" + 53 and replaced in
            // place by its normalized result.
            if (CanExpandFunctions() && HasFunctionWrapper()) {
                var cd = -1;
                do {
                    if (ctr >= A_0.Length) {
                        continue;
                    }
                    // The search resumes at ctr instead of the start, so it continues from where
                    // the last replacement was spliced in.
                    ctr = A_0.IndexOf(FunctionStart, ctr);
                    if (ctr <= -1) {
                        continue;
                    }
                    cd = FindLastSeparator(A_0.Substring(ctr));
                    if (cd <= -1) {
                        continue;
                    }
                    var dfg = (HandlerCallback)GetFunctions()["m" + 53];
                    var rt4 = "";
                    try {
                        // The handler receives only the text between FunctionStart and the
                        // separator; if it throws and ShouldRethrow is false, rt4 stays empty and
                        // the section is replaced by the normalized empty result.
                        rt4 = dfg(A_0.Substring(ctr + FunctionStart.Length, cd - FunctionStart.Length));
                    }
                    catch (Exception ex3) {
                        if (ShouldRethrow()) {
                            lastError = ex3;
                            throw;
                        }
                    }

                    NormalizeArgument(ref rt4);
                    string rtd = "";
                    if (ctr + cd + 1 < A_0.Length)
                        rtd = A_0.Substring(ctr + cd + 1);
                    // The separator character itself is dropped: the tail starts one past ctr +
                    // cd.
                    A_0 = A_0.Substring(0, ctr) + rt4 + rtd;
                } while (A_0.Contains(FunctionStart) && cd > -1);
            }
            // The main scan restarts from the beginning of the possibly rewritten string.
            ctr = 0;

            while (ctr < A_0.Length) {
                if (A_0[ctr] == '\u0092') {
                    ctr++;
                    continue;
                }

                n = A_0[ctr] == 'u';
                if (n) {
                    ctr++;
                    if (ctr >= A_0.Length)
                        continue;
                    if (A_0[ctr] == '\u0092')
                        ctr++;
                    if (ctr >= A_0.Length)
                        continue;
                }

                // A '%' with values already on the stack rescales the top one if it is numeric,
                // e.g. "50" becomes 0.5; a non-numeric top is left as it is, and the '%' is
                // consumed either way.
                if (A_0[ctr] == '%' && col.Count > 0) {
                    var ent = col.Peek();
                    double eg;
                    if (double.TryParse(ent.ToString(), NumberStyles.Any, null, out eg)) {
                        col.Pop();
                        col.Push(eg / 100d);
                    }
                    ctr++;
                    continue;
                }

                // Text enclosed in '!' marks, marks included, is collected into fh and handed to
                // ParseToken for the following reference; an unclosed mark runs to the end and
                // ends the scan.
                if (A_0[ctr] == '!') {
                    fh = A_0[ctr].ToString();
                    ctr++;
                    while (ctr < A_0.Length && A_0[ctr] != '!') {
                        fh += A_0[ctr];
                        ctr++;
                    }
                    if (ctr >= A_0.Length)
                        continue;
                    fh += A_0[ctr];
                    ctr++;
                }

                // TrueText and FalseText are matched before the general uppercase branch, so they
                // are pushed as literals instead of being resolved as references.
                if (A_0.Substring(ctr).StartsWith(TrueText)) {
                    col.Push(TrueText);
                    ctr += TrueText.Length;
                    continue;
                }

                if (A_0.Substring(ctr).StartsWith(FalseText)) {
                    col.Push(FalseText);
                    ctr += FalseText.Length;
                    continue;
                }

                // A quoted literal is pushed with its opening quote and a QuoteText appended, so
                // it stays marked as text; ctr++ then steps over the closing quote.
                if (A_0[ctr] == QuoteText[0]) {
                    var nyu = A_0[ctr].ToString();
                    ctr++;
                    while (ctr < A_0.Length && A_0[ctr] != QuoteText[0]) {
                        nyu += A_0[ctr];
                        ctr++;
                    }

                    col.Push(nyu + QuoteText);
                    ctr++;
                    continue;
                }

                // An uppercase letter starts a reference that ParseToken reads, advancing ctr;
                // with the 'u' prefix a numeric resolved value is negated, e.g. "5" is pushed as
                // "-5", while a non-numeric value is pushed unchanged.
                if (char.IsUpper(A_0[ctr])) {
                    var jkl = ParseToken(ref A_0, ref ctr, ref fh);
                    if (!n) {
                        col.Push(ResolveReference(jkl));
                        continue;
                    }

                    jkl = ResolveReference(jkl);
                    double bms;
                    if (double.TryParse(jkl, out bms)) {
                        bms = -bms;
                        col.Push(bms.ToString());
                    } else {
                        col.Push(jkl);
                    }

                    continue;
                }

                // A 'q' marks a function call whose name runs up to closeChar; nested text is
                // resolved first, so every index below is taken in the rewritten string.
                if (A_0[ctr] == 'q') {
                    A_0 = ResolveNestedText(A_0);
                    var bmns = A_0.Substring(ctr + 1).IndexOf(closeChar);
                    if (bmns > 0) {
                        var x = 0;
                        var mm = false;
                        // The argument scan starts two characters past closeChar and stops at a
                        // ListSeparator seen before any further closeChar; each closeChar met
                        // raises x and sets mm, which marks arguments that hold nested calls.
                        var com = bmns + ctr + 2;
                        var komc = com;
                        for (; komc < A_0.Length; komc++) {
                            if (A_0[komc] == ListSeparator && x <= 0)
                                break;
                            if (A_0[komc] == closeChar) {
                                x++;
                                mm = true;
                            }
                        }

                        // For nested arguments, each piece from SplitArguments2 keeps the part
                        // before FindLastDelimiter as it is and expands the rest recursively; the
                        // pieces are rejoined with ";" and spliced back between com and komc - 2.
                        if (mm) {
                            var str = A_0.Substring(com, komc - com - 2);
                            var cut = "";
                            var mr = SplitArguments2(str);
                            for (var s = 0; s < mr.Length; s++) {
                                var rd = mr[s];
                                if (cut.Length > 0)
                                    cut += ";";
                                var split = FindLastDelimiter(rd);
                                if (split > 0)
                                    cut = cut + rd.Substring(0, split) + ExpandFormulas(rd.Substring(split));
                                else
                                    cut += ExpandFormulas(rd);
                            }

                            A_0 = A_0.Substring(0, com) + cut + A_0.Substring(komc - 2);
                        }

                        // An empty name returns the parse-error message only when EmptyAsZero is
                        // set, and a name absent from GetFunctions() returns the unknown-function
                        // message without evaluating anything.
                        var name = A_0.Substring(ctr + 1, bmns);
                        if (name == "" && EmptyAsZero)
                            return messages[ParseErrorIndex];
                        if (GetFunctions()[name] == null)
                            return messages[UnknownFunctionIndex];

                        // Example: for 'q', a three-character name, closeChar, an argument of
                        // length L and ListSeparator, bmns is 3, end is L + 1, arg is the L
                        // characters after closeChar, and ctr then moves by L + 6 to just past the
                        // separator.
                        var end = A_0.Substring(ctr + bmns + 1).IndexOf(ListSeparator);
                        var arg = A_0.Substring(ctr + bmns + 2, end - 1);
                        try {
                            var handler = (HandlerCallback)GetFunctions()[name];
                            col.Push(handler(arg));
                        }
                        catch (Exception wb) {
                            if (rethrowErrors) {
                                lastError = wb;
                                throw;
                            }
                            return wb.Message;
                        }

                        ctr += end + bmns + 2;
                        continue;
                    }

                    if (A_0[ctr] == 'n') {
                        ctr++;
                        continue;
                    }

                    if (A_0[0] != '\u0092')
                        return messages[SyntaxErrorIndex];
                    ctr = 0;
                    continue;
                }

                // Digits and decimal separators are gathered into a single operand; if an
                // uppercase letter follows instead, the reference is resolved and its value is
                // pushed.
                if (char.IsDigit(A_0[ctr]) || A_0[ctr] == 'u') {
                    var des = "";
                    if (A_0[ctr] == 'u' || n) {
                        des = "";
                        if (!n)
                            ctr++;
                    }

                    if (ctr < A_0.Length && char.IsUpper(A_0[ctr])) {
                        des += ResolveReference(ParseToken(ref A_0, ref ctr, ref fh));
                    } else {
                        while (ctr < A_0.Length && (char.IsDigit(A_0[ctr]) || A_0[ctr] == GetDecimalSeparator())) {
                            des += A_0[ctr];
                            ctr++;
                        }
                    }

                    col.Push(des);
                    continue;
                }

                switch (A_0[ctr]) {
                case '#':
                    // A '#' pushes an empty operand and consumes four characters in all.
                    ctr += 4;
                    col.Push("");
                    continue;
                // Branch for 'n': a literal follows, and when it is numeric its digits, a trailing
                // percent or an exponent are collected into one pushed operand.
                case 'n': {
                    ctr++;
                    var des = "";
                    if (A_0.Substring(ctr).StartsWith("")) {
                        des = "";
                        ctr += des.Length;
                    } else if (A_0.Substring(ctr).StartsWith("")) {
                        des = "";
                        ctr += des.Length + 1;
                    } else if (A_0.Substring(ctr).StartsWith(TrueText)) {
                        des = TrueText;
                        ctr += des.Length;
                    } else if (A_0.Substring(ctr).StartsWith(FalseText)) {
                        des = FalseText;
                        ctr += des.Length;
                    } else if (ctr <= A_0.Length - 3 && A_0.Substring(ctr, 3) == "") {
                        ctr += 3;
                        des = "";
                    } else {
                        if (A_0[ctr] == 'u' || n) {
                            des = "";
                            if (!n)
                                ctr++;
                        }

                        while (ctr < A_0.Length && (char.IsDigit(A_0[ctr]) || A_0[ctr] == GetDecimalSeparator())) {
                            des += A_0[ctr];
                            ctr++;
                        }

                        // A trailing '%' divides the gathered number by 100, e.g. "25" becomes
                        // "0.25"; with no digits it rescales the numeric top of the stack instead.
                        // An 'E' followed by '+' or '-' takes four characters as the exponent.
                        if (ctr < A_0.Length && A_0[ctr] == '%') {
                            ctr++;
                            if (des.Length != 0) {
                                des = (double.Parse(des) / 100d).ToString();
                            } else if (col.Count > 0) {
                                var eh = col.Peek();
                                double di;
                                if (double.TryParse(eh.ToString(), NumberStyles.Any, null, out di)) {
                                    col.Pop();
                                    des = (di / 100d).ToString();
                                }
                            }
                        } else if (ctr < A_0.Length - 2 && A_0[ctr] == 'E' && (A_0[ctr + 1] == '+' || A_0[ctr + 1] == '-')) {
                            des += A_0.Substring(ctr, 4);
                            ctr += 4;
                        }
                    }

                    col.Push(des);
                    continue;
                }
                // Each arithmetic operator pops the right operand first, then the left, so order
                // matters for 's', 'd', 't', 'v' and '~'; these cases break instead of continuing,
                // so the ctr++ after the switch consumes the operator.
                case 'a': {
                    var right = EvaluateStackValue(col);
                    var left = EvaluateStackValue(col);
                    col.Push((left + right).ToString());
                    break;
                }
                case 's': {
                    var right = EvaluateStackValue(col);
                    var left = EvaluateStackValue(col);
                    col.Push((left - right).ToString());
                    break;
                }
                case 'm': {
                    var right = EvaluateStackValue(col);
                    var left = EvaluateStackValue(col);
                    col.Push((left * right).ToString());
                    break;
                }
                case 'd': {
                    var right = EvaluateStackValue(col);
                    var left = EvaluateStackValue(col);
                    col.Push((left / right).ToString());
                    break;
                }
                // Example: with left 3 and right 2, 't' pushes 3 * 10^2 = 300, and 'v' would push
                // 0.03.
                case 't': {
                    var right = EvaluateStackValue(col);
                    var left = EvaluateStackValue(col);
                    col.Push((left * Math.Pow(10d, right)).ToString());
                    break;
                }
                case 'v': {
                    var right = EvaluateStackValue(col);
                    var left = EvaluateStackValue(col);
                    col.Push((left * Math.Pow(10d, -right)).ToString());
                    break;
                }
                case '~': {
                    var right = EvaluateStackValue(col);
                    var left = EvaluateStackValue(col);
                    col.Push(Math.Pow(left, right).ToString());
                    break;
                }
                // Concatenation works on text; unless plainConcatenation is set, the joined text
                // is wrapped in QuoteText so later comparisons still treat it as a string.
                case 'c': {
                    var right = StackToText(col);
                    var left = StackToText(col);
                    if (plainConcatenation)
                        col.Push(left + right);
                    else
                        col.Push(QuoteText + left + right + QuoteText);
                    break;
                }
                // Comparisons are numeric when both operands parse, in the current culture or else
                // the invariant one; otherwise they use OperandKey, so case and quoting are
                // ignored, e.g. "abc" and "ABC" compare equal.
                case 'l': {
                    var right = StackToText(col);
                    var left = StackToText(col);
                    if (right.Length == 0)
                        right = "";
                    if (left.Length == 0)
                        left = "";
                    double rightNum, leftNum;
                    bool result;
                    if (TryParseOperand(right, out rightNum) && TryParseOperand(left, out leftNum))
                        result = leftNum < rightNum;
                    else
                        result = OperandKey(left).CompareTo(OperandKey(right)) < 0;
                    col.Push(result ? TrueText : FalseText);
                    break;
                }
                case 'g': {
                    var right = StackToText(col);
                    var left = StackToText(col);
                    if (right.Length == 0)
                        right = "";
                    if (left.Length == 0)
                        left = "";
                    double rightNum, leftNum;
                    bool result;
                    if (TryParseOperand(right, out rightNum) && TryParseOperand(left, out leftNum))
                        result = leftNum > rightNum;
                    else
                        result = OperandKey(left).CompareTo(OperandKey(right)) > 0;
                    col.Push(result ? TrueText : FalseText);
                    break;
                }
                // Equality differs from the other comparisons: when either side is listed in
                // GetErrorLiterals() (and begins with '#') or in errorValues, an empty result is
                // pushed instead of TrueText or FalseText.
                case 'e': {
                    var right = StackToText(col);
                    var left = StackToText(col);
                    if (right.Length == 0)
                        right = "";
                    if (left.Length == 0)
                        left = "";
                    double rightNum, leftNum;
                    string result;
                    if (TryParseOperand(right, out rightNum) && TryParseOperand(left, out leftNum))
                        result = leftNum == rightNum ? TrueText : FalseText;
                    else if ((right.Length > 0 && right[0] == '#' && GetErrorLiterals().IndexOf(right) > -1)
                        || (left.Length > 0 && left[0] == '#' && GetErrorLiterals().IndexOf(left) > -1)
                        || (right.Length > 0 && errorValues.IndexOf(right) > -1)
                        || (left.Length > 0 && errorValues.IndexOf(left) > -1))
                        result = "";
                    else
                        result = OperandKey(right) == OperandKey(left) ? TrueText : FalseText;
                    col.Push(result);
                    break;
                }
                case 'k': {
                    var right = StackToText(col);
                    var left = StackToText(col);
                    if (right.Length == 0)
                        right = "";
                    if (left.Length == 0)
                        left = "";
                    double rightNum, leftNum;
                    bool result;
                    if (TryParseOperand(right, out rightNum) && TryParseOperand(left, out leftNum))
                        result = leftNum <= rightNum;
                    else
                        result = OperandKey(left).CompareTo(OperandKey(right)) <= 0;
                    col.Push(result ? TrueText : FalseText);
                    break;
                }
                case 'j': {
                    var right = StackToText(col);
                    var left = StackToText(col);
                    if (right.Length == 0)
                        right = "";
                    if (left.Length == 0)
                        left = "";
                    double rightNum, leftNum;
                    bool result;
                    if (TryParseOperand(right, out rightNum) && TryParseOperand(left, out leftNum))
                        result = leftNum >= rightNum;
                    else
                        result = OperandKey(left).CompareTo(OperandKey(right)) >= 0;
                    col.Push(result ? TrueText : FalseText);
                    break;
                }
                case 'o': {
                    var right = StackToText(col);
                    var left = StackToText(col);
                    if (right.Length == 0)
                        right = "";
                    if (left.Length == 0)
                        left = "";
                    double rightNum, leftNum;
                    bool result;
                    if (TryParseOperand(right, out rightNum) && TryParseOperand(left, out leftNum))
                        result = leftNum != rightNum;
                    else
                        result = OperandKey(right) != OperandKey(left);
                    col.Push(result ? TrueText : FalseText);
                    break;
                }
                case '\u0084': {
                    var right = ToLogicalOperand(StackToText(col));
                    var left = ToLogicalOperand(StackToText(col));
                    col.Push(OperandKey(right) == TrueText || OperandKey(left) == TrueText ? TrueText : FalseText);
                    break;
                }
                case '\u0085': {
                    var right = ToLogicalOperand(StackToText(col));
                    var left = ToLogicalOperand(StackToText(col));
                    col.Push(OperandKey(right) == TrueText && OperandKey(left) == TrueText ? TrueText : FalseText);
                    break;
                }
                case '\u0086': {
                    var right = ToLogicalOperand(StackToText(col));
                    var left = ToLogicalOperand(StackToText(col));
                    col.Push((OperandKey(right) == TrueText) != (OperandKey(left) == TrueText) ? TrueText : FalseText);
                    break;
                }
                case '\u008A': {
                    var value = ToLogicalOperand(StackToText(col));
                    col.Push(OperandKey(value) == FalseText ? TrueText : FalseText);
                    break;
                }
                // Any other character is rejected; callDepth is reset before throwing, and the
                // catch below decides whether the message is returned or rethrown.
                default:
                    callDepth = 0;
                    throw new ArgumentException(messages[InvalidOperatorIndex]);
                }

                // Reached only by operator cases that break; each operator occupies one character.
                ctr++;
            }

            if (checkWrappedResult && col.Count > 1 && A_0.Length > 1) {
                if (!A_0.StartsWith("\u0092") || !A_0.EndsWith("\u0092") || A_0.IndexOf(wrappedSeparator) > -1) {
                    callDepth = 0;
                    return messages[SyntaxErrorIndex];
                }
            }

            if (col.Count == 0)
                return "";

            // Leftover values are popped and prepended, giving bottom-to-top order, e.g. stack "a"
            // under "b" yields "ab"; joining stops early once the text holds TrueText or
            // FalseText.
            var idj = "";
            var remaining = col.Count;
            do {
                idj = col.Pop().ToString() + idj;
                remaining--;
            } while (remaining > 0 && !idj.Contains(FalseText) && !idj.Contains(TrueText));

            return idj;
        }
        catch (Exception bi5) {
            // Any failure resets the shared depth to 0; messages containing the abort text, or a
            // pending error while rethrowErrors is set, propagate, with the pending error taking
            // precedence.
            callDepth = 0;
            if (bi5.Message.IndexOf(messages[AbortMessageIndex]) > -1 || (rethrowErrors && GetPendingError() != null)) {
                if (rethrowErrors && GetPendingError() != null)
                    throw GetPendingError();
                throw;
            }

            // An exception whose message contains the silent text yields an empty result instead
            // of an error string.
            if (bi5.Message.IndexOf(messages[SilentMessageIndex]) > -1)
                return "";

            // Otherwise the exception is either rethrown and kept in lastError, or its message
            // becomes the returned result.
            if (ShouldRethrow()) {
                lastError = bi5;
                throw;
            }

            return bi5.Message;
        }
        finally {
            // Runs after the catch too; because the catch sets callDepth to 0, this decrement
            // would go to -1 and is clamped, so one failure clears the depth count for all
            // enclosing calls.
            callDepth--;
            if (callDepth < 0)
                callDepth = 0;
        }
    }

    /// <summary>
    /// Tries the current culture first and falls back to the invariant culture only when that parse
    /// fails.
    /// </summary>
    private static bool TryParseOperand(string text, out double value) {
        return double.TryParse(text, NumberStyles.Any, null, out value)
            || double.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out value);
    }

    /// <summary>
    /// Builds the comparison key: uppercased text with every QuoteText occurrence removed, so
    /// quoted and unquoted forms of the same word match.
    /// </summary>
    private string OperandKey(string text) {
        return text.ToUpper().Replace(QuoteText, "");
    }

    /// <summary>
    /// Maps an operand to a truth value: empty text gives FalseText, a number gives TrueText unless
    /// it is 0 (e.g. "2.5" is true, "0" false), and any other text is returned for OperandKey to
    /// compare.
    /// </summary>
    private string ToLogicalOperand(string text) {
        if (text.Length == 0)
            return FalseText;
        double number;
        if (double.TryParse(text, NumberStyles.Any, null, out number))
            return number != 0d ? TrueText : FalseText;
        return text;
    }
}
