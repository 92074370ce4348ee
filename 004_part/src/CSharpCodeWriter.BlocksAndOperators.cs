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

        public object VisitForeach(Declaration A_0, object A_1)
        {
            this.EmitNodeLines(A_0);
            // This records the construct being entered before its body is visited, so nested
            // statements can see what encloses them.
            this.contextStack.Push(new DictionaryEntry(typeof(CaseClause), null));
            this.WriteIndent();
            this.Write("foreach (");
            if (A_0.GetVariable().GetTypeName() != null)
            {
                this.Write(this.ToKeywordType(A_0.GetVariable().GetTypeName()));
                this.Write(" ");
            }
            this.Write(A_0.GetVariable().GetName());
            this.Write(" in ");
            this.Write(A_0.GetCollection().Accept(this, A_1));
            this.Write(") {");
            this.EndLine();
            this.indentLevel += 1;
            A_0.GetBody().Accept(this, A_1);
            this.indentLevel += -1;
            this.WriteIndent();
            this.Write("}");
            this.EndLine();
            // Pending labels are written only after the closing brace, so they land after the loop
            // instead of inside it.
            this.FlushPendingLabels();
            return null;
        }

        object ICodeVisitor.Visit(Declaration A_0, object A_1)
        {
            return this.VisitForeach(A_0, A_1);
        }


        public object VisitFor(CaseClause A_0, object A_1)
        {
            this.EmitNodeLines(A_0);
            this.contextStack.Push(new DictionaryEntry(typeof(CaseClause), null));
            bool flag = false;
            string str = null;
            if (A_0.GetStep() != null)
            {
                // The step is turned into text first so its sign can be read from that text. Only
                // a leading "-" counts as negative. A step given as an expression that starts some
                // other way, even if its value is negative, is treated as positive.
                str = A_0.GetStep().Accept(this, A_1).ToString();
                flag = str.StartsWith("-");
            }
            this.WriteIndent();
            this.Write("for (");
            if (A_0.GetVariable().GetTypeName() != null)
            {
                this.Write(this.ToKeywordType(A_0.GetVariable().GetTypeName()));
                this.Write(" ");
            }
            this.Write(A_0.GetVariable().GetName());
            this.Write(" = ");
            this.Write(A_0.GetStart().Accept(this, A_1));
            this.Write("; ");
            this.Write(A_0.GetVariable().GetName());
            // The comparison follows the step's sign. Step -2 from 10 to 0 produces "i >= 0",
            // while no step or a positive step produces "i <= end".
            if (flag)
                this.Write(" >= ");
            else
                this.Write(" <= ");
            this.Write(A_0.GetEnd().Accept(this, A_1));
            this.Write("; ");
            this.Write(A_0.GetVariable().GetName());
            // "-1" is matched as exact text to give "--". Any other negative number drops its
            // leading minus and uses "-=": Step -3 becomes "i -= 3". Other steps are added as
            // written: Step 2 becomes "i += 2", and Step -n + 1 becomes "i += -n + 1".
            if (A_0.GetStep() == null)
            {
                this.Write("++");
            }
            else if (str == "-1")
                this.Write("--");
            else if (flag && CSharpCodeWriter.IsIntegerLiteral(str.Substring(1)))
            {
                this.Write(" -= ");
                this.Write(str.Substring(1));
            }
            else
            {
                this.Write(" += ");
                this.Write(str);
            }
            this.Write(") {");
            this.EndLine();
            this.indentLevel += 1;
            A_0.GetBody().Accept(this, A_1);
            this.indentLevel += -1;
            this.WriteIndent();
            this.Write("}");
            this.EndLine();
            this.FlushPendingLabels();
            return null;
        }

        object ICodeVisitor.Visit(CaseClause A_0, object A_1)
        {
            return this.VisitFor(A_0, A_1);
        }

        public object VisitLock(LockStatement A_0, object A_1)
        {
            this.EmitNodeLines(A_0);
            this.WriteIndent();
            this.Write("lock (");
            this.Write(A_0.GetExpression().Accept(this, A_1));
            this.Write(") {");
            this.EndLine();
            this.indentLevel += 1;
            A_0.GetBody().Accept(this, A_1);
            this.indentLevel += -1;
            this.WriteIndent();
            this.Write("}");
            this.EndLine();
            return null;
        }

        object ICodeVisitor.Visit(LockStatement A_0, object A_1)
        {
            return this.VisitLock(A_0, A_1);
        }

        public object VisitNullCheck(NullCheckStatement A_0, object A_1)
        {
            this.EmitNodeLines(A_0);
            this.WriteIndent();
            this.Write("if (");
            // Produces "if (target != null) { target(args); }". The target is written as text and
            // called with the formatted arguments.
            this.Write(A_0.GetTarget());
            this.Write(" != null) {");
            this.EndLine();
            this.indentLevel += 1;
            this.WriteIndent();
            this.Write(A_0.GetTarget());
            this.Write(this.FormatArgumentsInParens(A_0.GetArguments()));
            this.Write(";");
            this.EndLine();
            this.indentLevel += -1;
            this.WriteIndent();
            this.Write("}");
            this.EndLine();
            return null;
        }

        object ICodeVisitor.Visit(NullCheckStatement A_0, object A_1)
        {
            return this.VisitNullCheck(A_0, A_1);
        }

        public object VisitReturn(ReturnStatement A_0, object A_1)
        {
            this.EmitNodeLines(A_0);
            this.WriteIndent();
            this.Write("return");
            if (A_0.GetExpression() != null)
            {
                this.Write(" ");
                this.Write(A_0.GetExpression().Accept(this, A_1));
            }
            this.Write(";");
            this.EndLine();
            return null;
        }

        object ICodeVisitor.Visit(ReturnStatement A_0, object A_1)
        {
            return this.VisitReturn(A_0, A_1);
        }

        public object VisitThrow(ThrowStatement A_0, object A_1)
        {
            this.EmitNodeLines(A_0);
            this.WriteIndent();
            // With no expression this writes a bare "throw;", which rethrows the current
            // exception.
            this.Write("throw");
            if (A_0.GetExpression() != null)
            {
                this.Write(" ");
                this.Write(A_0.GetExpression().Accept(this, A_1).ToString());
            }
            this.Write(";");
            this.EndLine();
            return null;
        }

        object ICodeVisitor.Visit(ThrowStatement A_0, object A_1)
        {
            return this.VisitThrow(A_0, A_1);
        }

        public object VisitTry(ContinueStatement A_0, object A_1)
        {
            this.EmitNodeLines(A_0);
            this.contextStack.Push(new DictionaryEntry(typeof(ContinueStatement), null));
            this.WriteIndent();
            this.Write("try {");
            this.EndLine();
            this.indentLevel += 1;
            A_0.GetTryBlock().Accept(this, A_1);
            this.indentLevel += -1;
            this.WriteIndent();
            this.Write("}");
            if (A_0.GetCatchClauses() != null)
            {
                IEnumerator enumerator = A_0.GetCatchClauses().GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        CatchClause catchClause = (CatchClause)enumerator.Current;
                        this.Write(" catch ");
                        // A clause with no type name produces a bare "catch {". The variable name
                        // is written only when a type is present.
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
                        // C# catch clauses in this output cannot carry the VB When condition. The
                        // body is wrapped in an if on that condition inside the catch, and a
                        // marker asks for manual review.
                        if (catchClause.GetCondition() == null)
                        {
                            catchClause.GetBody().Accept(this, A_1);
                        }
                        else
                        {
                            this.WriteIndent();
                            this.Write("//Require manual modifications : The conditional catch clause unspport in c#.");
                            this.EndLine();
                            this.WriteIndent();
                            this.Write("if (");
                            this.Write(catchClause.GetCondition().Accept(this, A_1));
                            this.Write(") {");
                            this.EndLine();
                            this.indentLevel += 1;
                            catchClause.GetBody().Accept(this, A_1);
                            this.indentLevel += -1;
                            this.WriteIndent();
                            this.Write("}");
                            this.EndLine();
                        }
                        this.indentLevel += -1;
                        this.WriteIndent();
                        this.Write("}");
                    }
                }
                finally
                {
                    // This disposes the enumerator the same way a foreach statement would, because
                    // the loop is written by hand.
                    IDisposable disposable = enumerator as IDisposable;
                    if (disposable != null)
                        disposable.Dispose();
                }
            }
            if (A_0.GetFinallyBlock() != null)
            {
                this.Write(" finally {");
                this.EndLine();
                this.indentLevel += 1;
                A_0.GetFinallyBlock().Accept(this, A_1);
                this.indentLevel += -1;
                this.WriteIndent();
                this.Write("}");
            }
            // The line is ended once, after the last closing brace. This keeps the catch and
            // finally clauses on the same line as the preceding "}".
            this.EndLine();
            this.FlushPendingLabels();
            return null;
        }

        object ICodeVisitor.Visit(ContinueStatement A_0, object A_1)
        {
            return this.VisitTry(A_0, A_1);
        }

        public object VisitWhile(ExitLoopStatement A_0, object A_1)
        {
            this.EmitNodeLines(A_0);
            this.contextStack.Push(new DictionaryEntry(typeof(ExitLoopStatement), null));
            this.WriteIndent();
            this.Write("while (");
            this.Write(A_0.GetCondition().Accept(this, A_1).ToString());
            this.Write(") {");
            this.EndLine();
            this.indentLevel += 1;
            A_0.GetBody().Accept(this, A_1);
            this.indentLevel += -1;
            this.WriteIndent();
            this.Write("}");
            this.EndLine();
            this.FlushPendingLabels();
            return null;
        }

        object ICodeVisitor.Visit(ExitLoopStatement A_0, object A_1)
        {
            return this.VisitWhile(A_0, A_1);
        }

        public object VisitScope(ScopeStatement A_0, object A_1)
        {
            this.EmitNodeLines(A_0);
            // The scope name stays on callStack only while the body is visited, and the scope adds
            // no braces or text of its own.
            this.callStack.Push(A_0.GetName());
            A_0.GetBody().Accept(this, A_1);
            this.callStack.Pop();
            return null;
        }

        object ICodeVisitor.Visit(ScopeStatement A_0, object A_1)
        {
            return this.VisitScope(A_0, A_1);
        }

        public object VisitUnsupported(UnsupportedStatement A_0, object A_1)
        {
            this.EmitNodeLines(A_0);
            this.WriteIndent();
            // The node is written directly after the marker, so the unconverted statement stays
            // visible to whoever edits the output by hand.
            this.Write("//Require manual modifications :");
            this.Write(A_0);
            this.EndLine();
            return null;
        }

        object ICodeVisitor.Visit(UnsupportedStatement A_0, object A_1)
        {
            return this.VisitUnsupported(A_0, A_1);
        }

        public object VisitArrayInitializer(ArrayInitializer2 A_0, object A_1)
        {
            this.EmitNodeLines(A_0);
            this.WriteIndent();
            this.Write("[");
            if (A_0.GetLabel() != null)
            {
                // The label and its ": " are written only when the label is non-empty. Both a null
                // label and an empty label are skipped.
                if (A_0.GetLabel().Length > 0)
                {
                    this.Write(A_0.GetLabel());
                    this.Write(": ");
                }
            }
            for (int num1 = 0; num1 < A_0.GetItems().Count; num1++)
            {
                // Every item in the list is cast to UnsupportedStatement. Any other item type
                // throws InvalidCastException here.
                UnsupportedStatement item = (UnsupportedStatement)A_0.GetItems()[num1];
                this.Write(item.GetName());
                this.Write("(");
                for (int num2 = 0; num2 < item.GetArguments().Count; num2++)
                {
                    ArgumentExpression argument = (ArgumentExpression)item.GetArguments()[num2];
                    this.Write(argument.Accept(this, A_1).ToString());
                    // A comma follows a positional argument when another positional argument comes
                    // next or any named argument follows. This keeps "(1, 2, x = 3)" correct with
                    // no trailing comma.
                    if (num2 + 1 < item.GetArguments().Count | item.GetNamedArguments().Count > 0)
                        this.Write(", ");
                }
                for (int num3 = 0; num3 < item.GetNamedArguments().Count; num3++)
                {
                    AssignmentExpression assignment = (AssignmentExpression)item.GetNamedArguments()[num3];
                    this.Write(assignment.Accept(this, A_1).ToString());
                    if (num3 + 1 < item.GetNamedArguments().Count)
                        this.Write(", ");
                }
                this.Write(")");
                if (num1 + 1 < A_0.GetItems().Count)
                    this.Write(", ");
            }
            this.Write("]");
            this.EndLine();
            return null;
        }

        object ICodeVisitor.Visit(ArrayInitializer2 A_0, object A_1)
        {
            return this.VisitArrayInitializer(A_0, A_1);
        }

        public object VisitCompare(CompareStatement A_0, object A_1)
        {
            this.EmitNodeLines(A_0);
            this.WriteIndent();
            this.Write("// CONVERT WARNING: Compare statement is not implemented.");
            // The warning's line number is the count of "\n" characters written so far. It is
            // taken before EndLine, so it points at the line holding the warning comment.
            this.ReportWarning(Regex.Matches(this.ActiveBuilder().ToString(), "\\n").Count, "Compare statement is not implemented.");
            this.EndLine();
            return null;
        }

        object ICodeVisitor.Visit(CompareStatement A_0, object A_1)
        {
            return this.VisitCompare(A_0, A_1);
        }

        public object VisitOptionExplicit(FlagLiteral A_0, object A_1)
        {
            this.EmitNodeLines(A_0);
            this.WriteIndent();
            this.Write("// CONVERT WARNING: Option Explicit statement is not implemented.");
            this.ReportWarning(Regex.Matches(this.ActiveBuilder().ToString(), "\\n").Count, "Option Explicit statement is not implemented. ");
            this.EndLine();
            return null;
        }

        object ICodeVisitor.Visit(FlagLiteral A_0, object A_1)
        {
            return this.VisitOptionExplicit(A_0, A_1);
        }

        public object VisitOptionStrict(OptionStrictStatement A_0, object A_1)
        {
            this.EmitNodeLines(A_0);
            this.WriteIndent();
            this.Write("// CONVERT WARNING: Option Strict statement is not implemented. ");
            this.ReportWarning(Regex.Matches(this.ActiveBuilder().ToString(), "\\n").Count, "Option Strict statement is not implemented. ");
            this.EndLine();
            return null;
        }

        object ICodeVisitor.Visit(OptionStrictStatement A_0, object A_1)
        {
            return this.VisitOptionStrict(A_0, A_1);
        }

        private void ReportWarning(int A_0, string A_1)
        {
            this.Bindings(0, this.GetSourcePath(), A_0, A_1);
        }

        public object VisitLiteral(LiteralExpression A_0, object A_1)
        {
            this.EmitNodeLines(A_0);
            if (A_0.GetValue() != null)
            {
                if (A_0.GetValue() is bool)
                {
                    if ((bool)A_0.GetValue())
                        return "true";
                    return "false";
                }
                if (A_0.GetValue() is DateTime)
                {
                    string str = A_0.GetText();
                    // Backslashes must be doubled before quotes are escaped. Reversing the order
                    // would double the backslash added in front of each quote. For example, a\"b
                    // becomes a\\\"b.
                    string newValue1 = str.Replace("\\", "\\\\");
                    string newValue2 = newValue1.Replace("\"", "\\\"");
                    // Dates are written as a runtime DateTime.Parse of the literal's source text,
                    // not of the parsed value. The generated code therefore depends on the culture
                    // in effect when it runs.
                    return "System.DateTime.Parse(\"" + newValue2 + "\")";
                }
                if (A_0.GetValue() is char)
                {
                    string str = A_0.GetValue().ToString();
                    string newValue1 = str.Replace("\\", "\\\\");
                    string newValue2 = newValue1.Replace("'", "\\'");
                    return "'" + newValue2 + "'";
                }
                if (A_0.GetValue() is string)
                {
                    string str = A_0.GetValue().ToString();
                    string newValue1 = str.Replace("\\", "\\\\");
                    string newValue2 = newValue1.Replace("\"", "\\\"");
                    return '\"'.ToString() + newValue2 + '\"'.ToString();
                }
                // Decimal and float values need the M and F suffixes. Without them C# reads the
                // digits as double. The value's ToString follows the current culture, so a comma
                // decimal separator can appear in the output.
                if (A_0.GetValue() is decimal)
                    return A_0.GetValue().ToString() + "M";
                if (A_0.GetValue() is float)
                    return A_0.GetValue().ToString() + "F";
            }
            else
                return "null";
            // Any other non-null value, such as an integer or a double, is returned as the object
            // itself. Callers call ToString on it.
            return A_0.GetValue();
        }

        object ICodeVisitor.Visit(LiteralExpression A_0, object A_1)
        {
            return this.VisitLiteral(A_0, A_1);
        }

        public object VisitBinary(BinaryExpression A_0, object A_1)
        {
            this.EmitNodeLines(A_0);
            string str1 = A_0.GetLeft().Accept(this, A_1).ToString();
            string str2 = A_0.GetRight().Accept(this, A_1).ToString();
            string str3 = null;
            switch (A_0.GetOperator())
            {
                case BinaryOperator.Add:
                    str3 = " + ";
                    break;
                // String concatenation maps to "+", the same as numeric addition.
                case BinaryOperator.Concat:
                    str3 = " + ";
                    break;
                case BinaryOperator.BitwiseAnd:
                    str3 = " & ";
                    break;
                case BinaryOperator.LogicalAnd:
                    str3 = " && ";
                    break;
                case BinaryOperator.Divide:
                    str3 = " / ";
                    break;
                case BinaryOperator.GreaterThan:
                    str3 = " > ";
                    break;
                case BinaryOperator.GreaterThanOrEqual:
                    str3 = " >= ";
                    break;
                case BinaryOperator.Equality:
                    str3 = " == ";
                    break;
                case BinaryOperator.LessThan:
                    str3 = " < ";
                    break;
                case BinaryOperator.LessThanOrEqual:
                    str3 = " <= ";
                    break;
                case BinaryOperator.Modulus:
                    str3 = " % ";
                    break;
                case BinaryOperator.Multiply:
                    str3 = " * ";
                    break;
                case BinaryOperator.Subtract:
                    str3 = " - ";
                    break;
                // Integer division uses the same "/" as ordinary division. The C# result depends
                // on the operand types.
                case BinaryOperator.DivideInteger:
                    str3 = " / ";
                    break;
                // Power has no C# operator, so it becomes a Math.Pow call. The result is double
                // even when both operands are integers.
                case BinaryOperator.Power:
                    return "Math.Pow(" + str1 + ", " + str2 + ")";
                case BinaryOperator.ShiftLeft:
                    str3 = " << ";
                    break;
                case BinaryOperator.ShiftRight:
                    str3 = " >> ";
                    break;
                case BinaryOperator.ReferenceEquality:
                    str3 = " == ";
                    break;
                case BinaryOperator.ExclusiveOr:
                    str3 = " ^ ";
                    break;
                case BinaryOperator.BitwiseOr:
                    str3 = " | ";
                    break;
                case BinaryOperator.LogicalOr:
                    str3 = " || ";
                    break;
                case BinaryOperator.InEquality:
                    str3 = " != ";
                    break;
                // An operator not listed here stops the conversion with an exception instead of
                // producing output.
                default:
                    throw new Exception("Unknown binary operator:" + A_0.GetOperator().ToString());
            }
            // Only the operators that break out of the switch get here. The result is the left
            // text, the spaced operator and the right text. For example "a", " <= ", "b" gives "a
            // <= b". Nothing adds parentheses, so grouping comes only from ParenthesizedExpression
            // nodes in the tree.
            string[] strArray = new string[3]{ str1, str3, str2 };
            return string.Concat(strArray);
        }

        object ICodeVisitor.Visit(BinaryExpression A_0, object A_1)
        {
            return this.VisitBinary(A_0, A_1);
        }

        public object VisitParenthesized(ParenthesizedExpression A_0, object A_1)
        {
            this.EmitNodeLines(A_0);
            string str = A_0.GetExpression().Accept(this, A_1).ToString();
            return "(" + str + ")";
        }

        object ICodeVisitor.Visit(ParenthesizedExpression A_0, object A_1)
        {
            return this.VisitParenthesized(A_0, A_1);
        }

        public static bool IsIntegerLiteral(string A_0)
        {
            // The pattern allows an empty string and a lone sign. "", "+" and "-12" all match.
            return Regex.IsMatch(A_0, "^[+-]?\\d*$");
        }

        public static bool IsStringLiteral(string A_0)
        {
            if (A_0 != null)
            {
                if (A_0.Length > 0)
                {
                    if (A_0.IndexOf("\"") >= 0)
                        return true;
                    // With no quote in the text, only the first character is tested. Text that
                    // starts with a digit, "+" or "-" is not a string literal. Null or empty text
                    // returns false.
                    char chArray = A_0[0];
                    return !CSharpCodeWriter.IsIntegerLiteral(chArray.ToString());
                }
            }
            return false;
        }

        public static int ParseIntOrZero(string A_0)
        {
            try
            {
                // Any parse failure returns 0, including null, non-numeric text and values outside
                // the int range. Because of this, 0 cannot be told apart from a failure.
                return int.Parse(A_0);
            }
            catch (Exception)
            {
            }
            return 0;
        }

        protected string GetNamespacePart(string A_0)
        {
            // Returns the part before the last dot. "System.IO.File" gives "System.IO". No dot, or
            // a dot only at index 0, gives an empty string.
            int num = A_0.LastIndexOf(".");
            if (num > 0)
                return A_0.Substring(0, num);
            return string.Empty;
        }

        protected string GetTypeName(string A_0)
        {
            // Returns the part after the last dot. "System.IO.File" gives "File". A name with no
            // dot, or with its only dot at index 0, is returned unchanged.
            int length = A_0.LastIndexOf(".");
            if (length > 0)
            {
                return A_0.Substring(length + 1);
            }
            return A_0;
        }

        #endregion
}
