/*
 * Builds a tree from formula text by recursive descent, then checks that tree. Parse splits a
 * record at an operator, an outer bracket pair or a function call, and gives each operand or
 * argument its own child ReferenceParser; every child shares the same workbook. FindOperator and
 * its helpers choose the split position, and they clear isValid when operators follow each other
 * or a single quote is never closed. ValidateTree then visits children before their parent,
 * checking argument counts of names found in a static function table and checking everything else
 * as a string, number, cell, range or sheet-qualified reference. Each node keeps its own isValid
 * flag, and once it is cleared that node skips further parsing and validation.
 */
using System.Collections;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Formulas;
using System;
using System.Text.RegularExpressions;

/// <summary>
/// Parses a formula into a tree of nodes and validates that tree.
/// </summary>
internal partial class ReferenceParser
{
    #region Fields
    /// <summary>
    /// The workbook whose sheet names are checked.
    /// </summary>
    private WorkbookContext4 _parent;

    /// <summary>
    /// The child nodes of the record.
    /// </summary>
    private ArrayList _node;

    /// <summary>
    /// The record value.
    /// </summary>
    private string _value;

    /// <summary>
    /// The record type.
    /// </summary>
    private TokenType _type = TokenType.Node;

    /// <summary>
    /// Determines whether the parsed formula is valid.
    /// </summary>
    internal bool isValid = true;

    /// <summary>
    /// Maps the known function names to their index.
    /// </summary>
    private static Dictionary<String, Int32> _functionIndices;
    #endregion

    #region Constructor
    /// <summary>
    /// Initializes a new instance of the <see cref="ReferenceParser"/> class.
    /// </summary>
    /// <param name="parent">The workbook.</param>
    internal ReferenceParser(WorkbookContext4 parent)
    {
        // Every child is created with this same parent, so sheet-name checks anywhere in the tree
        // use one workbook.
        this._parent = parent;
    }
    #endregion

    #region Methods
    /// <summary>
    /// Adds a child node.
    /// </summary>
    /// <param name="node">The node.</param>
    private void AddSibling(ReferenceParser node)
    {
        // The list is created only when the first child arrives, so a leaf keeps _node null;
        // ValidateTree and ValidateNode both treat null as zero children.
        if (null == _node)
        {
            _node = new ArrayList();
        }
        _node.Add(node);
    }

