/*
 * Spreadsheet-style worksheet functions that each take raw argument text and return their result
 * as a string. Arguments are split with SplitArguments or turned into numbers by
 * ParseArgumentValues or ParseBooleanArguments, and single tokens are resolved through ParseToken
 * before being parsed as doubles. Most bad input returns an entry of ErrorMessages chosen by an
 * index field instead of throwing. The statistics methods share StandardDeviation, which also
 * passes the mean back through an out parameter.
 */
using System;
using System.Globalization;

internal partial class FormulaEvaluator5 : IDisposable {
    /// <summary>
    /// One argument rounds to a whole number. Two arguments round to that many decimal places, and
    /// a negative count rounds to tens, hundreds and so on. Any other argument count returns the
    /// DefaultIndex message.
    /// </summary>
    public string RoundValue(string Text) {
        double value = 0.0;
        string[] args = SplitArguments(Text);
        int count = args.GetLength(0);
        if (count == 1) {
            // A failed parse sets value to 0, so text that is not a number rounds to 0.
            double.TryParse(ParseToken(Text), NumberStyles.Any, null, out value);
            if (value > 0.0) {
                // Adding just under one half before AwayFromZero rounding pushes any nonzero
                // fraction outward. For example, 2.1 becomes 2.5999999999 and rounds to 3, and
                // -2.1 rounds to -3, while 2.0 stays 2.
                value += 0.4999999999;
            } else if (value < 0.0) {
                value -= 0.4999999999;
            }
            value = Math.Round(value, 0, MidpointRounding.AwayFromZero);
            return string.Format(("#" + new string('0', 0)), value);
        }
        if (count != 2) {
            return this.ErrorMessages[this.DefaultIndex];
        }
        double digits = 0.0;
        double.TryParse(ParseToken(args[0]), NumberStyles.Any, null, out value);
        double.TryParse(ParseToken(args[1]), NumberStyles.Any, null, out digits);
        // A fractional place count is raised, so 1.2 becomes 2 and -1.5 becomes -1.
        digits = Math.Ceiling(digits);
        if (digits >= 0.0) {
            if (value > 0.0) {
                // The nudge shrinks with the place count. With 1 digit, 1.21 becomes 1.25999999999
                // and rounds to 1.3.
                value += 0.4999999999 / Math.Pow(10.0, digits);
            } else if (value < 0.0) {
                value -= 0.4999999999 / Math.Pow(10.0, digits);
            }
            value = Math.Round(value, (int) digits, MidpointRounding.AwayFromZero);
        } else {
            if (value > 0.0) {
                // The value is scaled down, nudged, rounded and scaled back up. For example, 1234
                // with -2 gives 12.34 + 0.49999 = 12.83999, which rounds to 13 and returns 1300.
                value = value / Math.Pow(10.0, -digits) + 0.49999;
            } else if (value < 0.0) {
                value = value / Math.Pow(10.0, -digits) - 0.49999;
            }
            value = Math.Round(value, 0, MidpointRounding.AwayFromZero) * Math.Pow(10.0, -digits);
        }
        return string.Format(("#" + new string('0', 0)), value);
    }

    public string SquareValue(string Text) {
        double num = 0.0;
        // Forecast resolves the argument instead of ParseToken. Text that does not parse leaves
        // num at 0, so the result is "0".
        if (double.TryParse(Forecast(Text), NumberStyles.Any, null, out num)) {
            num *= num;
        }
        return num.ToString();
    }

    /// <summary>
    /// Quoted text must parse as a date, otherwise DateTime.Parse throws to the caller. Unquoted
    /// text falls back to an OLE Automation serial number. If neither parses, the second of the
    /// current time is returned.
    /// </summary>
    public string GetSecond(string Text) {
        double num9;
        DateTime time = DateTime.Now;
        Text = ParseToken(Text);
        if (Text.IndexOf(this.QuoteMark) > -1) {
            Text = Text.Replace(this.QuoteMark, "");
            time = DateTime.Parse(Text);
        } else {
            try {
                time = DateTime.Parse(Text);
            } catch {
                if (double.TryParse(Text, NumberStyles.Any, null, out num9)) {
                    time = DateTime.FromOADate(num9);
                }
            }
        }
        int second = time.Second;
        return second.ToString();
    }

