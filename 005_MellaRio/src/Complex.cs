/*
 * Represents a complex number as two doubles plus a text suffix that ToString writes after the
 * imaginary part. Strings such as "3 + 4i" or "-2i" are split by sign and unit into the two parts.
 * Arithmetic returns new instances whose suffix is "i" when either operand has it. The
 * transcendental methods work in polar form from the magnitude and Math.Atan2. When the receiver's
 * suffix is empty, they first store a marker suffix on the receiver itself, so calling them
 * changes what that instance prints.
 */
using System;

partial class Complex
{
    private double real;

    private double imaginary;

    /// <summary>
    /// Label printed right after the imaginary part: "i" when parsed from a string containing i,
    /// empty by default, or a marker set by Sqrt, Sin, Cos, Power or Exp.
    /// </summary>
    private string suffix;

    public double Real
    {
        get
        {
            return real;
        }
        set
        {
            real = value;
        }
    }

    public double Imaginary
    {
        get
        {
            return imaginary;
        }
        set
        {
            imaginary = value;
        }
    }

    public string Suffix
    {
        get
        {
            return suffix;
        }
    }

    public Complex()
    {
        suffix = "";
        real = 0.0;
        imaginary = 0.0;
        suffix = "";
    }

    public Complex(double real, double imaginary)
    {
        suffix = "";
        this.real = real;
        this.imaginary = imaginary;
        suffix = "";
    }

    public Complex(double real, double imaginary, string suffix)
    {
        this.suffix = "";
        this.real = real;
        this.imaginary = imaginary;
        this.suffix = suffix;
    }

    /// <summary>
    /// Copies only the two parts; the copy's suffix stays empty whatever the source's suffix is.
    /// </summary>
    public Complex(Complex other)
    {
        suffix = "";
        real = other.real;
        imaginary = other.imaginary;
    }

    /// <summary>
    /// Sign and unit are read first because Parse needs both to decide how to split the text; parts
    /// not present in the string stay 0.0.
    /// </summary>
    public Complex(string value)
    {
        suffix = "";
        string sign = GetSign(value);
        suffix = GetSuffix(value);
        Parse(value, sign, suffix);
    }

    /// <summary>
    /// Returns "+" whenever any plus appears, "" when there is no minus or the first minus is the
    /// leading character, and "-" otherwise; for "5-3i" the minus at index 1 gives "-".
    /// </summary>
    private string GetSign(string value)
    {
        int minusIndex = value.IndexOf("-");
        if (value.IndexOf("+") != -1)
        {
            return "+";
        }
        if (minusIndex == -1 || minusIndex == 0)
        {
            return "";
        }
        return "-";
    }

    /// <summary>
    /// Any i anywhere in the string marks it as having an imaginary unit.
    /// </summary>
    private string GetSuffix(string value)
    {
        if (value.IndexOf("i") == -1)
        {
            return "";
        }
        return "i";
    }

    /// <summary>
    /// With a sign, the text before it is the real part and the text after it, minus the final
    /// character taken as the unit, is the imaginary part: "3 + 4i" splits at index 2 into "3 " and
    /// " 4", giving 3 and 4.
    /// </summary>
    private void Parse(string value, string sign, string unit)
    {
        int num = 0;
        int num2 = value.Length;
        if (sign.Length != 0)
        {
            num = value.IndexOf(sign);
            num2 = value.Length;
            string text = value.Substring(0, num);
            string text2 = value.Substring(num + 1, num2 - num - 2);
            // An empty imaginary text means a bare unit, so "2-i" gives an imaginary part of -1.
            if (text2.Length == 0)
            {
                text2 = "1";
            }
            text = text.Trim();
            text2 = text2.Trim();
            if (text.Length != 0)
            {
                real = double.Parse(text);
            }
            if (sign.Equals("-"))
            {
                imaginary = -double.Parse(text2);
            }
            else
            {
                imaginary = double.Parse(text2);
            }
            return;
        }
        // No sign and no unit: the whole string is the real part.
        if (unit.Length == 0)
        {
            real = double.Parse(value);
            return;
        }
        // No sign but a unit: drop the last character and read the rest as the imaginary part, so
        // "-5i" gives -5, "i" gives 1 and "-i" gives -1.
        string text3 = value.Substring(0, num2 - 1);
        if (text3.Equals("-"))
        {
            imaginary = -1.0;
        }
        else if (text3.Length == 0)
        {
            imaginary = 1.0;
        }
        else
        {
            imaginary = double.Parse(text3);
        }
    }

    /// <summary>
    /// Omits zero parts and writes a coefficient of 1 or -1 as the suffix alone. A negative
    /// imaginary part prints with " - " and its absolute value, so real 3 and imaginary -2 with
    /// suffix i give "3 - 2i". Numbers use the default double formatting of the current culture.
    /// </summary>
    public override string ToString()
    {
        string result = "";
        double num;
        if (real == 0.0)
        {
            if (imaginary == 0.0)
            {
                result = real.ToString();
            }
            else if (imaginary == -1.0)
            {
                result = "-" + suffix;
            }
            else if (imaginary == 1.0)
            {
                result = suffix;
            }
            else
            {
                result = imaginary + suffix;
            }
        }
        else if (imaginary > 0.0)
        {
            if (imaginary == 1.0)
            {
                result = real + " + " + suffix;
            }
            else
            {
                result = real + " + " + imaginary + suffix;
            }
        }
        else if (imaginary < 0.0)
        {
            if (imaginary == -1.0)
            {
                result = real + " - " + suffix;
            }
            else
            {
                num = -1.0 * imaginary;
                result = real + " - " + num + suffix;
            }
        }
        else
        {
            result = real.ToString();
        }
        return result;
    }