    /// <summary>
    /// Parses the record into this node and its children.
    /// </summary>
    /// <param name="record">The record.</param>
    internal void Parse(String record)
    {
        if (!isValid)
        {
            return;
        }
        // This branch is reached only through the recursive call made once _type is set to
        // Function, with record holding the text between the call's brackets; an empty argument
        // list leaves the function with no children.
        if (this._type == TokenType.Function)
        {
            if (string.IsNullOrEmpty(record))
            {
                return;
            }
            string[] args = this.SplitArguments(record);
            for (int e = 0; e < args.Length; e++)
            {
                // An argument with no double quote, or with two or more, is taken whole as one
                // child.
                if (args[e].IndexOf('"') == -1 || args[e].IndexOf('"') != args[e].LastIndexOf('"'))
                {
                    ReferenceParser child = new ReferenceParser(_parent);
                    this.AddSibling(child);
                    child.Parse(args[e]);
                    continue;
                }

                // A single quote mark means the argument was split at a comma inside a string.
                if (e > args.Length - 2)
                {
                    // The opening quote is in the last argument, so no later piece can close it.
                    this.isValid = false;
                    return;
                }
                // Rejoins the pieces and puts back the commas SplitArguments removed, stopping at
                // the first later piece with a quote; for example "\"a" and "b\"" become
                // "\"a,b\"".
                string joined = args[e] + ",";
                bool closed = false;
                int l;
                for (l = e + 1; l < args.Length; l++)
                {
                    joined += args[l];
                    if (args[l].IndexOf('"') != -1)
                    {
                        closed = true;
                        break;
                    }
                    joined += ",";
                }
                if (!closed)
                {
                    this.isValid = false;
                    return;
                }
                // e moves to the closing piece, and the loop's e++ then steps past it.
                e = l;
                ReferenceParser joinedChild = new ReferenceParser(_parent);
                this.AddSibling(joinedChild);
                joinedChild.Parse(joined);
            }
            return;
        }
        // An empty record or argument gets an empty value, which ValidateNode skips.
        if (string.IsNullOrEmpty(record))
        {
            _value = "";
            return;
        }
        // Tested before any operator search, so an operator inside a literal such as "\"a+b\""
        // never splits it.
        if (record[0] == '"' && record[record.Length - 1] == '"')
        {
            // Ignore string format.
            _value = record;
            return;
        }

        int left = record.IndexOf('(');
        int sum;

        if (left == -1)
        {
            // With no bracket the whole record is searched; FindOperator returns -1 both when
            // nothing is found and on error, and the isValid check below tells the two apart.
            sum = this.FindOperator(record, 0, record.Length);
            if (sum != -1)
            {
                this.SplitOperator(record, sum);
                return;
            }
            if (!isValid)
            {
                return;
            }
            // A trailing percent sign becomes an operator: "50%" splits at its last position,
            // giving value "%" and a single child "50".
            if (record[record.Length - 1] == '%')
            {
                this.SplitOperator(record, record.Length - 1);
                return;
            }
            // Any other text is a leaf operand, uppercased so that the later cell and sheet-name
            // checks work in upper case.
            this._value = record.ToUpper();
            return;
        }

        // Looks for the bracket matching the first '(' while depth counts nested pairs; for
        // "F(G(1))" the inner ')' brings depth back to 0 and the final ')' at index 6 becomes
        // right.
        int right = -1;
        int depth = 0;
        for (int i = left + 1; i < record.Length; i++)
        {
            if (record[i] == '(')
            {
                depth++;
            }
            else if (record[i] == ')')
            {
                if (depth == 0)
                {
                    right = i;
                    break;
                }
                depth--;
            }
        }
        // A nonzero depth means a bracket opened after the first one was never closed.
        if (depth != 0)
        {
            this.isValid = false;
            return;
        }

        if (left == 0)
        {
            // The whole record is one bracket group, as in "(A1+B1)": the node becomes a
            // PARENTHESIS operator whose single child is the inner text.
            if (right == record.Length - 1)
            {
                record = record.Substring(1, record.Length - 2);
                this._value = ExpressionParser.PARENTHESIS;
                this._type = TokenType.Operator;
                ReferenceParser child = new ReferenceParser(_parent);
                this.AddSibling(child);
                child.Parse(record);
                return;
            }
            // Text follows the group, as in "(A1)*2"; the search starts after the closing bracket,
            // so operators inside the group are never chosen.
            sum = this.FindOperator(record, right + 1, record.Length);
            if (sum != -1)
            {
                this.SplitOperator(record, sum);
                return;
            }
            this.isValid = false;
            return;
        }

        // The text before the first bracket is a function name unless it holds an operator, as in
        // "A1+SUM(B1)"; the split is then searched only in that prefix.
        string name = record.Substring(0, left);
        if (name.IndexOfAny(ExpressionParser.OPERATORS.ToCharArray()) == -1)
        {
            sum = -1;
        }
        else
        {
            sum = this.FindOperator(record, 0, left);
        }
        if (sum != -1)
        {
            this.SplitOperator(record, sum);
            return;
        }
        // The call's closing bracket ends the record, as in "SUM(A1,B1)": the node becomes
        // function SUM, and Parse runs again on "A1,B1", which now takes the Function branch.
        if (right == record.Length - 1)
        {
            this._value = name.ToUpper();
            this._type = TokenType.Function;
            this.Parse(record.Substring(left + 1, right - left - 1));
            return;
        }
        // Text follows the call, as in "SUM(A1)+1"; at least two characters must follow the
        // bracket, so "SUM(A1)+" falls through and is rejected.
        if (right < record.Length - 2)
        {
            sum = this.FindOperator(record, right + 1, record.Length);
            if (sum != -1)
            {
                this.SplitOperator(record, sum);
                return;
            }
        }
        this.isValid = false;
    }

