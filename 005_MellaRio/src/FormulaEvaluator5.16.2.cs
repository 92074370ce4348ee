/*
 * Implements spreadsheet-style worksheet functions, each taking the raw argument text of one call
 * and returning its result as a string. Most methods split the text with SplitArguments, resolve
 * each argument to value text with ParseToken, parse it with double.TryParse, and return either
 * the number's ToString or an entry of ErrorMessages. Most wrong argument counts give
 * ErrorMessages[ahet], and unparsable values give ErrorMessages[DefaultIndex]. Some results are
 * passed on to other evaluator members: quarter values go to Percentile, the rounding variants
 * feed RoundToPrecision, and TrimAffix runs its count through Evaluate.
 */
using System;

internal partial class FormulaEvaluator5 : System.IDisposable {

    /// <summary>
    /// Multiplies every numeric argument, expanding arguments that contain ':' into their cells;
    /// arguments 2 and 3 give "6". Empty or non-numeric values are skipped rather than treated as
    /// errors, and the first exception from ParseToken ends the call with its message as the
    /// result.
    /// </summary>
    public string MultiplyValues(string A_0) {
        double A_1 = 1, A_2;
        string A_3 = default, A_4 = default, A_5;

        bool A_6 = true;

        NormalizeName(ref A_0);
        
            string[] A_7 = SplitArguments(A_0);
            foreach (string item in A_7) {
                A_4 = item;
                if (A_4.IndexOf(':') > -1) {
                    string[] A_8 = ExpandRange(A_4);
                    foreach (string item1 in A_8) {                        
                        A_5 = item1;
                        try {
                            A_3 = ParseToken(A_5);
                        } catch (Exception ex) {
                            string A_9;
                            A_9 = ex.Message;
                            return A_9;
                        }
                        if (A_3.Length > 0 && double.TryParse(A_3, System.Globalization.NumberStyles.Any, null, out A_2)) {
                            A_1 *= A_2;
                            A_6 = false;
                        }
                    }
                } else {
                    try {
                        A_3 = ParseToken(A_4);
                    } catch (Exception ex) {
                        string A_9;
                        A_9 = ex.Message;
                        return A_9;
                    }
                    if (A_3.Length > 0 && double.TryParse(A_3, System.Globalization.NumberStyles.Any, null, out A_2)) {
                        A_1 *= A_2;
                        A_6 = false;
                    }
                }
            }
            // Still true only when no value parsed as a number, so an all-text or empty input
            // returns this fixed text instead of the starting product 1.
            if (A_6) {
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
            }
            return A_1.ToString();

    }


    /// <summary>
    /// Takes rate, periods, payment, an optional future value (default 0) and an optional timing
    /// flag. It returns (payment*(1+rate*flag)*(1-(1+rate)^periods) - rate*fv) /
    /// (rate*(1+rate)^periods). Example: rate 0.1, 1 period, payment -110 gives 11/0.11 = 100.
    /// </summary>
    public string CalculateRate(string A_0) {
        double A_7;
        double A_1, A_2 = 0, A_3, A_5 = 0, A_6;

        string[] A_8 = SplitArguments(A_0);
        int A_10 = A_8.GetLength(0);

        if (A_10 != 5 && A_10 != 4 && A_10 != 3) {
            return ErrorMessages[ahet];
        }

        for (int A_11 = 0; A_11 < A_10; A_11++) {
            // ParseToken is not guarded here, so its exceptions leave this method instead of
            // becoming error strings.
            A_8[A_11] = ParseToken(A_8[A_11]);
        }

        if (!double.TryParse(A_8[0], System.Globalization.NumberStyles.Any, null, out A_6)) {
            return ErrorMessages[DefaultIndex];
        }
        if (!double.TryParse(A_8[1], System.Globalization.NumberStyles.Any, null, out A_1)) {
            return ErrorMessages[DefaultIndex];
        }
        if (!double.TryParse(A_8[2], System.Globalization.NumberStyles.Any, null, out A_3)) {
            return ErrorMessages[DefaultIndex];
        }            
        if (A_10 > 3 && !double.TryParse(A_8[3], System.Globalization.NumberStyles.Any, null, out A_5)) {
            return ErrorMessages[DefaultIndex];
        }
        if (A_10 > 4 && !double.TryParse(A_8[4], System.Globalization.NumberStyles.Any, null, out A_2)) {
            return ErrorMessages[DefaultIndex];
        }

        // Any flag whose magnitude exceeds 0.5 counts as 1, so 0.4 means 0 and -1 means 1.
        if (Math.Abs(A_2) > 0.5) {
            A_2 = 1;
        } else {
            A_2 = 0;
        }
            
        double B_0 = Math.Pow(1 + A_6, A_1);
        // A rate of 0 makes the denominator 0, so the double result is NaN or infinite rather than
        // an error string.
        A_7 = (A_3 * (1 + A_6 * A_2) * (1 - B_0) - A_6 * A_5) / (A_6 * B_0);

        return A_7.ToString();
    }