    public string GetSign(string Text) {
        double num2;
        string str2;
        int result = 0;
        NumberStyles styles = NumberStyles.Float | NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowThousands | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint;
        // Text that starts with a non-letter and has no list separator or colon is read as a
        // literal number.
        if ((Text.Length > 0) && !char.IsLetter(Text[0]) && (Text.IndexOfAny(new char[] { ListSeparator(), ':' }) == -1)) {
            if (!double.TryParse(Text, styles, null, out num2)) {
                return this.ErrorMessages[this.NotFoundIndex];
            }
            result = Math.Sign(num2);
            return result.ToString();
        }
        // These leading characters, or any FormulaStartChars, mark a nested expression. Braces
        // become parentheses before it goes to Evaluate.
        if ((Text.Length > 0) && ((Text[0] == '\u0092') || (Text[0] == 'u') || (Text[0] == 'n') || (Text.IndexOfAny(this.FormulaStartChars) > -1))) {
            Text = Text.Replace('{', '(');
            Text = Text.Replace('}', ')');
            try {
                str2 = Evaluate(Text);
            } catch (Exception exception) {
                // An exception is returned as its message text unless rethrowErrors is set and
                // LastError2 holds an error to rethrow.
                if (this.rethrowErrors && (LastError2() != null)) {
                    throw LastError2();
                }
                return exception.Message;
            }
            if (!double.TryParse(str2, styles, null, out num2)) {
                return this.ErrorMessages[this.NotFoundIndex];
            }
            result = Math.Sign(num2);
            return result.ToString();
        }
        // Anything else is expanded as a range. The first cell that parses as a number decides the
        // sign, and the result is 0 if none does.
        string[] strArray = ExpandRange(Text);
        for (int num = 0; num < strArray.Length; num++) {
            string str = strArray[num];
            try {
                str2 = ParseToken(str);
            } catch (Exception exception1) {
                if (this.rethrowErrors && (LastError2() != null)) {
                    throw LastError2();
                }
                return exception1.Message;
            }
            if ((str2.Length > 0) && double.TryParse(str2, styles, null, out num2)) {
                result = Math.Sign(num2);
                break;
            }
        }
        return result.ToString();
    }

    /// <summary>
    /// ApplyFunction applies the given delegate to the argument, and the same pattern serves
    /// HyperbolicSine and SquareRoot.
    /// </summary>
    public string Sine(string Text) => this.ApplyFunction(Text, new MathFunction(System.Math.Sin)).ToString();

    public string HyperbolicSine(string Text) => this.ApplyFunction(Text, new MathFunction(System.Math.Sinh)).ToString();

    /// <summary>
    /// At least three values are required. The cubed standardized deviations are summed and scaled
    /// by n/((n-1)(n-2)). For example, values 1, 2, 3 have mean 2, deviations -1, 0, 1 and cube sum
    /// 0, so the skew is 0.
    /// </summary>
    public string Skew(string Text) {
        double[] nums = ParseArgumentValues(Text);
        int length = nums.GetLength(0);
        if (length < 3) {
            return this.ErrorMessages[this.DefaultIndex];
        }
        double mean = 0.0;
        double num3 = this.StandardDeviation(nums, out mean);
        double num4 = 0.0;
        for (int num2 = 0; num2 < length; num2++) {
            num4 += Math.Pow(((nums[num2] - mean) / num3), 3.0);
        }
        return (((length * num4) / (length - 1)) / (length - 2)).ToString();
    }

    /// <summary>
    /// Exactly three arguments are expected: value, mean and deviation. If any of them fails to
    /// parse, the DefaultIndex message is returned. For example, 5, 3, 2 gives (5-3)/2 = 1.
    /// </summary>
    public string Standardize(string Text) {
        double num;
        double mean;
        double deviation;
        string[] strArray = SplitArguments(Text);
        int length = strArray.GetLength(0);
        if (length != 3) {
            return this.ErrorMessages[this.ArgCountErrorIndex];
        }
        for (int i = 0; i < length; i++) {
            strArray[i] = ParseToken(strArray[i]);
        }
        if (!double.TryParse(strArray[0], NumberStyles.Any, null, out num)
            || !double.TryParse(strArray[1], NumberStyles.Any, null, out mean)
            || !double.TryParse(strArray[2], NumberStyles.Any, null, out deviation)) {
            return this.ErrorMessages[this.DefaultIndex];
        }
        return ((num - mean) / deviation).ToString();
    }

