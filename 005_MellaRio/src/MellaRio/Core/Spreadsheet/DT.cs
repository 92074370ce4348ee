/*
 * Evaluates several spreadsheet worksheet functions on sprᮤ. Each takes the call node A_0, whose
 * argument list comes from ᜃ(), and the calling cell A_1, and evaluates arguments through ឫ, or
 * through ᜣ for reference arrays. ᜢ dispatches on a text selector through a lazily built static
 * table: it answers position, address and file queries itself and passes eight selectors to
 * ᜢDetail, which resolves a target cell and hands it to akl. ᜡ turns a code from 1 to 255 into a
 * one-character string, ᜠ picks one of its later arguments by a leading index, and ᜟ rounds a
 * number up to a multiple of a second number. Wrong argument counts throw xm, while unusable
 * values come back as bfq values.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

namespace MellaRio.Core.Spreadsheet  
{
	internal partial class sprᮤ
	{
		/// <summary>
		/// Maps each selector to a case in ᜢ. It is built on the first call and reused by every
		/// later one; ᜢ upper-cases the selector first, and the dictionary's default string
		/// comparison then needs an exact match.
		/// </summary>
		private static Dictionary<string, int> infoTypes ;
		/// <summary>
		/// Holds the selectors ᜢDetail handles, built the same lazy way and looked up with the
		/// already upper-cased selector that ᜢ forwards.
		/// </summary>
		private static Dictionary<string, int> detailTypes ;

		#region [.private's method's.]
		private object ᜢ( wu A_0 , abp A_1 ) 
		{
			if (  A_1 != null )
			{
				mrd.olv.ᜀ( A_1 );
			}
			// Accepts only the selector, plus an optional second argument.
			int argCount = A_0 . ᜃ() . Count ;
			if (  argCount != 1 && argCount != 2 )
			{
				throw new xm( bsi . ᜅ , RecordTableEnumerator . b( "" , 11 ) + A_1 . kdx() . owl() . ᜮ() + RecordTableEnumerator . b( "" , 11 ) + A_1 . ᝀ() ) ;
			}
			object info = ឫ( ( (wu) A_0 . ᜃ() [ 0 ] ) , A_1 ) ;
			// A selector that is not a string returns bfq.ᜈ, whereas an unknown string selector
			// returns an empty string below.
			if (  !( info is string ) )
			{
				return bfq . ᜈ ;
			}
			string infoType = ( (string) info ) . ToUpper() ;
			if (  infoTypes == null )
			{
				Dictionary<string, int> types = new Dictionary<string, int>( 12 ) ;
				types . Add( RecordTableEnumerator . b( "" , 11 ) , 0 ) ;
				types . Add( RecordTableEnumerator . b( "" , 11 ) , 1 ) ;
				types . Add( RecordTableEnumerator . b( "" , 11 ) , 2 ) ;
				types . Add( RecordTableEnumerator . b( "" , 11 ) , 3 ) ;
				types . Add( RecordTableEnumerator . b( "" , 11 ) , 4 ) ;
				types . Add( RecordTableEnumerator . b( "" , 11 ) , 5 ) ;
				types . Add( RecordTableEnumerator . b( "" , 11 ) , 6 ) ;
				types . Add( RecordTableEnumerator . b( "" , 11 ) , 7 ) ;
				types . Add( RecordTableEnumerator . b( "" , 11 ) , 8 ) ;
				types . Add( RecordTableEnumerator . b( "" , 11 ) , 9 ) ;
				types . Add( RecordTableEnumerator . b( "" , 11 ) , 10 ) ;
				types . Add( RecordTableEnumerator . b( "" , 11 ) , 11 ) ;
				infoTypes = types ;
			}
			int infoIndex ;
			if (  !infoTypes . TryGetValue( infoType , out infoIndex ) )
			{
				return "" ;
			}
			switch (  infoIndex )
			{
				case 0:
				{
					// Without a second argument this returns the calling cell's ᜧ() plus one. With
					// one, it returns element 1 of the ᜣ array plus one, so 2 gives 3. A reference
					// that ᜣ cannot resolve gives an empty string.
					if (  argCount == 1 )
					{
						return A_1 . ᜧ() + 1 ;
					}
					int[] columnReference = ᜣ( ( (wu) A_0 . ᜃ() [ 1 ] ) , A_1 ) ;
					if (  columnReference == null )
					{
						return "" ;
					}
					return columnReference [ 1 ] + 1 ;
				}
				case 1:
				{
					// Mirrors case 0 but reads kdy() or element 0 of the reference array.
					if (  argCount == 1 )
					{
						return A_1 . kdy() + 1 ;
					}
					int[] rowReference = ᜣ( ( (wu) A_0 . ᜃ() [ 1 ] ) , A_1 ) ;
					if (  rowReference == null )
					{
						return "" ;
					}
					return rowReference [ 0 ] + 1 ;
				}
				case 2:
				{
					string fileName = mrd . ᜐ() ;
					if (  fileName == null || fileName == "" )
					{
						return "" ;
					}
					// LastIndexOf returns -1 when there is no backslash, so the whole name is
					// bracketed. Otherwise "dir\book" becomes "dir\[book]": the directory keeps
					// its trailing backslash, and a sheet name is appended after the bracket.
					int separator = fileName . LastIndexOf( '\\' ) ;
					StringBuilder builder = new StringBuilder() ;
					builder . Append( fileName . Substring( 0 , separator + 1 ) ) ;
					builder . Append( '[' ) ;
					builder . Append( fileName . Substring( separator + 1 ) ) ;
					builder . Append( ']' ) ;
					if (  argCount == 1 )
					{
						builder . Append( A_1 . kdx() . owl() . ᜮ() ) ;
						return builder . ToString() ;
					}
					object sheetReference = ឫ( ( (wu) A_0 . ᜃ() [ 1 ] ) , A_1 ) ;
					// Only an sprᵘ result names another sheet, through its ᜁ index into mrd.omn();
					// any other value falls back to the calling cell's sheet.
					if (  sheetReference is sprᵘ )
					{
						builder . Append( mrd . omn() . ᜊ( ( (sprᵘ) sheetReference ) . ᜁ ) . ᜮ() ) ;
					}
					else
					{
						builder . Append( A_1 . kdx() . owl() . ᜮ() ) ;
					}
					return builder . ToString() ;
				}
				case 3:
				{
					if (  argCount == 1 )
					{
						// Joins fixed text pieces, the column converted by bpr.ᜁ and the row plus
						// one. The reference form takes the row from element 0 and the column from
						// element 1, so [4, 2] gives row text 5.
						return RecordTableEnumerator . b( "" , 11 ) + bpr . ᜁ( A_1 . ᜧ() ) + RecordTableEnumerator . b( "" , 11 ) + ( A_1 . kdy() + 1 ) . ToString() ;
					}
					int[] addressReference = ᜣ( ( (wu) A_0 . ᜃ() [ 1 ] ) , A_1 ) ;
					if (  addressReference == null )
					{
						return "" ;
					}
					int row = addressReference [ 0 ] ;
					int column = addressReference [ 1 ] ;
					return RecordTableEnumerator . b( "" , 11 ) + bpr . ᜁ( column ) + RecordTableEnumerator . b( "" , 11 ) + ( row + 1 ) . ToString() ;
				}
				case 4:
				case 5:
				case 6:
				case 7:
				case 8:
				case 9:
				case 10:
				case 11:
					return ᜢDetail( A_0 , A_1 , argCount , infoType ) ;
				default:
					return "" ;
			}
		}
		private object ᜢDetail( wu A_0 , abp A_1 , int argCount , string infoType ) 
		{
			// cell stays null when the reference fails to resolve or fails the checks below, and
			// akl then receives null.
			abp cell = null ;
			if (  argCount == 1 )
			{
				cell = A_1 ;
			}
			else
			{
				int[] reference = ᜣ( ( (wu) A_0 . ᜃ() [ 1 ] ) , A_1 ) ;
				if (  reference != null )
				{
					int sheetIndex = reference [ 3 ] ;
					// Element 2 must equal mrd.omn().jwe(), and element 3 must be a valid sheet
					// index, before any sheet is read.
					if (  reference [ 2 ] == mrd . omn() . jwe() && sheetIndex >= 0 && sheetIndex < mrd . omn() . Count )
					{
						if (  infoType == RecordTableEnumerator . b( "" , 11 ) )
						{
							// One selector answers from the sheet's gxf() using only element 1. It
							// rounds by adding 0.5 and truncating, so 8.43 gives 8 and 8.5 gives
							// 9, and the result is returned as a double.
							return (double) (int) ( mrd . omn() . ᜊ( sheetIndex ) . gxf() . ᜈ( reference [ 1 ] ) + 0.5 ) ;
						}
						cell = mrd . omn() . ᜊ( sheetIndex ) . gxf() . ᜄ( reference [ 0 ] , reference [ 1 ] ) ;
					}
				}
			}
			if (  detailTypes == null )
			{
				Dictionary<string, int> types = new Dictionary<string, int>( 8 ) ;
				types . Add( RecordTableEnumerator . b( "" , 11 ) , 0 ) ;
				types . Add( RecordTableEnumerator . b( "" , 11 ) , 1 ) ;
				types . Add( RecordTableEnumerator . b( "" , 11 ) , 2 ) ;
				types . Add( RecordTableEnumerator . b( "" , 11 ) , 3 ) ;
				types . Add( RecordTableEnumerator . b( "" , 11 ) , 4 ) ;
				types . Add( RecordTableEnumerator . b( "" , 11 ) , 5 ) ;
				types . Add( RecordTableEnumerator . b( "" , 11 ) , 6 ) ;
				types . Add( RecordTableEnumerator . b( "" , 11 ) , 7 ) ;
				detailTypes = types ;
			}
			int detailIndex ;
			// A selector missing here returns bfq.ᜈ rather than ᜢ's empty string.
			if (  !detailTypes . TryGetValue( infoType , out detailIndex ) )
			{
				return bfq . ᜈ ;
			}
			switch (  detailIndex )
			{
				case 0:
					return akl . ᜀ( cell ) ;
				case 1:
					return akl . ᜂ( cell ) ;
				case 2:
					return akl . ᜃ( cell ) ;
				case 3:
					return akl . ᜁ( cell ) ;
				case 4:
					return akl . ᜄ( cell ) ;
				case 5:
					return akl . ᜅ( cell ) ;
				case 6:
					return akl . ᜆ( cell ) ;
				case 7:
					return akl . ᜇ( cell ) ;
				default:
					return bfq . ᜈ ;
			}
		}
		private object ᜡ( wu A_0 , abp A_1 ) 
		{
            int Day = 0 ;
			string arg1 = "" ;
			object obj = null ;
			obj = ឫ( ( (wu) A_0 . ᜃ() [ 0 ] ) , A_1 ) ;
			if (  obj == null ) 
			{
				return bfq . ᜈ ;
			}
			if (  obj is bfq ) 
			{
				return obj ;
			}
			// The type code decides how the argument becomes an integer code; true counts as 1 and
			// false is rejected.
			TypeCode typeCode = Type . GetTypeCode( obj . GetType() ) ;
			if (  typeCode == TypeCode . Boolean ) 
			{
				if (  !(bool) obj ) 
				{
					return bfq . ᜈ ;
				}
				Day = 1 ;
			}
			else
			{
				switch (  typeCode )
				{
					case TypeCode . Double:
						Day = (int) hs.ᜃ ( obj ) ;
						break;
					case TypeCode . DateTime:
						Day = (int) bpr . ᜀ( (DateTime) obj , mrd . ᜧ() . mem() ) ;
						break;
					case TypeCode . String:
						arg1 = (string) obj ;
						if (  !  bxj . ᜇ( arg1 ) ) 
						{
							return bfq . ᜈ ;
						}
						try
						{
							// Only strings that pass bxj.ᜇ are parsed, and the result is
							// truncated, so "65.9" gives 65 and the text "A". A parse failure also
							// returns bfq.ᜈ.
							Day = (int) double . Parse( arg1 ) ;
						}
						catch
						{
							return bfq . ᜈ ;
						}
						break;
					default:
						return bfq . ᜈ ;
				}
			}
			// Only codes from 1 to 255 become a character; every other code returns bfq.ᜈ.
			if (  Day > 255 ) 
			{
				return bfq . ᜈ ;
			}
			if (  Day > 0 ) 
			{
				return ( (char) Day ) . ToString() ;
			}
			return bfq . ᜈ ;
		}
		private object ᜠ( wu A_0 , abp A_1 ) 
		{
			int Day = 0 ;
            object o = null;
			// Accepts 2 to 30 arguments: an index followed by up to 29 candidates.
			if (  A_0 . ᜃ() == null ||  A_0 . ᜃ() . Count < 2 ) 
			{
				throw new xm( bsi . ᜅ , "DateofArgumentMoreThanTheNumberOfParameters" + A_1 . kdx() . owl() . ᜮ() + "DateofArgumentMoreThanTheNumberOfParameters" +  A_1 . ᝀ() ) ;
			}
			if (  A_0 . ᜃ() . Count > 30 ) 
			{
				throw new xm( bsi . ᜅ , "DateofArgumentMoreThanTheNumberOfParameters" + A_1 . kdx() . owl() . ᜮ() + "DateofArgumentMoreThanTheNumberOfParameters" +  A_1 . ᝀ() ) ;
			}
			o = ឫ( ( (wu) A_0 . ᜃ() [ 0 ] ) , A_1 ) ;
			if (  o == null ) 
			{
				return bfq . ᜈ ;
			}
			// A bfq produced by bbj.ᜁ passes through unchanged, and a string result is rejected.
			o = bbj . ᜁ(o , mrd . ᜧ() . mem()) ;
			if (  o is bfq ) 
			{
				return o ;
			}
			if (  o is string ) 
			{
				return bfq . ᜈ ;
			}
			Day = (int) hs.ᜃ ( o ) ;
			if (  Day <= 0 ) 
			{
				return bfq . ᜈ ;
			}
			// The index counts candidates from one, matching their positions in the argument list.
			// With four arguments, index 3 returns the last one and index 4 returns bfq.ᜈ. Only
			// the chosen candidate is evaluated.
			if (  Day >= A_0 . ᜃ() . Count ) 
			{
				return bfq . ᜈ ;
			}
			return ឫ( ( (wu) A_0 . ᜃ() [ Day ] ) , A_1 ) ;
		}
		private object ᜟ( wu A_0 , abp A_1 ) 
		{
            double e = 0.0;
			object num1 = null;
			object num2 = null;
            double x = 0.0;
            double y = 0.0;
			// Requires exactly two arguments: a value and a multiple.
			if (  A_0 . ᜃ() . Count !=  2 ) 
			{
				throw new xm( bsi . ᜅ , "CeilingArgumentIncorrect" + A_1 . kdx() . owl() . ᜮ() + "CeilingArgumentIncorrect" +  A_1 . ᝀ() ) ;
			}
			num1 = ឫ( ( (wu) A_0 . ᜃ() [ 0 ] ) , A_1 ) ;
			// A null value or multiple yields 0, as does a zero in either one further down.
			if (  num1 == null ) 
			{
				return 0d ;
			}
			num1 = bbj . ᜁ(num1 , mrd . ᜧ() . mem()) ;
			if (  num1 is bfq ) 
			{
				return num1 ;
			}
			// This unboxing cast expects bbj.ᜁ to return a double whenever it returns no bfq; the
			// same holds for y below.
			x =  (double) num1;
			num2 = ឫ( ( (wu) A_0 . ᜃ() [ 1 ] ) , A_1 ) ;
			if (  num2 == null ) 
			{
				return 0d ;
			}
			num2 = bbj . ᜁ(num2 , mrd . ᜧ() . mem()) ;
			if (  num2 is bfq ) 
			{
				return num2 ;
			}
            y =  (double) num2;
			if (  x == 0d ) 
			{
				return 0d ;
			}
			if (  y == 0d ) 
			{
				return 0d ;
			}
            // Rounds the quotient up and scales back: 7 and 2 give Ceiling(3.5) = 4 and the result
            // 8, while -7 and -2 give 4 times -2, which is -8. A negative quotient, as with -7 and
            // 2, returns bfq.ᜅ.
            e = Math.Ceiling( x / y ) ;
			if (  e < 0d ) 
			{
				return bfq . ᜅ ;
			}
			return e * y ;
		}
		#endregion
	}
}
