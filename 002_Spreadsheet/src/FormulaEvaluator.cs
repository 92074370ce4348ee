/*
 * Evaluates, prints and stores formula trees built from FormulaNode objects. Evaluate dispatches
 * on each node's ordinal and recurses into first children. For two-operand operators it reads the
 * shared field m_Node, which each finished step leaves at the sibling after the node it consumed,
 * to find the second operand. Names, ranges and functions that the shared MathFunctions instance
 * does not know go to an optional IFunctionEvaluator set by SetResolver, along with the context
 * object from SetResolverContext. Formula errors come back as FormulaException values, while
 * malformed trees throw Exception. FormatFormula turns a tree into infix text using GetPrecedence,
 * and SerializeTree and DeserializeTree store a tree as a pre-order byte stream.
 */
using System;
using System.Text;
using System.Collections;
using System.IO;

using Spire.Spreadsheet.Forms.Formula.Operations;

internal class FormulaEvaluator
{
    /// <summary>
    /// Continuation left by the last successful Evaluate step: the sibling after the node just
    /// consumed, or null at the end of a chain. Binary operator cases read it right after
    /// evaluating the first operand to reach the second, so every case that can be a left operand
    /// must set it.
    /// </summary>
    FormulaNode m_Node;
    /// <summary>
    /// External resolver for names, ranges and functions that are not built in. While it is null,
    /// each of those evaluates to a Name error.
    /// </summary>
    IFunctionEvaluator m_Applier;
    /// <summary>
    /// Context object passed unchanged to every resolver call and to MathFunctions.InvokeByName.
    /// </summary>
    object m_Tag;
    /// <summary>
    /// Set to true only while a nested array-aware call is evaluated in an array-argument position.
    /// It is forwarded to InvokeFunction as notTopNode and reset to false right after.
    /// </summary>
    bool m_NotTopNode = false;
    #region Fields
    /// <summary>
    /// Static, so one MathFunctions instance is shared by all evaluators. InvokeFunction tries it
    /// before the resolver.
    /// </summary>
    static MathFunctions m_Functions = new MathFunctions();
    #endregion

    /// <summary>
    /// Starts with no resolver and no context, so until SetResolver is called every name, range and
    /// non-built-in function evaluates to a Name error.
    /// </summary>
    internal FormulaEvaluator()
    {
        m_Applier = null;
        m_Tag = null;
        m_NotTopNode = false;
    }

    internal void SetResolver(IFunctionEvaluator applier)
    {
        m_Applier = applier;
    }

    internal void SetResolverContext(object tag)
    {
        m_Tag = tag;
    }

    /// <summary>
    /// Throws a plain Exception when the node is null or its ordinal differs from continueIndex.
    /// Inside Evaluate every call passes the node's own ordinal, so there it acts only as a null
    /// check.
    /// </summary>
    private void CheckContinueIndex(FormulaNode thenNode, int continueIndex)
    {
        if (thenNode == null || thenNode.GetOrdinal() != continueIndex)
            throw new Exception("Invalid ContinueIndex " + continueIndex);
    }

    //递归求每个结点的值
    public object Evaluate(FormulaNode node, int i)
    {
        object valResult;
        FormulaNode opNode, argNode;
        object first, second, number, leftNumber, rightNumber;
        double leftValue, rightValue, dResult;
        string name, funcName;
        DateTime date;
        int argCount, argIndex, argToken;
        bool condition, isArrayFunction, isNestedArray;
        int[] arrayArgs, nestedArgs;
        ArrayList callerList;
        object[,] arrayValues;

        // A null node reaches CheckContinueIndex as null and throws, so null input produces an
        // exception rather than an error value.
        if (node == null)
            this.CheckContinueIndex(node, 0);
        valResult = null;