    /// <summary>
    /// Finds the operator at which the record is split, or -1.
    /// </summary>
    /// <param name="record">The record.</param>
    /// <param name="start">The first position searched.</param>
    /// <param name="end">The position behind the last one searched.</param>
    private int FindOperator(string record, int start, int end)
    {
        // The order of the tests sets precedence: the first comparison or '&' wins outright, while
        // a sign or product operator hands off to a helper that may pick a later, looser operator.
        if (!isValid)
        {
            return -1;
        }
        for (int i = start; i < end; i++)
        {
            char ch = record[i];
            // Text between single quotes is skipped whole, so operators inside it are ignored; an
            // unmatched quote makes the record invalid.
            if (ch == '\'')
            {
                int ind = record.IndexOf('\'', i + 1);
                if (ind == -1)
                {
                    this.isValid = false;
                    return -1;
                }
                i = ind;
            }
            else if (ch == '<' || ch == '>' || ch == '=' || ch == '&')
            {
                return i;
            }
            else if (ch == '+' || ch == '-')
            {
                // Two arithmetic operators in a row, as in "1+-2", are rejected, and a sign
                // directly before a bracket is itself the split point.
                if (i < record.Length - 1)
                {
                    if (IsArithmetic(record[i + 1]))
                    {
                        this.isValid = false;
                        return -1;
                    }
                    if (record[i + 1] == '(')
                    {
                        return i;
                    }
                }
                // Otherwise the rightmost later sign or comparison is used: for "1+2-3" the '-' at
                // index 3 is returned, giving children "1+2" and "3".
                return FindLastComparison(record, i, end);
            }
            else if (ch == '*' || ch == '/')
            {
                // For '*' or '/' a later sign takes precedence: "2*3+4" splits at the '+' at index
                // 3.
                if (i < record.Length - 1 && IsArithmetic(record[i + 1]))
                {
                    this.isValid = false;
                    return -1;
                }
                return this.FindAfterProduct(record, i, end);
            }
            else if (ch == '^')
            {
                if (i < record.Length - 1 && IsArithmetic(record[i + 1]))
                {
                    this.isValid = false;
                    return -1;
                }
                // The search starts two positions after '^', skipping the exponent's first
                // character; a later sign or product wins, so "2^3*4" splits at '*', and with
                // neither present the split is at '^'.
                for (int j = i + 2; j < end; j++)
                {
                    if (record[j] == '+')
                    {
                        return this.CheckFollowing(record, j, end);
                    }
                    if (record[j] == '-')
                    {
                        if (this.CheckFollowing(record, j, end) == -1)
                        {
                            return -1;
                        }
                        return this.FindLastSign(record, j, end);
                    }
                    if (record[j] == '*' || record[j] == '/')
                    {
                        if (this.CheckFollowing(record, j, end) == -1)
                        {
                            return -1;
                        }
                        return this.FindAfterProduct(record, j, end);
                    }
                }
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Determines whether the character is an arithmetic operator.
    /// </summary>
    private static bool IsArithmetic(char ch)
    {
        return ch == '+' || ch == '-' || ch == '*' || ch == '/';
    }

    /// <summary>
    /// Finds the last sign or comparison behind the given position.
    /// </summary>
    private static int FindLastComparison(string record, int pos, int end)
    {
        // Scans backward from end-1 and stops before pos+2, so neither the sign at pos nor the
        // character after it is ever chosen; for "<=", ">=" and "<>" the first character's
        // position is returned so that SplitOperator reads both characters.
        for (int c = end - 1; c > pos + 1; c--)
        {
            if (record[c] == '+' || record[c] == '-' || record[c] == '<')
            {
                return c;
            }
            if (record[c] == '=')
            {
                if (record[c - 1] == '<' || record[c - 1] == '>')
                {
                    return c - 1;
                }
                return c;
            }
            if (record[c] == '>')
            {
                if (record[c - 1] == '<')
                {
                    return c - 1;
                }
                return c;
            }
        }
        return pos;
    }

    /// <summary>
    /// Finds a sign behind a product or quotient operator.
    /// </summary>
    private int FindAfterProduct(string record, int pos, int end)
    {
        // The first '+' after pos is taken at once, while the first '-' hands off to FindLastSign
        // for the rightmost sign; pos is returned when neither occurs.
        for (int j = pos + 2; j < end; j++)
        {
            if (record[j] == '+')
            {
                return this.CheckFollowing(record, j, end);
            }
            if (record[j] == '-')
            {
                if (this.CheckFollowing(record, j, end) == -1)
                {
                    return -1;
                }
                return this.FindLastSign(record, j, end);
            }
        }
        return pos;
    }

    /// <summary>
    /// Finds the last sign behind the given position.
    /// </summary>
    private int FindLastSign(string record, int pos, int end)
    {
        // Finds the rightmost '+' or '-' beyond pos+1, which splits left-associatively; pos is
        // returned when there is none.
        for (int k = end - 1; k > pos + 1; k--)
        {
            if (record[k] == '+' || record[k] == '-')
            {
                return this.CheckFollowing(record, k, end);
            }
        }
        return pos;
    }

    /// <summary>
    /// Checks that an operand follows the operator.
    /// </summary>
    private int CheckFollowing(string record, int pos, int end)
    {
        // Returns pos unchanged when an operand follows; an operator at the end of the range, as
        // in "1*2+", or one followed by another arithmetic operator clears isValid and returns -1.
        if (pos + 1 >= end || IsArithmetic(record[pos + 1]))
        {
            this.isValid = false;
            return -1;
        }
        return pos;
    }

    /// <summary>
    /// Splits function arguments at the commas outside of brackets.
    /// </summary>
    /// <param name="record">The argument list.</param>
    private string[] SplitArguments(string record)
    {
        // Only commas at bracket depth 0 split, so "A1,SUM(B1,C1)" gives "A1" and "SUM(B1,C1)";
        // commas inside double quotes are not recognised here and Parse rejoins them, and a
        // trailing comma yields a final empty argument.
        ArrayList list = new ArrayList();
        int depth = 0;
        int start = 0;
        for (int i = 0; i < record.Length; i++)
        {
            if (record[i] == ',')
            {
                if (depth == 0)
                {
                    list.Add(record.Substring(start, i - start));
                    start = i + 1;
                }
            }
            else if (record[i] == '(')
            {
                depth++;
            }
            else if (record[i] == ')')
            {
                depth--;
            }
        }
        list.Add(record.Substring(start));
        string[] args = new string[list.Count];
        for (int i = 0; i < list.Count; i++)
        {
            args[i] = ((string)list[i]).Trim();
        }
        return args;
    }

    /// <summary>
    /// Makes this node an operator and parses its operands.
    /// </summary>
    /// <param name="record">The record.</param>
    /// <param name="index">The position of the operator.</param>
    private void SplitOperator(string record, int index)
    {
        // "<>", "<=" and ">=" take two characters: "A1<=B1" split at index 2 gives value "<=" with
        // children "A1" and "B1".
        int length = 1;
        if (index + 1 < record.Length)
        {
            if (record[index] == '<' && (record[index + 1] == '>' || record[index + 1] == '='))
            {
                length = 2;
            }
            else if (record[index] == '>' && record[index + 1] == '=')
            {
                length = 2;
            }
        }
        this._value = record.Substring(index, length);
        this._type = TokenType.Operator;
        string lnode = record.Substring(0, index).Trim();
        string rnode = record.Substring(index + length, record.Length - index - length).Trim();
        // An empty side adds no child, so a leading sign as in "-5" gives one child "5"; otherwise
        // the left child comes before the right.
        if (lnode != "")
        {
            ReferenceParser child = new ReferenceParser(_parent);
            this.AddSibling(child);
            child.Parse(lnode);
        }
        if (rnode != "")
        {
            ReferenceParser child = new ReferenceParser(_parent);
            this.AddSibling(child);
            child.Parse(rnode);
        }
    }

    /// <summary>
    /// Validates the child nodes, then this node.
    /// </summary>
    internal void ValidateTree()
    {
        // Children are validated depth-first before this node, and each one sets only its own
        // flag.
        if (!isValid)
        {
            return;
        }
        if (_node != null && _node.Count != 0)
        {
            for (int i = 0; i < _node.Count; i++)
            {
                ReferenceParser child = (ReferenceParser)_node[i];
                child.ValidateTree();
                if (!isValid)
                {
                    break;
                }
            }
        }
        if (isValid)
        {
            this.ValidateNode();
        }
    }

    /// <summary>
    /// Checks the argument count of a known function, else the operand.
    /// </summary>
    private void ValidateNode()
    {
        // Empty values from empty records or arguments are not checked.
        if (string.IsNullOrEmpty(_value))
        {
            return;
        }
        // The table is built once, on first use, from the first 81 entries of
        // ExpressionParser.FUNCTIONS and is shared by every instance; a name's index is its
        // position in that array.
        if (_functionIndices == null)
        {
            Dictionary<String, Int32> table = new Dictionary<String, Int32>(81);
            for (int i = 0; i < 81; i++)
            {
                table.Add(ExpressionParser.FUNCTIONS[i], i);
            }
            _functionIndices = table;
        }
        int index;
        // Values not found in the table are checked as operands.
        if (!_functionIndices.TryGetValue(_value, out index))
        {
            this.AnalyseConstruct();
            return;
        }

        // count is the number of arguments or operands; each band of table indices allows an
        // inclusive range of counts, so index 20 needs exactly one child and indices 17 and 18 are
        // not checked.
        int count = _node == null ? 0 : _node.Count;
        int min;
        int max;
        if (index <= 1)
        {
            min = 1;
            max = 2;
        }
        else if (index <= 16)
        {
            min = 2;
            max = 2;
        }
        else if (index <= 18)
        {
            return;
        }
        else if (index <= 34)
        {
            min = 1;
            max = 1;
        }
        else if (index <= 44)
        {
            min = 1;
            max = 30;
        }
        else if (index <= 46)
        {
            min = 1;
            max = int.MaxValue;
        }
        else if (index <= 48)
        {
            min = 0;
            max = 1;
        }
        else if (index <= 63)
        {
            min = 3;
            max = 3;
        }
        else if (index <= 67)
        {
            min = 0;
            max = 0;
        }
        else if (index <= 71)
        {
            min = 3;
            max = 5;
        }
        else if (index <= 73)
        {
            min = 3;
            max = 4;
        }
        else if (index <= 76)
        {
            min = 2;
            max = 3;
        }
        else if (index <= 78)
        {
            min = 2;
            max = 30;
        }
        else if (index == 79)
        {
            min = 4;
            max = 4;
        }
        else if (index == 80)
        {
            min = 1;
            max = 2;
        }
        else
        {
            this.AnalyseConstruct();
            return;
        }
        // For example, index 50 with two children fails because exactly three are required.
        if (count < min || count > max)
        {
            this.isValid = false;
        }
    }

    /// <summary>
    /// Validates an operand: a string, a number, a cell or a range.
    /// </summary>
    private void AnalyseConstruct()
    {
        if (!isValid)
        {
            return;
        }
        // A value wrapped in double quotes is a string literal and is accepted.
        if (_value[0] == '"' && _value[_value.Length - 1] == '"')
        {
            return;
        }
        // Digits with at most one '.' form a number: "3.14" is accepted, "1.2.3" is rejected, and
        // "12A" leaves the loop and is checked as a reference.
        bool rb = true;
        int left = 0;
        for (int i = 0; i < _value.Length; i++)
        {
            if (_value[i] >= '0' && _value[i] <= '9')
            {
                continue;
            }
            if (_value[i] != '.')
            {
                rb = false;
                break;
            }
            left++;
            if (left > 1)
            {
                this.isValid = false;
                return;
            }
        }
        if (rb)
        {
            return;
        }
        // A colon marks a range, and anything else is a single reference.
        if (_value.IndexOf(':') == -1)
        {
            this.AnalyseConstruct(_value);
        }
        else
        {
            this.GetValue();
        }
    }

    /// <summary>
    /// Validates a range made of two references.
    /// </summary>
    private void GetValue()
    {
        if (!isValid)
        {
            return;
        }
        // Exactly two parts are required, as in "A1:B2", while "A1:B2:C3" is rejected; the second
        // part is checked only if the first passed.
        string[] s = _value.Split(':');
        if (s.Length == 2)
        {
            AnalyseConstruct(s[0]);
            if (isValid)
            {
                AnalyseConstruct(s[1]);
            }
        }
        else
        {
            this.isValid = false;
        }
    }

    /// <summary>
    /// Validates a reference that may name a sheet.
    /// </summary>
    /// <param name="record">The reference.</param>
    private void AnalyseConstruct(String record)
    {
        if (!isValid)
        {
            return;
        }
        // A '!' separates the sheet prefix from the cell, and more than one '!' is rejected;
        // because Parse uppercases leaves, the prefix is compared against each sheet name
        // converted to upper case.
        string[] s = record.Split('!');
        if (s.Length == 1)
        {
            this.AnalyseCell(record);
            return;
        }
        if (s.Length != 2)
        {
            this.isValid = false;
            return;
        }
        bool found = false;
        for (int i = 0; i < _parent.Count; i++)
        {
            if (s[0] == _parent.GetSheet(i).GetName().ToUpper())
            {
                found = true;
                break;
            }
        }
        if (!found)
        {
            this.isValid = false;
            return;
        }
        this.AnalyseCell(s[1]);
    }

    /// <summary>
    /// Validates a number or a cell reference.
    /// </summary>
    /// <param name="record">The operand.</param>
    private void AnalyseCell(String record)
    {
        // Uses the same number test as the operand check, so a plain number is also accepted after
        // a sheet prefix.
        bool rb = true;
        int left = 0;
        for (int i = 0; i < record.Length; i++)
        {
            if (record[i] >= '0' && record[i] <= '9')
            {
                continue;
            }
            if (record[i] != '.')
            {
                rb = false;
                break;
            }
            left++;
            if (left > 1)
            {
                this.isValid = false;
                return;
            }
        }
        if (rb)
        {
            return;
        }
        this.AnalyseValidName(record);
    }

    /// <summary>
    /// Analyses the name with valid or not.
    /// </summary>
    /// <param name="reference">Name reference.</param>
    private void AnalyseValidName(String reference)
    {
        Match m;
        uint ind1;
        uint ind2;
        int ind3;
        int i;

        if (!this.isValid)
        {
            return;
        }
        // A reference containing ExpressionParser.SPLIT must match the RN pattern, ignoring case;
        // every SPLIT occurrence is then removed before the letter and digit checks.
        if (reference.IndexOf(ExpressionParser.SPLIT) != -1)
        {
            m = Regex.Match(reference, ExpressionParser.RN, RegexOptions.IgnoreCase);
            if (m.Success)
            {
                reference = reference.Replace(ExpressionParser.SPLIT, null);
            }
            else
            {
                this.isValid = false;
                return;
            }
        }
        if (!char.IsLetter(reference[0]))
        {
            this.isValid = false;
            return;
        }
        if (reference.Length == 1)
        {
            return;
        }
        // Two letters must be followed only by digits; the column value for "AB" is 1*26+1=27,
        // "IV" gives 255 and passes, and "IW" gives 256 and fails; two letters with no row are
        // accepted.
        if (char.IsLetter(reference, 1))
        {
            if (reference.Length == 2)
            {
                return;
            }
            for (i = 2; i < reference.Length; i++)
            {
                if (char.IsDigit(reference, i))
                {
                    continue;
                }
                this.isValid = false;
                return;
            }
            ind2 = ((uint)((reference[0] - 'A' + 1) * 26 + reference[1] - 'A'));
            if (ind2 == 0 || ind2 > 255)
            {
                this.isValid = false;
                return;
            }
            try
            {
                // The row must lie from 1 to 65536; a parse failure such as overflow is caught and
                // marks the reference invalid.
                ind3 = int.Parse(reference.Substring(2));
                if (ind3 < 1)
                {
                    this.isValid = false;
                    return;
                }
                if (ind3 > 65536)
                {
                    this.isValid = false;
                    return;
                }
            }
            catch
            {
                this.isValid = false;
                return;
            }
            return;
        }
        // A single letter must be followed by a digit; for "B7" the letter index is 1 and the row
        // is 7, while "B7X" makes int.Parse throw and is rejected.
        if (!char.IsDigit(reference, 1))
        {
            this.isValid = false;
            return;
        }
        ind1 = ((uint)(reference[0] - 'A'));
        if (ind1 > 255)
        {
            this.isValid = false;
            return;
        }
        try
        {
            ind3 = int.Parse(reference.Substring(1));
            if (ind3 < 1)
            {
                this.isValid = false;
                return;
            }
            if (ind3 > 65536)
            {
                this.isValid = false;
                return;
            }
        }
        catch
        {
            this.isValid = false;
            return;
        }
    }
    #endregion

    #region Private Enumeration
    /// <summary>
    /// Node is the default kind for leaves; SplitOperator and the bracket-group case set Operator,
    /// and the call case sets Function, which sends the next Parse into the argument branch.
    /// </summary>
    enum TokenType
    {
        Node,
        Operator,
        Function
    }
    #endregion
}
