/*
 * Holds a number as a double numerator and denominator and finds rational approximations of a
 * double by continued fractions. Approximate grows the list of terms one at a time through
 * NextTerm. It rebuilds the whole fraction after each new term with FromContinuedFraction, which
 * folds the terms from the last one inward using Reciprocal and Add, and Add reduces each sum
 * through Gcd. The candidate with the smallest error is kept until the denominator grows too long
 * or the remainder reaches zero.
 */
using System ;
using System . Collections . Generic ;
using Spire . Xls . Core . Spreadsheet . Collections ;

/// <summary>
/// Class to represent double values as fractions
/// x = a / b
/// </summary>
internal partial class Fraction
{
    #region fields
    /// <summary>
    /// Upper bound on denominator digits; Approximate lowers any larger maxDigits to this value.
    /// </summary>
    private const int MaxDigits = 9 ;

    /// <summary>
    /// Threshold below which a continued-fraction remainder counts as zero and the expansion ends.
    /// </summary>
    private const double Epsilon = 1e-9 ;

    private double m_numerator = 0 ;

    private double m_denominator = 0 ;
    #endregion

    #region constructor
    public Fraction ( double numerator , double denominator )
    {
        // Only the constructor rejects a zero denominator.
        if ( denominator == 0 )
            throw new ArgumentOutOfRangeException ( RecordTableEnumerator . b ( "佄" , 14 )  ) ;

        m_numerator = numerator ;
        m_denominator = denominator ;
    }

    public Fraction ( double numerator ) : this ( numerator , 1 )
    {
    }
    #endregion

    #region properties
    public double Numerator
    {
        get
        {
            return m_numerator ;
        }
        set
        {
            m_numerator = value ;
        }
    }

    public double Denominator
    {
        get
        {
            return m_denominator ;
        }
        set
        {
            m_denominator = value ;
        }
    }
    #endregion

    #region methods
    /// <summary>
    /// Denominator digits
    /// </summary>
    public int GetDigitCount (  )
    {
        // Counts the digits of the denominator's integer part through log10; for example, 1000
        // gives 3 + 1 = 4 and 999 gives 2 + 1 = 3.
        return ( int ) Math . Log10 ( Denominator ) + 1 ;
    }

    public static Fraction Add ( Fraction left , Fraction right )
    {
        // Adds by cross-multiplying; for example, 1/2 + 1/6 gives 1*6 + 2*1 = 8 over 12.
        double numerator = left . Numerator * right . Denominator + left . Denominator * right . Numerator ;
        double denominator = right . Denominator * left . Denominator ;

        // Reduces by the rounded greatest common divisor: 8/12 with divisor 4 becomes 2/3.
        double divisor = Gcd ( numerator , denominator ) ;
        numerator /= divisor ;
        denominator /= divisor ;

        return new Fraction ( numerator , denominator ) ;
    }

    public static double ToDouble ( Fraction fraction )
    {
        return fraction . Numerator / fraction . Denominator ;
    }

    public Fraction Reciprocal (  )
    {
        // Swaps the fields in place and returns the same object rather than a new one, so the
        // caller's fraction changes; FromContinuedFraction uses this only on its own running
        // result.
        double temp = m_numerator ;
        m_numerator = m_denominator ;
        m_denominator = temp ;

        return this ;
    }

    public override string ToString (  )
    {
        return m_numerator . ToString (  ) + RecordTableEnumerator . b ( "" , 14 ) + m_denominator . ToString (  ) ;
    }

    #region static
    /// <summary>
    /// Generate rational number from continued fraction
    /// </summary>
    public static Fraction FromContinuedFraction ( List<double> terms )
    {
        if ( terms == null )
            throw new ArgumentNullException ( RecordTableEnumerator . b ( "倴" , 17 )  ) ;

        int count = terms . Count ;
        Fraction fraction = null ;

        if ( count > 0 )
        {
            // Folds from the last term inward; for terms [0, 1, 3] this gives 3/1, then 1/3 + 1 =
            // 4/3, then 3/4 + 0 = 3/4. An empty list leaves the result null.
            fraction = new Fraction ( terms [ count - 1 ] , 1 ) ;

            for ( int j = count - 2 ; j >= 0 ; j-- )
            {
                double term = terms [ j ] ;
                fraction = Add ( fraction . Reciprocal (  ) , FromDouble ( term ) ) ;
            }
        }

        return fraction ;
    }