    /// <summary>
    /// The first argument holds the Y values and the second the X values. Both need the same count,
    /// and more than two pairs. The least-squares slope is the sum of dx*dy divided by the sum of
    /// dx squared.
    /// </summary>
    public string Slope(string Text) {
        string[] strArray = SplitArguments(Text);
        if (strArray.GetLength(0) != 2) {
            return this.ErrorMessages[this.WrongArgsIndex];
        }
        double[] knownY = ParseArgumentValues(strArray[0]);
        double[] knownX = ParseArgumentValues(strArray[1]);
        int count = knownX.GetLength(0);
        if ((count <= 2) || (count != knownY.GetLength(0))) {
            return this.ErrorMessages[this.WrongArgsIndex];
        }
        double meanX = 0.0;
        double meanY = 0.0;
        for (int i = 0; i < count; i++) {
            meanX += knownX[i];
            meanY += knownY[i];
        }
        meanX /= count;
        meanY /= count;
        double num4 = 0.0;
        double num5 = 0.0;
        // For example, X 1,2,3 and Y 2,4,6 have means 2 and 4. That gives num4 = 2+0+2 = 4 and
        // num5 = 2, so the slope is 2.
        for (int j = 0; j < count; j++) {
            double dx = knownX[j] - meanX;
            num4 += dx * (knownY[j] - meanY);
            num5 += dx * dx;
        }
        return (num4 / num5).ToString();
    }

    public string KthSmallest(string Text) {
        double num5;
        string[] strArray = SplitArguments(Text);
        if (strArray.GetLength(0) != 2) {
            return this.ErrorMessages[this.WrongArgsIndex];
        }
        // NumberStyles.Integer rejects "2.5", so k must be a whole number.
        if (!double.TryParse(ParseToken(strArray[1]), NumberStyles.Integer, null, out num5)) {
            return this.ErrorMessages[this.DefaultIndex];
        }
        int num = (int) num5;
        double[] nums = ParseArgumentValues(strArray[0]);
        if ((num < 1) || (num > nums.GetLength(0))) {
            return this.ErrorMessages[this.DefaultIndex];
        }
        // The parsed array is sorted in place and k counts from 1. For example, values 5,1,3 with
        // k 2 sort to 1,3,5 and return 3.
        Array.Sort<double>(nums);
        return nums[num - 1].ToString();
    }

    public string SquareRoot(string Text) => this.ApplyFunction(Text, new MathFunction(System.Math.Sqrt)).ToString();

    /// <summary>
    /// Uses the same formula as Standardize, but any parse failure returns "0" instead of an error
    /// message.
    /// </summary>
    public string ZScore(string Text) {
        double num;
        double mean;
        double deviation;
        double result = 0.0;
        string[] strArray = SplitArguments(Text);
        int length = strArray.GetLength(0);
        if (length != 3) {
            return this.ErrorMessages[this.WrongArgsIndex];
        }
        for (int i = 0; i < length; i++) {
            strArray[i] = ParseToken(strArray[i]);
        }
        if (double.TryParse(strArray[0], NumberStyles.Any, null, out num)
            && double.TryParse(strArray[1], NumberStyles.Any, null, out mean)
            && double.TryParse(strArray[2], NumberStyles.Any, null, out deviation)) {
            result = (num - mean) / deviation;
        }
        return result.ToString();
    }

    /// <summary>
    /// Needs at least two values. The result is whatever StandardDeviation returns, and the mean it
    /// reports is discarded.
    /// </summary>
    public string SumSquaredDeviations(string Text) {
        double[] nums2 = ParseArgumentValues(Text);
        int length = nums2.GetLength(0);
        if (length < 2) {
            return this.ErrorMessages[this.DefaultIndex];
        }
        double array = 0.0;
        return this.StandardDeviation(nums2, out array).ToString();
    }

    /// <summary>
    /// Same as above, except ParseBooleanArguments produces the numbers.
    /// </summary>
    public string SumSquaredDeviationsFromList(string Text) {
        double[] nums2 = ParseBooleanArguments(Text);
        int length = nums2.GetLength(0);
        if (length < 2) {
            return this.ErrorMessages[this.DefaultIndex];
        }
        double array = 0.0;
        return this.StandardDeviation(nums2, out array).ToString();
    }

