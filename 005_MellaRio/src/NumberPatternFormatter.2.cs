/// <summary>
/// Handles number patterns that carry an exponent letter. One override scales a value's mantissa
/// into [1, 10), hands it with anlg to DoubleRounder.zsw and scales it back. Another scans a
/// pattern for the aety() separator and an 'e' or 'E', storing their places and kinds in the
/// caller's arrays and inserting '+' after the letter while anlh is set. The third parses a pattern
/// section into a ParseBuffer, taking anlg from jps.aclr() and clearing anlh when the exponent's
/// sign is '-'.
/// </summary>
internal class NumberPatternFormatter : NumberFormatterBase {
    #region Constructors (1) 

    internal NumberPatternFormatter (FormatContext context, string format)
        : base (context, format)
    {
    }

    #endregion

    #region Methods (3) 

    protected override double __n5feceb66ffc86f38d952786c(double value) {
        // Zero returns early because Log10(0) is negative infinity and gives no usable exponent.
        if (value == 0d){
            return 0d;
        }
        bool negative = false;
        // Log10 needs a positive argument, so the sign is removed here and restored at the end.
        if (value < 0d){
            negative = true;
            value = -value;
        }
        // For 12345 the exponent is 4 and the scale 10000, giving mantissa 1.2345; the 5e-15
        // offset lifts a mantissa lying a hair below a value before zsw sees it.
        int exponent = (int)System.Math.Floor(System.Math.Log10(value));
        double scale = System.Math.Pow(10d, exponent);
        value /= scale;
        value += 5e-15;
        value = DoubleRounder.zsw(value, anlg);
        value *= scale;
        if (negative){
            return -value;
        }
        return value;
    }

    protected override char[] __n5feceb66ffc86f38d952786c(char[] pattern, int[] positions, int[] kinds) {
        positions[1] = -1;
        for (int index = 0; index < pattern.Length; index++){
            if (pattern[index] == aety()){
                positions[1] = index;
                kinds[1] = 1;
                continue;
            }
            if (pattern[index] != 'e' && pattern[index] != 'E'){
                continue;
            }
            // An exponent letter with no earlier separator marks the integer part's end itself,
            // with kinds[1] 0.
            if (positions[1] < 0){
                positions[1] = index;
                kinds[1] = 0;
            }
            positions[2] = index;
            if (index + 1 >= pattern.Length){
                return pattern;
            }
            // kinds[2] is 2 when an explicit sign follows the letter, and 1 when none follows and
            // anlh is false.
            if (pattern[index + 1] == '-' || pattern[index + 1] == '+'){
                kinds[2] = 2;
                return pattern;
            }
            if (!anlh){
                kinds[2] = 1;
                return pattern;
            }
            // Otherwise a '+' is inserted after the letter, so '1.5E3' becomes '1.5E+3' and
            // positions[3] becomes 6.
            char[] expanded = new char[pattern.Length + 1];
            System.Array.Copy(pattern, 0, expanded, 0, index + 1);
            expanded[index + 1] = '+';
            System.Array.Copy(pattern, index + 1, expanded, index + 2, pattern.Length - index - 1);
            pattern = expanded;
            kinds[2] = 2;
            positions[3] = pattern.Length;
            return pattern;
        }
        // Without an exponent letter the separator position defaults to the pattern's end, and
        // kinds[2] is 0.
        if (positions[1] < 0){
            positions[1] = pattern.Length;
            kinds[1] = 0;
        }
        positions[2] = pattern.Length;
        kinds[2] = 0;
        return pattern;
    }

    protected override void __n5feceb66ffc86f38d952786c(char[] pattern, int position, int end, ParseBuffer buffer) {
        // anlh starts true; only a '-' taken as the exponent's sign clears it.
        anlh = true;
        anlg = jps.aclr();
        jps.aclp(-1);
        jps.aclu(-1);
        while (position < end){
            char current = pattern[position];
            if (current != 'E' && current != 'e'){
                position = aety(pattern, position, end, buffer);
                continue;
            }
            // Once jps.aclv() is non-negative, further E letters are copied literally into azjb().
            if (jps.aclv() >= 0){
                buffer.azjb().Append(pattern[position]);
                position++;
                continue;
            }
            if (jps.acls() >= 0){
                anlf = jps.acls();
                buffer.azja(false, jps.acls() + 1);
            }
            else{
                anlf = buffer.azjc().Length;
                buffer.azja(true, anlf);
                buffer.azja(true, anlf);
            }
            jps.aclu(buffer.azjc().Length);
            buffer.azjc().Append('E');
            bool hasZero = false;
            bool signAllowed = true;
            position++;
            while (position < end){
                char symbol = pattern[position];
                switch (symbol){
                    // A '#' is stored as '0' once any '0' has been seen, so 'E0#' becomes 'E00'.
                    case '#':
                        buffer.aziz();
                        buffer.azjc().Append(hasZero ? '0' : '#');
                        position++;
                        break;
                    case '?':
                        buffer.azja(false);
                        buffer.aziz();
                        buffer.azjc().Append(hasZero ? '0' : '#');
                        position++;
                        break;
                    case '0':
                        buffer.aziz();
                        hasZero = true;
                        buffer.azjc().Append('0');
                        position++;
                        break;
                    // Only the first sign is consumed; a later '+' or '-' falls through to aety
                    // like any other character.
                    case '+':
                        if (signAllowed){
                            signAllowed = false;
                            position++;
                        }
                        else{
                            position = aety(pattern, position, end, buffer);
                        }
                        break;
                    case '-':
                        if (signAllowed){
                            signAllowed = false;
                            anlh = false;
                            position++;
                        }
                        else{
                            position = aety(pattern, position, end, buffer);
                        }
                        break;
                    case '.':
                        buffer.azjb().Append(aety());
                        position++;
                        // The part after '.' drops every '#' and copies the rest through gda,
                        // running to end so both loops stop.
                        while (position < end){
                            if (pattern[position] == '#'){
                                position++;
                            }
                            else{
                                position = gda(pattern, position, end, buffer.azjb());
                            }
                        }
                        break;
                    default:
                        position = aety(pattern, position, end, buffer);
                        break;
                }
            }
        }
        buffer.azja(true, buffer.azjc().Length);
        // Walking backward keeps Remove from shifting characters not yet checked; with aclv() 3,
        // '0.0E##' loses both '#', leaving length 4 = aclv() + 1, so '0' is appended for '0.0E0'.
        for (int index = buffer.azjc().Length - 1; index > jps.aclv(); index--){
            if (buffer.azjc()[index] == '#'){
                buffer.azjc().Remove(index, 1);
            }
        }
        if (jps.aclv() + 1 == buffer.azjc().Length){
            buffer.azjc().Append('0');
        }
    }

    #endregion
}