    public static Fraction FromDouble ( double value )
    {
        return new Fraction ( value ) ;
    }

    /// <summary>
    /// Calculate rational approximation to a given value by 
    /// continued fraction method
    /// http://mathworld.wolfram.com/ContinuedFraction.html
    /// </summary>
    /// <param name="value">the number, like Pi</param>
    /// <param name="maxDigits">the maximum number of digits in the denominator</param>
    /// <returns>a rational fraction</returns>
    public static Fraction Approximate ( double value , int maxDigits )
    {
        // maxDigits below 1 throws; any value above MaxDigits is lowered to 9.
        if ( maxDigits < 1 )
            throw new ArgumentOutOfRangeException ( RecordTableEnumerator . b ( "" , 18 ) ) ;

        maxDigits = Math . Min ( maxDigits , MaxDigits ) ;

        List < double > continuedFraction = new List < double > (  ) ; //the continued fraction
        double updateValue = value ;
        // With the list still empty, NextTerm takes the floor of the value itself, so the first
        // candidate is the integer part, for example 0/1 for 0.75.
        updateValue = NextTerm ( continuedFraction , updateValue ) ;

        Fraction fractionToReturn = FromContinuedFraction ( continuedFraction ) ;
        double bestError = GetError ( fractionToReturn , value ) ;
        Fraction tempFraction = fractionToReturn ;

        // Each pass adds one term and rebuilds the fraction. A candidate whose denominator has too
        // many digits ends the loop without being considered. For 0.75, the candidates are 0/1
        // (error 0.75), then 1/1 (error 0.25), then 3/4 (error near 0), after which the remainder
        // falls below Epsilon.
        while ( Math . Abs ( updateValue ) > Epsilon )
        {
            updateValue = NextTerm ( continuedFraction , updateValue ) ;
            tempFraction = FromContinuedFraction ( continuedFraction ) ;

            if ( tempFraction . GetDigitCount (  ) > maxDigits )
                break ;

            double error = GetError ( tempFraction , value ) ;
            if ( error < bestError )
            {
                fractionToReturn = tempFraction ;
                bestError = error ;
            }
        }

        return fractionToReturn ;
    }

    private static double Gcd ( double first , double second )
    {
        // Rounds both operands and runs Euclid's algorithm; for example, Gcd(8, 12) gives 12 % 8 =
        // 4, then 8 % 4 = 0, and returns 4. If the smaller rounded value is 0, it returns 1 so the
        // division in Add is left unchanged.
        double larger = Math . Round ( Math . Max ( first , second ) ) ;
        double smaller = Math . Round ( Math . Min ( first , second ) ) ;
        double remainder = larger % smaller ;

        if ( smaller == 0 )
            return 1 ;

        while ( remainder != 0 )
        {
            larger = smaller ;
            smaller = remainder ;
            remainder = Math . Round ( larger % smaller ) ;
        }

        return smaller ;
    }

    private static double GetError ( Fraction fraction , double value )
    {
        return Math . Abs ( ToDouble ( fraction ) - value ) ;
    }

    private static double NextTerm ( List<double> terms , double value )
    {
        // A remainder below Epsilon adds no term and returns 0, which ends the loop in
        // Approximate.
        if ( Math . Abs ( value ) < Epsilon )
            return 0 ;

        // Every term after the first comes from the reciprocal of the previous remainder; for
        // example, a remainder of 0.75 becomes 1.333..., which appends term 1 and returns about
        // 0.333.
        if ( terms . Count != 0 )
            value = 1 / value ;

        double term = Math . Floor ( value ) ;
        terms . Add ( term ) ;
        return value - term ;
    }
    #endregion
    #endregion
}