        // The ordinal selects the operation. Unless a FormulaException is returned early, each
        // case ends with node moved to the sibling after the consumed node, and that sibling is
        // stored in m_Node below for the caller.
        switch (node.GetOrdinal())
        {
            // Ordinals 4 and 5 are the literals true and false. They have no children, so the
            // continuation is simply the next sibling.
            case 4:
                this.CheckContinueIndex(node, node.GetOrdinal());
                node = node.GetNextSibling();
                valResult = true;
                break;

            case 5:
                this.CheckContinueIndex(node, node.GetOrdinal());
                node = node.GetNextSibling();
                valResult = false;
                break;

            // A range reference evaluates to the whole two-dimensional array from ResolveRange,
            // not to a single cell.
            case 6:
                this.CheckContinueIndex(node, node.GetOrdinal());
                name = node.GetName();
                node = node.GetNextSibling();
                valResult = this.ResolveRange(name);
                break;

            // Ordinals 7 to 12 map to equal, not equal, greater, greater-or-equal, less and
            // less-or-equal, each tested on the sign returned by CompareValues.
            case 7:
            case 8:
            case 9:
            case 10:
            case 11:
            case 12:
                opNode = node;
                this.CheckContinueIndex(node, node.GetOrdinal());
                node = node.GetFirstChild();
                first = this.Evaluate(node, 0);
                // After the first child is evaluated, m_Node holds that child's next sibling,
                // which is the second operand. An error from either operand is returned at once
                // without updating m_Node.
                node = m_Node;
                if (first is FormulaException)
                    return first;
                second = this.Evaluate(node, 0);
                node = m_Node;
                if (second is FormulaException)
                    return second;
                // The continuation becomes the operator's own next sibling, not an operand's, so
                // the parent moves past the whole subtree.
                node = opNode.GetNextSibling();
                switch (opNode.GetOrdinal())
                {
                    case 7:
                        // For example, if CompareValues returns -1 this gives false, while
                        // ordinals 8, 11 and 12 give true.
                        valResult = FormulaValueConverter.CompareValues(first, second) == 0;
                        break;
                    case 8:
                        valResult = !(FormulaValueConverter.CompareValues(first, second) == 0);
                        break;
                    case 9:
                        valResult = FormulaValueConverter.CompareValues(first, second) > 0;
                        break;
                    case 10:
                        valResult = FormulaValueConverter.CompareValues(first, second) >= 0;
                        break;
                    case 11:
                        valResult = FormulaValueConverter.CompareValues(first, second) < 0;
                        break;
                    default:
                        valResult = FormulaValueConverter.CompareValues(first, second) <= 0;
                        break;
                }
                break;

            // Concatenation: a null operand contributes nothing and any other value contributes
            // its ToString text, so numbers and booleans join as text.
            case 13:
                opNode = node;
                this.CheckContinueIndex(node, node.GetOrdinal());
                node = node.GetFirstChild();
                first = this.Evaluate(node, 0);
                node = m_Node;
                if (first is FormulaException)
                    return first;
                second = this.Evaluate(node, 0);
                node = m_Node;
                if (second is FormulaException)
                    return second;
                node = opNode.GetNextSibling();
                valResult = (first == null ? string.Empty : first.ToString())
                          + (second == null ? string.Empty : second.ToString());
                break;

            case 14:
                opNode = node;
                this.CheckContinueIndex(node, node.GetOrdinal());
                node = node.GetFirstChild();
                first = this.Evaluate(node, 0);
                node = m_Node;
                if (first is FormulaException)
                    return first;
                second = this.Evaluate(node, 0);
                node = m_Node;
                if (second is FormulaException)
                    return second;
                node = opNode.GetNextSibling();
                // Date arithmetic: one DateTime plus a number adds that many days, so a date plus
                // 1.5 gives a time 36 hours later. Two DateTime operands give an ErrNum error.
                if (first is DateTime || second is DateTime)
                {
                    if (first is DateTime && second is DateTime)
                        return new FormulaException(FormulaErrorType.ErrNum, "");
                    if (first is DateTime)
                    {
                        date = (DateTime)first;
                        number = FormulaValueConverter.ConvertToNumberOrError(second);
                    }
                    else
                    {
                        date = (DateTime)second;
                        number = FormulaValueConverter.ConvertToNumberOrError(first);
                    }
                    if (number is FormulaException)
                        return number;
                    valResult = date + TimeSpan.FromDays(Convert.ToDouble(number));
                    break;
                }
                // Both operands must convert to numbers; the left operand's conversion error takes
                // priority over the right's.
                leftNumber = FormulaValueConverter.ConvertToNumberOrError(first);
                rightNumber = FormulaValueConverter.ConvertToNumberOrError(second);
                if (leftNumber is FormulaException)
                    return leftNumber;
                if (rightNumber is FormulaException)
                    return rightNumber;
                leftValue = Convert.ToDouble(leftNumber);
                rightValue = Convert.ToDouble(rightNumber);
                dResult = leftValue + rightValue;
                // A non-finite sum becomes ErrNum; for example 1e308 + 1e308 overflows to infinity
                // and is reported as an error instead.
                if (double.IsNaN(dResult) || double.IsInfinity(dResult))
                    return new FormulaException(FormulaErrorType.ErrNum, "");
                valResult = dResult;
                break;

            case 15:
                opNode = node;
                this.CheckContinueIndex(node, node.GetOrdinal());
                node = node.GetFirstChild();
                first = this.Evaluate(node, 0);
                node = m_Node;
                if (first is FormulaException)
                    return first;
                second = this.Evaluate(node, 0);
                node = m_Node;
                if (second is FormulaException)
                    return second;
                node = opNode.GetNextSibling();
                // Only a DateTime on the left gets date handling. Subtracting a DateTime gives the
                // difference in days as a double, so two dates two days apart give 2. Subtracting
                // a number moves the date back that many days.
                if (first is DateTime)
                {
                    if (second is DateTime)
                    {
                        valResult = ((DateTime)first - (DateTime)second).TotalDays;
                        break;
                    }
                    date = (DateTime)first;
                    number = FormulaValueConverter.ConvertToNumberOrError(second);
                    if (number is FormulaException)
                        return number;
                    valResult = date - TimeSpan.FromDays(Convert.ToDouble(number));
                    break;
                }
                leftNumber = FormulaValueConverter.ConvertToNumberOrError(first);
                rightNumber = FormulaValueConverter.ConvertToNumberOrError(second);
                if (leftNumber is FormulaException)
                    return leftNumber;
                if (rightNumber is FormulaException)
                    return rightNumber;
                leftValue = Convert.ToDouble(leftNumber);
                rightValue = Convert.ToDouble(rightNumber);
                dResult = leftValue - rightValue;
                if (double.IsNaN(dResult) || double.IsInfinity(dResult))
                    return new FormulaException(FormulaErrorType.ErrNum, "");
                valResult = dResult;
                break;

            // Ordinals 16, 17 and 18 are multiply, divide and power. They share operand evaluation
            // and number conversion, then branch on the ordinal.
            case 16:
            case 17:
            case 18:
                opNode = node;
                this.CheckContinueIndex(node, node.GetOrdinal());
                node = node.GetFirstChild();
                first = this.Evaluate(node, 0);
                node = m_Node;
                if (first is FormulaException)
                    return first;
                second = this.Evaluate(node, 0);
                node = m_Node;
                if (second is FormulaException)
                    return second;
                node = opNode.GetNextSibling();
                leftNumber = FormulaValueConverter.ConvertToNumberOrError(first);
                rightNumber = FormulaValueConverter.ConvertToNumberOrError(second);
                if (leftNumber is FormulaException)
                    return leftNumber;
                if (rightNumber is FormulaException)
                    return rightNumber;
                leftValue = Convert.ToDouble(leftNumber);
                rightValue = Convert.ToDouble(rightNumber);
                if (opNode.GetOrdinal() == 16)
                {
                    dResult = leftValue * rightValue;
                }
                else if (opNode.GetOrdinal() == 17)
                {
                    // The zero divisor is caught before dividing and yields a Zero error. Without
                    // this check the division would give infinity, which the later check would
                    // report as ErrNum instead.
                    if (rightValue == 0d)
                        return new FormulaException(FormulaErrorType.Zero, "");
                    dResult = leftValue / rightValue;
                }
                else
                {
                    // Math.Pow can give NaN, for example with a negative base and exponent 0.5,
                    // and infinity on overflow; both become ErrNum below.
                    dResult = Math.Pow(leftValue, rightValue);
                }
                if (double.IsNaN(dResult) || double.IsInfinity(dResult))
                    return new FormulaException(FormulaErrorType.ErrNum, "");
                valResult = dResult;
                break;

            // Single-operand percent: the operand's number is divided by 100, so 50 gives 0.5.
            // With only one child, m_Node is not read.
            case 19:
                opNode = node;
                this.CheckContinueIndex(node, node.GetOrdinal());
                node = node.GetFirstChild();
                first = this.Evaluate(node, 0);
                if (first is FormulaException)
                    return first;
                node = opNode.GetNextSibling();
                number = FormulaValueConverter.ConvertToNumberOrError(first);
                if (number is FormulaException)
                    return number;
                dResult = Convert.ToDouble(number) / 100d;
                if (double.IsNaN(dResult) || double.IsInfinity(dResult))
                    return new FormulaException(FormulaErrorType.ErrNum, "");
                valResult = dResult;
                break;

            // Numeric literal: the node's name text is parsed. A parse error is returned, and a
            // non-finite parsed value becomes ErrNum.
            case 20:
                this.CheckContinueIndex(node, node.GetOrdinal());
                name = node.GetName();
                node = node.GetNextSibling();
                number = FormulaValueConverter.ParseDoubleOrError(name);
                if (number is FormulaException)
                    return number;
                dResult = Convert.ToDouble(number);
                if (double.IsNaN(dResult) || double.IsInfinity(dResult))
                    return new FormulaException(FormulaErrorType.ErrNum, "");
                valResult = dResult;
                break;

            // String literal: the value is the node's name text itself.
            case 21:
                this.CheckContinueIndex(node, node.GetOrdinal());
                name = node.GetName();
                node = node.GetNextSibling();
                valResult = name;
                break;

            // Integer literal: whatever ParseIntOrError gives, a value or an error, becomes the
            // result. It skips the finite-value check used for doubles.
            case 24:
                this.CheckContinueIndex(node, node.GetOrdinal());
                name = node.GetName();
                node = node.GetNextSibling();
                valResult = FormulaValueConverter.ParseIntOrError(name);
                break;

            // Ordinal 35 passes its only child's value through unchanged. It shares precedence 7
            // with negation in GetPrecedence.
            case 35:
                opNode = node;
                this.CheckContinueIndex(node, node.GetOrdinal());
                node = node.GetFirstChild();
                first = this.Evaluate(node, 0);
                if (first is FormulaException)
                    return first;
                node = opNode.GetNextSibling();
                valResult = first;
                break;

            // Unary negation after number conversion. A non-numeric operand returns the conversion
            // error.
            case 36:
                opNode = node;
                this.CheckContinueIndex(node, node.GetOrdinal());
                node = node.GetFirstChild();
                first = this.Evaluate(node, 0);
                if (first is FormulaException)
                    return first;
                node = opNode.GetNextSibling();
                number = FormulaValueConverter.ConvertToNumberOrError(first);
                if (number is FormulaException)
                    return number;
                dResult = -Convert.ToDouble(number);
                if (double.IsNaN(dResult) || double.IsInfinity(dResult))
                    return new FormulaException(FormulaErrorType.ErrNum, "");
                valResult = dResult;
                break;

            // Function call. The name is upper-cased before matching, so case does not matter. The
            // continuation is taken from the call node before its arguments are evaluated, because
            // the argument loops walk children with GetNextSibling rather than m_Node.
            case 37:
                opNode = node;
                this.CheckContinueIndex(node, node.GetOrdinal());
                node = node.GetNextSibling();
                funcName = opNode.GetName().ToUpper();
                // This branch takes two or three arguments: a condition, a value for true, and an
                // optional value for false. Any other count is a CellValue error.
                if (funcName == "")
                {
                    argCount = opNode.CountSiblings();
                    if (argCount < 2 || argCount > 3)
                        return new FormulaException(FormulaErrorType.CellValue, "");
                    argNode = opNode.GetFirstChild();
                    first = this.Evaluate(argNode, 0);
                    if (first is FormulaException)
                        return first;
                    // Condition coercion: a bool is used as is, a non-zero int or double is true,
                    // any DateTime is true, and null is false. Any other type, such as a string,
                    // is a CellValue error.
                    condition = false;
                    if (first is bool)
                        condition = (bool)first;
                    else if (first is int)
                        condition = (int)first != 0;
                    else if (first is double)
                        condition = (double)first != 0d;
                    else if (first is DateTime)
                        condition = true;
                    else if (first != null)
                        return new FormulaException(FormulaErrorType.CellValue, "");
                    argNode = argNode.GetNextSibling();
                    // A false condition with only two arguments yields false. Otherwise the third
                    // argument is chosen, and only the chosen argument is evaluated.
                    if (!condition)
                    {
                        if (argCount == 2)
                        {
                            valResult = false;
                            break;
                        }
                        argNode = argNode.GetNextSibling();
                    }
                    // A range argument yields its full array. Anything else is evaluated with
                    // context 0, so an array literal here gives only its first element.
                    if (argNode.GetOrdinal() == 6)
                        valResult = this.ResolveRange(argNode.GetName());
                    else
                        valResult = this.Evaluate(argNode, 0);
                }
                else if (funcName == "")
                {
                    // This branch requires every argument, including each range element, to be a
                    // boolean. It starts at true and stops at the first false. No arguments, a
                    // null element or a non-boolean gives CellValue, and the first error element
                    // met is returned.
                    argCount = opNode.CountSiblings();
                    if (argCount == 0)
                        return new FormulaException(FormulaErrorType.CellValue, "");
                    valResult = true;
                    for (argNode = opNode.GetFirstChild(); argNode != null; argNode = argNode.GetNextSibling())
                    {
                        if (argNode.GetOrdinal() == 6)
                        {
                            // A range is scanned element by element in the row-major order in
                            // which foreach enumerates an object[,].
                            foreach (object item in this.ResolveRange(argNode.GetName()))
                            {
                                if (item is FormulaException)
                                    return item;
                                if (!(item is bool))
                                    return new FormulaException(FormulaErrorType.CellValue, "");
                                if (!(bool)item)
                                {
                                    valResult = false;
                                    break;
                                }
                            }
                            // The inner break only leaves the foreach; this check ends the
                            // argument loop as well.
                            if (!(bool)valResult)
                                break;
                        }
                        else
                        {
                            first = this.Evaluate(argNode, 0);
                            if (first is FormulaException)
                                return first;
                            if (!(first is bool))
                                return new FormulaException(FormulaErrorType.CellValue, "");
                            if (!(bool)first)
                            {
                                valResult = false;
                                break;
                            }
                        }
                    }
                }
                else if (funcName == "")
                {
                    // Mirror of the previous branch: every argument must be boolean, the result
                    // starts at false and stops at the first true, and no arguments is a CellValue
                    // error.
                    argCount = opNode.CountSiblings();
                    if (argCount == 0)
                        return new FormulaException(FormulaErrorType.CellValue, "");
                    valResult = false;
                    for (argNode = opNode.GetFirstChild(); argNode != null; argNode = argNode.GetNextSibling())
                    {
                        if (argNode.GetOrdinal() == 6)
                        {
                            foreach (object item in this.ResolveRange(argNode.GetName()))
                            {
                                if (item is FormulaException)
                                    return item;
                                if (!(item is bool))
                                    return new FormulaException(FormulaErrorType.CellValue, "");
                                if ((bool)item)
                                {
                                    valResult = true;
                                    break;
                                }
                            }
                            // As above, this carries the inner loop's early stop out to the
                            // argument loop.
                            if ((bool)valResult)
                                break;
                        }
                        else
                        {
                            first = this.Evaluate(argNode, 0);
                            if (first is FormulaException)
                                return first;
                            if (!(first is bool))
                                return new FormulaException(FormulaErrorType.CellValue, "");
                            if ((bool)first)
                            {
                                valResult = true;
                                break;
                            }
                        }
                    }
                }
                else if (!MathFunctions.TryParseArrayArgument(funcName, out isArrayFunction, out arrayArgs))
                {
                    // Functions without array-argument information get every argument evaluated in
                    // order, errors included, so the function itself decides how to treat error
                    // arguments. Ranges arrive as arrays, and other arguments use context 37 so
                    // array literals stay whole.
                    callerList = new ArrayList();
                    for (argNode = opNode.GetFirstChild(); argNode != null; argNode = argNode.GetNextSibling())
                    {
                        if (argNode.GetOrdinal() == 6)
                            callerList.Add(this.ResolveRange(argNode.GetName()));
                        else
                            callerList.Add(this.Evaluate(argNode, 37));
                    }
                    valResult = this.InvokeFunction(funcName, callerList, m_NotTopNode);
                }
                else
                {
                    // Array-aware path: arrayArgs holds one flag per argument position, and a flag
                    // of 1 marks a position that takes array input in special form.
                    callerList = new ArrayList();
                    argIndex = 0;
                    for (argNode = opNode.GetFirstChild(); argNode != null; argNode = argNode.GetNextSibling(), argIndex++)
                    {
                        argToken = argNode.GetOrdinal();
                        if (arrayArgs != null && argIndex < arrayArgs.Length && arrayArgs[argIndex] == 1)
                        {
                            // A nested call in an array position must itself be array-aware, or
                            // the whole call returns ErrRef. While it runs, m_NotTopNode is true
                            // so that call is invoked with notTopNode set.
                            if (argToken == 37)
                            {
                                MathFunctions.TryParseArrayArgument(argNode.GetName().ToUpper(), out isNestedArray, out nestedArgs);
                                if (!isNestedArray)
                                    return new FormulaException(FormulaErrorType.ErrRef, "");
                                m_NotTopNode = true;
                                callerList.Add(this.Evaluate(argNode, 37));
                                m_NotTopNode = false;
                            }
                            else if (argToken == 38 || argToken == 6)
                            {
                                // Names and range references in array positions are passed as
                                // their raw name strings, not resolved, which leaves resolution to
                                // the function.
                                callerList.Add(argNode.GetName());
                            }
                            else if (argToken == 42)
                            {
                                callerList.Add(this.Evaluate(argNode, 37));
                            }
                            else
                            {
                                // Any other kind of argument in an array position becomes an
                                // ErrRef entry in the list rather than ending the call.
                                callerList.Add(new FormulaException(FormulaErrorType.ErrRef, ""));
                            }
                        }
                        else if (argToken == 6)
                        {
                            // Positions without the flag, beyond the end of arrayArgs, or with
                            // arrayArgs null behave as in the non-array path.
                            callerList.Add(this.ResolveRange(argNode.GetName()));
                        }
                        else
                        {
                            callerList.Add(this.Evaluate(argNode, 37));
                        }
                    }
                    valResult = this.InvokeFunction(funcName, callerList, m_NotTopNode);
                }
                break;

            // A bare name is looked up through ResolveName, which yields a value or an error.
            case 38:
                this.CheckContinueIndex(node, node.GetOrdinal());
                name = node.GetName();
                node = node.GetNextSibling();
                valResult = this.ResolveName(name);
                break;

            // Array literal. The i parameter is the caller's context: the function-argument loops
            // pass 37 and keep the whole array, while any other caller gets only element [0,0]. So
            // {1,2;3,4} used outside a call gives 1.
            case 42:
                this.CheckContinueIndex(node, node.GetOrdinal());
                arrayValues = this.BuildArray(node);
                node = node.GetNextSibling();
                if (i != 37)
                    valResult = arrayValues[0, 0];
                else
                    valResult = arrayValues;
                break;

            // An ordinal with no case means the tree is malformed; this throws instead of
            // returning an error value.
            default:
                throw new Exception("" + node);
        }
        // Publishes the continuation for the caller, which reads it to find the next operand.
        m_Node = node;
        return valResult;
    }