    /// <summary>
    /// The StandardDeviation result is multiplied by sqrt(n-1)/sqrt(n). For example, with four
    /// values it is scaled by sqrt(3)/2, about 0.866.
    /// </summary>
    public string PopulationStdDev(string Text) {
        double[] nums = ParseArgumentValues(Text);
        int num = nums.GetLength(0);
        if (num < 2) {
            return this.ErrorMessages[this.DefaultIndex];
        }
        double mean = 0.0;
        double num3 = this.StandardDeviation(nums, out mean);
        return ((num3 * Math.Sqrt(num - 1)) / Math.Sqrt(num)).ToString();
    }

    /// <summary>
    /// Same conversion as PopulationStdDev, with the numbers taken from ParseBooleanArguments.
    /// </summary>
    public string PopulationStdDevFromList(string Text) {
        double[] nums = ParseBooleanArguments(Text);
        int num = nums.GetLength(0);
        if (num < 2) {
            return this.ErrorMessages[this.DefaultIndex];
        }
        double mean = 0.0;
        double num3 = this.StandardDeviation(nums, out mean);
        return ((num3 * Math.Sqrt(num - 1)) / Math.Sqrt(num)).ToString();
    }

    /// <summary>
    /// Computes sqrt((Syy - Sxy²/Sxx)/(n-2)) from the deviations about the means. The n &gt; 2
    /// check keeps the divisor positive. Points lying on a straight line give 0.
    /// </summary>
    public string StandardErrorOfEstimate(string Text) {
        string[] strArray = SplitArguments(Text);
        if (strArray.GetLength(0) != 2) {
            return this.ErrorMessages[this.WrongArgsIndex];
        }
        double[] knownY = ParseArgumentValues(strArray[0]);
        double[] knownX = ParseArgumentValues(strArray[1]);
        int count = knownX.GetLength(0);
        if ((count <= 2) || (count != knownY.GetLength(0))) {
            return this.ErrorMessages[this.WrongArgsIndex];
        }
        double meanX = 0.0;
        double meanY = 0.0;
        for (int i = 0; i < count; i++) {
            meanX += knownX[i];
            meanY += knownY[i];
        }
        meanX /= count;
        meanY /= count;
        double sumXY = 0.0;
        double sumXX = 0.0;
        double sumYY = 0.0;
        for (int j = 0; j < count; j++) {
            double dx = knownX[j] - meanX;
            double dy = knownY[j] - meanY;
            sumXY += dx * dy;
            sumXX += dx * dx;
            sumYY += dy * dy;
        }
        return Math.Sqrt((sumYY - ((sumXY * sumXY) / sumXX)) / (count - 2)).ToString();
    }

    public string Substitute(string Text) {
        double num;
        string[] source = SplitArguments(Text);
        // Three arguments replace every occurrence. A fourth argument replaces only that numbered
        // occurrence.
        if ((source.Length != 3) && (source.Length != 4)) {
            return this.ErrorMessages[this.WrongArgsIndex];
        }
        string str = UnwrapKey(ParseToken(source[0]));
        string oldValue = UnwrapKey(ParseToken(source[1]));
        string newValue = UnwrapKey(ParseToken(source[2]));
        if (source.Length == 3) {
            str = str.Replace(oldValue, newValue);
        } else if (double.TryParse(ParseToken(source[3]), NumberStyles.Integer, null, out num)) {
            int instance = (int) num;
            int index = -1;
            // Each search starts one character past the previous match, so matches may overlap.
            // For example, "aaa" with "a", "b" and instance 2 finds index 0, then 1, and produces
            // "aba". Fewer occurrences than requested, or a fourth argument that is not an
            // integer, leave the text unchanged.
            while ((instance > 0) && ((index = str.IndexOf(oldValue, index + 1)) > -1)) {
                instance--;
            }
            if (instance == 0) {
                str = str.Substring(0, index) + newValue + str.Substring(index + oldValue.Length);
            }
        }
        // The result is wrapped in QuoteMark so that it reads as a string literal.
        return (this.QuoteMark + str + this.QuoteMark);
    }
}