    /// <summary>
    /// The second argument must be an integer from 0 to 4, because Integer style rejects "1.5". It
    /// is scaled by 0.25 and passed with the untouched first argument to Percentile, so 3 becomes
    /// the fraction 0.75.
    /// </summary>
    public string FormatQuarterValue(string A_0) {
        double A_3;
        string A_4;


        string[] A_1 = SplitArguments(A_0);
        int A_2 = A_1.GetLength(0);

        if (A_2 != 2) {
            return ErrorMessages[ahet];
        }

        A_4 = ParseToken(A_1[1]);

        if (!double.TryParse(A_4, System.Globalization.NumberStyles.Integer, null, out A_3)) {
            return ErrorMessages[DefaultIndex];
        }

        if (A_3 < 0) {
            return ErrorMessages[DefaultIndex];
        }
        if (A_3 > 4) {
            return ErrorMessages[DefaultIndex];
        }

        double A_5 = A_3 * 0.25;
        return Percentile(A_1[0] + ListSeparator() + A_5.ToString());
    }

    public string ToRadians(string A_0) {
        double A_1, A_2;

        string A_3 = ParseToken(A_0);
        if (!double.TryParse(A_3, System.Globalization.NumberStyles.Any, null, out A_2)) {
            return ErrorMessages[DefaultIndex];
        }
        // Degrees times pi over 180, so 180 gives pi and 90 gives pi/2.
        A_1 = (A_2 * 3.1415926535897931) / 180;

        return A_1.ToString();
    }
    
    /// <summary>
    /// Ignores its argument and creates the shared generator on first use, so later calls continue
    /// one sequence. NextDouble lies in [0, 1).
    /// </summary>
    public string GetRandomNumber(string A_0) {
        double A_1;

        if (random == null) {
            random = new System.Random();
        }

        A_1 = random.NextDouble();

        string A_2 = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("m", 1);
        return A_1.ToString(A_2);
    }
    
    /// <summary>
    /// Counts range values strictly above the first argument, or strictly below it when the third
    /// argument is 1. One more is added if the value itself occurs, however many times. For value
    /// 5, range 8,5,3,9 and order 0 this gives 2+1 = "3".
    /// </summary>
    public string CountMatchingEntries(string A_0) {        
            int A_1 = 0;
            double A_2, A_3, A_11;

            string[] A_4 = SplitArguments(A_0);
            int A_5 = A_4.GetLength(0);

            if (A_5 != 2 && A_5 != 3) {
                return ErrorMessages[ahet];
            }

            string A_6 = ParseToken(A_4[0]);
            // A non-numeric value, or a second argument that is not a range, returns "0" instead
            // of an error.
            if (!double.TryParse(A_6, System.Globalization.NumberStyles.Any, null, out A_2)) {
                return A_1.ToString();
            }

            A_3 = 0;
            if (A_5 == 3) {
                A_6 = ParseToken(A_4[2]);
                // A failed parse sets the order to 0, so an unreadable order counts values above.
                double.TryParse(A_6, System.Globalization.NumberStyles.Integer, null, out A_3);
            }

            string A_12 = A_4[1];

            bool A_7 = false;
            if (A_12.IndexOf(':') <= -1) {
                return A_1.ToString();
            }

            string[] A_8 = ExpandRange(A_12);
            foreach (string item in A_8) {                    
                string A_9 = item;

                try {
                    A_6 = ParseToken(A_9);
                } catch (Exception ex) {
                    // With rethrowErrors set and a stored error available, that error is thrown
                    // instead of its message being returned.
                    if (rethrowErrors == true && LastError2() != null) {
                        throw LastError2();
                    }
                    string A_10;
                    A_10 = ex.Message;
                    return A_10;
                }
                if (double.TryParse(A_6, System.Globalization.NumberStyles.Any, null, out A_11) == false) {
                    continue;
                }
                if (A_3 == 1) {
                    if (A_11 < A_2) {
                        A_1++;
                    } else if (A_11 == A_2) {
                        A_7 = true;
                    }
                } else {
                    if (A_11 > A_2) {
                        A_1++;
                    } else if (A_11 == A_2) {
                        A_7 = true;
                    }
                }
            }

            if (A_7) {
                A_1++;
            }

            return A_1.ToString();
    }