    /// <summary>
    /// Looks up a single name. With no resolver this is a Name error. A Name error from the
    /// resolver is replaced by a new Name error with an empty message, while other errors and
    /// values pass through as returned.
    /// </summary>
    private object ResolveName(string name)
    {
        object result;
        if (m_Applier == null)
            return new FormulaException(FormulaErrorType.Name, "");
        result = m_Applier.Resolve(name, m_Tag);
        if (!(result is FormulaException))
            return result;
        if (((FormulaException)result).ErrorType == FormulaErrorType.Name)
            return new FormulaException(FormulaErrorType.Name, "");
        return result;
    }

    /// <summary>
    /// Returns the resolver's array unless it is null or its top-left element is a Name error. The
    /// fallback is a 2-by-1 array with a Name error at [0,0] and null at [1,0], so a row-major scan
    /// meets the error first.
    /// </summary>
    private object[,] ResolveRange(string name)
    {
        object[,] result;
        object firstItem;
        if (m_Applier != null)
        {
            result = m_Applier.ResolveArray(name, m_Tag);
            if (result != null)
            {
                // Only element [0,0] is examined, so the resolver's array must have at least one
                // element.
                firstItem = result[0, 0];
                if (!(firstItem is FormulaException)
                    || ((FormulaException)firstItem).ErrorType != FormulaErrorType.Name)
                    return result;
            }
        }
        result = new object[2, 1];
        result[0, 0] = new FormulaException(FormulaErrorType.Name, "");
        return result;
    }

