/*
 * Provides range checks and debug-only assertions that throw AssertionFailure when a condition is
 * false.
 */
using System.Diagnostics;
using Spire.Presentation.Collections;

internal sealed partial class Guard
{
    private Guard()
    {
    }

    public static bool IsWithinLimit( double value )
    {
        // Accepts values from 0 up to but not including 2.16e+07. NaN passes because every
        // comparison with NaN is false.
        if( value < 0.0 )
        {
            return false;
        }
        if( value >= 2.16e+07 )
        {
            return false;
        }
        return true;
    }

    public static bool IsPercentage( double value )
    {
        // Both ends are inclusive, so 0 and 100 pass.
        if( value < 0.0 )
        {
            return false;
        }
        if( value > 100.0 )
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Calls to this method, including the evaluation of their arguments, are dropped unless DEBUG
    /// is defined.
    /// </summary>
    [Conditional( "DEBUG" )]
    public static void Assert( bool condition )
    {
        if( !condition )
        {
            throw new AssertionFailure( TextLineFormatCollection.b( "", 17 ) );
        }
    }

    [Conditional( "DEBUG" )]
    public static void AssertWithMessage( bool condition, string message )
    {
        if( !condition )
        {
            throw new AssertionFailure( TextLineFormatCollection.b( "", 15 ) + message );
        }
    }
}
