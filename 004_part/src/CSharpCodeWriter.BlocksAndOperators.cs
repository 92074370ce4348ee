/*
 * Turns a Visual Basic style syntax tree into C# source text through the visitor pattern.
 * Statement visitors write indented lines into the active output through WriteIndent, Write and
 * EndLine and return null. Expression visitors return the C# text as a string, or for some
 * literals the raw value, for the caller to embed. Block statements raise indentLevel around the
 * visit of their body and lower it before writing the closing brace, so each nested visit indents
 * one level deeper. The foreach, for, try and while visitors record an entry on contextStack
 * before visiting their body and call FlushPendingLabels after the closing brace; constructs with
 * no C# form are written as comment lines, some with a reported warning.
 */
using System;
using Spire.VBParser;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Collections;
using System.Text.RegularExpressions;
using Microsoft.CSharp;
 
public partial class CSharpCodeWriter : ICodeVisitor
{
        #region "Function"

        /// <summary>
        /// Writes "foreach (Type name in collection) {", then the body one level deeper, then "}"
        /// on its own line. The type is passed through ToKeywordType, and when the variable has no
        /// type name it is left out along with its trailing space, giving "foreach (item in list)
        /// {". The context entry is keyed by typeof(CaseClause), the same key that VisitFor pushes.
        /// </summary>
        public object VisitForeach(Declaration node, object data)
        {
            // Every visitor in this file calls EmitNodeLines first, before any of the node's own
            // text is written.
            this.EmitNodeLines(node);
            this.contextStack.Push(new DictionaryEntry(typeof(CaseClause), null));
            this.WriteIndent();
            this.Write("foreach (");
            if (node.GetVariable().GetTypeName() != null)
            {
                this.Write(this.ToKeywordType(node.GetVariable().GetTypeName()));
                this.Write(" ");
            }
            this.Write(node.GetVariable().GetName());
            this.Write(" in ");
            this.Write(node.GetCollection().Accept(this, data));
            this.Write(") {");
            this.EndLine();
            this.indentLevel += 1;
            node.GetBody().Accept(this, data);
            this.indentLevel -= 1;
            this.WriteIndent();
            this.Write("}");
            this.EndLine();
            // FlushPendingLabels is called only after the closing brace line has ended, so
            // anything it writes follows the whole loop rather than landing inside it.
            this.FlushPendingLabels();
            return null;
        }

        /// <summary>
        /// Each explicit ICodeVisitor.Visit overload here only forwards to the matching public
        /// method, so dispatch through Accept and a direct call produce the same output.
        /// </summary>
        object ICodeVisitor.Visit(Declaration node, object data)
        {
            return this.VisitForeach(node, data);
        }