    private object[,] BuildArray(FormulaNode node)
    {
        // Works in two passes. The first pass takes the column count from the first row only and
        // requires every later row to match; for {1,2;3} the second row counts 1 against 2 and the
        // method throws.
        int rowCount = 0;
        int colCount = 0;
        int count, row, col;
        FormulaNode rowNode, cellNode;
        object[,] values;

        for (rowNode = node.GetFirstChild(); rowNode != null; rowNode = rowNode.GetNextSibling())
        {
            count = 0;
            for (cellNode = rowNode.GetFirstChild(); cellNode != null; cellNode = cellNode.GetNextSibling())
            {
                count++;
                if (rowCount == 0)
                    colCount++;
            }
            rowCount++;
            if (count != colCount)
                throw new Exception("");
        }

        values = new object[rowCount, colCount];
        row = 0;
        for (rowNode = node.GetFirstChild(); rowNode != null; rowNode = rowNode.GetNextSibling())
        {
            col = 0;
            for (cellNode = rowNode.GetFirstChild(); cellNode != null; cellNode = cellNode.GetNextSibling())
            {
                // Each cell is evaluated with context 0, so a nested array literal collapses to
                // its first element. Error results are stored as cell values rather than returned.
                values[row, col] = this.Evaluate(cellNode, 0);
                col++;
            }
            row++;
        }
        return values;
    }

