/// <summary>
/// Splits a formula string into a stream of LabeledValue tokens, one per ReadToken call, reading
/// characters through the TextParser base class over a StringReader. ReadToken clears the shared
/// Buffer, looks at the current character (and, for comparison operators, the next one) and sends
/// control to a Read method that consumes the token's characters into Buffer, builds a token
/// labeled with that text and stores it in LastToken. Helper readers called with createToken false
/// (digits, exponents, escapes, the exclamation mark) only extend or rewrite Buffer, and the
/// calling reader builds the token afterwards. Whitespace leaves LastToken null, so ReadToken loops
/// until it has a real token or reaches end of input. Character classes for names, quoted names and
/// strings are five 128-bit sets built once in the static constructor.
/// </summary>
internal class FormulaTokenizer : TextParser {
    /// <summary>
    /// Each Low/High pair is the two 64-bit halves handed to a BitSet128 in the static constructor;
    /// the class reads them only there.
    /// </summary>
    private const long IdentifierStartLow = 107374168319L;
    private const long IdentifierStartHigh = -4035225267466141697L;
    private const long IdentifierPartLow = 288019377293347071L;
    private const long IdentifierPartHigh = -4035225267466141697L;
    private const long QuotedNameLow = -549755813889L;
    private const long QuotedNameHigh = -1L;
    private const long EscapeLow = 17179869184L;
    private const long EscapeHigh = 5700160604602368L;
    private const long StringLow = -17179869185L;
    private const long StringHigh = -268435457L;
    /// <summary>
    /// Character classes tested with ContainsBit: IdentifierStart and IdentifierPart drive
    /// ReadName, QuotedNameChars drives ReadQuotedName, and EscapeChars with StringChars drive
    /// ReadString.
    /// </summary>
    private static readonly BitSet128 IdentifierStart;
    private static readonly BitSet128 IdentifierPart;
    private static readonly BitSet128 QuotedNameChars;
    private static readonly BitSet128 EscapeChars;
    private static readonly BitSet128 StringChars;
    /// <summary>
    /// The formula text is wrapped in a StringReader, so the base class reads it one character at a
    /// time with Current and Next lookahead.
    /// </summary>
    public FormulaTokenizer(string formula) : base(new System.IO.StringReader(formula)) {
        int key = 10;
        // Registers two keyword entries with token codes 4 and 5; ReadName hands its chosen code
        // to LookupKeyword, which has these entries to consult.
        Keywords.Add(Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", key), 4);
        Keywords.Add(Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", key), 5);
    }
    /// <summary>
    /// Returns the next token, skipping any whitespace in front of it; at end of input it returns
    /// the token built with code 1, and each later call sees the same end character again.
    /// </summary>
    public override LabeledValue ReadToken() {
        int errorKey = 4;
        while (true) {
            // Clearing Buffer at each pass means every Read method records start as 0 here and the
            // label holds only this token's text, not leftover whitespace.
            ClearBuffer();
            // The switch dispatches on the first character alone; digits and a leading '.' go to
            // ReadNumber, so ".5" is read as a number.
            char current = Current;
            switch (current) {
            case '\t':
            case '\n':
            case '\r':
            case ' ':
                ReadWhitespace(true);
                break;
            case '"':
                ReadString(true);
                break;
            case '%':
                ReadPercent(true);
                break;
            case '&':
                ReadAmpersand(true);
                break;
            case '\'':
                ReadQuotedName(true);
                break;
            case '(':
                ReadOpenParen(true);
                break;
            case ')':
                ReadCloseParen(true);
                break;
            case '*':
                ReadMultiply(true);
                break;
            case '+':
                ReadPlus(true);
                break;
            case ',':
                ReadComma(true);
                break;
            case '-':
                ReadMinus(true);
                break;
            case '.':
            case '0':
            case '1':
            case '2':
            case '3':
            case '4':
            case '5':
            case '6':
            case '7':
            case '8':
            case '9':
                ReadNumber(true);
                break;
            case '/':
                ReadDivide(true);
                break;
            case ':':
                ReadColon(true);
                break;
            case ';':
                ReadSemicolon(true);
                break;
            case '=':
                ReadEqual(true);
                break;
            case '^':
                ReadCaret(true);
                break;
            case '{':
                ReadOpenBrace(true);
                break;
            case '}':
                ReadCloseBrace(true);
                break;
            default:
                if (current == '\uffff') {
                    LastToken = CreateToken(1);
                } else if (Current == '<' && Next == '>') {
                    ReadNotEqual(true);
                } else if (Current == '>' && Next == '=') {
                    ReadGreaterOrEqual(true);
                } else if (Current == '<' && Next == '=') {
                    ReadLessOrEqual(true);
                } else if (Current == '>') {
                    ReadGreater(true);
                } else if (Current == '<') {
                    ReadLess(true);
                } else if (IdentifierStart.ContainsBit(Current)) {
                    ReadName(true);
                } else {
                    throw new System.Exception(Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", errorKey) + Current);
                }
                break;
            }
            // Only ReadWhitespace leaves LastToken null, and that is what makes the loop run again
            // instead of returning.
            if (LastToken != null) {
                return LastToken;
            }
        }
    }
    /// <summary>
    /// Consumes a run of tabs, newlines, carriage returns and spaces and produces no token; the
    /// createToken flag has no effect here.
    /// </summary>
    private void ReadWhitespace(bool createToken) {
        int count = 0;
        int errorKey = 0;
        bool reading = true;
        while (reading) {
            char current = Current;
            switch (current) {
            case '\t':
                ExpectChar('\t');
                count++;
                break;
            case '\n':
                ExpectChar('\n');
                count++;
                break;
            case '\r':
                ExpectChar('\r');
                count++;
                break;
            case ' ':
                ExpectChar(' ');
                count++;
                break;
            default:
                reading = false;
                break;
            }
        }
        // Guard against an empty run: the count must reach at least one, and otherwise the current
        // character is reported in the exception.
        if (count < 1) {
            throw new System.Exception(Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", errorKey) + Current);
        }
        // Null tells ReadToken to go round again rather than return.
        LastToken = null;
    }
    /// <summary>
    /// Like every single-character reader below, this records where its text begins in Buffer,
    /// consumes exactly one expected character, and labels the token with the text from start to
    /// the end of Buffer, here "(" with code 22.
    /// </summary>
    private void ReadOpenParen(bool createToken) {
        LabeledValue token = null;
        int start = Buffer.Length;
        int code = 22;
        ExpectChar('(');
        // With createToken false a reader only consumes input and sets LastToken to null, which is
        // how the composite readers use the smaller ones.
        if (createToken && token == null && code != LabeledValue.InvalidValue) {
            token = CreateToken(code);
            token.SetLabel(Buffer.ToString(start, Buffer.Length - start));
        }
        LastToken = token;
    }
    private void ReadCloseParen(bool createToken) {
        LabeledValue token = null;
        int start = Buffer.Length;
        int code = 23;
        ExpectChar(')');
        if (createToken && token == null && code != LabeledValue.InvalidValue) {
            token = CreateToken(code);
            token.SetLabel(Buffer.ToString(start, Buffer.Length - start));
        }
        LastToken = token;
    }
    private void ReadOpenBrace(bool createToken) {
        LabeledValue token = null;
        int start = Buffer.Length;
        int code = 39;
        ExpectChar('{');
        if (createToken && token == null && code != LabeledValue.InvalidValue) {
            token = CreateToken(code);
            token.SetLabel(Buffer.ToString(start, Buffer.Length - start));
        }
        LastToken = token;
    }
    private void ReadCloseBrace(bool createToken) {
        LabeledValue token = null;
        int start = Buffer.Length;
        int code = 40;
        ExpectChar('}');
        if (createToken && token == null && code != LabeledValue.InvalidValue) {
            token = CreateToken(code);
            token.SetLabel(Buffer.ToString(start, Buffer.Length - start));
        }
        LastToken = token;
    }
    private void ReadPlus(bool createToken) {
        LabeledValue token = null;
        int start = Buffer.Length;
        int code = 14;
        ExpectChar('+');
        if (createToken && token == null && code != LabeledValue.InvalidValue) {
            token = CreateToken(code);
            token.SetLabel(Buffer.ToString(start, Buffer.Length - start));
        }
        LastToken = token;
    }
    private void ReadMinus(bool createToken) {
        LabeledValue token = null;
        int start = Buffer.Length;
        int code = 15;
        ExpectChar('-');
        if (createToken && token == null && code != LabeledValue.InvalidValue) {
            token = CreateToken(code);
            token.SetLabel(Buffer.ToString(start, Buffer.Length - start));
        }
        LastToken = token;
    }
    private void ReadMultiply(bool createToken) {
        LabeledValue token = null;
        int start = Buffer.Length;
        int code = 16;
        ExpectChar('*');
        if (createToken && token == null && code != LabeledValue.InvalidValue) {
            token = CreateToken(code);
            token.SetLabel(Buffer.ToString(start, Buffer.Length - start));
        }
        LastToken = token;
    }
    private void ReadDivide(bool createToken) {
        LabeledValue token = null;
        int start = Buffer.Length;
        int code = 17;
        ExpectChar('/');
        if (createToken && token == null && code != LabeledValue.InvalidValue) {
            token = CreateToken(code);
            token.SetLabel(Buffer.ToString(start, Buffer.Length - start));
        }
        LastToken = token;
    }
    private void ReadCaret(bool createToken) {
        LabeledValue token = null;
        int start = Buffer.Length;
        int code = 18;
        ExpectChar('^');
        if (createToken && token == null && code != LabeledValue.InvalidValue) {
            token = CreateToken(code);
            token.SetLabel(Buffer.ToString(start, Buffer.Length - start));
        }
        LastToken = token;
    }
    private void ReadAmpersand(bool createToken) {
        LabeledValue token = null;
        int start = Buffer.Length;
        int code = 13;
        ExpectChar('&');
        if (createToken && token == null && code != LabeledValue.InvalidValue) {
            token = CreateToken(code);
            token.SetLabel(Buffer.ToString(start, Buffer.Length - start));
        }
        LastToken = token;
    }
    private void ReadEqual(bool createToken) {
        LabeledValue token = null;
        int start = Buffer.Length;
        int code = 7;
        ExpectChar('=');
        if (createToken && token == null && code != LabeledValue.InvalidValue) {
            token = CreateToken(code);
            token.SetLabel(Buffer.ToString(start, Buffer.Length - start));
        }
        LastToken = token;
    }
    private void ReadPercent(bool createToken) {
        LabeledValue token = null;
        int start = Buffer.Length;
        int code = 19;
        ExpectChar('%');
        if (createToken && token == null && code != LabeledValue.InvalidValue) {
            token = CreateToken(code);
            token.SetLabel(Buffer.ToString(start, Buffer.Length - start));
        }
        LastToken = token;
    }
    private void ReadComma(bool createToken) {
        LabeledValue token = null;
        int start = Buffer.Length;
        int code = 29;
        ExpectChar(',');
        if (createToken && token == null && code != LabeledValue.InvalidValue) {
            token = CreateToken(code);
            token.SetLabel(Buffer.ToString(start, Buffer.Length - start));
        }
        LastToken = token;
    }
    private void ReadSemicolon(bool createToken) {
        LabeledValue token = null;
        int start = Buffer.Length;
        int code = 41;
        ExpectChar(';');
        if (createToken && token == null && code != LabeledValue.InvalidValue) {
            token = CreateToken(code);
            token.SetLabel(Buffer.ToString(start, Buffer.Length - start));
        }
        LastToken = token;
    }
    private void ReadColon(bool createToken) {
        LabeledValue token = null;
        int start = Buffer.Length;
        int code = 25;
        ExpectChar(':');
        if (createToken && token == null && code != LabeledValue.InvalidValue) {
            token = CreateToken(code);
            token.SetLabel(Buffer.ToString(start, Buffer.Length - start));
        }
        LastToken = token;
    }
    /// <summary>
    /// ReadToken never dispatches here; ReadQuotedName and ReadName call it with createToken false
    /// to consume the '!' after a sheet-style name.
    /// </summary>
    private void ReadExclamation(bool createToken) {
        LabeledValue token = null;
        int start = Buffer.Length;
        int code = 31;
        ExpectChar('!');
        if (createToken && token == null && code != LabeledValue.InvalidValue) {
            token = CreateToken(code);
            token.SetLabel(Buffer.ToString(start, Buffer.Length - start));
        }
        LastToken = token;
    }
    /// <summary>
    /// Reads a single-quoted name: the opening quote, at least one character from QuotedNameChars,
    /// the closing quote and then a required '!'; the label keeps both quotes but not the '!'.
    /// </summary>
    private void ReadQuotedName(bool createToken) {
        LabeledValue token = null;
        int start = Buffer.Length;
        int code = 27;
        int errorKey = 8;
        ExpectChar('\'');
        int count = 0;
        // Every character in QuotedNameChars is taken by ExpectCharValue, and the loop stops at
        // the first character outside the set, which must be the closing quote.
        while (QuotedNameChars.ContainsBit(Current)) {
            ExpectCharValue('\'');
            count++;
        }
        // An empty name such as '' fails here, before the closing quote is consumed.
        if (count < 1) {
            throw new System.Exception(Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", errorKey) + Current);
        }
        ExpectChar('\'');
        // The '!' is consumed and then cut from Buffer by restoring the saved length, so for input
        // 'Sales'! the label is 'Sales' with its quotes.
        int length = Buffer.Length;
        ReadExclamation(false);
        Buffer.Length = length;
        if (createToken && token == null && code != LabeledValue.InvalidValue) {
            token = CreateToken(code);
            token.SetLabel(Buffer.ToString(start, Buffer.Length - start));
        }
        LastToken = token;
    }
    /// <summary>
    /// Reads a double-quoted string literal; the label holds the decoded contents without the
    /// surrounding quotes.
    /// </summary>
    private void ReadString(bool createToken) {
        LabeledValue token = null;
        int start = Buffer.Length;
        int code = 21;
        // The opening quote is consumed and then cut off by restoring the length saved just before
        // it, so it never reaches the label.
        int length = Buffer.Length;
        ExpectChar('"');
        Buffer.Length = length;
        while (true) {
            // A quote or backslash counts as an escape only when the character after it is in
            // EscapeChars; a lone quote that fails this test and is not in StringChars ends the
            // loop as the closing quote.
            if ((Current == '"' || Current == '\\') && EscapeChars.ContainsBit(Next)) {
                ReadEscape(false);
            } else if (StringChars.ContainsBit(Current)) {
                ExpectCharValue('"');
            } else {
                break;
            }
        }
        // Same trick as the opening quote: the closing quote is consumed and then dropped from
        // Buffer.
        length = Buffer.Length;
        ExpectChar('"');
        Buffer.Length = length;
        if (createToken && token == null && code != LabeledValue.InvalidValue) {
            token = CreateToken(code);
            token.SetLabel(Buffer.ToString(start, Buffer.Length - start));
        }
        LastToken = token;
    }
    /// <summary>
    /// Decodes one escape sequence by consuming its characters and then truncating Buffer back to
    /// start and appending the single character it stands for.
    /// </summary>
    private void ReadEscape(bool createToken) {
        LabeledValue token = null;
        int start = Buffer.Length;
        int code = 32;
        int errorKey = 3;
        char current = Current;
        if (current == '"') {
            ExpectChar('"');
            ExpectChar('"');
            // A doubled quote collapses to one, so the string body a""b is labeled a"b.
            Buffer.Length = start;
            Buffer.Append('"');
        } else if (current == '\\') {
            ExpectChar('\\');
            char escaped = Current;
            // After the backslash, only the seven letters or symbols below are accepted; for \n
            // Buffer ends with one newline character instead of the two source characters.
            switch (escaped) {
            case '"':
                ExpectChar('"');
                Buffer.Length = start;
                Buffer.Append('"');
                break;
            case '\\':
                ExpectChar('\\');
                Buffer.Length = start;
                Buffer.Append('\\');
                break;
            case 'b':
                ExpectChar('b');
                Buffer.Length = start;
                Buffer.Append('\b');
                break;
            case 'f':
                ExpectChar('f');
                Buffer.Length = start;
                Buffer.Append('\f');
                break;
            case 'n':
                ExpectChar('n');
                Buffer.Length = start;
                Buffer.Append('\n');
                break;
            case 'r':
                ExpectChar('r');
                Buffer.Length = start;
                Buffer.Append('\r');
                break;
            case 't':
                ExpectChar('t');
                Buffer.Length = start;
                Buffer.Append('\t');
                break;
            default:
                throw new System.Exception(Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", errorKey) + Current);
            }
        } else {
            // Reached only if this is called on a character other than a quote or backslash;
            // ReadString's guard keeps that from happening there.
            throw new System.Exception(Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", errorKey) + Current);
        }
        if (createToken && token == null && code != LabeledValue.InvalidValue) {
            token = CreateToken(code);
            token.SetLabel(Buffer.ToString(start, Buffer.Length - start));
        }
        LastToken = token;
    }
    /// <summary>
    /// ExpectWord consumes the two characters that ReadToken already matched with Current and Next,
    /// and the label is that two-character text with code 8.
    /// </summary>
    private void ReadNotEqual(bool createToken) {
        LabeledValue token = null;
        int start = Buffer.Length;
        int code = 8;
        ExpectWord(Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 3));
        if (createToken && token == null && code != LabeledValue.InvalidValue) {
            token = CreateToken(code);
            token.SetLabel(Buffer.ToString(start, Buffer.Length - start));
        }
        LastToken = token;
    }
    /// <summary>
    /// Chosen by ReadToken when '&gt;' is followed by '='; code 10.
    /// </summary>
    private void ReadGreaterOrEqual(bool createToken) {
        LabeledValue token = null;
        int start = Buffer.Length;
        int code = 10;
        ExpectWord(Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 8));
        if (createToken && token == null && code != LabeledValue.InvalidValue) {
            token = CreateToken(code);
            token.SetLabel(Buffer.ToString(start, Buffer.Length - start));
        }
        LastToken = token;
    }
    /// <summary>
    /// Chosen by ReadToken when '&lt;' is followed by '='; code 12.
    /// </summary>
    private void ReadLessOrEqual(bool createToken) {
        LabeledValue token = null;
        int start = Buffer.Length;
        int code = 12;
        ExpectWord(Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 4));
        if (createToken && token == null && code != LabeledValue.InvalidValue) {
            token = CreateToken(code);
            token.SetLabel(Buffer.ToString(start, Buffer.Length - start));
        }
        LastToken = token;
    }
    /// <summary>
    /// Reached only when '&gt;' is not followed by '=', because of the order of tests in ReadToken.
    /// </summary>
    private void ReadGreater(bool createToken) {
        LabeledValue token = null;
        int start = Buffer.Length;
        int code = 9;
        ExpectChar('>');
        if (createToken && token == null && code != LabeledValue.InvalidValue) {
            token = CreateToken(code);
            token.SetLabel(Buffer.ToString(start, Buffer.Length - start));
        }
        LastToken = token;
    }
    /// <summary>
    /// Reached only when '&lt;' is followed by neither '&gt;' nor '='.
    /// </summary>
    private void ReadLess(bool createToken) {
        LabeledValue token = null;
        int start = Buffer.Length;
        int code = 11;
        ExpectChar('<');
        if (createToken && token == null && code != LabeledValue.InvalidValue) {
            token = CreateToken(code);
            token.SetLabel(Buffer.ToString(start, Buffer.Length - start));
        }
        LastToken = token;
    }
    /// <summary>
    /// Consumes one character from '0' to '9' and appends it to Buffer; the number readers call it
    /// in loops with createToken false.
    /// </summary>
    private void ReadDigit(bool createToken) {
        LabeledValue token = null;
        int start = Buffer.Length;
        int code = 33;
        ExpectRange('0', '9');
        if (createToken && token == null && code != LabeledValue.InvalidValue) {
            token = CreateToken(code);
            token.SetLabel(Buffer.ToString(start, Buffer.Length - start));
        }
        LastToken = token;
    }
    /// <summary>
    /// Accepts ".digits", "digits", "digits.digits" and "digits" followed by an exponent, where an
    /// exponent may follow a fraction; code stays 24 for a plain integer and becomes 20 as soon as
    /// there is a fraction or an exponent.
    /// </summary>
    private void ReadNumber(bool createToken) {
        LabeledValue token = null;
        int start = Buffer.Length;
        int code = 24;
        int errorKey = 11;
        int digits;
        char current = Current;
        switch (current) {
        // Leading-dot form: ".5" gives code 20, while a lone "." throws because no digit follows
        // it.
        case '.':
            ExpectChar('.');
            digits = 0;
            // Each digit loop counts what it consumed, so the digits < 1 checks below catch a dot
            // or the start of a number with no digits after it.
            while (Current >= '0' && Current <= '9') {
                ReadDigit(false);
                digits++;
            }
            if (digits < 1) {
                throw new System.Exception(Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", errorKey) + Current);
            }
            if (Current == 'E' || Current == 'e') {
                ReadExponent(false);
            }
            code = 20;
            break;
        case '0':
        case '1':
        case '2':
        case '3':
        case '4':
        case '5':
        case '6':
        case '7':
        case '8':
        case '9':
            digits = 0;
            while (Current >= '0' && Current <= '9') {
                ReadDigit(false);
                digits++;
            }
            if (digits < 1) {
                throw new System.Exception(Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", errorKey) + Current);
            }
            // After the integer part only '.', 'E' or 'e' continue the number; any other character
            // ends it with code 24, so "12" gives 24 and "1.5e3" gives 20.
            if (Current == '.' || Current == 'E' || Current == 'e') {
                char next = Current;
                if (next == '.') {
                    ExpectChar('.');
                    digits = 0;
                    while (Current >= '0' && Current <= '9') {
                        ReadDigit(false);
                        digits++;
                    }
                    // A trailing dot with nothing after it, as in "3.", throws here instead of
                    // producing a number.
                    if (digits < 1) {
                        throw new System.Exception(Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", errorKey) + Current);
                    }
                    if (Current == 'E' || Current == 'e') {
                        ReadExponent(false);
                    }
                    code = 20;
                } else if (next == 'E' || next == 'e') {
                    ReadExponent(false);
                    code = 20;
                } else {
                    throw new System.Exception(Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", errorKey) + Current);
                }
            }
            break;
        default:
            throw new System.Exception(Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", errorKey) + Current);
        }
        if (createToken && token == null && code != LabeledValue.InvalidValue) {
            token = CreateToken(code);
            token.SetLabel(Buffer.ToString(start, Buffer.Length - start));
        }
        LastToken = token;
    }
    /// <summary>
    /// Reads the exponent part of a number: 'E' or 'e', an optional sign and at least one digit,
    /// all appended to Buffer for the enclosing number's label.
    /// </summary>
    private void ReadExponent(bool createToken) {
        LabeledValue token = null;
        int start = Buffer.Length;
        int code = 34;
        int errorKey = 10;
        char marker = Current;
        if (marker == 'E') {
            ExpectChar('E');
        } else if (marker == 'e') {
            ExpectChar('e');
        } else {
            throw new System.Exception(Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", errorKey) + Current);
        }
        // A sign is consumed if present; a digit is left in place for the digit loop; anything
        // else, as in "1e*", throws.
        char sign = Current;
        switch (sign) {
        case '+':
            ExpectChar('+');
            break;
        case '-':
            ExpectChar('-');
            break;
        case '0':
        case '1':
        case '2':
        case '3':
        case '4':
        case '5':
        case '6':
        case '7':
        case '8':
        case '9':
            break;
        default:
            throw new System.Exception(Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", errorKey) + Current);
        }
        int digits = 0;
        while (Current >= '0' && Current <= '9') {
            ReadDigit(false);
            digits++;
        }
        // A sign with no digits after it, as in "1e+", fails here.
        if (digits < 1) {
            throw new System.Exception(Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", errorKey) + Current);
        }
        if (createToken && token == null && code != LabeledValue.InvalidValue) {
            token = CreateToken(code);
            token.SetLabel(Buffer.ToString(start, Buffer.Length - start));
        }
        LastToken = token;
    }
    /// <summary>
    /// Reads a name: one IdentifierStart character, then any run of IdentifierPart characters, with
    /// an optional trailing '!' that turns it into a sheet-style name.
    /// </summary>
    private void ReadName(bool createToken) {
        LabeledValue token = null;
        int start = Buffer.Length;
        int code = 26;
        int nameKey = 11;
        ExpectSet(IdentifierStart);
        while (IdentifierPart.ContainsBit(Current)) {
            ExpectSet(IdentifierPart);
        }
        // The '!' is consumed and then removed from Buffer, so the label is the name alone.
        if (Current == '!') {
            int length = Buffer.Length;
            ReadExclamation(false);
            Buffer.Length = length;
            // The comparison ignores case: if the uppercased name equals the string from b with
            // key 11, the label is replaced by that string and code becomes 28; any other name
            // before '!' gets code 27, the same code ReadQuotedName produces.
            if (Buffer.ToString(start, Buffer.Length - start).ToUpper() == Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", nameKey)) {
                Buffer.Length = start;
                Buffer.Append(Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", nameKey));
                code = 28;
            } else {
                code = 27;
            }
        }
        // LookupKeyword receives the code chosen so far and its result is the code the token is
        // built with.
        code = LookupKeyword(code);
        if (createToken && token == null && code != LabeledValue.InvalidValue) {
            token = CreateToken(code);
            token.SetLabel(Buffer.ToString(start, Buffer.Length - start));
        }
        LastToken = token;
    }
    /// <summary>
    /// Builds the five character sets once, from the Low and High constant pairs, before any
    /// FormulaTokenizer is used.
    /// </summary>
    static FormulaTokenizer() {
        IdentifierStart = new BitSet128(IdentifierStartLow, IdentifierStartHigh);
        IdentifierPart = new BitSet128(IdentifierPartLow, IdentifierPartHigh);
        QuotedNameChars = new BitSet128(QuotedNameLow, QuotedNameHigh);
        EscapeChars = new BitSet128(EscapeLow, EscapeHigh);
        StringChars = new BitSet128(StringLow, StringHigh);
    }
}