    /// <summary>
    /// Uses Newton's method to find the rate whose payment (arguments periods, payment, present
    /// value, optional future value, timing flag, guess default 0.1) matches the given payment,
    /// failing after 20 steps.
    /// </summary>
    public string CalculateInternalRate(string A_0) {
        double A_1, A_2, A_3 = 0, A_5 = 0, A_6, A_7 = 0.1;
        int A_8;

        string[] A_4 = SplitArguments(A_0);
        int A_10 = A_4.GetLength(0);

        double A_11;
        double A_12, A_13, A_14, A_15, A_16, A_17, A_18, A_19, A_20;
        if (A_10 != 6 && A_10 != 5 && A_10 != 4 && A_10 != 3) {
            return ErrorMessages[ahet];
        }

        for (int i = 0; i < A_10; i++) {
            A_4[i] = ParseToken(A_4[i]);
        }

        if (!double.TryParse(A_4[0], System.Globalization.NumberStyles.Any, null, out A_6)) {
            return ErrorMessages[DefaultIndex];
        }
        if (!double.TryParse(A_4[1], System.Globalization.NumberStyles.Any, null, out A_1)) {
            return ErrorMessages[DefaultIndex];
        }
        if (!double.TryParse(A_4[2], System.Globalization.NumberStyles.Any, null, out A_2)) {
            return ErrorMessages[DefaultIndex];
        }
        if (A_10 > 3 && !double.TryParse(A_4[3], System.Globalization.NumberStyles.Any, null, out A_5)) {
            return ErrorMessages[DefaultIndex];
        }
        if (A_10 > 4 && !double.TryParse(A_4[4], System.Globalization.NumberStyles.Any, null, out A_3)) {
            return ErrorMessages[DefaultIndex];
        }
        if (A_10 > 5 && !double.TryParse(A_4[5], System.Globalization.NumberStyles.Any, null, out A_7)) {
            return ErrorMessages[DefaultIndex];
        }

        if (Math.Abs(A_3) > 0.5) {
            A_3 = 1;
        } else {
            A_3 = 0;
        }

        for (A_8 = 0; A_8 < 20; A_8++) {
            // Taking the absolute value keeps the Math.Pow base non-negative, so a step below -1
            // with fractional periods does not produce NaN.
            A_11 = Math.Abs(A_7 + 1);
            A_12 = Math.Pow(A_11, A_6);
            A_13 = Math.Pow(A_11, A_6 - 1);
            // A_14/A_15 is the payment implied by the current rate, while A_16 and A_17 are the
            // derivatives of numerator and denominator, combined by the quotient rule into A_18.
            A_14 = A_7 * (A_5 + A_2 * A_12);
            A_15 = (1 + A_7 * A_3) * (1 - A_12);

            A_16 = A_5 + A_2 * (A_12 + A_7 * A_6 * A_13);
            A_17 = (1 + A_7 * A_3) * -A_6 * A_13 + (1 - A_12) * A_3;
            A_18 = (A_16 * A_15 - A_14 * A_17) / (A_15 * A_15);

            // The residual is the given payment minus the implied payment. Because its derivative
            // is -A_18, Newton's step r - f/f' becomes r + A_19/A_18.
            A_19 = A_1 - A_14 / A_15;

            A_20 = A_19 / A_18;

            A_7 += A_20;

            // Converges when one step moves the rate by under 1e-07, and the updated rate is
            // returned.
            if (Math.Abs(A_20) < 1e-07) {
                return A_7.ToString();
            }
        }
        return ErrorMessages[DefaultIndex];
    }

    /// <summary>
    /// Keeps the rightmost count characters of the first argument. When that text is wrapped in
    /// ahed, the count grows by one for the trailing ahed, and a lost leading ahed is added back.
    /// </summary>
    public string TrimAffix(string A_0) {
        string A_4;
        int A_5;
        bool A_6;
        
            string[] A_1 = SplitArguments(A_0);
            int A_2 = A_1.GetLength(0);

            string A_3;
            if (A_2 != 1 && A_2 != 2) {
                return ErrorMessages[ahet];
            }
            A_3 = A_1[0];
            A_3 = ParseToken(A_3);

            A_6 = A_3.StartsWith(ahed) && A_3.EndsWith(ahed);

            if (A_2 == 2) {
                A_4 = A_1[1];
            } else {
                A_4 = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(" ", 2);
            }

            if (A_4.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("2", 2)) > -1) {
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("2", 2);
            }
            A_4 = Evaluate(A_4);