    /// <summary>
    /// The built-in functions are tried first, and any result other than a Name error is final,
    /// including other errors. A Name error means the function is not built in, so the resolver is
    /// asked next, and its Name error is normalised to a fresh Name error.
    /// </summary>
    private object InvokeFunction(string strFunction, ArrayList callerList, bool notTopNode)
    {
        object result;
        if (m_Functions != null)
        {
            result = m_Functions.InvokeByName(strFunction, callerList, notTopNode, m_Tag);
            if (!(result is FormulaException)
                || ((FormulaException)result).ErrorType != FormulaErrorType.Name)
                return result;
        }
        if (m_Applier == null)
            return new FormulaException(FormulaErrorType.Name, "");
        result = m_Applier.Evaluate(strFunction, callerList, notTopNode, m_Tag);
        if (result is FormulaException
            && ((FormulaException)result).ErrorType == FormulaErrorType.Name)
            return new FormulaException(FormulaErrorType.Name, "");
        return result;
    }

    /// <summary>
    /// Recursive printer that uses the child count to choose between call syntax, leaf text, unary
    /// form and infix form.
    /// </summary>
    public static string FormatFormula(FormulaNode node)
    {
        string sRet = string.Empty;
        string name, leftText, rightText;
        bool isFunction;
        int count, precedence, leftPrecedence, rightPrecedence;
        FormulaNode child, left, right;

        if (node == null)
            return string.Empty;

        name = node.GetName();
        isFunction = node.GetOrdinal() == 37;
        count = node.CountSiblings();

        // Function nodes, and any node with more than two children, print as name followed by
        // parenthesised arguments separated by commas with no spaces.
        if (isFunction || count > 2)
        {
            sRet += name;
            sRet += '(';
            child = node.GetFirstChild();
            if (child != null)
            {
                sRet += FormatFormula(child);
                for (child = child.GetNextSibling(); child != null; child = child.GetNextSibling())
                {
                    sRet += ",";
                    sRet += FormatFormula(child);
                }
            }
            sRet += ')';
            return sRet;
        }

        left = node.GetFirstChild();
        // A leaf prints its name, except a string literal (ordinal 21), which is passed through
        // UnescapeStringLiteral.
        if (left == null)
        {
            if (node.GetOrdinal() != 21)
                return name;
            return FormulaValueConverter.UnescapeStringLiteral(name);
        }

        if (count < 2)
        {
            // With one child, ordinal 19 prints the operand followed by the node's name, and every
            // other unary node prints its name first.
            if (node.GetOrdinal() == 19)
            {
                sRet += FormatFormula(left);
                sRet += name;
            }
            else
            {
                sRet += name;
                sRet += FormatFormula(left);
            }
            return sRet;
        }

        // Binary nodes print infix with a space on each side of the name. A child is wrapped in
        // parentheses only when its precedence is positive and lower than the node's. For example,
        // an ordinal 16 node (4) whose left child is ordinal 14 (3) prints as (a + b) * c.
        right = left.GetNextSibling();
        leftText = FormatFormula(left);
        rightText = FormatFormula(right);
        precedence = GetPrecedence(node.GetOrdinal());
        leftPrecedence = GetPrecedence(left.GetOrdinal());
        rightPrecedence = GetPrecedence(right.GetOrdinal());

        if (leftPrecedence > 0 && leftPrecedence < precedence)
        {
            sRet += '(';
            sRet += leftText;
            sRet += ')';
        }
        else
        {
            sRet += leftText;
        }
        sRet += (" " + name + " ");
        if (rightPrecedence > 0 && rightPrecedence < precedence)
        {
            sRet += '(';
            sRet += rightText;
            sRet += ')';
        }
        else
        {
            sRet += rightText;
        }
        return sRet;
    }

