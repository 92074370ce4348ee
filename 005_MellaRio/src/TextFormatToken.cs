/*
 * A format token that takes one literal character from a format string and stores it in eaw. Both
 * formatting overloads return that stored text unchanged, for numbers and for text alike.
 */
using System;
using MellaRio.Core.FormatParser.FormatTokens;

class TextFormatToken:FormatToken
{
    #region Consts
    private const char BackslashChar = '\\';
    private const char AtChar = '@';
    #endregion

    #region Constructors
    public TextFormatToken() { }
    #endregion Constructors

    #region Methods
    public override int __n5feceb66ffc86f38d952786c(string tokenStr, int startIndex)
    {
        int length;

        if (tokenStr == null) throw new ArgumentNullException("tokenStr");

        length = tokenStr.Length;
        if (length == 0) throw new ArgumentException("tokenStr", "tokenStr");

        // A backslash escapes the next character, so startIndex + 1 must exist. That character
        // becomes the literal and two characters are consumed, so "\-" at 0 returns 2. When the
        // escaped character is '@', the position is returned unchanged.
        if (tokenStr[startIndex] == BackslashChar)
        {
            eaw = tokenStr[startIndex + 1].ToString();

            if (eaw == AtChar.ToString())
            {
                eaw = AtChar.ToString();
                return startIndex;
            }

            startIndex = startIndex + 2;
            return startIndex;
        }
        if (tokenStr[startIndex] == '[')
        {
            // In a bracketed form whose third character is '$', the second character becomes the
            // literal. Parsing resumes after the next ']' found from startIndex + 3, so "[a$x]" at
            // 0 returns 5.
            if (tokenStr[startIndex + 2] == '$')
            {
                eaw = tokenStr[startIndex + 1].ToString();

                startIndex = tokenStr.IndexOf(']', startIndex + 3) + 1;
                return startIndex;
            }
        }
            

        return startIndex;
    }

    public override string __n5feceb66ffc86f38d952786c(ref double value, bool flag, System.Globalization.CultureInfo culture, FormatContext context)
    {
        return eaw;
        
    }

    public override string __n5feceb66ffc86f38d952786c(string value, bool flag)
    {
        return eaw;
    }

    internal override TokenType __n5feceb66ffc86f38d952786c()
    {
        return TokenType.Character;
    }

    #endregion Methods
}