    public Complex Add(Complex other)
    {
        double num = real + other.real;
        double num2 = imaginary + other.imaginary;
        string text = "";
        // The result carries "i" if either operand does; any other suffix, such as a marker from
        // Sqrt, is dropped.
        if (other.suffix.Equals("i") || suffix.Equals("i"))
        {
            text = "i";
        }
        return new Complex(num, num2, text);
    }

    public Complex Subtract(Complex other)
    {
        double num = real - other.real;
        double num2 = imaginary - other.imaginary;
        string text = "";
        if (other.suffix.Equals("i") || suffix.Equals("i"))
        {
            text = "i";
        }
        return new Complex(num, num2, text);
    }

    public Complex Multiply(Complex other)
    {
        // Expands (a+bi)(c+di) to (ac-bd) + (ad+bc)i.
        double num = real * other.real - imaginary * other.imaginary;
        double num2 = real * other.imaginary + imaginary * other.real;
        string text = "";
        if (other.suffix.Equals("i") || suffix.Equals("i"))
        {
            text = "i";
        }
        return new Complex(num, num2, text);
    }

    /// <summary>
    /// Multiplies by the conjugate of the divisor and divides by its squared magnitude:
    /// (1+2i)/(3+4i) gives (3+8)/25 = 0.44 and (6-4)/25 = 0.08. A zero divisor yields NaN or
    /// infinity from double division rather than an exception.
    /// </summary>
    public Complex Divide(Complex other)
    {
        double num = 0.0;
        double num2 = 0.0;
        double num3 = 0.0;
        num = real * other.real + imaginary * other.imaginary;
        num2 = imaginary * other.real - real * other.imaginary;
        num3 = other.real * other.real + other.imaginary * other.imaginary;
        double num4 = num / num3;
        double num5 = num2 / num3;
        string text = "";
        if (other.suffix.Equals("i") || suffix.Equals("i"))
        {
            text = "i";
        }
        return new Complex(num4, num5, text);
    }

    public double Magnitude()
    {
        return Math.Sqrt(real * real + imaginary * imaginary);
    }

    /// <summary>
    /// Principal logarithm: the natural log of the magnitude is the real part, and the Atan2 angle,
    /// in -π to π, is the imaginary part.
    /// </summary>
    public Complex Log()
    {
        return new Complex(Math.Log(Math.Sqrt(real * real + imaginary * imaginary)), Math.Atan2(imaginary, real), suffix);
    }

    /// <summary>
    /// Principal square root from polar form, taking the root of the magnitude at half the angle;
    /// -4 has magnitude 4 and angle π, giving about 0 + 2i.
    /// </summary>
    public Complex Sqrt()
    {
        if (suffix.Length == 0)
        {
            suffix = "rt";
        }
        double num = Math.Sqrt(real * real + imaginary * imaginary);
        double num2 = Math.Atan2(imaginary, real);
        return new Complex(Math.Sqrt(num) * Math.Cos(num2 / 2.0), Math.Sqrt(num) * Math.Sin(num2 / 2.0), suffix);
    }

    /// <summary>
    /// Uses sin(a+bi) = sin a cosh b + i cos a sinh b.
    /// </summary>
    public Complex Sin()
    {
        if (suffix.Length == 0)
        {
            suffix = "sinh";
        }
        return new Complex(Math.Sin(real) * Math.Cosh(imaginary), Math.Cos(real) * Math.Sinh(imaginary), suffix);
    }

    /// <summary>
    /// Uses cos(a+bi) = cos a cosh b - i sin a sinh b.
    /// </summary>
    public Complex Cos()
    {
        double num = 0.0;
        double num2 = 0.0;
        if (suffix.Length == 0)
        {
            suffix = "cosh";
        }
        num = Math.Cos(real) * Math.Cosh(imaginary);
        num2 = -1.0 * Math.Sin(real) * Math.Sinh(imaginary);
        return new Complex(num, num2, suffix);
    }

    /// <summary>
    /// Raises the magnitude to the exponent and multiplies the angle by it; i squared has magnitude
    /// 1 and angle π/2, giving cos π = -1 and sin π ≈ 0.
    /// </summary>
    public Complex Power(double exponent)
    {
        if (suffix.Length == 0)
        {
            suffix = "^";
        }
        double num = Math.Sqrt(real * real + imaginary * imaginary);
        double num2 = Math.Atan2(imaginary, real);
        double num3 = Math.Pow(num, exponent) * Math.Cos(exponent * num2);
        double num4 = Math.Pow(num, exponent) * Math.Sin(exponent * num2);
        return new Complex(num3, num4, suffix);
    }

    /// <summary>
    /// Computes e^a(cos b + i sin b), with the literal being e to double precision.
    /// </summary>
    public Complex Exp()
    {
        if (suffix.Length == 0)
        {
            suffix = "E";
        }
        double num = Math.Pow(2.7182818284590451, real) * Math.Cos(imaginary);
        double num2 = Math.Pow(2.7182818284590451, real) * Math.Sin(imaginary);
        return new Complex(num, num2, suffix);
    }

    public double Arg()
    {
        return Math.Atan2(imaginary, real);
    }

    public Complex Conjugate()
    {
        return new Complex(real, -imaginary, suffix);
    }
}