    /// <summary>
    /// Higher numbers bind tighter. Comparisons are 1, concatenation 2, add and subtract 3,
    /// multiply and divide 4, power 5, percent 6, and ordinals 35 and 36 are 7. Ordinal 0 gives 0;
    /// everything else, literals and calls included, gives -1, and FormatFormula does not
    /// parenthesise a child below 1.
    /// </summary>
    private static int GetPrecedence(int typeCode)
    {
        switch (typeCode)
        {
            case 0:
                return 0;

            case 1:
            case 2:
            case 3:
            case 4:
            case 5:
            case 6:
                return -1;

            case 7:
            case 8:
            case 9:
            case 10:
            case 11:
            case 12:
                return 1;

            case 13:
                return 2;

            case 14:
            case 15:
                return 3;

            case 16:
            case 17:
                return 4;
            case 18:
                return 5;
            case 19:
                return 6;
            case 35:
            case 36:
                return 7;
            default:
                break;
        }

        return -1;
    }

    /// <summary>
    /// Pre-order record for each node: its ordinal as one byte, its name as a length-prefixed UTF-8
    /// string, its child count as one byte, then each child's record in sibling order. A null node
    /// writes nothing.
    /// </summary>
    private static void WriteNode(FormulaNode node, BinaryWriter writer)
    {
        FormulaNode child;
        if (node == null)
            return;
        // Both the ordinal and the child count are cast to a byte, so they must stay within 0 to
        // 255 to survive a round trip.
        writer.Write((byte)node.GetOrdinal());
        writer.Write(node.GetName());
        writer.Write((byte)node.CountSiblings());
        for (child = node.GetFirstChild(); child != null; child = child.GetNextSibling())
        {
            WriteNode(child, writer);
        }
    }

