/*
 * Builds a definition's final text by recursively serializing the entries its children point to in
 * a shared table, joining up to three results with semicolons. The result replaces Text, and
 * Children is cleared, so each later call returns the cached text.
 */
using System;
using System.Collections;
using System.Text;

using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class DefinedName3
{
	internal string Text;
	
	/// <summary>
	/// A null list means there is nothing left to resolve, and an empty list keeps Text unchanged.
	/// </summary>
	internal System.Collections.ArrayList Children;

	
	internal DefinedName3( string text, System.Collections.ArrayList cells ) 
	{
		this.Text = text;
		this.Children = cells;
	}

	internal string Serialize( System.Collections.Hashtable ranges ) 
	{
		string text1 = null;
		string text2 = null;
		string text3 = null;
		int num1 = 0;
		int num2 = 0;
			
		ItemInfo2 sheetFromRange;
		StringBuilder sb;
		if ( this.Children != null ) 
		{
			if ( this.Children.Count == 0 ) 
			{
				return this.Text;
			}
		
			while( num2 < this.Children.Count )
			{
				sheetFromRange = (ItemInfo2) this.Children[num2];

				if ( sheetFromRange.usm.Equals( RecordTableEnumerator.b( "", 4 ) ) ) 
				{
					// A Hashtable returns null for a missing key, so an unknown usn makes this
					// call throw.
					text1 = ((DefinedName3) ranges[sheetFromRange.usn]).Serialize( ranges );
					num1++;
				}

				if ( sheetFromRange.usm.Equals( RecordTableEnumerator.b( "", 4 ) ) ) 
				{
					text1 = ((DefinedName3) ranges[sheetFromRange.usn]).Serialize( ranges );
					num1 += 2;
				}
				else 
				{
					if ( sheetFromRange.usm.Equals( RecordTableEnumerator.b( "", 4) ) ) 
					{
						text2 = ((DefinedName3) ranges[sheetFromRange.usn]).Serialize( ranges );
						num1++;
					}
					else 
					{
						if ( sheetFromRange.usm.Equals( RecordTableEnumerator.b( "", 4) ) ) 
						{
							text3 = ((DefinedName3) ranges[sheetFromRange.usn]).Serialize( ranges );
							num1++;
						}
					}
				}

				num2++;
			}

			sb = new StringBuilder();

			if ( text1 != null ) 
			{
				sb.Append( text1 );
			}
				
			if ( text2 != null ) 
			{
				if ( sb.Length != 0 )
					sb.Append( ';' );

				sb.Append( text2 );
			}
				
			if ( text3 != null )
			{
				if ( sb.Length != 0 )
					sb.Append( ';' );

				sb.Append( text3 );
			}

			// The separator before the tail is added only when some child text was appended.
			if ( sb.Length != 0 )
				sb.Append( ';' );

			// num1 adds 3 when one child meets both of the first checks (1+2), which is enough to
			// choose '@'.
			if ( num1 < 3 ) 
			{
				sb.Append( this.Text );
			}
			else 
			{
				sb.Append( '@' );
			}

			// Caching here stops entries shared by several names from being serialized again.
			this.Text = sb.ToString();
			this.Children = null;
		}
			
		return this.Text;
	}
}
