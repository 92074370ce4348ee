/*
 * Turns formula text into a tree of FormulaNode objects. Parse scans the characters once,
 * collecting operand text in a StringBuilder and handing it to a NodeList at each operator,
 * separator or significant space. Helper readers consume string literals, quoted names, bracketed
 * parts, error literals and array constants, and return the index of the last character they used,
 * so the caller's loop resumes just after it. A '(' starts ParseFunction, which recurses for
 * nested parentheses and builds each argument separately. BuildNode then folds the flat node
 * sequence into a tree by splitting at operators according to their raq value, and parse errors
 * are thrown as RecordException with ErrorCode.InvalidFormula.
 */
using System;
using System.Collections;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaParser2 {
    /// <summary>
    /// Read only by IsUnregisteredName, which looks names up in the collection returned by
    /// context.tbv().
    /// </summary>
    private SheetContext3 context;
    /// <summary>
    /// Shared by all instances, set once in the static constructor, and used as the message of
    /// every InvalidFormula error except the ragged-array one in ReadArray.
    /// </summary>
    private static string errorMessage;

    internal FormulaParser2(SheetContext3 sheetContext) {
        context = sheetContext;
    }

    /// <summary>
    /// Scans formula from position to the end and returns the root node: null when nothing was
    /// collected, the single node when only one was, otherwise the tree from BuildNode. Operand
    /// characters build up in token, and each operator case passes token to nodes.araz together
    /// with an operator text, an integer and either a FormulaTokens code or a bool.
    /// </summary>
    internal FormulaNode Parse(string formula, int position) {
        // Key passed to RecordTableEnumerator.b for every operator text in this method; it stays 4
        // throughout.
        int textKey = 4;
        NodeList nodes = new NodeList();
        char[] chars = formula.ToCharArray();
        StringBuilder token = new StringBuilder();
        for (; position < chars.Length; position++) {
            char ch = chars[position];
            // Characters after '>' in code order, such as letters, '?', '_' and ']', are checked
            // here first. Apart from '[', '^' and '{', they join the current token, and continue
            // skips the switch below.
            if (ch > '>') {
                if (ch == '[') {
                    // Copies the whole bracketed run, nested brackets included, into token, and
                    // resumes after its closing ']'.
                    position = ReadBracketed(token, chars, position);
                } else if (ch == '^') {
                    nodes.araz(token, RecordTableEnumerator.b("", textKey), 5, FormulaTokens.audh);
                } else if (ch == '{') {
                    // An array constant must start a fresh operand, so text already pending before
                    // '{', as in "A{1}", is an error.
                    if (token.Length != 0) {
                        throw new RecordException(ErrorCode.InvalidFormula, errorMessage);
                    }
                    FormulaNode array = new FormulaNode();
                    position = ReadArray(array, chars, position);
                    nodes.araz(array);
                } else {
                    token.Append(chars[position]);
                }
                continue;
            }
            switch (ch) {
            // Line breaks are dropped everywhere outside literals.
            case '\n':
            case '\r':
                break;
            case ' ': {
                // A run of spaces counts once.
                int next = position + 1;
                while (next < chars.Length && chars[next] == ' ') {
                    next++;
                }
                // The run becomes a node with integer 15 only between two operands; at the start,
                // at the end, or next to any IsOperatorChar character it is ignored. In "A1:A3
                // A2:B2" the space is kept, while in "1 + 2" both spaces are dropped because each
                // touches '+'.
                bool ignored = position == 0 || IsOperatorChar(chars[position - 1])
                    || next == chars.Length || IsOperatorChar(chars[next]);
                if (!ignored) {
                    nodes.araz(token, RecordTableEnumerator.b("", textKey), 15, (byte[])null);
                }
                // Leaves position on the last space so the loop's increment lands on the first
                // non-space character.
                position = next - 1;
                break;
            }
            case '"':
                // The literal, with its quotes, is appended to token, and position ends on the
                // closing quote.
                position = ReadStringLiteral(chars, token, position);
                break;
            case '#':
                // A '#' inside an operand is ordinary text; only at the start of an operand is it
                // read as an error literal.
                if (token.Length != 0) {
                    token.Append(chars[position]);
                } else {
                    position = ReadErrorLiteral(token, chars, position);
                }
                break;
            case '%':
                // The percent sign is handed to nodes.arba along with the pending token, and a
                // false result is a formula error.
                if (!nodes.arba(token)) {
                    throw new RecordException(ErrorCode.InvalidFormula, errorMessage);
                }
                break;
            case '&':
                nodes.araz(token, RecordTableEnumerator.b("", textKey), 2, FormulaTokens.audi);
                break;
            case '\'':
                position = ReadQuotedName(chars, token, position);
                break;
            case '(': {
                FormulaNode group = new FormulaNode();
                // With text pending in token, the parentheses are a function call named by that
                // text; with none, they form a plain group.
                position = ParseFunction(group, token, chars, position);
                nodes.araz(group);
                break;
            }
            case '*':
                nodes.araz(token, RecordTableEnumerator.b("", textKey), 4, FormulaTokens.audf);
                break;
            case '+':
                // In a number such as "1E+5" the '+' is an exponent sign, so it is neither added
                // as an operator nor appended, and the token reads "1E5".
                if (!IsExponent(chars, position)) {
                    nodes.araz(token, RecordTableEnumerator.b("", textKey), true);
                }
                break;
            case ',':
                nodes.araz(token, RecordTableEnumerator.b("", textKey), 9, (byte[])null);
                break;
            case '-':
                // For "1E-5" the '-' stays in the token, keeping the number whole.
                if (IsExponent(chars, position)) {
                    token.Append(chars[position]);
                } else {
                    nodes.araz(token, RecordTableEnumerator.b("", textKey), false);
                }
                break;
            case '/':
                nodes.araz(token, RecordTableEnumerator.b("", textKey), 4, FormulaTokens.audg);
                break;
            case ':':
                // A colon becomes a separate node with integer 17 when no operand precedes it or
                // when IsUnregisteredName returns true; otherwise it stays inside the token, so
                // "A1:B2" remains one operand.
                if (token.Length == 0 || IsUnregisteredName(chars, position, token)) {
                    nodes.araz(token, RecordTableEnumerator.b("", textKey), 17, (byte[])null);
                } else {
                    token.Append(chars[position]);
                }
                break;
            case '<':
                // Two-character comparisons are recognised by peeking one character ahead, and
                // position++ consumes the second character.
                if (position + 1 != chars.Length) {
                    char following = chars[position + 1];
                    if (following == '=') {
                        nodes.araz(token, RecordTableEnumerator.b("", textKey), 1, FormulaTokens.audk);
                        position++;
                    } else if (following == '>') {
                        nodes.araz(token, RecordTableEnumerator.b("", textKey), 1, FormulaTokens.audo);
                        position++;
                    } else {
                        nodes.araz(token, RecordTableEnumerator.b("", textKey), 1, FormulaTokens.audj);
                    }
                }
                break;
            case '=':
                nodes.araz(token, RecordTableEnumerator.b("", textKey), 1, FormulaTokens.audl);
                break;
            case '>':
                // '>=' takes two characters; a lone '>', including one at the very end, is a
                // single-character operator.
                if (position + 1 != chars.Length && chars[position + 1] == '=') {
                    nodes.araz(token, RecordTableEnumerator.b("", textKey), 1, FormulaTokens.audm);
                    position++;
                } else {
                    nodes.araz(token, RecordTableEnumerator.b("", textKey), 1, FormulaTokens.audn);
                }
                break;
            default:
                token.Append(chars[position]);
                break;
            }
        }
        // Text still pending at the end becomes the last operand.
        if (token.Length != 0) {
            nodes.araz(token);
        }
        switch (nodes.Count) {
        case 0:
            return null;
        case 1:
            return nodes.araz(0);
        }
        FormulaNode[] items = new FormulaNode[nodes.Count];
        for (int i = 0; i < items.Length; i++) {
            items[i] = nodes.araz(i);
        }
        // Folding starts with priority 1 over the whole range.
        return this.BuildNode(items, 0, items.Length - 1, 1);
    }

    /// <summary>
    /// Characters treated as operators when deciding whether a space run is significant; the set
    /// includes the space itself and both parentheses.
    /// </summary>
    private static bool IsOperatorChar(char ch) {
        switch (ch) {
        case ' ':
        case '%':
        case '&':
        case '(':
        case ')':
        case '*':
        case '+':
        case ',':
        case '-':
        case '/':
        case ':':
        case '<':
        case '=':
        case '>':
        case '^':
            return true;
        }
        return false;
    }

    /// <summary>
    /// True only at position 2 or later, when the previous character is 'E' or 'e' and the one
    /// before it is a digit. For "2E-3" at position 2, chars[1] is 'E' and chars[0] is '2', so it
    /// returns true; at position 1 it returns false because position - 1 is not above 0.
    /// </summary>
    private static bool IsExponent(char[] chars, int position) {
        if (position - 1 <= 0) {
            return false;
        }
        char previous = chars[position - 1];
        if (previous == 'E' || previous == 'e') {
            return char.IsDigit(chars[position - 2]);
        }
        return false;
    }

    /// <summary>
    /// Appends everything from the opening '[' through its matching ']' to token and returns the
    /// index of that ']'. depth tracks nesting, so "[a[b]]" ends at the second ']' as depth goes 1,
    /// 2, 1, 0. String literals and quoted names are copied by their own readers, so a ']' inside
    /// them does not close the bracket. If no match is found, it returns chars.Length.
    /// </summary>
    private int ReadBracketed(StringBuilder token, char[] chars, int position) {
        int depth = 1;
        token.Append(chars[position]);
        for (position++; position < chars.Length; position++) {
            char ch = chars[position];
            if (ch == '"') {
                position = ReadStringLiteral(chars, token, position);
            } else if (ch == '\'') {
                position = this.ReadQuotedName(chars, token, position);
            } else if (ch == '[') {
                token.Append(chars[position]);
                depth++;
            } else if (ch == ']') {
                token.Append(chars[position]);
                depth--;
                if (depth == 0) {
                    return position;
                }
            } else {
                token.Append(chars[position]);
            }
        }
        return position;
    }

    /// <summary>
    /// Reads an error literal starting at the '#' at position and checks each expected character.
    /// It accepts #REF!, #VALUE!, #DIV/0!, #N/A, #NAME?, #NULL! and #NUM!, and anything else
    /// throws. For each one it appends the same text from RecordTableEnumerator.b with key 2 rather
    /// than the characters read, and returns the index of the literal's last character, such as
    /// position + 3 for "#N/A".
    /// </summary>
    private int ReadErrorLiteral(StringBuilder token, char[] chars, int position) {
        int textKey = 2;
        char first = chars[position + 1];
        // Branches first on the letter after '#': 'R' and 'V' sort above 'N' and are handled here,
        // while 'D' and 'N' are handled below.
        if (first > 'N') {
            if (first == 'R') {
                if (chars[position + 2] != 'E' || chars[position + 3] != 'F' || chars[position + 4] != '!') {
                    throw new RecordException(ErrorCode.InvalidFormula, errorMessage);
                }
                token.Append(RecordTableEnumerator.b("", textKey));
                position += 4;
                return position;
            }
            if (first == 'V') {
                if (chars[position + 2] != 'A' || chars[position + 3] != 'L' || chars[position + 4] != 'U'
                    || chars[position + 5] != 'E' || chars[position + 6] != '!') {
                    throw new RecordException(ErrorCode.InvalidFormula, errorMessage);
                }
                token.Append(RecordTableEnumerator.b("", textKey));
                position += 6;
                return position;
            }
            throw new RecordException(ErrorCode.InvalidFormula, errorMessage);
        }
        if (first == 'D') {
            if (chars[position + 2] != 'I' || chars[position + 3] != 'V' || chars[position + 4] != '/'
                || chars[position + 5] != '0' || chars[position + 6] != '!') {
                throw new RecordException(ErrorCode.InvalidFormula, errorMessage);
            }
            token.Append(RecordTableEnumerator.b("", textKey));
            position += 6;
            return position;
        }
        if (first == 'N') {
            char second = chars[position + 2];
            if (second == '/') {
                if (chars[position + 3] != 'A') {
                    throw new RecordException(ErrorCode.InvalidFormula, errorMessage);
                }
                token.Append(RecordTableEnumerator.b("", textKey));
                position += 3;
                return position;
            }
            if (second == 'A') {
                if (chars[position + 3] != 'M' || chars[position + 4] != 'E' || chars[position + 5] != '?') {
                    throw new RecordException(ErrorCode.InvalidFormula, errorMessage);
                }
                token.Append(RecordTableEnumerator.b("", textKey));
                position += 5;
                return position;
            }
            if (second == 'U') {
                // #NULL! is tried before #NUM!, since both begin with "#NU".
                if (chars[position + 3] == 'L' && chars[position + 4] == 'L' && chars[position + 5] == '!') {
                    token.Append(RecordTableEnumerator.b("", textKey));
                    position += 5;
                    return position;
                }
                if (chars[position + 3] != 'M' || chars[position + 4] != '!') {
                    throw new RecordException(ErrorCode.InvalidFormula, errorMessage);
                }
                token.Append(RecordTableEnumerator.b("", textKey));
                position += 4;
                return position;
            }
        }
        throw new RecordException(ErrorCode.InvalidFormula, errorMessage);
    }

    /// <summary>
    /// Builds an array-constant node from the '{' at position and returns the index where
    /// ReadArrayRows stopped. Every row must have as many cells as the first, so "{1,2;3,4}" gives
    /// a 2 by 2 grid, while "{1,2;3}" throws with the text from key 6. Each cell becomes its own
    /// Value node holding the raw cell text, and the grid is stored on node through ras.
    /// </summary>
    private int ReadArray(FormulaNode node, char[] chars, int position) {
        int textKey = 6;
        ArrayList rows = new ArrayList();
        position = this.ReadArrayRows(rows, chars, position);
        // -1 marks that no row width has been seen yet.
        int width = -1;
        for (int i = 0; i < rows.Count; i++) {
            ArrayList row = (ArrayList)rows[i];
            if (width == -1) {
                width = row.Count;
            } else if (row.Count != width) {
                throw new RecordException(ErrorCode.InvalidFormula, RecordTableEnumerator.b("", textKey));
            }
        }
        node.rat(RecordTableEnumerator.b("", textKey));
        node.ras(NodeKind.Array);
        FormulaNode[][] cells = new FormulaNode[rows.Count][];
        for (int i = 0; i < cells.Length; i++) {
            ArrayList row = (ArrayList)rows[i];
            cells[i] = new FormulaNode[row.Count];
            for (int j = 0; j < row.Count; j++) {
                string text = (string)row[j];
                FormulaNode cell = new FormulaNode();
                cell.ras(node);
                cell.rat(text);
                cell.ras(NodeKind.Value);
                cells[i][j] = cell;
            }
        }
        node.ras(cells);
        return position;
    }

    /// <summary>
    /// Splits the text after '{' into rows of cell strings: ',' ends a cell, ';' ends a cell and
    /// its row, and '}' ends the last cell and returns its own index. Cell text is not trimmed and
    /// line breaks are skipped. String literals and quoted names are copied whole, so their commas
    /// and semicolons stay in the cell. For example, "{1,2;3}" yields rows ["1","2"] and ["3"].
    /// </summary>
    private int ReadArrayRows(ArrayList rows, char[] chars, int position) {
        ArrayList row = new ArrayList();
        rows.Add(row);
        StringBuilder cell = new StringBuilder();
        for (position++; position < chars.Length; position++) {
            char ch = chars[position];
            switch (ch) {
            case '\n':
            case '\r':
                break;
            case '"':
                position = ReadStringLiteral(chars, cell, position);
                break;
            case '\'':
                position = this.ReadQuotedName(chars, cell, position);
                break;
            case ',':
                row.Add(cell.ToString());
                // Empties the builder for the next cell.
                cell.Remove(0, cell.Length);
                break;
            case ';':
                row.Add(cell.ToString());
                cell.Remove(0, cell.Length);
                row = new ArrayList();
                rows.Add(row);
                break;
            case '}':
                row.Add(cell.ToString());
                cell.Remove(0, cell.Length);
                return position;
            default:
                cell.Append(chars[position]);
                break;
            }
        }
        return position;
    }

    /// <summary>
    /// Reads from the '(' at position to its matching ')' and returns the index of that ')'.
    /// Pending name text makes node a Function whose rat text is the upper-cased name, with the
    /// original spelling kept in ral; name is then emptied so the caller's operand does not repeat
    /// it. Without a name, node is a Group. Each comma-separated argument is tokenised the way
    /// Parse does, turned into a tree by BuildTree and added to node through rat, and nested
    /// parentheses recurse.
    /// </summary>
    private int ParseFunction(FormulaNode node, StringBuilder name, char[] chars, int position) {
        int textKey = 14;
        if (name.Length != 0) {
            node.ras(NodeKind.Function);
            node.rat(name.ToString().ToUpper());
            node.ral = name.ToString();
            name.Remove(0, name.Length);
        } else {
            node.rat(RecordTableEnumerator.b("", textKey));
            node.ras(NodeKind.Group);
        }
        NodeList items = new NodeList();
        StringBuilder token = new StringBuilder();
        // skipped counts the characters consumed by space runs since argumentStart, which holds
        // the index of the '(' or the latest ','. Together they detect an argument that is empty
        // apart from spaces.
        int skipped = 0;
        int argumentStart = position;
        for (position++; position < chars.Length; position++) {
            char ch = chars[position];
            if (ch > '>') {
                if (ch == '[') {
                    position = ReadBracketed(token, chars, position);
                } else if (ch == '^') {
                    items.araz(token, RecordTableEnumerator.b("", textKey), 5, FormulaTokens.audh);
                } else if (ch == '{') {
                    if (token.Length != 0) {
                        throw new RecordException(ErrorCode.InvalidFormula, errorMessage);
                    }
                    FormulaNode array = new FormulaNode();
                    position = this.ReadArray(array, chars, position);
                    items.araz(array);
                } else {
                    token.Append(chars[position]);
                }
                continue;
            }
            if (ch == ')') {
                // A closing parenthesis right after a comma, spaces aside, adds an empty Value
                // argument, so "F(1,)" has two arguments. The chars[argumentStart] == ',' test
                // keeps "F()" from getting one, because there argumentStart is the '('.
                if (token.Length == 0 && argumentStart + skipped + 1 == position && chars[argumentStart] == ',') {
                    FormulaNode emptyArgument = new FormulaNode();
                    emptyArgument.ras(NodeKind.Value);
                    node.rat(emptyArgument);
                } else {
                    if (token.Length != 0) {
                        items.araz(token);
                    }
                    if (items.Count != 0) {
                        node.rat(this.BuildTree(items));
                    }
                }
                break;
            }
            switch (ch) {
            case '\n':
            case '\r':
                break;
            case ' ': {
                int current = position;
                int previous = position - 1;
                // Line breaks just before the space are stepped back over, so the operator check
                // below sees the real previous character and skipped includes them.
                while (previous >= 0 && (chars[previous] == '\r' || chars[previous] == '\n')) {
                    position--;
                    previous--;
                }
                int next = current + 1;
                // The run ahead absorbs spaces and line breaks alike.
                while (next < chars.Length && (chars[next] == ' ' || chars[next] == '\r' || chars[next] == '\n')) {
                    next++;
                }
                // In "F(1, ,2)" the ',' is at 3 and the space at 4, so skipped becomes 1, and the
                // ',' at 5 passes 3 + 1 + 1 == 5, adding an empty argument.
                skipped += next - position;
                bool ignored = position == 0 || IsOperatorChar(chars[position - 1])
                    || next == chars.Length || IsOperatorChar(chars[next]);
                if (!ignored) {
                    items.araz(token, RecordTableEnumerator.b("", textKey), 15, (byte[])null);
                }
                position = next - 1;
                break;
            }
            case '"':
                position = ReadStringLiteral(chars, token, position);
                break;
            case '#':
                if (token.Length != 0) {
                    token.Append(chars[position]);
                } else {
                    position = this.ReadErrorLiteral(token, chars, position);
                }
                break;
            case '%':
                if (!items.arba(token)) {
                    throw new RecordException(ErrorCode.InvalidFormula, errorMessage);
                }
                break;
            case '&':
                items.araz(token, RecordTableEnumerator.b("", textKey), 2, FormulaTokens.audi);
                break;
            case '\'':
                position = this.ReadQuotedName(chars, token, position);
                break;
            case '(': {
                FormulaNode inner = new FormulaNode();
                position = this.ParseFunction(inner, token, chars, position);
                items.araz(inner);
                break;
            }
            case '*':
                items.araz(token, RecordTableEnumerator.b("", textKey), 4, FormulaTokens.audf);
                break;
            case '+':
                if (!IsExponent(chars, position)) {
                    items.araz(token, RecordTableEnumerator.b("", textKey), true);
                }
                break;
            case ',':
                // Trace for "F(1,,2)": the first ',' at 3 flushes "1" as an argument. The second,
                // at 4, finds token empty and 3 + 0 + 1 == 4, so an empty Value argument is added.
                // Then "2" is flushed at the ')'.
                if (token.Length == 0 && argumentStart + skipped + 1 == position) {
                    FormulaNode emptyArgument = new FormulaNode();
                    emptyArgument.ras(NodeKind.Value);
                    node.rat(emptyArgument);
                } else {
                    if (token.Length != 0) {
                        items.araz(token);
                    }
                    if (items.Count != 0) {
                        node.rat(this.BuildTree(items));
                        // items is cleared only after an argument tree has been built, so the next
                        // argument starts empty.
                        items.Clear();
                    }
                }
                // Each comma restarts the empty-argument bookkeeping.
                argumentStart = position;
                skipped = 0;
                break;
            case '-':
                if (IsExponent(chars, position)) {
                    token.Append(chars[position]);
                } else {
                    items.araz(token, RecordTableEnumerator.b("", textKey), false);
                }
                break;
            case '/':
                items.araz(token, RecordTableEnumerator.b("", textKey), 4, FormulaTokens.audg);
                break;
            case ':':
                if (token.Length == 0 || this.IsUnregisteredName(chars, position, token)) {
                    items.araz(token, RecordTableEnumerator.b("", textKey), 17, (byte[])null);
                } else {
                    token.Append(chars[position]);
                }
                break;
            case '<':
                if (position + 1 != chars.Length) {
                    char following = chars[position + 1];
                    if (following == '=') {
                        items.araz(token, RecordTableEnumerator.b("", textKey), 1, FormulaTokens.audk);
                        position++;
                    } else if (following == '>') {
                        items.araz(token, RecordTableEnumerator.b("", textKey), 1, FormulaTokens.audo);
                        position++;
                    } else {
                        items.araz(token, RecordTableEnumerator.b("", textKey), 1, FormulaTokens.audj);
                    }
                }
                break;
            case '=':
                items.araz(token, RecordTableEnumerator.b("", textKey), 1, FormulaTokens.audl);
                break;
            case '>':
                if (position + 1 != chars.Length && chars[position + 1] == '=') {
                    items.araz(token, RecordTableEnumerator.b("", textKey), 1, FormulaTokens.audm);
                    position++;
                } else {
                    items.araz(token, RecordTableEnumerator.b("", textKey), 1, FormulaTokens.audn);
                }
                break;
            default:
                token.Append(chars[position]);
                break;
            }
        }
        // A group with exactly one child, as in "(1+2)", is relabelled as a Value node; groups
        // with more children and all function calls keep their kind.
        if (node.rax() == NodeKind.Group && node.rat().Count == 1) {
            node.ras(NodeKind.Value);
        }
        return position;
    }

    /// <summary>
    /// Decides whether a ':' at position is split off as an operator by looking ahead from the
    /// colon. An operator, ')', '{' or '}' met first returns false, which keeps the colon in the
    /// token, and '"', '(' or another ':' returns true. '!' or a quote returns true only when the
    /// upper-cased text before the colon has no entry in context.tbv(). Reaching the end returns
    /// false, so "A1:B2" stays one token, while "Sheet1:Sheet2!A1" depends on whether "SHEET1" is
    /// found.
    /// </summary>
    internal bool IsUnregisteredName(char[] chars, int position, StringBuilder name) {
        for (position++; position < chars.Length; position++) {
            switch (chars[position]) {
            case ' ':
            case '%':
            case '&':
            case ')':
            case '*':
            case '+':
            case ',':
            case '-':
            case '/':
            case '<':
            case '=':
            case '>':
            case '^':
            case '{':
            case '}':
                return false;
            case '!':
            case '\'':
                return context.tbv()[name.ToString().ToUpper()] == null;
            case '"':
            case '(':
            case ':':
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Copies a single-quoted name, starting at the quote at position, into name and returns the
    /// index of its closing quote, or chars.Length if there is none. A doubled quote inside is kept
    /// as a single quote and does not end the name, so "'a''b'!A1" appends the five characters
    /// 'a'b' and returns 5. When the quote is followed by a '#' that does not begin "REF", position
    /// comes back unchanged and nothing is appended, so the caller moves on to the '#' itself.
    /// </summary>
    internal int ReadQuotedName(char[] chars, StringBuilder name, int position) {
        if (chars[position + 1] == '#') {
            if (chars[position + 2] != 'R') {
                return position;
            }
            if (chars[position + 3] != 'E') {
                return position;
            }
            if (chars[position + 4] != 'F') {
                return position;
            }
        }
        name.Append(chars[position]);
        position++;
        while (position < chars.Length) {
            name.Append(chars[position]);
            if (chars[position] == '\'') {
                if (position + 1 == chars.Length || chars[position + 1] != '\'') {
                    return position;
                }
                position++;
            }
            position++;
        }
        return position;
    }

    /// <summary>
    /// Copies a double-quoted literal, both quotes included, into text and returns the index of the
    /// closing quote. A doubled quote inside is appended once and skipped, so "a""b" becomes "a"b"
    /// in text. A literal with no closing quote throws, because the loop then ends at chars.Length.
    /// </summary>
    internal int ReadStringLiteral(char[] chars, StringBuilder text, int position) {
        text.Append(chars[position]);
        position++;
        while (position < chars.Length) {
            text.Append(chars[position]);
            if (chars[position] == '"') {
                if (position + 1 == chars.Length || chars[position + 1] != '"') {
                    break;
                }
                position++;
            }
            position++;
        }
        if (position == chars.Length) {
            throw new RecordException(ErrorCode.InvalidFormula, errorMessage);
        }
        return position;
    }

    /// <summary>
    /// Applies the same folding that Parse uses on its own list: null for no nodes, the node itself
    /// for one, and BuildNode over the whole range otherwise. ParseFunction calls it once for each
    /// argument.
    /// </summary>
    internal FormulaNode BuildTree(NodeList nodes) {
        switch (nodes.Count) {
        case 0:
            return null;
        case 1:
            return nodes.araz(0);
        }
        FormulaNode[] items = new FormulaNode[nodes.Count];
        for (int i = 0; i < items.Length; i++) {
            items[i] = nodes.araz(i);
        }
        return this.BuildNode(items, 0, items.Length - 1, 1);
    }

    /// <summary>
    /// Returns the subtree for nodes[start..end], scanning right to left for Operator nodes. It
    /// stops at the first whose raq equals priority, and otherwise keeps the rightmost one with the
    /// smallest raq. That node becomes the root, and each side is built recursively with the chosen
    /// raq as its priority, or attached directly when only one node remains there. With no operator
    /// in range it returns nodes[start]. For [A, op1, B, op2, C] with raq 2 and 4 and priority 1,
    /// op1 is chosen, A goes left, and BuildNode(2, 4, 2) builds op2 over B and C.
    /// </summary>
    internal FormulaNode BuildNode(FormulaNode[] nodes, int start, int end, int priority) {
        // Starts at 255 so that the first operator met with a smaller raq replaces it.
        int lowest = 255;
        int index = -1;
        for (int i = end; i >= start; i--) {
            FormulaNode candidate = nodes[i];
            if (candidate.rax() != NodeKind.Operator) {
                continue;
            }
            // An exact match with the caller's priority ends the search at once.
            if (candidate.raq == priority) {
                lowest = priority;
                index = i;
                break;
            }
            // The strict comparison, made while moving leftwards, keeps the rightmost of several
            // equal lowest values.
            if (candidate.raq < lowest) {
                lowest = candidate.raq;
                index = i;
            }
        }
        if (index == -1) {
            return nodes[start];
        }
        FormulaNode result = nodes[index];
        if (index - 1 != start) {
            result.rat(this.BuildNode(nodes, start, index - 1, lowest));
        } else {
            result.rat(nodes[index - 1]);
        }
        if (index + 1 != end) {
            result.rat(this.BuildNode(nodes, index + 1, end, lowest));
        } else {
            result.rat(nodes[index + 1]);
        }
        return result;
    }

    /// <summary>
    /// Fills errorMessage once, before any parser method runs.
    /// </summary>
    static FormulaParser2() {
        errorMessage = RecordTableEnumerator.b("", 17);
    }
}