    /// <summary>
    /// Inverse of WriteNode: reads one record and then exactly childCount child subtrees. It
    /// returns null when the stream is already at its end.
    /// </summary>
    private static FormulaNode ReadNode(BinaryReader reader)
    {
        FormulaNode node = null;
        FormulaNode child, nextChild;
        int token, childCount;
        string name;

        if (reader.PeekChar() == -1)
            return node;
        token = reader.ReadByte();
        name = reader.ReadString();
        childCount = reader.ReadByte();
        node = new FormulaNode(token, name);
        if (childCount <= 0)
            return node;
        // The first child is attached with SetFirstChild, and each later child is chained to the
        // previous one with SetNextSibling. Each recursive call consumes a whole subtree before
        // the next sibling's record is read.
        child = ReadNode(reader);
        node.SetFirstChild(child);
        childCount--;
        while (childCount > 0)
        {
            nextChild = ReadNode(reader);
            child.SetNextSibling(nextChild);
            child = nextChild;
            childCount--;
        }
        return node;
    }

    /// <summary>
    /// Writes the tree into a memory buffer and returns its bytes; a null root gives an empty
    /// array.
    /// </summary>
    public static byte[] SerializeTree(FormulaNode node)
    {
        MemoryStream stream = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(stream, Encoding.UTF8);
        WriteNode(node, writer);
        byte[] data = stream.ToArray();
        writer.Close();
        stream.Close();
        return data;
    }

    /// <summary>
    /// Reads only the first tree in the data and ignores any trailing bytes. An empty array gives
    /// null, matching what SerializeTree writes for a null root.
    /// </summary>
    public static FormulaNode DeserializeTree(byte[] data)
    {
        MemoryStream stream = new MemoryStream(data);
        BinaryReader reader = new BinaryReader(stream, Encoding.UTF8);
        FormulaNode node = ReadNode(reader);
        reader.Close();
        stream.Close();
        return node;
    }
}