        /// <summary>
        /// Builds a C# for header from the loop variable, start, end and optional step. The
        /// comparison depends only on the step's text: it is "&gt;=" when that text starts with "-"
        /// and "&lt;=" otherwise, so an untyped "For i = 10 To 1 Step -2" gives "for (i = 10; i
        /// &gt;= 1; i -= 2) {".
        /// </summary>
        public object VisitFor(CaseClause node, object data)
        {
            this.EmitNodeLines(node);
            this.contextStack.Push(new DictionaryEntry(typeof(CaseClause), null));
            bool negativeStep = false;
            string stepText = null;
            // The step is visited once, before any header text is written, and its string is
            // reused both to choose the comparison and to build the increment. A step whose text
            // does not start with "-", such as a variable holding a negative value, still gets
            // "<=" and "+=".
            if (node.GetStep() != null)
            {
                stepText = node.GetStep().Accept(this, data).ToString();
                negativeStep = stepText.StartsWith("-");
            }
            this.WriteIndent();
            this.Write("for (");
            if (node.GetVariable().GetTypeName() != null)
            {
                this.Write(this.ToKeywordType(node.GetVariable().GetTypeName()));
                this.Write(" ");
            }
            this.Write(node.GetVariable().GetName());
            this.Write(" = ");
            this.Write(node.GetStart().Accept(this, data));
            this.Write("; ");
            this.Write(node.GetVariable().GetName());
            // With no step, negativeStep stays false and the loop counts up, so "For i = 1 To n"
            // gives "for (i = 1; i <= n; i++) {".
            if (negativeStep)
                this.Write(" >= ");
            else
                this.Write(" <= ");
            this.Write(node.GetEnd().Accept(this, data));
            this.Write("; ");
            this.Write(node.GetVariable().GetName());
            // "-1" is matched as exact text to give "--". Any other negative number drops its
            // leading minus and uses "-=": Step -3 becomes "i -= 3". Other steps are added as
            // written: Step 2 becomes "i += 2", and Step -n + 1 becomes "i += -n + 1".
            if (node.GetStep() == null)
            {
                this.Write("++");
            }
            else if (stepText == "-1")
                this.Write("--");
            else if (negativeStep && CSharpCodeWriter.IsIntegerLiteral(stepText.Substring(1)))
            {
                this.Write(" -= ");
                this.Write(stepText.Substring(1));
            }
            else
            {
                this.Write(" += ");
                this.Write(stepText);
            }
            this.Write(") {");
            this.EndLine();
            this.indentLevel += 1;
            node.GetBody().Accept(this, data);
            this.indentLevel -= 1;
            this.WriteIndent();
            this.Write("}");
            this.EndLine();
            this.FlushPendingLabels();
            return null;
        }

        object ICodeVisitor.Visit(CaseClause node, object data)
        {
            return this.VisitFor(node, data);
        }

        /// <summary>
        /// Writes "lock (expr) {", the indented body and "}". Unlike the loop visitors, it pushes
        /// nothing onto contextStack and does not call FlushPendingLabels.
        /// </summary>
        public object VisitLock(LockStatement node, object data)
        {
            this.EmitNodeLines(node);
            this.WriteIndent();
            this.Write("lock (");
            this.Write(node.GetExpression().Accept(this, data));
            this.Write(") {");
            this.EndLine();
            this.indentLevel += 1;
            node.GetBody().Accept(this, data);
            this.indentLevel -= 1;
            this.WriteIndent();
            this.Write("}");
            this.EndLine();
            return null;
        }

        object ICodeVisitor.Visit(LockStatement node, object data)
        {
            return this.VisitLock(node, data);
        }

        /// <summary>
        /// Writes a guarded call: "if (target != null) {", then an indented line holding the
        /// target, the text FormatArgumentsInParens returns for the arguments and ";", then "}".
        /// The target string is written verbatim twice and is not visited, so no translation is
        /// applied to it.
        /// </summary>
        public object VisitNullCheck(NullCheckStatement node, object data)
        {
            this.EmitNodeLines(node);
            this.WriteIndent();
            this.Write("if (");
            this.Write(node.GetTarget());
            this.Write(" != null) {");
            this.EndLine();
            this.indentLevel += 1;
            this.WriteIndent();
            this.Write(node.GetTarget());
            this.Write(this.FormatArgumentsInParens(node.GetArguments()));
            this.Write(";");
            this.EndLine();
            this.indentLevel -= 1;
            this.WriteIndent();
            this.Write("}");
            this.EndLine();
            return null;
        }

        object ICodeVisitor.Visit(NullCheckStatement node, object data)
        {
            return this.VisitNullCheck(node, data);
        }

        /// <summary>
        /// Writes "return;" when there is no expression, and otherwise "return " followed by the
        /// expression visitor's result as returned.
        /// </summary>
        public object VisitReturn(ReturnStatement node, object data)
        {
            this.EmitNodeLines(node);
            this.WriteIndent();
            this.Write("return");
            if (node.GetExpression() != null)
            {
                this.Write(" ");
                this.Write(node.GetExpression().Accept(this, data));
            }
            this.Write(";");
            this.EndLine();
            return null;
        }

