/*
 * Breaks a formula string into tokens, one token for each call to ᜀ. The constructor hands the
 * formula to the base class through a StringReader. ᜀ switches on the character in sg, and on sh
 * for the two-character comparisons, and calls one Read method for each token kind. Each Read
 * method notes sf.Length, works through its characters and builds a br token whose text is the
 * part of sf added since that mark, then stores it in sj. Whitespace and suppressed types leave sj
 * null, so ᜀ loops until a method produces a token.
 */
using System;
using System.IO;

internal class spr᜴ : bf
{
    /// <summary>
    /// Each Low/High pair holds the same two values that the static constructor passes to ab for
    /// the matching set, so changing a set means editing both places.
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
    /// These sets are tested with ab.ᜀ(char) and are also passed to the base ᜀ when reading names;
    /// what each one accepts depends entirely on the bit pairs in the static constructor.
    /// </summary>
    private static readonly ab IdentifierStartChars;

    private static readonly ab IdentifierPartChars;

    private static readonly ab QuotedNameChars;

    private static readonly ab EscapeChars;

    private static readonly ab StringChars;

    /// <summary>
    /// The base class receives a reader over the whole formula, so scanning begins at its first
    /// character.
    /// </summary>
    public spr᜴(string formula)
        : base(new StringReader(formula))
    {
        int key = 15;
        // These add two entries to si, with the values 4 and 5, keyed by fixed strings.
        si.Add(Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", key), 4);
        si.Add(Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", key), 5);
    }

    /// <summary>
    /// Returns the next token, chosen by the character in sg; each branch leaves its result in sj,
    /// which the loop condition checks.
    /// </summary>
    public override br ᜀ()
    {
        int key = 12;
        // The body repeats while a branch leaves sj null, which is how whitespace runs are
        // skipped: for "  +" the first pass reads the blanks, the second returns the plus token.
        do
        {
            ᜂ();
            char c = sg;
            switch (c)
            {
                case '\t':
                case '\n':
                case '\r':
                case ' ':
                    // Reads the whole run of whitespace at once and always leaves sj null, so no
                    // whitespace token ever reaches the caller.
                    ReadWhitespace(true);
                    break;
                case '"':
                    ReadString(true);
                    break;
                case '%':
                    ReadPercent(true);
                    break;
                case '&':
                    ReadConcat(true);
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
                // A leading '.' goes to the number reader, so ".5" is read as a number with a
                // fraction, not as a separate symbol.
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
                    ReadPower(true);
                    break;
                case '{':
                    ReadOpenBrace(true);
                    break;
                case '}':
                    ReadCloseBrace(true);
                    break;
                case '\uffff':
                    sj = base.ᜀ(1);
                    break;
                default:
                    // '<' and '>' have no case labels, so they land here; the two-character forms
                    // are tested before the single ones, otherwise "<=" would be split into '<'
                    // and '='.
                    if (sg == '<' && sh == '>')
                    {
                        ReadNotEqual(true);
                    }
                    else if (sg == '>' && sh == '=')
                    {
                        ReadGreaterOrEqual(true);
                    }
                    else if (sg == '<' && sh == '=')
                    {
                        ReadLessOrEqual(true);
                    }
                    else if (sg == '>')
                    {
                        ReadGreater(true);
                    }
                    else if (sg == '<')
                    {
                        ReadLess(true);
                    }
                    else if (IdentifierStartChars.ᜀ(sg))
                    {
                        ReadName(true);
                    }
                    else
                    {
                        // The message ends with the character that could not start a token.
                        throw new Exception(Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", key) + sg);
                    }
                    break;
            }
        }
        while (sj == null);
        return sj;
    }

    /// <summary>
    /// Takes every consecutive tab, newline, carriage return or space and stops at the first other
    /// character.
    /// </summary>
    private void ReadWhitespace(bool createToken)
    {
        int key = 1;
        int count = 0;
        while (true)
        {
            switch (sg)
            {
                case '\t':
                    base.ᜁ('\t');
                    break;
                case '\n':
                    base.ᜁ('\n');
                    break;
                case '\r':
                    base.ᜁ('\r');
                    break;
                case ' ':
                    base.ᜁ(' ');
                    break;
                default:
                    // Reaching a non-whitespace character before any whitespace is an error; from
                    // ᜀ the first character is always whitespace, so this only stops the loop
                    // after a run.
                    if (count < 1)
                    {
                        throw new Exception(Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", key) + sg);
                    }
                    // Null here tells ᜀ's loop to keep scanning.
                    sj = null;
                    return;
            }
            count++;
        }
    }

    /// <summary>
    /// Pattern shared by every single-character reader below: mark the start of sf, hand the
    /// expected character to base.ᜁ, then build a token of the fixed type (22 here) from the text
    /// sf gained.
    /// </summary>
    private void ReadOpenParen(bool createToken)
    {
        br token = null;
        // The mark lets the token text be cut from sf even when sf already holds text from earlier
        // tokens.
        int start = sf.Length;
        int tokenType = 22;
        base.ᜁ('(');
        // No token is built when the caller passes false, as the number and name readers do for
        // their helper parts, or when the type equals br.zc; in both cases sj ends up null.
        if (createToken && token == null && tokenType != br.zc)
        {
            token = base.ᜀ(tokenType);
            token.ᜀ(sf.ToString(start, sf.Length - start));
        }
        // Null in sj after a suppressed token makes ᜀ read on instead of returning.
        sj = token;
    }

    private void ReadCloseParen(bool createToken)
    {
        br token = null;
        int start = sf.Length;
        int tokenType = 23;
        base.ᜁ(')');
        if (createToken && token == null && tokenType != br.zc)
        {
            token = base.ᜀ(tokenType);
            token.ᜀ(sf.ToString(start, sf.Length - start));
        }
        sj = token;
    }

    /// <summary>
    /// Braces use types 39 and 40, separate from the parentheses' 22 and 23.
    /// </summary>
    private void ReadOpenBrace(bool createToken)
    {
        br token = null;
        int start = sf.Length;
        int tokenType = 39;
        base.ᜁ('{');
        if (createToken && token == null && tokenType != br.zc)
        {
            token = base.ᜀ(tokenType);
            token.ᜀ(sf.ToString(start, sf.Length - start));
        }
        sj = token;
    }

    private void ReadCloseBrace(bool createToken)
    {
        br token = null;
        int start = sf.Length;
        int tokenType = 40;
        base.ᜁ('}');
        if (createToken && token == null && tokenType != br.zc)
        {
            token = base.ᜀ(tokenType);
            token.ᜀ(sf.ToString(start, sf.Length - start));
        }
        sj = token;
    }

    private void ReadPlus(bool createToken)
    {
        br token = null;
        int start = sf.Length;
        int tokenType = 14;
        base.ᜁ('+');
        if (createToken && token == null && tokenType != br.zc)
        {
            token = base.ᜀ(tokenType);
            token.ᜀ(sf.ToString(start, sf.Length - start));
        }
        sj = token;
    }

    private void ReadMinus(bool createToken)
    {
        br token = null;
        int start = sf.Length;
        int tokenType = 15;
        base.ᜁ('-');
        if (createToken && token == null && tokenType != br.zc)
        {
            token = base.ᜀ(tokenType);
            token.ᜀ(sf.ToString(start, sf.Length - start));
        }
        sj = token;
    }

    private void ReadMultiply(bool createToken)
    {
        br token = null;
        int start = sf.Length;
        int tokenType = 16;
        base.ᜁ('*');
        if (createToken && token == null && tokenType != br.zc)
        {
            token = base.ᜀ(tokenType);
            token.ᜀ(sf.ToString(start, sf.Length - start));
        }
        sj = token;
    }

    private void ReadDivide(bool createToken)
    {
        br token = null;
        int start = sf.Length;
        int tokenType = 17;
        base.ᜁ('/');
        if (createToken && token == null && tokenType != br.zc)
        {
            token = base.ᜀ(tokenType);
            token.ᜀ(sf.ToString(start, sf.Length - start));
        }
        sj = token;
    }

    private void ReadPower(bool createToken)
    {
        br token = null;
        int start = sf.Length;
        int tokenType = 18;
        base.ᜁ('^');
        if (createToken && token == null && tokenType != br.zc)
        {
            token = base.ᜀ(tokenType);
            token.ᜀ(sf.ToString(start, sf.Length - start));
        }
        sj = token;
    }

    private void ReadConcat(bool createToken)
    {
        br token = null;
        int start = sf.Length;
        int tokenType = 13;
        base.ᜁ('&');
        if (createToken && token == null && tokenType != br.zc)
        {
            token = base.ᜀ(tokenType);
            token.ᜀ(sf.ToString(start, sf.Length - start));
        }
        sj = token;
    }

    private void ReadEqual(bool createToken)
    {
        br token = null;
        int start = sf.Length;
        int tokenType = 7;
        base.ᜁ('=');
        if (createToken && token == null && tokenType != br.zc)
        {
            token = base.ᜀ(tokenType);
            token.ᜀ(sf.ToString(start, sf.Length - start));
        }
        sj = token;
    }

    private void ReadPercent(bool createToken)
    {
        br token = null;
        int start = sf.Length;
        int tokenType = 19;
        base.ᜁ('%');
        if (createToken && token == null && tokenType != br.zc)
        {
            token = base.ᜀ(tokenType);
            token.ᜀ(sf.ToString(start, sf.Length - start));
        }
        sj = token;
    }

    private void ReadComma(bool createToken)
    {
        br token = null;
        int start = sf.Length;
        int tokenType = 29;
        base.ᜁ(',');
        if (createToken && token == null && tokenType != br.zc)
        {
            token = base.ᜀ(tokenType);
            token.ᜀ(sf.ToString(start, sf.Length - start));
        }
        sj = token;
    }

    private void ReadSemicolon(bool createToken)
    {
        br token = null;
        int start = sf.Length;
        int tokenType = 41;
        base.ᜁ(';');
        if (createToken && token == null && tokenType != br.zc)
        {
            token = base.ᜀ(tokenType);
            token.ᜀ(sf.ToString(start, sf.Length - start));
        }
        sj = token;
    }

    private void ReadColon(bool createToken)
    {
        br token = null;
        int start = sf.Length;
        int tokenType = 25;
        base.ᜁ(':');
        if (createToken && token == null && tokenType != br.zc)
        {
            token = base.ᜀ(tokenType);
            token.ᜀ(sf.ToString(start, sf.Length - start));
        }
        sj = token;
    }

    /// <summary>
    /// '!' has no case in ᜀ; this reader is only called from ReadQuotedName and ReadName, with
    /// createToken false, so it never builds a token of its own.
    /// </summary>
    private void ReadExclamation(bool createToken)
    {
        br token = null;
        int start = sf.Length;
        int tokenType = 31;
        base.ᜁ('!');
        if (createToken && token == null && tokenType != br.zc)
        {
            token = base.ᜀ(tokenType);
            token.ᜀ(sf.ToString(start, sf.Length - start));
        }
        sj = token;
    }

    /// <summary>
    /// Reads a quoted name followed by '!' and returns type 27, the same type ReadName gives to an
    /// unquoted name followed by '!'.
    /// </summary>
    private void ReadQuotedName(bool createToken)
    {
        int key = 18;
        br token = null;
        int start = sf.Length;
        int tokenType = 27;
        base.ᜁ('\'');
        int count = 0;
        // Each character accepted by QuotedNameChars is passed on through base.ᜀ with the quote
        // character.
        while (QuotedNameChars.ᜀ(sg))
        {
            base.ᜀ('\'');
            count++;
        }
        // At least one character must lie between the quotes; an empty name such as "''!" throws.
        if (count < 1)
        {
            throw new Exception(Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", key) + sg);
        }
        base.ᜁ('\'');
        // The length before the '!' is restored afterwards, so the '!' is required but is left out
        // of the token text.
        int length = sf.Length;
        ReadExclamation(false);
        sf.Length = length;
        if (createToken && token == null && tokenType != br.zc)
        {
            token = base.ᜀ(tokenType);
            token.ᜀ(sf.ToString(start, sf.Length - start));
        }
        sj = token;
    }

    /// <summary>
    /// Reads a double-quoted string into a type 21 token whose text is the content without the
    /// surrounding quotes and with escapes turned into the characters they stand for.
    /// </summary>
    private void ReadString(bool createToken)
    {
        br token = null;
        int start = sf.Length;
        int tokenType = 21;
        // Cutting sf back to its earlier length drops whatever the opening quote added, so the
        // token text starts with the content.
        int length = sf.Length;
        base.ᜁ('"');
        sf.Length = length;
        while (true)
        {
            // A quote or backslash counts as an escape only when sh is in EscapeChars; otherwise a
            // quote that fails StringChars ends the loop and becomes the closing quote.
            if ((sg == '"' || sg == '\\') && EscapeChars.ᜀ(sh))
            {
                ReadEscape(false);
            }
            else if (StringChars.ᜀ(sg))
            {
                // Ordinary content characters go through base.ᜀ with the quote character; the
                // first character StringChars rejects ends the content.
                base.ᜀ('"');
            }
            else
            {
                break;
            }
        }
        // The closing quote gets the same trim as the opening one; if the loop stopped on
        // something other than a quote, base.ᜁ is left to deal with it.
        length = sf.Length;
        base.ᜁ('"');
        sf.Length = length;
        if (createToken && token == null && tokenType != br.zc)
        {
            token = base.ᜀ(tokenType);
            token.ᜀ(sf.ToString(start, sf.Length - start));
        }
        sj = token;
    }

    /// <summary>
    /// Reads one escape inside a string and leaves exactly one decoded character in sf in place of
    /// the raw sequence; it is only called with createToken false.
    /// </summary>
    private void ReadEscape(bool createToken)
    {
        int key = 7;
        br token = null;
        int start = sf.Length;
        int tokenType = 32;
        char c = sg;
        if (c == '"')
        {
            // A doubled quote stands for one quote: both are passed to base.ᜁ, sf is cut back to
            // the mark, and a single '"' is appended, so "a""b" yields the text a"b.
            base.ᜁ('"');
            base.ᜁ('"');
            sf.Length = start;
            sf.Append('"');
        }
        else
        {
            if (c != '\\')
            {
                throw new Exception(Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", key) + sg);
            }
            // After a backslash the next character picks the replacement, so the two characters \n
            // become one newline character in the token text.
            base.ᜁ('\\');
            char escaped = sg;
            switch (escaped)
            {
                case '"':
                    base.ᜁ('"');
                    // Each case trims sf back to the mark before appending, so none of the raw
                    // sequence stays in the text.
                    sf.Length = start;
                    sf.Append('"');
                    break;
                case '\\':
                    base.ᜁ('\\');
                    sf.Length = start;
                    sf.Append('\\');
                    break;
                case 'b':
                    base.ᜁ('b');
                    sf.Length = start;
                    sf.Append('\b');
                    break;
                case 'f':
                    base.ᜁ('f');
                    sf.Length = start;
                    sf.Append('\f');
                    break;
                case 'n':
                    base.ᜁ('n');
                    sf.Length = start;
                    sf.Append('\n');
                    break;
                case 'r':
                    base.ᜁ('r');
                    sf.Length = start;
                    sf.Append('\r');
                    break;
                case 't':
                    base.ᜁ('t');
                    sf.Length = start;
                    sf.Append('\t');
                    break;
                // A backslash followed by a character outside this list, such as \x, throws with
                // that character in the message.
                default:
                    throw new Exception(Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", key) + sg);
            }
        }
        if (createToken && token == null && tokenType != br.zc)
        {
            token = base.ᜀ(tokenType);
            token.ᜀ(sf.ToString(start, sf.Length - start));
        }
        sj = token;
    }

    /// <summary>
    /// Reads "&lt;&gt;" as type 8; the pair is passed to ᜀ as one fixed string instead of character
    /// by character, and the same applies to the two readers that follow.
    /// </summary>
    private void ReadNotEqual(bool createToken)
    {
        int key = 13;
        br token = null;
        int start = sf.Length;
        int tokenType = 8;
        ᜀ(Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", key));
        if (createToken && token == null && tokenType != br.zc)
        {
            token = base.ᜀ(tokenType);
            token.ᜀ(sf.ToString(start, sf.Length - start));
        }
        sj = token;
    }

    private void ReadGreaterOrEqual(bool createToken)
    {
        int key = 7;
        br token = null;
        int start = sf.Length;
        int tokenType = 10;
        ᜀ(Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", key));
        if (createToken && token == null && tokenType != br.zc)
        {
            token = base.ᜀ(tokenType);
            token.ᜀ(sf.ToString(start, sf.Length - start));
        }
        sj = token;
    }

    private void ReadLessOrEqual(bool createToken)
    {
        int key = 1;
        br token = null;
        int start = sf.Length;
        int tokenType = 12;
        ᜀ(Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", key));
        if (createToken && token == null && tokenType != br.zc)
        {
            token = base.ᜀ(tokenType);
            token.ᜀ(sf.ToString(start, sf.Length - start));
        }
        sj = token;
    }

    /// <summary>
    /// Used only after ᜀ has ruled out "&lt;&gt;" and "&gt;=", so a lone '&gt;' becomes type 9.
    /// </summary>
    private void ReadGreater(bool createToken)
    {
        br token = null;
        int start = sf.Length;
        int tokenType = 9;
        base.ᜁ('>');
        if (createToken && token == null && tokenType != br.zc)
        {
            token = base.ᜀ(tokenType);
            token.ᜀ(sf.ToString(start, sf.Length - start));
        }
        sj = token;
    }

    private void ReadLess(bool createToken)
    {
        br token = null;
        int start = sf.Length;
        int tokenType = 11;
        base.ᜁ('<');
        if (createToken && token == null && tokenType != br.zc)
        {
            token = base.ᜀ(tokenType);
            token.ᜀ(sf.ToString(start, sf.Length - start));
        }
        sj = token;
    }

    /// <summary>
    /// Passes the range '0' to '9' to the base ᜀ; its callers repeat it while sg is a digit and
    /// always pass false, so its type 33 never becomes a token.
    /// </summary>
    private void ReadDigits(bool createToken)
    {
        br token = null;
        int start = sf.Length;
        int tokenType = 33;
        ᜀ('0', '9');
        if (createToken && token == null && tokenType != br.zc)
        {
            token = base.ᜀ(tokenType);
            token.ᜀ(sf.ToString(start, sf.Length - start));
        }
        sj = token;
    }

    /// <summary>
    /// Reads a number and decides its type from its shape: plain digits give 24, while a fraction
    /// or an exponent gives 20. For example "12" is type 24, and "1.5", ".5e3" and "3E+2" are type
    /// 20.
    /// </summary>
    private void ReadNumber(bool createToken)
    {
        int key = 3;
        br token = null;
        int start = sf.Length;
        int tokenType = 24;
        int count;
        switch (sg)
        {
            // A number that starts with '.' must have digits after it and is always type 20.
            case '.':
                base.ᜁ('.');
                count = 0;
                while (sg >= '0' && sg <= '9')
                {
                    ReadDigits(false);
                    count++;
                }
                // A '.' with no digit after it, such as ". ", is rejected here.
                if (count < 1)
                {
                    throw new Exception(Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", key) + sg);
                }
                // The exponent is optional and is only tried when sg is 'E' or 'e'.
                if (sg == 'E' || sg == 'e')
                {
                    ReadExponent(false);
                }
                tokenType = 20;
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
                // Reads the integer part; ᜀ only sends digits here, so this run always holds at
                // least one.
                count = 0;
                while (sg >= '0' && sg <= '9')
                {
                    ReadDigits(false);
                    count++;
                }
                if (count < 1)
                {
                    throw new Exception(Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", key) + sg);
                }
                // After the integer part, a '.' makes the number fractional, and at least one
                // digit must follow, so "1." throws.
                if (sg == '.')
                {
                    base.ᜁ('.');
                    count = 0;
                    while (sg >= '0' && sg <= '9')
                    {
                        ReadDigits(false);
                        count++;
                    }
                    if (count < 1)
                    {
                        throw new Exception(Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", key) + sg);
                    }
                    if (sg == 'E' || sg == 'e')
                    {
                        ReadExponent(false);
                    }
                    tokenType = 20;
                }
                else if (sg == 'E' || sg == 'e')
                {
                    // An exponent with no fraction, as in "2e5", still makes the number type 20.
                    ReadExponent(false);
                    tokenType = 20;
                }
                break;
            default:
                throw new Exception(Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", key) + sg);
        }
        if (createToken && token == null && tokenType != br.zc)
        {
            token = base.ᜀ(tokenType);
            token.ᜀ(sf.ToString(start, sf.Length - start));
        }
        sj = token;
    }

    /// <summary>
    /// Reads an exponent marker, an optional sign and at least one digit; it is called with
    /// createToken false, so its text becomes part of the number token.
    /// </summary>
    private void ReadExponent(bool createToken)
    {
        int key = 1;
        br token = null;
        int start = sf.Length;
        int tokenType = 34;
        if (sg == 'E')
        {
            base.ᜁ('E');
        }
        else if (sg == 'e')
        {
            base.ᜁ('e');
        }
        else
        {
            throw new Exception(Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", key) + sg);
        }
        // A sign is taken if present; a digit is left for the loop below; anything else throws, so
        // "1e" followed by a letter fails here.
        switch (sg)
        {
            case '+':
                base.ᜁ('+');
                break;
            case '-':
                base.ᜁ('-');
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
                throw new Exception(Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", key) + sg);
        }
        // At least one digit must follow the marker or sign, so "1e+" is rejected.
        int count = 0;
        while (sg >= '0' && sg <= '9')
        {
            ReadDigits(false);
            count++;
        }
        if (count < 1)
        {
            throw new Exception(Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", key) + sg);
        }
        if (createToken && token == null && tokenType != br.zc)
        {
            token = base.ᜀ(tokenType);
            token.ᜀ(sf.ToString(start, sf.Length - start));
        }
        sj = token;
    }

    /// <summary>
    /// Reads a name of one start character followed by any number of part characters. Without a
    /// trailing '!' it is type 26; with one it is type 28 when its upper-cased text equals a fixed
    /// string, and type 27 otherwise.
    /// </summary>
    private void ReadName(bool createToken)
    {
        int key = 3;
        br token = null;
        int start = sf.Length;
        int tokenType = 26;
        // The first character is checked against the start set and later ones against the wider
        // part set, so the two sets can differ, for example in allowing digits.
        ᜀ(IdentifierStartChars);
        while (IdentifierPartChars.ᜀ(sg))
        {
            ᜀ(IdentifierPartChars);
        }
        // The '!' is read and then trimmed from sf, so it decides the type but does not appear in
        // the token text.
        if (sg == '!')
        {
            int length = sf.Length;
            ReadExclamation(false);
            sf.Length = length;
            // On a match, the text is replaced by the fixed string itself, so every spelling that
            // matches ignoring case gives the same token text.
            if (sf.ToString(start, sf.Length - start).ToUpper() == Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", key))
            {
                sf.Length = start;
                sf.Append(Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", key));
                tokenType = 28;
            }
            else
            {
                // Any other name followed by '!' shares type 27 with quoted names.
                tokenType = 27;
            }
        }
        // The type is passed through base.ᜂ, and its result is the type the token gets and the one
        // compared with br.zc.
        tokenType = base.ᜂ(tokenType);
        if (createToken && token == null && tokenType != br.zc)
        {
            token = base.ᜀ(tokenType);
            token.ᜀ(sf.ToString(start, sf.Length - start));
        }
        sj = token;
    }

    /// <summary>
    /// Builds the five character sets from the same bit pairs as the constants above; every reader
    /// depends on these being ready before the first token is read.
    /// </summary>
    static spr᜴()
    {
        IdentifierStartChars = new ab(107374168319L, -4035225267466141697L);
        IdentifierPartChars = new ab(288019377293347071L, -4035225267466141697L);
        QuotedNameChars = new ab(-549755813889L, -1L);
        EscapeChars = new ab(17179869184L, 5700160604602368L);
        StringChars = new ab(-17179869185L, -268435457L);
    }
}
