/*
 * Numeric and date helpers for formula evaluation: a lookup of keyword names to array dimensions,
 * flattening of 2-D arrays into numeric lists, a least-squares forecast, serial-number and date
 * conversion in the 1900 and 1904 systems, three rounding modes, percentile interpolation and a
 * greatest common divisor. The helpers are independent; only the keyword table is shared state,
 * built on first use and kept in FormulaKeywordTables.ConstantIds.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal partial class MathFunctions
{
         /// <summary>
         /// A value counts as numeric when Convert.ToDecimal accepts it, so numeric strings pass
         /// too; any conversion exception means false.
         /// </summary>
         private static bool IsNumeric( object value ) {
    bool b;
try {
 Convert.ToDecimal(value); b = true; } catch {
 b = false;  }
   return b;
   }

        /// <summary>
        /// Returns false for null, empty or unknown text. Each known name gets dimensions {1},
        /// except id 6, which only sets isSpecial and leaves dimensions null; id 4 sets both.
        /// </summary>
        internal static bool TryParseArrayArgument( string text, out bool isSpecial, out int[] dimensions ) {
   bool retVal = false;
   isSpecial = false;
int i;

dimensions = null;

   if( text == null )
      return false;

      if( text.Length == 0 )
         return false;
       retVal = true;

   // The table is built once and reused by later calls.
   if( FormulaKeywordTables.ConstantIds == null ) {
int n = 9;
   Dictionary<string, int> lookup = new Dictionary<string, int>(n);
   lookup.Add("None", 0);
   lookup.Add("NA", 1);
   lookup.Add("Div0", 2);
   lookup.Add("Name", 3);
   lookup.Add("Null", 4);
   lookup.Add("Num", 5);
   lookup.Add("Ref", 6);
   lookup.Add("Value", 7);
   lookup.Add("GettingData", 8);
   FormulaKeywordTables.ConstantIds = lookup;
}

if( !FormulaKeywordTables.ConstantIds.TryGetValue(text, out i) )
      return false;

      if( i == 5 ) {
      dimensions = new int [1] {1} ;
      return retVal;
         }

               if( i == 4 ) {
            isSpecial = true;
            dimensions = new int[1]{1};
            } else if( i == 2 ) {
         dimensions = new int[1]{1};
         } else if ( i == 1 ) {
      dimensions = new int[1]{1};
      } else if ( i == 3 ) {
   dimensions = new int[1]{1};
   } else if ( i == 0 ) {
dimensions = new int[1] {1};
} else if (i == 7 || i == 8) {
dimensions = new int[1]{1} ; }
else if( i == 6 ) {
isSpecial = true;
} else
return false;

            return retVal;
   }

         /// <summary>
         /// Walks the first index in the outer loop and appends only numeric elements to the
         /// caller's list.
         /// </summary>
         private static void FlattenToList( ref ArrayList values, object[,] source ) {
   int cols = source.GetUpperBound(0)+1;
   int rows = source.GetUpperBound(1)+1;

for( int i = 0; i < cols; i++ ) {
for( int j = 0; j < rows; j++ ) {
object oo = source[i,j];
if( IsNumeric( oo ) )
values.Add( oo );
}
}
   }

         /// <summary>
         /// Fits y = m*x + a by least squares. Example: xs {1,2,3}, ys {2,4,6} give denom 6, m 2, a
         /// 0, so x 4 yields 8. The loop length comes from knownYs, so knownXs must be at least as
         /// long.
         /// </summary>
         private static object ForecastLinear( double x, double[] knownYs, double[] knownXs ) {
double sigmaX=0;
double sigmaXX=0;
double sigmaXY=0;
double sigmaY=0;

double denom;


      for( int i = 0; i < knownYs.Length; i++ ) {
   sigmaX += knownXs[i];
   sigmaXX+= knownXs[i]*knownXs[i];
   sigmaXY+= knownXs[i]*knownYs[i];
   sigmaY += knownYs[i];
   }

      denom = knownYs.Length*sigmaXX - sigmaX*sigmaX;

         // All-equal xs make denom zero; an error object is returned instead of throwing.
         if( System.Math.Abs(denom) < double.Epsilon )
      return new FormulaException( Spire.Spreadsheet.Forms.Formula.Operations  . FormulaErrorType.Zero, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 6));

            double m = (knownYs.Length*sigmaXY -sigmaX*sigmaY)/denom;
      double a = (sigmaY-m*sigmaX)/knownYs.Length;

      return m*x+a;
   }

internal static DateTime DateFromSerialNumber( double serial, bool use1904 ) {
      // Serials past the last day of year 9999 map to DateTime.MaxValue.
      if( serial > 2958465.99 ) {
   return DateTime.MaxValue ;
}
      if( use1904 ) {
   // Shifts 1904-based serials onto the 1900 base, where 1904-01-01 is 1462.
   serial += 1462.0;
   }
      // Below 60 the two numberings differ by one day: serial 1 becomes OADate 2, which is
      // 1900-01-01.
      if( (serial) < 60  ) {
      serial++;
         }
      return System.DateTime.FromOADate( serial );
}

/// <summary>
/// Example: 2.1 gives 3 and -2.1 gives -3.
/// </summary>
private double RoundAwayFromZero( double value ) {
   if( value < 0 ) {
   return System.Math.Floor( value );
   } else
return System.Math.Ceiling(value);
}
/// <summary>
/// Rounds the magnitude, then restores the sign: 2.5 gives 3, -2.5 gives -3, 2.4 gives 2.
/// </summary>
private double RoundHalfAwayFromZero( double value ) {
   bool pos = (value >= 0);
   if( !pos )
value = -value;
double t = System.Math.Floor( value );
double res;
if ( value - t >= 0.5 ) {

   res = System.Math.Ceiling(value );
   } else
{
res = t;
}

if(!pos) return -res;
return res;

  }
  /// <summary>
  /// Drops the fraction toward zero: -2.7 gives -2.
  /// </summary>
  private double Truncate( double value ) {

   if( value >= 0 ) {
      return System.Math.Floor( value );
   } else
return System.Math.Ceiling( value );  

   }

internal static double SerialNumberFromDate( System.DateTime date, bool use1904) {
   double res;
   if( use1904 ) {
   TimeSpan ts = date - new DateTime( 1904, 1, 1 );
   res = ts.TotalDays ;
      // Dates before 1904-01-01 return -1.
      if( res < 0 ) return -1.0;
   return res;
      } else
   {
      DateTime baseDate;
      TimeSpan  ts = date - new DateTime( 1900, 3, 1 );

      // Dates after 1900-03-01 count from 1899-12-30, earlier ones from 1899-12-31: 1900-01-01
      // gives 1 and 1900-03-02 gives 62.
      if( ts.TotalDays > 0 )
         {
      baseDate = new DateTime ( 1899, 12, 30 );
      } else
{
      baseDate = new DateTime( 1899, 12, 31 );
      }

      ts = new DateTime( 9999, 12, 31, 23, 59, 59, 999 ) - date;
      if (ts.TotalDays < 0) return -1.0 ;

      ts = date - baseDate ;
      if (ts.TotalDays < 0) return -1.0 ;
      res = ts.TotalDays ;

      // At midnight on 1900-03-01 the earlier base gives 60; adding one yields 61.
      if( date.Year == 1900
         && date.Month == 3
         && date.Day == 1 )
      res ++;
      }
      
      return res;

   }

   /// <summary>
   /// Interpolates at position (Count-1)*k. Example: five values with k 0.3 give 0.8*values[1] +
   /// 0.2*values[2]. Elements must be boxed doubles for the casts.
   /// </summary>
   internal static object Percentile( System.Collections.ArrayList values, double k ) {
double index = (values.Count - 1) * k;
int iIndex = (int) index;
double delta = index - iIndex;
if (delta == 0)
   return values[iIndex];

return (1-delta) * (double)values[iIndex] + delta * (double)values[iIndex + 1]; 

   
   }

   /// <summary>
   /// Euclid's algorithm: 12 and 18 leave remainders 12, 6, then 0, returning 6.
   /// </summary>
   private int GreatestCommonDivisor( int first, int second ) {
   if( first == 0 )
      return second;
   if( second == 0 )
      return first;
       if( first > second ) {
   int swap = first;
   first = second;
   second = swap;
   }
   int remainder = first % second;
   while( remainder > 0 ) {
   first = second;
   second = remainder;
   remainder = first % second;
   }
   return second;
   }
}