        object ICodeVisitor.Visit(ReturnStatement node, object data)
        {
            return this.VisitReturn(node, data);
        }

        /// <summary>
        /// Has the same shape as VisitReturn, but converts the expression result with ToString
        /// first, so a null result there throws NullReferenceException. With no expression it
        /// writes a bare "throw;".
        /// </summary>
        public object VisitThrow(ThrowStatement node, object data)
        {
            this.EmitNodeLines(node);
            this.WriteIndent();
            this.Write("throw");
            if (node.GetExpression() != null)
            {
                this.Write(" ");
                this.Write(node.GetExpression().Accept(this, data).ToString());
            }
            this.Write(";");
            this.EndLine();
            return null;
        }

        object ICodeVisitor.Visit(ThrowStatement node, object data)
        {
            return this.VisitThrow(node, data);
        }

        /// <summary>
        /// Writes "try {" and the try block, then chains each catch and an optional finally onto
        /// the previous closing brace on the same line, as in "} catch (Exception ex) {" and "}
        /// finally {". Only one EndLine follows the last "}". The node is typed ContinueStatement,
        /// and its context entry is keyed by that type.
        /// </summary>
        public object VisitTry(ContinueStatement node, object data)
        {
            this.EmitNodeLines(node);
            this.contextStack.Push(new DictionaryEntry(typeof(ContinueStatement), null));
            this.WriteIndent();
            this.Write("try {");
            this.EndLine();
            this.indentLevel += 1;
            node.GetTryBlock().Accept(this, data);
            this.indentLevel -= 1;
            this.WriteIndent();
            this.Write("}");
            // A null catch list is skipped, so a try with only a finally block gives "try {", the
            // body, and then "} finally {".
            if (node.GetCatchClauses() != null)
            {
                // The manual enumerator loop, with the IDisposable check in finally, does what
                // foreach does over a non-generic IEnumerable: it disposes the enumerator even
                // when visiting a clause throws.
                IEnumerator enumerator = node.GetCatchClauses().GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        CatchClause catchClause = (CatchClause)enumerator.Current;
                        this.Write(" catch ");
                        // With no type name, neither the parentheses nor the variable are written,
                        // giving a bare "catch {". A variable name that has no type is dropped.
                        if (catchClause.GetTypeName() != null)
                        {
                            this.Write("(");
                            this.Write(this.ToKeywordType(catchClause.GetTypeName()));
                            if (catchClause.GetVariableName() != null)
                            {
                                this.Write(" ");
                                this.Write(catchClause.GetVariableName());
                            }
                            this.Write(") ");
                        }
                        this.Write("{");
                        this.EndLine();
                        this.indentLevel += 1;
                        // A catch condition is not carried into the catch header. The output keeps
                        // a marker comment and wraps the body in "if (condition) {", which puts
                        // that body one level deeper than an unfiltered catch body.
                        if (catchClause.GetCondition() == null)
                        {
                            catchClause.GetBody().Accept(this, data);
                        }
                        else
                        {
                            this.WriteIndent();
                            this.Write("//Require manual modifications : The conditional catch clause unspport in c#.");
                            this.EndLine();
                            this.WriteIndent();
                            this.Write("if (");
                            this.Write(catchClause.GetCondition().Accept(this, data));
                            this.Write(") {");
                            this.EndLine();
                            this.indentLevel += 1;
                            catchClause.GetBody().Accept(this, data);
                            this.indentLevel -= 1;
                            this.WriteIndent();
                            this.Write("}");
                            this.EndLine();
                        }
                        this.indentLevel -= 1;
                        this.WriteIndent();
                        this.Write("}");
                    }
                }
                finally
                {
                    IDisposable disposable = enumerator as IDisposable;
                    if (disposable != null)
                        disposable.Dispose();
                }
            }
            // The finally block is optional; when it is absent, the last catch brace or the try
            // brace ends the statement.
            if (node.GetFinallyBlock() != null)
            {
                this.Write(" finally {");
                this.EndLine();
                this.indentLevel += 1;
                node.GetFinallyBlock().Accept(this, data);
                this.indentLevel -= 1;
                this.WriteIndent();
                this.Write("}");
            }
            this.EndLine();
            this.FlushPendingLabels();
            return null;
        }

        object ICodeVisitor.Visit(ContinueStatement node, object data)
        {
            return this.VisitTry(node, data);
        }

        public object VisitWhile(ExitLoopStatement node, object data)
        {
            // Writes "while (condition) {", the body and "}". The condition result is converted
            // with ToString, and the context entry is keyed by typeof(ExitLoopStatement).
            this.EmitNodeLines(node);
            this.contextStack.Push(new DictionaryEntry(typeof(ExitLoopStatement), null));
            this.WriteIndent();
            this.Write("while (");
            this.Write(node.GetCondition().Accept(this, data).ToString());
            this.Write(") {");
            this.EndLine();
            this.indentLevel += 1;
            node.GetBody().Accept(this, data);
            this.indentLevel -= 1;
            this.WriteIndent();
            this.Write("}");
            this.EndLine();
            this.FlushPendingLabels();
            return null;
        }

        object ICodeVisitor.Visit(ExitLoopStatement node, object data)
        {
            return this.VisitWhile(node, data);
        }

        public object VisitScope(ScopeStatement node, object data)
        {
            this.EmitNodeLines(node);
            // The With target stays on withTargets only while the body is visited, and the scope adds
            // no braces or text of its own.
            this.withTargets.Push(node.GetName());
            node.GetBody().Accept(this, data);
            // Pop runs only when the body visit returns normally; if that visit throws, the name
            // stays on withTargets.
            this.withTargets.Pop();
            return null;
        }

        object ICodeVisitor.Visit(ScopeStatement node, object data)
        {
            return this.VisitScope(node, data);
        }

        /// <summary>
        /// Writes one comment line: the marker text followed directly, with no space, by whatever
        /// Write produces for the node object.
        /// </summary>
        public object VisitUnsupported(UnsupportedStatement node, object data)
        {
            this.EmitNodeLines(node);
            this.WriteIndent();
            this.Write("//Require manual modifications :");
            this.Write(node);
            this.EndLine();
            return null;
        }

        object ICodeVisitor.Visit(UnsupportedStatement node, object data)
        {
            return this.VisitUnsupported(node, data);
        }

        /// <summary>
        /// Writes an attribute-style list on one line, such as "[label: First(a, b, n), Second()]",
        /// where each named argument is the text its assignment visitor returns. Each item is cast
        /// to UnsupportedStatement, and each argument to ArgumentExpression or
        /// AssignmentExpression, so an item of any other type throws InvalidCastException.
        /// </summary>
        public object VisitArrayInitializer(ArrayInitializer2 node, object data)
        {
            this.EmitNodeLines(node);
            this.WriteIndent();
            this.Write("[");
            // A null label and an empty label are treated alike: neither the label nor ": " is
            // written.
            if (node.GetLabel() != null)
            {
                if (node.GetLabel().Length > 0)
                {
                    this.Write(node.GetLabel());
                    this.Write(": ");
                }
            }
            for (int itemIndex = 0; itemIndex < node.GetItems().Count; itemIndex++)
            {
                UnsupportedStatement item = (UnsupportedStatement)node.GetItems()[itemIndex];
                this.Write(item.GetName());
                this.Write("(");
                for (int argumentIndex = 0; argumentIndex < item.GetArguments().Count; argumentIndex++)
                {
                    ArgumentExpression argument = (ArgumentExpression)item.GetArguments()[argumentIndex];
                    this.Write(argument.Accept(this, data).ToString());
                    // A positional argument gets a trailing comma when another positional argument
                    // follows or when any named arguments exist. With two positional arguments and
                    // one named argument this gives "a, b, n".
                    if (argumentIndex + 1 < item.GetArguments().Count | item.GetNamedArguments().Count > 0)
                        this.Write(", ");
                }
                for (int namedIndex = 0; namedIndex < item.GetNamedArguments().Count; namedIndex++)
                {
                    AssignmentExpression assignment = (AssignmentExpression)item.GetNamedArguments()[namedIndex];
                    this.Write(assignment.Accept(this, data).ToString());
                    // A named argument is followed by a comma only when it is not the last one.
                    if (namedIndex + 1 < item.GetNamedArguments().Count)
                        this.Write(", ");
                }
                this.Write(")");
                if (itemIndex + 1 < node.GetItems().Count)
                    this.Write(", ");
            }
            this.Write("]");
            this.EndLine();
            return null;
        }

        object ICodeVisitor.Visit(ArrayInitializer2 node, object data)
        {
            return this.VisitArrayInitializer(node, data);
        }

        /// <summary>
        /// Writes a warning comment in place of code and reports the same message through
        /// ReportWarning.
        /// </summary>
        public object VisitCompare(CompareStatement node, object data)
        {
            this.EmitNodeLines(node);
            this.WriteIndent();
            this.Write("// CONVERT WARNING: Compare statement is not implemented.");
            // The line number is the count of "\n" characters already in the active builder, taken
            // after the comment is written but before EndLine. It therefore equals the number of
            // finished lines: with "a\nb\n" already written it is 2, the zero-based index of the
            // warning line.
            this.ReportWarning(Regex.Matches(this.ActiveBuilder().ToString(), "\\n").Count, "Compare statement is not implemented.");
            this.EndLine();
            return null;
        }

        object ICodeVisitor.Visit(CompareStatement node, object data)
        {
            return this.VisitCompare(node, data);
        }

        /// <summary>
        /// Works like VisitCompare, with its own warning text.
        /// </summary>
        public object VisitOptionExplicit(FlagLiteral node, object data)
        {
            this.EmitNodeLines(node);
            this.WriteIndent();
            this.Write("// CONVERT WARNING: Option Explicit statement is not implemented.");
            this.ReportWarning(Regex.Matches(this.ActiveBuilder().ToString(), "\\n").Count, "Option Explicit statement is not implemented. ");
            this.EndLine();
            return null;
        }

        object ICodeVisitor.Visit(FlagLiteral node, object data)
        {
            return this.VisitOptionExplicit(node, data);
        }

        /// <summary>
        /// Works like VisitCompare, with its own warning text.
        /// </summary>
        public object VisitOptionStrict(OptionStrictStatement node, object data)
        {
            this.EmitNodeLines(node);
            this.WriteIndent();
            this.Write("// CONVERT WARNING: Option Strict statement is not implemented. ");
            this.ReportWarning(Regex.Matches(this.ActiveBuilder().ToString(), "\\n").Count, "Option Strict statement is not implemented. ");
            this.EndLine();
            return null;
        }

        object ICodeVisitor.Visit(OptionStrictStatement node, object data)
        {
            return this.VisitOptionStrict(node, data);
        }

        /// <summary>
        /// Forwards to Bindings with 0 as the first argument, followed by the current source path,
        /// the given line and the message.
        /// </summary>
        private void ReportWarning(int line, string message)
        {
            this.Bindings(0, this.GetSourcePath(), line, message);
        }

        /// <summary>
        /// Returns C# literal text chosen by the runtime type of the value: null gives "null",
        /// booleans give "true" or "false", and the other handled types are escaped or suffixed. A
        /// value of any other type falls through and is returned as the object itself rather than a
        /// string, so callers that embed it depend on its ToString.
        /// </summary>
        public object VisitLiteral(LiteralExpression node, object data)
        {
            this.EmitNodeLines(node);
            if (node.GetValue() != null)
            {
                if (node.GetValue() is bool)
                {
                    if ((bool)node.GetValue())
                        return "true";
                    return "false";
                }
                if (node.GetValue() is DateTime)
                {
                    // Uses the literal's source text rather than the parsed value, so the original
                    // spelling is handed to DateTime.Parse when the generated code runs.
                    string text = node.GetText();
                    // Backslashes are doubled before quotes are escaped. In the reverse order, the
                    // backslash added before each quote would itself be doubled.
                    string slashesDoubled = text.Replace("\\", "\\\\");
                    string escaped = slashesDoubled.Replace("\"", "\\\"");
                    return "System.DateTime.Parse(\"" + escaped + "\")";
                }
                if (node.GetValue() is char)
                {
                    string text = node.GetValue().ToString();
                    string slashesDoubled = text.Replace("\\", "\\\\");
                    // For a char only the backslash and the single quote are escaped, so a single
                    // quote value becomes '\''.
                    string escaped = slashesDoubled.Replace("'", "\\'");
                    return "'" + escaped + "'";
                }
                if (node.GetValue() is string)
                {
                    string text = node.GetValue().ToString();
                    // Only backslashes and double quotes are escaped: the value a\b"c becomes
                    // "a\\b\"c".
                    string slashesDoubled = text.Replace("\\", "\\\\");
                    string escaped = slashesDoubled.Replace("\"", "\\\"");
                    return "\"" + escaped + "\"";
                }
                // Decimals get the "M" suffix and floats the "F" suffix on their ToString text, so
                // a decimal 1.5 becomes "1.5M".
                if (node.GetValue() is decimal)
                    return node.GetValue().ToString() + "M";
                if (node.GetValue() is float)
                    return node.GetValue().ToString() + "F";
            }
            else
                return "null";
            return node.GetValue();
        }

        object ICodeVisitor.Visit(LiteralExpression node, object data)
        {
            return this.VisitLiteral(node, data);
        }

        /// <summary>
        /// Both operands are always visited, left then right, before the operator is looked up,
        /// including for Power. No parentheses are added, so grouping appears in the output only
        /// where the tree has ParenthesizedExpression nodes.
        /// </summary>
        public object VisitBinary(BinaryExpression node, object data)
        {
            this.EmitNodeLines(node);
            string left = node.GetLeft().Accept(this, data).ToString();
            string right = node.GetRight().Accept(this, data).ToString();
            string op = null;
            switch (node.GetOperator())
            {
                // Several source operators share one C# spelling: Add and Concat both give " + ",
                // Divide and DivideInteger both give " / ", and Equality and ReferenceEquality
                // both give " == ".
                case BinaryOperator.Add:
                    op = " + ";
                    break;
                case BinaryOperator.Concat:
                    op = " + ";
                    break;
                case BinaryOperator.BitwiseAnd:
                    op = " & ";
                    break;
                case BinaryOperator.LogicalAnd:
                    op = " && ";
                    break;
                case BinaryOperator.Divide:
                    op = " / ";
                    break;
                case BinaryOperator.GreaterThan:
                    op = " > ";
                    break;
                case BinaryOperator.GreaterThanOrEqual:
                    op = " >= ";
                    break;
                case BinaryOperator.Equality:
                    op = " == ";
                    break;
                case BinaryOperator.LessThan:
                    op = " < ";
                    break;
                case BinaryOperator.LessThanOrEqual:
                    op = " <= ";
                    break;
                case BinaryOperator.Modulus:
                    op = " % ";
                    break;
                case BinaryOperator.Multiply:
                    op = " * ";
                    break;
                case BinaryOperator.Subtract:
                    op = " - ";
                    break;
                case BinaryOperator.DivideInteger:
                    op = " / ";
                    break;
                case BinaryOperator.Power:
                    // Power returns a call at once instead of an infix form, so a left operand "x"
                    // and a right operand "2" give "Math.Pow(x, 2)".
                    return "Math.Pow(" + left + ", " + right + ")";
                case BinaryOperator.ShiftLeft:
                    op = " << ";
                    break;
                case BinaryOperator.ShiftRight:
                    op = " >> ";
                    break;
                case BinaryOperator.ReferenceEquality:
                    op = " == ";
                    break;
                case BinaryOperator.ExclusiveOr:
                    op = " ^ ";
                    break;
                case BinaryOperator.BitwiseOr:
                    op = " | ";
                    break;
                case BinaryOperator.LogicalOr:
                    op = " || ";
                    break;
                case BinaryOperator.InEquality:
                    op = " != ";
                    break;
                default:
                    // Any operator that is not listed throws, which stops the visit of the
                    // enclosing expression.
                    throw new Exception("Unknown binary operator:" + node.GetOperator().ToString());
            }
            return string.Concat(left, op, right);
        }

        object ICodeVisitor.Visit(BinaryExpression node, object data)
        {
            return this.VisitBinary(node, data);
        }

        public object VisitParenthesized(ParenthesizedExpression node, object data)
        {
            this.EmitNodeLines(node);
            // The inner text is wrapped as it comes back, so nested ParenthesizedExpression nodes
            // give nested parentheses.
            return "(" + node.GetExpression().Accept(this, data).ToString() + ")";
        }

        object ICodeVisitor.Visit(ParenthesizedExpression node, object data)
        {
            return this.VisitParenthesized(node, data);
        }

        /// <summary>
        /// Matches an optional sign followed by zero or more digits and nothing else. "42", "-3"
        /// and "+7" match, while "3.5" and "1e3" do not, and because the digits are optional "" and
        /// "-" also match. A null text makes Regex.IsMatch throw ArgumentNullException.
        /// </summary>
        public static bool IsIntegerLiteral(string text)
        {
            return Regex.IsMatch(text, "^[+-]?\\d*$");
        }

        /// <summary>
        /// Null and empty text give false, and text holding a double quote anywhere gives true.
        /// Otherwise the result is true unless the first character is a digit, "+" or "-": "abc"
        /// and "x1" give true, while "42" and "-x" give false.
        /// </summary>
        public static bool IsStringLiteral(string text)
        {
            if (text != null)
            {
                if (text.Length > 0)
                {
                    if (text.IndexOf("\"") >= 0)
                        return true;
                    return !CSharpCodeWriter.IsIntegerLiteral(text[0].ToString());
                }
            }
            return false;
        }

        /// <summary>
        /// Any parse failure returns 0, whether from null, non-numeric text or overflow: "17" gives
        /// 17, while "abc" and "2147483648" give 0. A result of 0 cannot be told apart from a real
        /// "0".
        /// </summary>
        public static int ParseIntOrZero(string text)
        {
            try
            {
                return int.Parse(text);
            }
            catch (Exception)
            {
            }
            return 0;
        }

        /// <summary>
        /// Returns the text before the last dot, so "System.IO.File" gives "System.IO". A name with
        /// no dot, or whose only dot is the first character as in ".File", gives an empty string
        /// because lastDot must be above 0. A null name throws.
        /// </summary>
        protected string GetNamespacePart(string name)
        {
            int lastDot = name.LastIndexOf(".");
            if (lastDot > 0)
                return name.Substring(0, lastDot);
            return string.Empty;
        }

        /// <summary>
        /// Returns the text after the last dot, so "System.IO.File" gives "File". "File" and
        /// ".File" come back unchanged, and a trailing dot as in "A." gives an empty string.
        /// </summary>
        protected string GetTypeName(string name)
        {
            int lastDot = name.LastIndexOf(".");
            if (lastDot > 0)
            {
                return name.Substring(lastDot + 1);
            }
            return name;
        }

        #endregion
}
