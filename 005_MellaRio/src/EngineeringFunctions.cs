/*
 * Implements spreadsheet engineering functions as static helpers that take typed arguments and
 * return either a result or an ErrorValue member such as Num, NA or Value. Base conversions check
 * digit counts and ranges, then hand text to ConvertBase or ConvertBasePadded, which read
 * ten-digit binary, octal and hex input as two's complement and cut output to its last ten digits.
 * Unit conversion scales lengths through inch factors from GetUnitFactor and routes temperatures
 * through ConvertToCelsius and then ConvertFromCelsius. The complex helpers build a ComplexNumber
 * from each string and call one of its members, while the error and Bessel functions evaluate
 * fixed coefficient tables by Horner's rule and recurrences. No state is shared between calls, and
 * every coefficient table is rebuilt on each call.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Engineering functions
/// </summary>
internal class EngineeringFunctions
{
    //Build a complex number text with the given suffix
    internal static object FormatComplexWithSuffix(double real, double imaginary, string suffix)
    {
        // Only a suffix equal to one of the two strings returned by RecordTableEnumerator.b yields
        // text; any other suffix gives ErrorValue.Value. Equals is called on suffix itself, so a
        // null suffix throws NullReferenceException instead of returning the error.
        if (suffix.Equals(RecordTableEnumerator.b("", 16)) || suffix.Equals(RecordTableEnumerator.b("", 16)))
            return new ComplexNumber(real, imaginary, suffix).ToString();
        return ErrorValue.Value;
    }

    /// <summary>
    /// Unlike FormatComplexWithSuffix, this accepts every real and imaginary pair and never returns
    /// an error value.
    /// </summary>
    internal static object FormatComplex(double real, double imaginary)
    {
        return new ComplexNumber(real, imaginary).ToString();
    }

    //Number of inches in one unit
    internal static double GetUnitFactor(string unit)
    {
        // Returns how many inches one unit spans, so the ratio of two factors converts between any
        // pair of these units; for example ft to yd is 12 / 36 = 1/3. Matching is case-sensitive,
        // and any unlisted unit, including null, falls through to a factor of 1, as if it were
        // inches.
        switch (unit)
        {
            case "m":
                return 39.37007874015748;
            case "mi":
                return 63360d;
            case "Nmi":
                return 72913.38583;
            case "in":
                return 1d;
            case "ft":
                return 12d;
            case "yd":
                return 36d;
            case "ang":
                return 3.93701e-09;
            case "Pica":
                return 0.013888889;
        }
        return 1d;
    }

    //Convert between two units
    internal static object ConvertUnits(double value, string fromUnit, string toUnit)
    {
        // Length units are recognised first: both units must be among the eight names
        // GetUnitFactor knows, and the value is multiplied by the ratio of their inch factors,
        // e.g. 3 yd to ft gives 3 × (36 / 12) = 9. A known length unit paired with anything else
        // returns ErrorValue.NA.
        switch (fromUnit)
        {
            case "m":
            case "mi":
            case "Nmi":
            case "in":
            case "ft":
            case "yd":
            case "ang":
            case "Pica":
                switch (toUnit)
                {
                    case "m":
                    case "mi":
                    case "Nmi":
                    case "in":
                    case "ft":
                    case "yd":
                    case "ang":
                    case "Pica":
                        return value * (GetUnitFactor(fromUnit) / GetUnitFactor(toUnit));
                }
                return ErrorValue.NA;
        }
        // Temperatures are accepted when both units match strings from RecordTableEnumerator.b;
        // the value passes through ConvertToCelsius and then ConvertFromCelsius, so any pair needs
        // only those two one-way formulas. A matching source unit with a non-matching target gives
        // ErrorValue.NA.
        if (fromUnit == RecordTableEnumerator.b("", 7) || fromUnit == RecordTableEnumerator.b("", 7) || fromUnit == RecordTableEnumerator.b("", 7))
        {
            if (toUnit == RecordTableEnumerator.b("", 7) || toUnit == RecordTableEnumerator.b("", 7) || toUnit == RecordTableEnumerator.b("", 7))
                return ConvertFromCelsius(ConvertToCelsius(value, fromUnit), toUnit);
            return ErrorValue.NA;
        }
        // A fromUnit that is neither a length nor a temperature name, including null, returns the
        // input unchanged rather than an error, whatever toUnit is.
        return value;
    }

    /// <summary>
    /// Brings a temperature to the common Celsius pivot used by ConvertUnits. A null or unmatched
    /// unit leaves the value as it is; the first matching branch applies (value − 32) × 5 / 9, so
    /// 212 becomes 100, the second keeps the value, and the third subtracts 273.15, so 300 becomes
    /// 26.85.
    /// </summary>
    internal static double ConvertToCelsius(double value, string unit)
    {
        if (unit == null)
            return value;
        if (unit == RecordTableEnumerator.b("", 3))
            return (value - 32d) * 5d / 9d;
        if (unit == RecordTableEnumerator.b("", 3))
            return value;
        if (unit == RecordTableEnumerator.b("", 3))
            return value - 273.15;
        return value;
    }

    /// <summary>
    /// Reverses the pivot for the target unit: the first matching branch applies value × 9 / 5 +
    /// 32, so 100 becomes 212, the second keeps the value, and the third adds 273.15. A null or
    /// unmatched unit returns the value untouched.
    /// </summary>
    internal static double ConvertFromCelsius(double value, string unit)
    {
        if (unit == null)
            return value;
        if (unit == RecordTableEnumerator.b("", 12))
            return value * 9d / 5d + 32d;
        if (unit == RecordTableEnumerator.b("", 12))
            return value;
        if (unit == RecordTableEnumerator.b("", 12))
            return value + 273.15;
        return value;
    }

    //Complex number functions
    internal static object SumComplexArray(string[] numbers)
    {
        // The sum starts from a ComplexNumber made by the parameterless constructor, and each
        // element, built from its string, is folded in with xom in array order; an empty array
        // returns the text of that starting value.
        ComplexNumber sum = new ComplexNumber();
        for (int i = 0; i < numbers.Length; i++)
        {
            ComplexNumber item = new ComplexNumber(numbers[i]);
            sum = sum.xom(item);
        }
        return sum.ToString();
    }

    internal static object SubtractComplex(string number1, string number2)
    {
        ComplexNumber first = new ComplexNumber(number1);
        ComplexNumber second = new ComplexNumber(number2);
        ComplexNumber result = first.xok(second);
        return result.ToString();
    }

    /// <summary>
    /// Returns the xoh result object itself, not its ToString text, unlike most complex helpers
    /// here; GetComplexImaginary, ComplexSquareRoot and ComplexConjugate likewise skip ToString.
    /// </summary>
    internal static object GetComplexReal(string number)
    {
        ComplexNumber complex = new ComplexNumber(number);
        return complex.xoh();
    }

    internal static object GetComplexImaginary(string number)
    {
        ComplexNumber complex = new ComplexNumber(number);
        return complex.xoj();
    }

    internal static object MultiplyComplexArray(string[] numbers)
    {
        // The product starts from the first element rather than from a separate starting value, so
        // the array needs at least one entry; an empty array throws IndexOutOfRangeException at
        // numbers[0]. Each later element is applied with xon in order.
        ComplexNumber product = new ComplexNumber(numbers[0]);
        for (int i = 1; i < numbers.Length; i++)
        {
            ComplexNumber item = new ComplexNumber(numbers[i]);
            product = product.xon(item);
        }
        return product.ToString();
    }

    internal static object DivideComplex(string number1, string number2)
    {
        ComplexNumber first = new ComplexNumber(number1);
        ComplexNumber second = new ComplexNumber(number2);
        ComplexNumber result = first.xoi(second);
        return result.ToString();
    }

    internal static object ComplexSquareRoot(string number)
    {
        ComplexNumber complex = new ComplexNumber(number);
        // Uses the parameterless xok overload, not the one-argument form SubtractComplex calls,
        // and hands back its result without ToString.
        return complex.xok();
    }

    internal static object ComplexLn(string number)
    {
        ComplexNumber complex = new ComplexNumber(number);
        // The parameterless xon result becomes text here; ComplexLog2 and ComplexLog10 make the
        // same call first and then call the one-argument xon with a real factor.
        return complex.xon().ToString();
    }

    internal static object ComplexLog2(string number)
    {
        ComplexNumber complex = new ComplexNumber(number);
        // Math.Log(Math.E, 2d) is log base 2 of e, about 1.4427, wrapped as a ComplexNumber with
        // zero imaginary part so it can be passed to the one-argument xon.
        ComplexNumber factor = new ComplexNumber(Math.Log(Math.E, 2d), 0d);
        ComplexNumber result = complex.xon().xon(factor);
        return result.ToString();
    }

    internal static object ComplexLog10(string number)
    {
        ComplexNumber complex = new ComplexNumber(number);
        // Math.Log10(Math.E) is about 0.4343; otherwise this follows the same two-step xon pattern
        // as ComplexLog2.
        ComplexNumber factor = new ComplexNumber(Math.Log10(Math.E), 0d);
        ComplexNumber result = complex.xon().xon(factor);
        return result.ToString();
    }

    internal static object ComplexCos(string number)
    {
        ComplexNumber complex = new ComplexNumber(number);
        return complex.xoo().ToString();
    }

    internal static object ComplexSin(string number)
    {
        ComplexNumber complex = new ComplexNumber(number);
        return complex.xop().ToString();
    }

    internal static object ComplexTan(string number)
    {
        ComplexNumber complex = new ComplexNumber(number);
        return complex.xoq().ToString();
    }

    internal static object ComplexPower(string number, double power)
    {
        ComplexNumber complex = new ComplexNumber(number);
        // The double argument selects a different xom overload from the ComplexNumber one in
        // SumComplexArray and the parameterless one in ComplexExp.
        return complex.xom(power).ToString();
    }

    internal static object ComplexExp(string number)
    {
        ComplexNumber complex = new ComplexNumber(number);
        return complex.xom().ToString();
    }

    internal static object ComplexConjugate(string number)
    {
        ComplexNumber complex = new ComplexNumber(number);
        // Returns the xor result object itself, without ToString.
        return complex.xor();
    }

    internal static object ComplexCotangent(string number)
    {
        ComplexNumber complex = new ComplexNumber(number);
        // Parameterless xoi, distinct from the one-argument xoi that DivideComplex calls.
        return complex.xoi().ToString();
    }

    //Test whether two values are equal
    internal static object Delta(double number1, double number2)
    {
        // Exact double comparison, so 0.1 + 0.2 against 0.3 gives 0; the results are boxed ints,
        // not doubles.
        if (number1 == number2)
            return 1;
        return 0;
    }

    internal static object DeltaZero(double number)
    {
        return Delta(number, 0d);
    }

    //Test whether a number is greater than a threshold
    internal static object Gestep(double number, double step)
    {
        // Equality counts as reaching the step: Gestep(5, 5) returns 1, Gestep(4.9, 5) returns 0.
        if (number >= step)
            return 1;
        return 0;
    }

    internal static object GestepZero(double number)
    {
        return Gestep(number, 0d);
    }

    //Convert from binary
    internal static object BinaryToDecimal(long number)
    {
        // The long carries binary digits written as decimal digits, so 1010 gives 10, and its text
        // may have at most ten characters. A ten-digit value starting with 1, such as 1111111111,
        // is read by ConvertBase as two's complement and gives −1. A digit other than 0 or 1 makes
        // Convert.ToInt64 throw FormatException.
        if (number.ToString().Length > 10)
            return ErrorValue.Num;
        return ConvertBase(number.ToString(), 2, 10);
    }

    internal static object BinaryToOctalPlaces(long number, int places)
    {
        // Same ten-character limit as BinaryToDecimal, and places must not be negative because
        // PadLeft rejects negative widths; a places value below the result length leaves it
        // unpadded.
        if (number.ToString().Length <= 10 && places >= 0)
            return ConvertBasePadded(number.ToString(), 2, 8, places);
        return ErrorValue.Num;
    }

    internal static object BinaryToOctal(long number)
    {
        if (number.ToString().Length > 10)
            return ErrorValue.Num;
        // Negative ten-digit inputs come out as the last ten octal digits of the 64-bit pattern,
        // so 1111111111 (−1) gives 7777777777.
        return ConvertBase(number.ToString(), 2, 8);
    }

    internal static object BinaryToHexPlaces(long number, int places)
    {
        if (number.ToString().Length <= 10 && places >= 0)
            return ConvertBasePadded(number.ToString(), 2, 16, places);
        return ErrorValue.Num;
    }

    internal static object BinaryToHex(long number)
    {
        if (number.ToString().Length > 10)
            return ErrorValue.Num;
        // Example: 11111111 is 255 and gives FF; 1000000000 (−512) gives the ten hex digits
        // FFFFFFFE00.
        return ConvertBase(number.ToString(), 2, 16);
    }

    //Convert from decimal
    internal static object DecimalToBinary(long number)
    {
        // The accepted range −512 to 511 is what ten binary digits hold in two's complement.
        // Negative values become the last ten digits of the 64-bit pattern, so −1 gives 1111111111
        // and −512 gives 1000000000.
        if (number <= 511L && number >= -512L)
            return ConvertBase(number.ToString(), 10, 2);
        return ErrorValue.Num;
    }

    internal static object DecimalToBinaryPlaces(long number, int places)
    {
        if (number <= 511L && number >= -512L && places >= 0)
            return ConvertBasePadded(number.ToString(), 10, 2, places);
        return ErrorValue.Num;
    }

    internal static object DecimalToOctal(long number)
    {
        // −536870912 to 536870911 is the thirty-bit range that ten octal digits hold in two's
        // complement; −1 gives 7777777777 and 8 gives 10.
        if (number <= 536870911L && number >= -536870912L)
            return ConvertBase(number.ToString(), 10, 8);
        return ErrorValue.Num;
    }

    internal static object DecimalToOctalPlaces(long number, int places)
    {
        if (number <= 536870911L && number >= -536870912L && places >= 0)
            return ConvertBasePadded(number.ToString(), 10, 8, places);
        return ErrorValue.Num;
    }

    internal static object DecimalToHex(long number)
    {
        // −549755813888 to 549755813887 is the forty-bit range of ten hex digits; −1 gives
        // FFFFFFFFFF and 255 gives FF.
        if (number <= 549755813887L && number >= -549755813888L)
            return ConvertBase(number.ToString(), 10, 16);
        return ErrorValue.Num;
    }

    internal static object DecimalToHexPlaces(long number, int places)
    {
        if (number <= 549755813887L && number >= -549755813888L && places >= 0)
            return ConvertBasePadded(number.ToString(), 10, 16, places);
        return ErrorValue.Num;
    }

    //Convert from hex
    internal static object HexToBinary(string number)
    {
        // Hex texts of four to nine characters are rejected outright. A three-character text
        // passes only if its upper-cased form does not compare after a string from
        // RecordTableEnumerator.b, and a ten-character text starting with F must not compare
        // before it. One- and two-character texts always pass. CompareTo here is the culture-aware
        // string comparison.
        if (number.Length > 10)
            return ErrorValue.Num;
        if (number.Length == 3 && number.ToUpper().CompareTo(RecordTableEnumerator.b("", 13)) > 0)
            return ErrorValue.Num;
        if (number.Length > 3 && number.Length < 10)
            return ErrorValue.Num;
        if (number.Length == 10 && number.ToUpper()[0] == 'F' && number.ToUpper().CompareTo(RecordTableEnumerator.b("", 13)) < 0)
            return ErrorValue.Num;
        return ConvertBase(number, 16, 2);
    }

    internal static object HexToBinaryPlaces(string number, int places)
    {
        // Mirrors HexToBinary, using a different argument to RecordTableEnumerator.b for both
        // comparisons, and also rejects negative places.
        if (number.Length > 10 || places < 0)
            return ErrorValue.Num;
        if (number.Length == 3 && number.ToUpper().CompareTo(RecordTableEnumerator.b("", 17)) > 0)
            return ErrorValue.Num;
        if (number.Length > 3 && number.Length < 10)
            return ErrorValue.Num;
        if (number.Length == 10 && number.ToUpper()[0] == 'F' && number.ToUpper().CompareTo(RecordTableEnumerator.b("", 17)) < 0)
            return ErrorValue.Num;
        return ConvertBasePadded(number, 16, 2, places);
    }

    internal static object HexToDecimal(string number)
    {
        // Ten hex digits are allowed, and a ten-digit text starting with F is read as a forty-bit
        // two's complement value, so FFFFFFFFFF gives −1 and FFFFFFFFFE gives −2, printed in base
        // 10 with a minus sign.
        if (number.Length > 10)
            return ErrorValue.Num;
        return ConvertBase(number, 16, 10);
    }

    internal static object HexToDecimalPlaces(string number, int places)
    {
        if (number.Length <= 10 && places >= 0)
            return ConvertBasePadded(number, 16, 10, places);
        return ErrorValue.Num;
    }

    internal static object HexToOctal(string number)
    {
        if (number.Length > 10)
            return ErrorValue.Num;
        // Same pattern as HexToBinary but sized for octal output: texts of one to seven characters
        // pass, nine-character texts are rejected, and eight- and ten-character texts are compared
        // with a string from RecordTableEnumerator.b.
        if (number.Length == 8 && number.ToUpper().CompareTo(RecordTableEnumerator.b("", 1)) > 0)
            return ErrorValue.Num;
        if (number.Length > 8 && number.Length < 10)
            return ErrorValue.Num;
        if (number.Length == 10 && number.ToUpper()[0] == 'F' && number.ToUpper().CompareTo(RecordTableEnumerator.b("", 1)) < 0)
            return ErrorValue.Num;
        return ConvertBase(number, 16, 8);
    }

    internal static object HexToOctalPlaces(string number, int places)
    {
        if (number.Length > 10 || places < 0)
            return ErrorValue.Num;
        if (number.Length == 8 && number.ToUpper().CompareTo(RecordTableEnumerator.b("", 3)) > 0)
            return ErrorValue.Num;
        if (number.Length > 8 && number.Length < 10)
            return ErrorValue.Num;
        if (number.Length == 10 && number.ToUpper()[0] == 'F' && number.ToUpper().CompareTo(RecordTableEnumerator.b("", 3)) < 0)
            return ErrorValue.Num;
        return ConvertBasePadded(number, 16, 8, places);
    }

    //Convert from octal
    internal static object OctalToBinary(long number)
    {
        // The long holds octal digits as decimal digits, and a digit 8 or 9 makes Convert.ToInt64
        // throw FormatException. Inputs shorter than ten digits may be at most 777, which is 511.
        // Ten-digit inputs above 7777777000 are rejected; 7777777000 itself reads as −512 and
        // gives 1000000000.
        string text = number.ToString();
        if (text.Length > 10)
            return ErrorValue.Num;
        if (text.Length < 10 && number > 777L)
            return ErrorValue.Num;
        if (text.Length == 10 && number > 7777777000L)
            return ErrorValue.Num;
        return ConvertBase(text, 8, 2);
    }

    internal static object OctalToBinaryPlaces(long number, int places)
    {
        string text = number.ToString();
        if (text.Length > 10 || places < 0)
            return ErrorValue.Num;
        if (text.Length < 10 && number > 777L)
            return ErrorValue.Num;
        if (text.Length == 10 && number > 7777777000L)
            return ErrorValue.Num;
        return ConvertBasePadded(text, 8, 2, places);
    }

    internal static object OctalToDecimal(long number)
    {
        // Up to ten digits are allowed; 7777777777 reads as thirty-bit two's complement −1, while
        // 17 gives 15.
        if (number.ToString().Length > 10)
            return ErrorValue.Num;
        return ConvertBase(number.ToString(), 8, 10);
    }

    internal static object OctalToHex(long number)
    {
        if (number.ToString().Length > 10)
            return ErrorValue.Num;
        // Example: 7777777777 (−1) gives FFFFFFFFFF, the last ten digits of the 64-bit pattern.
        return ConvertBase(number.ToString(), 8, 16);
    }

    internal static object OctalToHexPlaces(long number, int places)
    {
        if (number.ToString().Length > 10)
            return ErrorValue.Num;
        return ConvertBasePadded(number.ToString(), 8, 16, places);
    }

    //Error function between two limits
    internal static object ErfRange(double lower, double upper)
    {
        // Both limits must be non-negative. The result is ErfCore(upper) − ErfCore(lower) with no
        // ordering check, so swapping the limits negates the result.
        if (lower < 0d || upper < 0d)
            return ErrorValue.Num;
        double result = ErfCore(upper) - ErfCore(lower);
        return result;
    }

    internal static object Erf(double number)
    {
        if (number < 0d)
            return ErrorValue.Num;
        double result = ErfCore(number);
        return result;
    }

    internal static object Erfc(double number)
    {
        if (number < 0d)
            return ErrorValue.Num;
        // From 6.9 upward ErfCore returns exactly 1, so this gives exactly 0 there.
        double result = 1d - ErfCore(number);
        return result;
    }

    /// <summary>
    /// Evaluates a piecewise polynomial over |number|. Below 2.2, a row of smallTable is chosen by
    /// the integer part of the square; from 2.2 to below 6.9, a row of largeTable is chosen by the
    /// integer part of |number|; beyond that the result is 1. Each table holds five rows of
    /// thirteen coefficients, highest power first. The sign of the input is dropped, so ErfCore(−x)
    /// equals ErfCore(x).
    /// </summary>
    internal static double ErfCore(double number)
    {
        double[] smallTable = new double[]
        {
            5.958930743e-11, -1.13739022964e-09, 1.466005199839e-08, -1.635035446196e-07, 1.6461004480962e-06, -1.492559551950604e-05, 0.00012055331122299264, -0.0008548326981129666, 0.005223977624823223, -0.026866170645077334, 0.11283791670954882, -0.3761263890318375, 1.1283791670955126,
            2.372510631e-11, -4.5493253732e-10, 5.90362766598e-09, -6.642090827576e-08, 6.7595634268133e-07, -6.21188515924e-06, 5.10388300970969e-05, -0.00037015410692956176, 0.00233307631218881, -0.012549884771821921, 0.05657061146827042, -0.21379664776456006, 0.8427007929497149,
            9.49905026e-12, -1.8310229805e-10, 2.39463074e-09, -2.721444369609e-08, 2.8045522331686e-07, -2.61830022482897e-06, 2.195455056768781e-05, -0.00016358986921372656, 0.0010705215356411031, -0.006082847181135901, 0.029869784652462584, -0.13055593046562267, 0.674933236039655,
            3.82722073e-12, -7.421598602e-11, 9.793057408e-10, -1.126008898854e-08, 1.1775134830784e-07, -1.1199275838265e-06, 9.62023443095201e-06, -7.404402135070773e-05, 0.0005068999365414488, -0.003075530514392729, 0.016689778925531657, -0.08548534594781312, 0.5690907664239364,
            1.55296588e-12, -3.032205868e-11, 4.0424830707e-10, -4.71135111493e-09, 5.011915876293e-08, -4.8722516178974e-07, 4.30683284629395e-06, -3.445026145385764e-05, 0.00024879276133931664, -0.0016294094174807928, 0.009887863739323505, -0.05962426839442304, 0.49766113250947636
        };
        double[] largeTable = new double[]
        {
            -2.9734388465e-10, 2.69776334046e-09, -6.40788827665e-09, -1.6678201321e-08, -2.1854388148686e-07, 2.66246030457984e-06, 1.612722157047886e-05, -0.00025616361025506627, 0.00015380842432375364, 0.00815533022524928, -0.014022836638963193, -0.19746892495383023, 0.7151172032884284,
            -1.951073787e-11, -3.2302692214e-10, 5.22461866919e-09, 3.42940918551e-09, -3.5772874310272e-07, 1.9999935792654e-07, 2.687044575042908e-05, -0.00011843240273775776, -0.0008099172895603227, 0.006610629705022412, 0.009095309223548273, -0.20160072778491014, 0.5116969671872764,
            3.147682272e-11, -4.8465972408e-10, 6.3675740242e-10, 3.377623323271e-08, -1.5451139637086e-07, -2.03340624738438e-06, 1.947204525295057e-05, 2.854147231653228e-05, -0.0010156506315220028, 0.0027118700352009566, 0.023280950354228107, -0.16725021123116876, 0.32490054966649434,
            2.31936337e-11, -6.303206648e-11, -2.64888267434e-09, 2.050708040581e-08, 1.1371857327578e-07, -2.11211337219663e-06, 3.68797328322935e-06, 9.823686253424796e-05, -0.0006586024399045536, -0.0007528581489523087, 0.025854344242029606, -0.11637092784486193, 0.1826733677529661,
            -3.67789363e-12, 2.0876046746e-10, -1.93319027226e-09, -4.35953392472e-09, 1.8006992266137e-07, -7.8441223763969e-07, -6.75407647949153e-06, 8.428418334440096e-05, -0.00017604388937031816, -0.002397296114350716, 0.02064129023876023, -0.06905562880005864, 0.09084526782065479
        };
        double absolute = Math.Abs(number);
        double fraction;
        double result;
        int index;
        if (absolute < 2.2)
        {
            // The square of |number| picks the row: at 1.5 the square is 2.25, so row 2
            // (coefficients from index 26) is used with 0.25 as the polynomial variable. Since
            // 2.2² is 4.84, the row index stays within 0 to 4.
            fraction = absolute * absolute;
            index = (int)fraction;
            fraction -= index;
            index *= 13;
            result = smallTable[index];
            // Horner's rule over the row's remaining twelve coefficients gives a degree-12
            // polynomial in the fraction; multiplying by |number| afterwards makes ErfCore(0)
            // equal 0.
            for (int j = 1; j < 13; j++)
                result = result * fraction + smallTable[index + j];
            result *= absolute;
        }
        else if (absolute < 6.9)
        {
            // Here the integer part of |number|, from 2 to 6, picks the row: 3.4 gives row 1
            // (start 13) with fraction 0.4.
            index = (int)absolute;
            fraction = absolute - index;
            index = 13 * (index - 2);
            result = largeTable[index];
            for (int j = 1; j < 13; j++)
                result = result * fraction + largeTable[index + j];
            // Three squarings give p^8, and the last line forms 1 − p^8·p^8 = 1 − p^16, so the
            // row's polynomial p enters only through its sixteenth power.
            result *= result;
            result *= result;
            result *= result;
            result = 1d - result * result;
        }
        else
        {
            result = 1d;
        }
        return result;
    }

    //Bessel function of the first kind
    internal static object BesselJ(double x, int n)
    {
        // Only negative orders are rejected here; BesselJCore itself would take the absolute value
        // of n.
        if (n < 0)
            return ErrorValue.Num;
        return BesselJCore(x, n);
    }

    /// <summary>
    /// Returns J of order n at x. Orders 0 and 1 come from rational approximations below |x| = 8
    /// and from a cos/sin form at 8 and above. Higher orders are reached by upward recurrence from
    /// those two, or by a downward recurrence normalised with a sum. The p and q arrays hold the
    /// same values BesselYCore uses.
    /// </summary>
    internal static double BesselJCore(double x, int n)
    {
        double[] j0Numerator = new double[] { 5.7568490574e+10, -1.3362590354e+10, 6.516196407e+08, -1.121442418e+07, 77392.33017, -184.9052456 };
        double[] j0Denominator = new double[] { 5.7568490411e+10, 1.029532985e+09, 9.494680718e+06, 59272.64853, 267.8532712, 1d };
        double[] j1Numerator = new double[] { 7.2362614232e+10, -7.895059235e+09, 2.423968531e+08, -2.972611439e+06, 15704.4826, -30.16036606 };
        double[] j1Denominator = new double[] { 1.44725228443e+11, 2.300535178e+09, 1.858330474e+07, 99447.43394, 376.9991397, 1d };
        double[] p0 = new double[] { 1d, -0.001098628627, 2.734510407e-05, -2.073370639e-06, 2.093887211e-07 };
        double[] q0 = new double[] { -0.01562499995, 0.0001430488765, -6.911147651e-06, 7.621095161e-07, -9.34935152e-08 };
        double[] p1 = new double[] { 1d, 0.00183105, -3.516396496e-05, 2.457520174e-06, -2.40337019e-07 };
        double[] q1 = new double[] { 0.04687499995, -0.0002002690873, 8.449199096e-06, -8.8228987e-07, 1.05787412e-07 };
        double absolute = Math.Abs(x);
        double value = 0d;
        double denominator;
        double y;
        double z;
        double angle;
        int k;
        if (n < 0)
            n = -n;
        if (n != 1)
        {
            // For |x| below 8, the order-0 value is a ratio of two degree-5 polynomials in x²,
            // both evaluated by Horner's rule from index 5 down to 0.
            if (absolute < 8d)
            {
                y = absolute * absolute;
                value = j0Numerator[5];
                denominator = j0Denominator[5];
                for (k = 4; k >= 0; k--)
                {
                    value = value * y + j0Numerator[k];
                    denominator = denominator * y + j0Denominator[k];
                }
                value /= denominator;
            }
            else
            {
                // At 8 and above the variable is z = 8/|x|. Here value collects the p0 series and
                // denominator collects the q0 series, which is used as a multiplier, not a
                // divisor. They are combined with cos and sin of |x| − 0.785398164 and scaled by
                // sqrt(0.636619772/|x|).
                z = 8d / absolute;
                y = z * z;
                value = p0[4];
                denominator = q0[4];
                for (k = 3; k >= 0; k--)
                {
                    value = value * y + p0[k];
                    denominator = denominator * y + q0[k];
                }
                angle = absolute - 0.785398164;
                value = value * Math.Cos(angle) - z * denominator * Math.Sin(angle);
                value *= Math.Sqrt(0.636619772 / absolute);
            }
        }
        // Order 0 returns here; for higher orders the order-0 value is kept in previous as the
        // start of the recurrence.
        if (n == 0)
            return value;
        double previous = value;
        if (absolute < 8d)
        {
            y = absolute * absolute;
            value = j1Numerator[5];
            denominator = j1Denominator[5];
            for (k = 4; k >= 0; k--)
            {
                value = value * y + j1Numerator[k];
                denominator = denominator * y + j1Denominator[k];
            }
            // Multiplying by x rather than |x| gives the order-1 value the sign of x; the
            // large-argument branch gets the same sign through x / |x|.
            value = x * value / denominator;
        }
        else
        {
            z = 8d / absolute;
            y = z * z;
            value = p1[4];
            denominator = q1[4];
            for (k = 3; k >= 0; k--)
            {
                value = value * y + p1[k];
                denominator = denominator * y + q1[k];
            }
            angle = absolute - 2.356194491;
            value = value * Math.Cos(angle) - z * denominator * Math.Sin(angle);
            value = value * x * Math.Sqrt(0.636619772 / absolute) / absolute;
        }
        if (n == 1)
            return value;
        double current = value;
        // For orders 2 and up, x = 0 returns 0 directly, which also keeps 2/|x| from dividing by
        // zero.
        if (x == 0d)
            return 0d;
        double twoOverX = 2d / absolute;
        // When |x| exceeds n, the upward recurrence J(k+1) = (2k/|x|)·J(k) − J(k−1) runs from k =
        // 1 to n − 1, so for n = 3 two steps give orders 2 and 3. The order-1 value was computed
        // with the sign of x, so for negative x current is first negated to its value at |x|, and
        // the sign for odd n is restored at the end.
        if (absolute > 1d * n)
        {
            if (x < 0d)
                current = -current;
            for (k = 1; k <= n - 1; k++)
            {
                value = twoOverX * k * current - previous;
                previous = current;
                current = value;
            }
        }
        else
        {
            // Otherwise a downward recurrence starts from an even order: for n = 3, sqrt(120)
            // truncates to 10, (3 + 10) / 2 is 6, and start becomes 12. The seeds next = 1 and
            // after = 0 mean the terms are known only up to a common scale.
            int start = (n + (int)Math.Sqrt(40d * n)) / 2;
            start = 2 * start;
            value = 0d;
            double sum = 0d;
            double next = 1d;
            double after = 0d;
            for (k = start - 1; k >= 0; k--)
            {
                double temp = twoOverX * (k + 1) * next - after;
                after = next;
                next = temp;
                // When next passes 1e10, every running quantity, including the saved value and the
                // sum, is scaled by 1e-10 together, so ratios are kept while overflow is avoided.
                if (Math.Abs(next) > 1e+10)
                {
                    next *= 1e-10;
                    after *= 1e-10;
                    value *= 1e-10;
                    sum *= 1e-10;
                }
                // After each step next holds order k and after holds order k + 1. The sum
                // therefore collects even-order terms, and when k + 1 equals n the order-n term is
                // saved.
                if ((k + 2) % 2 == 0)
                    sum += next;
                if (k + 1 == n)
                    value = after;
            }
            // After the loop next is the order-0 term, so 2·sum − next equals the order-0 term
            // plus twice the other even-order terms, and dividing by it removes the unknown scale.
            sum = 2d * sum - next;
            value /= sum;
        }
        // Odd orders are negated for negative x. In the upward branch this restores the sign
        // removed earlier; the downward branch worked with |x| throughout, so this supplies the
        // sign.
        if (x < 0d && n % 2 == 1)
            value = -value;
        return value;
    }

    //Bessel function of the second kind
    internal static object BesselY(double x, int n)
    {
        // Negative orders give ErrorValue.Num; negative x is not rejected here, because
        // BesselYCore folds it to |x|.
        if (n < 0)
            return ErrorValue.Num;
        return BesselYCore(x, n);
    }

    /// <summary>
    /// Returns Y of order n at |x|. Orders 0 and 1 come from rational approximations plus
    /// logarithmic terms built on BesselJ below 8, and from the sin/cos form at 8 and above. Higher
    /// orders come only from upward recurrence.
    /// </summary>
    internal static double BesselYCore(double x, int n)
    {
        double[] y0Numerator = new double[] { -2.957821389e+09, 7.062834065e+09, -5.123598036e+08, 1.087988129e+07, -86327.92757, 228.4622733 };
        double[] y0Denominator = new double[] { 4.0076544269e+10, 7.452499648e+08, 7.189466438e+06, 47447.2647, 226.1030244, 1d };
        double[] y1Numerator = new double[] { -4.900604943e+12, 1.27527439e+12, -5.153438139e+10, 7.349264551e+08, -4.237922726e+06, 8511.937935 };
        double[] y1Denominator = new double[] { 2.49958057e+13, 4.244419664e+11, 3.733650367e+09, 2.245904002e+07, 102042.605, 354.9632885, 1d };
        double[] p0 = new double[] { 1d, -0.001098628627, 2.734510407e-05, -2.073370639e-06, 2.093887211e-07 };
        double[] q0 = new double[] { -0.01562499995, 0.0001430488765, -6.911147651e-06, 7.621095161e-07, -9.34935152e-08 };
        double[] p1 = new double[] { 1d, 0.00183105, -3.516396496e-05, 2.457520174e-06, -2.40337019e-07 };
        double[] q1 = new double[] { 0.04687499995, -0.0002002690873, 8.449199096e-06, -8.8228987e-07, 1.05787412e-07 };
        double value = 0d;
        double denominator;
        double y;
        double z;
        double angle;
        int k;
        if (n < 0)
            n = -n;
        // Negative x is replaced by |x|, so x and −x give the same result. x = 0 returns −1e+70
        // before Math.Log(0) or 8/x is reached.
        if (x < 0d)
            x = -x;
        if (x == 0d)
            return -1e+70;
        if (n != 1)
        {
            if (x < 8d)
            {
                y = x * x;
                value = y0Numerator[5];
                denominator = y0Denominator[5];
                for (k = 4; k >= 0; k--)
                {
                    value = value * y + y0Numerator[k];
                    denominator = denominator * y + y0Denominator[k];
                }
                // The order-0 value adds 0.636619772 · J0(x) · ln x to the rational part; the
                // unboxing cast works because BesselJ returns a double for non-negative orders.
                value = value / denominator + 0.636619772 * (double)BesselJ(x, 0) * Math.Log(x);
            }
            else
            {
                z = 8d / x;
                y = z * z;
                value = p0[4];
                denominator = q0[4];
                for (k = 3; k >= 0; k--)
                {
                    value = value * y + p0[k];
                    denominator = denominator * y + q0[k];
                }
                angle = x - 0.785398164;
                value = value * Math.Sin(angle) + z * denominator * Math.Cos(angle);
                value *= Math.Sqrt(0.636619772 / x);
            }
        }
        if (n == 0)
            return value;
        double previous = value;
        if (x < 8d)
        {
            y = x * x;
            value = y1Numerator[5];
            // The order-1 denominator has seven coefficients against six in the numerator: it
            // starts at index 6, the loop uses indexes 5 down to 1, and one more Horner step adds
            // index 0.
            denominator = y1Denominator[6];
            for (k = 4; k >= 0; k--)
            {
                value = value * y + y1Numerator[k];
                denominator = denominator * y + y1Denominator[k + 1];
            }
            denominator = denominator * y + y1Denominator[0];
            // Adds 0.636619772 · (J1(x) · ln x − 1/x) to x times the rational part.
            value = x * value / denominator + 0.636619772 * ((double)BesselJ(x, 1) * Math.Log(x) - 1d / x);
        }
        else
        {
            z = 8d / x;
            y = z * z;
            value = p1[4];
            denominator = q1[4];
            for (k = 3; k >= 0; k--)
            {
                value = value * y + p1[k];
                denominator = denominator * y + q1[k];
            }
            angle = x - 2.356194491;
            // Compared with BesselJCore, the roles of cos and sin are swapped: the p series takes
            // sin and the q series takes cos.
            value = value * Math.Sin(angle) + z * denominator * Math.Cos(angle);
            value *= Math.Sqrt(0.636619772 / x);
        }
        if (n == 1)
            return value;
        double current = value;
        double twoOverX = 2d / x;
        // Only the upward recurrence Y(k+1) = (2k/x)·Y(k) − Y(k−1) is used, for any x; n = 2 runs
        // one step, (2/x)·Y1 − Y0.
        for (k = 1; k <= n - 1; k++)
        {
            value = twoOverX * k * current - previous;
            previous = current;
            current = value;
        }
        return value;
    }

    //Modified Bessel function of the first kind
    internal static object BesselI(double x, int n)
    {
        if (n < 0)
            return ErrorValue.Num;
        return BesselICore(x, n);
    }

    internal static double BesselICore(double x, int n)
    {
        double[] i0Small = new double[] { 1d, 3.5156229, 3.0899424, 1.2067492, 0.2659732, 0.0360768, 0.0045813 };
        double[] i1Small = new double[] { 0.5, 0.87890594, 0.51498869, 0.15084934, 0.02658773, 0.00301532, 0.00032411 };
        double[] i0Large = new double[] { 0.39894228, 0.01328592, 0.00225319, -0.00157565, 0.00916281, -0.02057706, 0.02635537, -0.01647633, 0.00392377 };
        double[] i1Large = new double[] { 0.39894228, -0.03988024, -0.00362018, 0.00163801, -0.01031555, 0.02282967, -0.02895312, 0.01787654, -0.00420059 };
        double value = 0d;
        double y;
        int k;
        if (n < 0)
            n = -n;
        double absolute = Math.Abs(x);
        if (n != 1)
        {
            if (absolute < 3.75)
            {
                // Degree-6 polynomial in (x/3.75)²; squaring makes the sign of x irrelevant for
                // order 0.
                y = x / 3.75 * (x / 3.75);
                value = i0Small[6];
                for (k = 5; k >= 0; k--)
                    value = value * y + i0Small[k];
            }
            else
            {
                y = 3.75 / absolute;
                value = i0Large[8];
                for (k = 7; k >= 0; k--)
                    value = value * y + i0Large[k];
                // The large-argument form multiplies the degree-8 polynomial in 3.75/|x| by e^|x|
                // / sqrt(|x|).
                value = value * Math.Exp(absolute) / Math.Sqrt(absolute);
            }
        }
        if (n == 0)
            return value;
        // The order-0 value is kept as i0 for normalising the recurrence below.
        double i0 = value;
        if (absolute < 3.75)
        {
            y = x / 3.75 * (x / 3.75);
            value = i1Small[6];
            for (k = 5; k >= 0; k--)
                value = value * y + i1Small[k];
            // Multiplying by |x| and then negating for negative x makes the order-1 result change
            // sign with x.
            value *= absolute;
        }
        else
        {
            y = 3.75 / absolute;
            value = i1Large[8];
            for (k = 7; k >= 0; k--)
                value = value * y + i1Large[k];
            value = value * Math.Exp(absolute) / Math.Sqrt(absolute);
        }
        if (x < 0d)
            value = -value;
        if (n == 1)
            return value;
        // x = 0 returns 0 for orders 2 and up, before 2/|x| would divide by zero.
        if (x == 0d)
            return 0d;
        double twoOverX = 2d / absolute;
        double result = 0d;
        double current = 1d;
        double previous = 0d;
        // The downward recurrence starts higher than in BesselJCore: for n = 2, sqrt(80) truncates
        // to 8, and start is 2 · (2 + 8) = 20. It runs k from start to 1 with next = previous +
        // k·(2/|x|)·current, from seeds current = 1 and previous = 0.
        int start = n + (int)Math.Sqrt(40d * n);
        start = 2 * start;
        for (k = start; k > 0; k--)
        {
            double next = previous + k * twoOverX * current;
            previous = current;
            current = next;
            // Rescaling by 1e-10 when current passes 1e10 is applied to the saved result too, so
            // the final ratio is unchanged.
            if (Math.Abs(current) > 1e+10)
            {
                result *= 1e-10;
                previous *= 1e-10;
                current *= 1e-10;
            }
            // After the update at k = n, previous holds the order-n term. When the loop ends,
            // current is the order-0 term, so result · i0 / current scales the sequence to the
            // computed order-0 value.
            if (k == n)
                result = previous;
        }
        value = result * i0 / current;
        // The recurrence used |x|, so odd orders are negated for negative x.
        if (x < 0d && n % 2 == 1)
            value = -value;
        return value;
    }

    //Modified Bessel function of the second kind
    internal static object BesselK(double x, int n)
    {
        if (n < 0)
            return ErrorValue.Num;
        return BesselKCore(x, n);
    }

    /// <summary>
    /// Returns K of order n at |x|. For x up to 2, orders 0 and 1 come from polynomials in x²/4
    /// with logarithmic terms from BesselI. Above 2 they come from polynomials in 2/x scaled by
    /// e^−x / sqrt(x). Upward recurrence gives higher orders.
    /// </summary>
    internal static double BesselKCore(double x, int n)
    {
        double[] k0Small = new double[] { -0.57721566, 0.4227842, 0.23069756, 0.0348859, 0.00262698, 0.0001075, 7.4e-06 };
        double[] k1Small = new double[] { 1d, 0.15443144, -0.67278579, -0.18156897, -0.01919402, -0.00110404, -4.686e-05 };
        double[] k0Large = new double[] { 1.25331414, -0.07832358, 0.02189568, -0.01062446, 0.00587872, -0.0025154, 0.00053208 };
        double[] k1Large = new double[] { 1.25331414, 0.23498619, -0.0365562, 0.01504268, -0.00780353, 0.00325614, -0.00068245 };
        double value = 0d;
        double y;
        int k;
        if (n < 0)
            n = -n;
        // Negative x is folded to |x|, and x = 0 returns 1e+70, so Math.Log(0) and 1/x are never
        // reached.
        if (x < 0d)
            x = -x;
        if (x == 0d)
            return 1e+70;
        if (n != 1)
        {
            if (x <= 2d)
            {
                y = x * x / 4d;
                value = k0Small[6];
                for (k = 5; k >= 0; k--)
                    value = value * y + k0Small[k];
                // Subtracts I0(x) · ln(x/2); the cast relies on BesselI returning a double for
                // order 0.
                value -= (double)BesselI(x, 0) * Math.Log(x / 2d);
            }
            else
            {
                y = 2d / x;
                value = k0Large[6];
                for (k = 5; k >= 0; k--)
                    value = value * y + k0Large[k];
                value = value * Math.Exp(-x) / Math.Sqrt(x);
            }
        }
        if (n == 0)
            return value;
        double previous = value;
        if (x <= 2d)
        {
            y = x * x / 4d;
            value = k1Small[6];
            for (k = 5; k >= 0; k--)
                value = value * y + k1Small[k];
            // The order-1 small-argument form is the polynomial divided by x plus I1(x) · ln(x/2).
            value = value / x + (double)BesselI(x, 1) * Math.Log(x / 2d);
        }
        else
        {
            y = 2d / x;
            value = k1Large[6];
            for (k = 5; k >= 0; k--)
                value = value * y + k1Large[k];
            value = value * Math.Exp(-x) / Math.Sqrt(x);
        }
        if (n == 1)
            return value;
        double current = value;
        double twoOverX = 2d / x;
        // Upward recurrence K(k+1) = K(k−1) + (2k/x)·K(k) for k = 1 to n − 1; n = 2 gives K0 +
        // (2/x)·K1.
        for (k = 1; k < n; k++)
        {
            value = previous + k * twoOverX * current;
            previous = current;
            current = value;
        }
        return value;
    }

    //Convert from any system to another, ten-digit numbers are two's complement
    internal static string ConvertBasePadded(string number, int fromSystem, int toSystem, int places)
    {
        // Shared by every padded conversion; it differs from ConvertBase only in padding with
        // zeros to places before the ten-digit cut.
        long value = 0L;
        // Ten-digit input in base 2, 8 or 16 with a leading 1, 7 or F is read as negative. The
        // leading digit is dropped, the other nine are inverted with a mask of nine digits of ones
        // in that base, one is added, and the result is negated. Binary 1000000000 gives −(0 ^ 511
        // + 1) = −512, and hex FFFFFFFFFE gives −2. Any other input is parsed as a plain number in
        // fromSystem.
        if (fromSystem == 2 && number.Length == 10 && number[0] == '1')
            value -= (Convert.ToInt64(number.Substring(1, 9), fromSystem) ^ 511L) + 1L;
        else if (fromSystem == 8 && number.Length == 10 && number[0] == '7')
            value -= (Convert.ToInt64(number.Substring(1, 9), fromSystem) ^ 134217727L) + 1L;
        else if (fromSystem == 16 && number.Length == 10 && number.ToUpper()[0] == 'F')
            value -= (Convert.ToInt64(number.Substring(1, 9), fromSystem) ^ 68719476735L) + 1L;
        else
            value = Convert.ToInt64(number, fromSystem);
        // Convert.ToString writes negative values in bases 2, 8 and 16 as their full 64-bit
        // pattern, and PadLeft only adds, never shortens. The cut below keeps the last ten digits,
        // so a negative result always has ten digits and places above 10 are cut back to 10. For
        // example, binary 1010 to hex with places 4 gives 000A.
        string result = Convert.ToString(value, toSystem).PadLeft(places, '0');
        if (result.Length > 10)
            return result.Substring(result.Length - 10, 10).ToUpper();
        return result.ToUpper();
    }

    /// <summary>
    /// Reads ten-digit two's complement input the same way as ConvertBasePadded but does no
    /// padding. Results longer than ten digits keep their last ten, and letters are upper-cased, so
    /// −1 to base 16 gives FFFFFFFFFF.
    /// </summary>
    internal static string ConvertBase(string number, int fromSystem, int toSystem)
    {
        long value = 0L;
        if (fromSystem == 2 && number.Length == 10 && number[0] == '1')
            value -= (Convert.ToInt64(number.Substring(1, 9), fromSystem) ^ 511L) + 1L;
        else if (fromSystem == 8 && number.Length == 10 && number[0] == '7')
            value -= (Convert.ToInt64(number.Substring(1, 9), fromSystem) ^ 134217727L) + 1L;
        else if (fromSystem == 16 && number.Length == 10 && number.ToUpper()[0] == 'F')
            value -= (Convert.ToInt64(number.Substring(1, 9), fromSystem) ^ 68719476735L) + 1L;
        else
            value = Convert.ToInt64(number, fromSystem);
        // Base 10 output keeps its minus sign, so hex FFFFFFFFFE to base 10 gives −2.
        string result = Convert.ToString(value, toSystem);
        if (result.Length > 10)
            return result.Substring(result.Length - 10, 10).ToUpper();
        return result.ToUpper();
    }
}