            // int.Parse throws on a non-integer count. A negative count puts the start index past
            // the end, and Substring then throws.
            int A_7 = int.Parse(A_4);
            if (A_6) {
                A_5 = 1;
            } else {
                A_5 = 0;
            }
            A_7 += A_5;

            int A_8;
            // A count at least the text length keeps everything: "abcdef" with count 2 starts at 4
            // and gives "ef", and count 9 gives the whole text.
            if (A_3.Length >= A_7) {
                A_8 = A_3.Length - A_7;
            } else {
                A_8 = 0;
            }

            int A_9;
            A_9 = A_8;
            A_3 = A_3.Substring(A_9);

            if (A_6 && A_3.StartsWith(ahed) == false) {
                A_3 = ahed + A_3;
            }


        return A_3;
    }
    
    /// <summary>
    /// A single argument is rounded by Math.Round through ApplyFunction. Two arguments round the
    /// value to the given digits away from zero, and an empty value or digit text counts as 0.
    /// </summary>
    public string RoundToPrecision(string A_0) {
        double A_1;

        double A_2, A_3;
        string A_4, A_5;
        double A_6;
        
            string[] A_7 = SplitArguments(A_0);
            int A_8 = A_7.GetLength(0);

            if (A_8 == 1) {
                return ApplyFunction(A_0, new MathFunction(Math.Round)).ToString();
            } else if (A_8 != 2) {
                return ErrorMessages[DefaultIndex];
            }

            A_1 = 0;
            A_2 = 0;
            A_3 = 0;

            A_4 = ParseToken(A_7[0]);
            A_5 = ParseToken(A_7[1]);


            if (A_4.Length != 0 && double.TryParse(A_4, System.Globalization.NumberStyles.Any, null, out A_1) == false) {
                return ErrorMessages[DefaultIndex];
            }
            if (A_5.Length != 0 && double.TryParse(A_5, System.Globalization.NumberStyles.Any, null, out A_2) == false) {
                return ErrorMessages[DefaultIndex];
            }



            // For zero or negative digits, divides by 10^-digits, rounds and multiplies back, so
            // 1234.5 with -2 becomes 12.345, then 12, then 1200.
            if (A_2 <= 0) {
                A_6 = Math.Pow(10, -A_2);
                A_3 = Math.Round(A_1 / A_6, System.MidpointRounding.AwayFromZero);
                A_3 *= A_6;
            } else {
                // Positive digits go through decimal, so 2.345 with 2 gives 2.35. The cast
                // truncates fractional digits, and values outside decimal's range, or more than 28
                // digits, throw.
                decimal B_0 = new decimal(0);
                decimal B_1;
                B_1 = (decimal) A_1;
                B_0 = Math.Round(B_1, (int)A_2, System.MidpointRounding.AwayFromZero);
                
                A_3 = (double)B_0;
            }



            return A_3.ToString();

    }


    /// <summary>
    /// Arguments that fail to parse are read as 0 instead of returning an error.
    /// </summary>
    public string RoundHalfAwayFromZero(string A_0) {
        double A_1, A_2;
        
            string[] A_3 = SplitArguments(A_0);
            int A_4 = A_3.GetLength(0);

            if (A_4 == 1) {
                A_1 = 0;
                string A_5 = ParseToken(A_0);

                double.TryParse(A_5, System.Globalization.NumberStyles.Any, null, out A_1);
                
                // Shifts the value just under half a unit toward zero before rounding to nearest,
                // so 2.6 becomes 2.1000000001.
                A_1 -= (0.4999999999 * (double) (Math.Sign(A_1)));
                return RoundToPrecision((string.Format(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("4j3+14", 6), A_1)));
            }

            else if (A_4 == 2) {
                A_1 = 0;
                A_2 = 0;
                string A_6 = ParseToken(A_3[0]);


                double.TryParse(A_6, System.Globalization.NumberStyles.Any, null, out A_1);
                double.TryParse(ParseToken(A_3[1]), System.Globalization.NumberStyles.Any, null, out A_2);
                // The shift is scaled to the digit position: with 1 digit, 2.36 becomes
                // 2.31000000001, which RoundToPrecision's decimal path rounds to 2.3.
                A_1 -= (0.4999999999 * Math.Pow(10, -A_2) * (double)(Math.Sign(A_1)));
                return RoundToPrecision((string.Format(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(":9:821*14", 6), A_1, ListSeparator(), A_2)));
            } else {
                return ErrorMessages[DefaultIndex];
            }          
        
    }
}
