/*
 * Holds a complex number as two doubles plus a display symbol, and offers construction from parts,
 * from another instance or from text, formatting back to text, and arithmetic and transcendental
 * functions. Text goes through the string constructor: GetSign picks a separator, GetSymbol picks
 * a symbol, and Parse splits the text and fills the real and imaginary fields. Each arithmetic or
 * function method returns a new Complex built from the computed parts; Sqrt, Sin, Cos, Pow and Exp
 * may first assign the receiver's own symbol field. ToString picks its format by testing the
 * imaginary part for zero, one and sign.
 */
using System;

internal partial class Complex
{
    private double real;
    private double imaginary;
    /// <summary>
    /// Suffix written after the imaginary coefficient by ToString; outside code can only read it,
    /// through Symbol.
    /// </summary>
    private string symbol;

    public double Real
    {
        get { return real; }
        set { real = value; }
    }

    public double Imaginary
    {
        get { return imaginary; }
        set { imaginary = value; }
    }

    public string Symbol
    {
        get { return symbol; }
    }

    public Complex()
    {
        symbol = "";
        this.real = 0.0;
        this.imaginary = 0.0;
        symbol = "";
    }

    public Complex(double real, double imaginary)
    {
        symbol = "";
        this.real = real;
        this.imaginary = imaginary;
        symbol = "";
    }

    public Complex(double real, double imaginary, string symbol)
    {
        this.symbol = "";
        this.real = real;
        this.imaginary = imaginary;
        this.symbol = symbol;
    }

    /// <summary>
    /// Copies only the two numeric parts; the symbol keeps the value assigned on the first line,
    /// and a null argument throws NullReferenceException.
    /// </summary>
    public Complex(Complex other)
    {
        symbol = "";
        this.real = other.real;
        this.imaginary = other.imaginary;
    }

    public Complex(string text)
    {
        symbol = "";
        // The sign is found before the symbol, and both are handed to Parse, which depends on them
        // to choose how to split the text.
        string sign = GetSign(text);
        symbol = GetSymbol(text);
        Parse(text, sign, symbol);
    }

    /// <summary>
    /// Any minus anywhere wins, even when a plus is also present; a plus counts only when it is not
    /// the first character, so "3+4i" gives "+" while "+4i" gives no separator.
    /// </summary>
    private string GetSign(string text)
    {
        int plusIndex = text.IndexOf("+");
        if (text.IndexOf("-") != -1)
        {
            return "-";
        }
        if (plusIndex == -1)
        {
            return "";
        }
        if (plusIndex == 0)
        {
            return "";
        }
        return "+";
    }

    private string GetSymbol(string text)
    {
        if (text.IndexOf("j") != -1)
        {
            return "";
        }
        if (text.IndexOf("i") != -1)
        {
            return "";
        }
        return "";
    }

    /// <summary>
    /// With a separator, the text splits at its first occurrence and the last character is dropped
    /// as the symbol: "3+4i" gives index 1, real part "3" and imaginary part Substring(2, 4 - 1 -
    /// 2), which is "4".
    /// </summary>
    private void Parse(string text, string sign, string symbol)
    {
        int index = 0;
        int length = text.Length;
        if (sign.Length != 0)
        {
            index = text.IndexOf(sign);
            length = text.Length;
            string realPart = text.Substring(0, index);
            string imaginaryPart = text.Substring(index + 1, length - index - 2);
            if (imaginaryPart.Length == 0)
            {
                imaginaryPart = "";
            }
            realPart = realPart.Trim();
            imaginaryPart = imaginaryPart.Trim();
            // An empty real part, as in a leading separator, leaves real at its default of zero
            // rather than calling double.Parse.
            if (realPart.Length != 0)
            {
                real = double.Parse(realPart);
            }
            if (sign.Equals(""))
            {
                imaginary = 0.0 - double.Parse(imaginaryPart);
            }
            else
            {
                imaginary = double.Parse(imaginaryPart);
            }
            return;
        }
        if (symbol.Length == 0)
        {
            // double.Parse uses the current culture and throws FormatException on text that is not
            // a number.
            real = double.Parse(text);
            return;
        }
        // Without a separator, everything but the last character is taken as the imaginary
        // coefficient.
        string coefficient = text.Substring(0, length - 1);
        if (coefficient.Equals(""))
        {
            imaginary = -1.0;
        }
        else if (coefficient.Length != 0)
        {
            imaginary = double.Parse(coefficient);
        }
        else
        {
            imaginary = 1.0;
        }
    }

    public override string ToString()
    {
        string result;
        // A zero real part prints only the imaginary term, or "0" when both parts are zero.
        if (real == 0.0)
        {
            if (imaginary == 0.0)
            {
                result = real.ToString();
            }
            else if (imaginary == -1.0)
            {
                result = "" + symbol;
            }
            else if (imaginary == 1.0)
            {
                result = symbol;
            }
            else
            {
                result = imaginary.ToString() + symbol;
            }
        }
        else if (imaginary > 0.0)
        {
            if (imaginary == 1.0)
            {
                result = string.Concat(real.ToString(), "+", symbol);
            }
            else
            {
                result = real.ToString() + "+" + imaginary.ToString() + symbol;
            }
        }
        else if (imaginary < 0.0)
        {
            if (imaginary == -1.0)
            {
                result = string.Concat(real.ToString(), "-", symbol);
            }
            else
            {
                result = real.ToString() + "-" + (-1.0 * imaginary).ToString() + symbol;
            }
        }
        else
        {
            // Reached only when the real part is nonzero and the imaginary part is zero or NaN,
            // since every comparison with NaN is false.
            result = real.ToString();
        }
        return result;
    }

    /// <summary>
    /// Adds component by component and returns a new instance; neither operand is changed.
    /// </summary>
    public Complex Add(Complex other)
    {
        double resultReal = real + other.real;
        double resultImaginary = imaginary + other.imaginary;
        string value = "";
        if (other.symbol.Equals(""))
        {
            value = "";
        }
        else if (wgaEquals(""))
        {
            value = "";
        }
        return new Complex(resultReal, resultImaginary, value);
    }

    public Complex Subtract(Complex other)
    {
        double resultReal = real - other.real;
        double resultImaginary = imaginary - other.imaginary;
        string value = "";
        if (other.symbol.Equals(""))
        {
            value = "";
        }
        else if (wgaEquals(""))
        {
            value = "";
        }
        return new Complex(resultReal, resultImaginary, value);
    }

    /// <summary>
    /// Uses (a+bi)(c+di) = (ac-bd) + (ad+bc)i; for example (1+2i)(3+4i) gives 3-8 = -5 and 4+6 =
    /// 10, so -5+10i.
    /// </summary>
    public Complex Multiply(Complex other)
    {
        double resultReal = real * other.real - imaginary * other.imaginary;
        double resultImaginary = real * other.imaginary + imaginary * other.real;
        string value = "";
        if (other.symbol.Equals(""))
        {
            value = "";
        }
        else if (wgaEquals(""))
        {
            value = "";
        }
        return new Complex(resultReal, resultImaginary, value);
    }

    /// <summary>
    /// Multiplies by the divisor's conjugate: (1+2i)/(3+4i) gives num 11, num2 2 and num3 25, so
    /// 0.44+0.08i. A zero divisor makes num3 zero, and the result is NaN or infinity instead of an
    /// exception.
    /// </summary>
    public Complex Divide(Complex other)
    {
        double num = 0.0;
        double num2 = 0.0;
        double num3 = 0.0;
        num = real * other.real + imaginary * other.imaginary;
        num2 = imaginary * other.real - real * other.imaginary;
        num3 = other.real * other.real + other.imaginary * other.imaginary;
        double resultReal = num / num3;
        double resultImaginary = num2 / num3;
        string value = "";
        if (other.symbol.Equals(""))
        {
            value = "";
        }
        else if (wgaEquals(""))
        {
            value = "";
        }
        return new Complex(resultReal, resultImaginary, value);
    }

    /// <summary>
    /// Ordinal comparison against the receiver's symbol; a null symbol throws
    /// NullReferenceException.
    /// </summary>
    private bool wgaEquals(string value)
    {
        return symbol.Equals(value);
    }

    public double Magnitude()
    {
        // Squaring can overflow to infinity when either part is larger than about 1e154.
        return Math.Sqrt(real * real + imaginary * imaginary);
    }

    /// <summary>
    /// Principal logarithm ln|z| + i·arg z, with the angle in (-π, π]; zero gives a real part of
    /// negative infinity.
    /// </summary>
    public Complex Log()
    {
        double resultReal = Math.Log(Math.Sqrt(real * real + imaginary * imaginary));
        return new Complex(resultReal, Math.Atan2(imaginary, real), symbol);
    }

    /// <summary>
    /// Principal root from half the angle: -4 has modulus 4 and angle π, giving about 0 + 2i.
    /// </summary>
    public Complex Sqrt()
    {
        double modulus = Math.Sqrt(real * real + imaginary * imaginary);
        double angle = Math.Atan2(imaginary, real);
        if (symbol.Length == 0)
        {
            symbol = "";
        }
        return new Complex(Math.Sqrt(modulus) * Math.Cos(angle / 2.0), Math.Sqrt(modulus) * Math.Sin(angle / 2.0), symbol);
    }

    public Complex Sin()
    {
        if (symbol.Length == 0)
        {
            symbol = "";
        }
        // Uses sin(a+bi) = sin a·cosh b + i·cos a·sinh b.
        return new Complex(Math.Sin(real) * Math.Cosh(imaginary), Math.Cos(real) * Math.Sinh(imaginary), symbol);
    }

    public Complex Cos()
    {
        if (symbol.Length == 0)
        {
            symbol = "";
        }
        double resultReal = Math.Cos(real) * Math.Cosh(imaginary);
        // From cos(a+bi) = cos a·cosh b - i·sin a·sinh b.
        double resultImaginary = -(Math.Sin(real) * Math.Sinh(imaginary));
        return new Complex(resultReal, resultImaginary, symbol);
    }

    /// <summary>
    /// De Moivre form r^n(cos nθ + i sin nθ); zero with a negative exponent gives infinite parts.
    /// </summary>
    public Complex Pow(double exponent)
    {
        if (symbol.Length == 0)
        {
            symbol = "";
        }
        double modulus = Math.Sqrt(real * real + imaginary * imaginary);
        double angle = Math.Atan2(imaginary, real);
        double resultReal = Math.Pow(modulus, exponent) * Math.Cos(exponent * angle);
        double resultImaginary = Math.Pow(modulus, exponent) * Math.Sin(exponent * angle);
        return new Complex(resultReal, resultImaginary, symbol);
    }

    public Complex Exp()
    {
        if (symbol.Length == 0)
        {
            symbol = "";
        }
        // The constant is e, so this is e^a(cos b + i sin b).
        double resultReal = Math.Pow(2.7182818284590451, real) * Math.Cos(imaginary);
        double resultImaginary = Math.Pow(2.7182818284590451, real) * Math.Sin(imaginary);
        return new Complex(resultReal, resultImaginary, symbol);
    }

    public double Argument()
    {
        // Atan2 keeps the quadrant, returning values in (-π, π].
        return Math.Atan2(imaginary, real);
    }

    public Complex Conjugate()
    {
        return new Complex(real, 0.0 - imaginary, symbol);
    }
}
