using System.Text;
using System;
using System.Drawing;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using MellaRio.Core.Spreadsheet;

internal class TextUtilities2

{
	/// <summary>
	/// Splits the specified input, keeping delimiters inside quotes.
	/// </summary>
	/// <param name="A_0">The input.</param>
	/// <param name="A_1">The delimiter.</param>
	/// <returns>the split string array.</returns>
	internal static string[] SplitOutsideQuotes(string A_0,char A_1)
	{
		char[] a;
		ArrayList b;
		StringBuilder c;

		char[] separators;
		int d;
		if ( A_0.IndexOf('"') == -1 )
		{
			separators = new char[1];
			separators[0] = A_1;
			return A_0.Split( separators );
		}

		a = A_0.ToCharArray();
		b = new ArrayList();
		c = new StringBuilder( a.Length );

		d = 0;
		while ( d < a.Length )
		{
			if ( a[d] == A_1 )
			{
				b.Add( c.ToString() );
				c = new StringBuilder( a.Length );
			}
			else if ( a[d] != '"' )
			{
				c.Append( a[d] );
			}
			else
			{
				d++;
				while ( d < a.Length )
				{
					if ( a[d] != '"' )
					{
						c.Append( a[d] );
						d++;
						continue;
					}

					if ( d+1 < a.Length && a[d+1] == '"' )
					{
						c.Append( '"' );
						d++;
						d++;
						continue;
					}

					break;
				}
			}
			d++;
		}
		b.Add( c.ToString() );
		return (string[])b.ToArray( typeof(string) );
	}

	/// <summary>
	/// Returns the width of the first character of a sample text drawn in the specified font.
	/// </summary>
	/// <param name="A_0">The graphics.</param>
	/// <param name="A_1">The font.</param>
	/// <returns>the width.</returns>
	internal static int MeasureTextWidth(Graphics A_0,Font A_1)
	{
		int a;

		if ( (int)A_1.Size == 0 )
		{
			throw new FormulaException( ErrorCode3.InvalidArgument, "Font size must not be zero." );
		}

		a = 0;

		string b = "ÖÐÎÄ";

		CharacterRange[] c = {new CharacterRange( 0, 1 )};
		float d = 0f, e = 0f, g = 100f, i = 100f;
		RectangleF l = new RectangleF( d, e, g, i );

		StringFormat n = new StringFormat();
		n.SetMeasurableCharacterRanges( c );

		Region[] o = new Region[1];

		o = A_0.MeasureCharacterRanges( b, A_1, l, n );
		RectangleF r = o[0].GetBounds( A_0 );

		a = (int)r.Width;

		if ( a == 0 )
		{
			using ( Font w = new Font( "ÖÐÎÄ", A_1.Size ) )
			{
				a = MeasureTextWidth( A_0, w );
			}
		}
		return a;
	}

	/// <summary>
	/// Returns the width of the first character of a sample text drawn in the specified font,
	/// without checking the font size first.
	/// </summary>
	/// <param name="A_0">The graphics.</param>
	/// <param name="A_1">The font.</param>
	/// <returns>the width.</returns>
	internal static int MeasureSizedTextWidth(Graphics A_0,Font A_1)
	{
		int a;

		a = 0;

		string b = "ÖÐÎÄ";

		CharacterRange[] c = {new CharacterRange( 0, 1 )};
		float d = 0f, e = 0f, g = 100f, i = 100f;
		RectangleF l = new RectangleF( d, e, g, i );

		StringFormat n = new StringFormat();
		n.SetMeasurableCharacterRanges( c );

		Region[] o = new Region[1];

		o = A_0.MeasureCharacterRanges( b, A_1, l, n );
		RectangleF r = o[0].GetBounds( A_0 );

		a = (int)r.Width;

		if ( a == 0 )
		{
			using ( Font s = new Font( "ÖÐÎÄ", A_1.Size ) )
			{
				a = MeasureSizedTextWidth( A_0, s );
			}
		}
		return a;
	}

	/// <summary>
	/// Gets the character width, the resolution and the column width of the default font of the specified workbook.
	/// </summary>
	/// <param name="A_0">The workbook.</param>
	/// <returns>int[] contains the horizontal and vertical resolution, the character width, the scaled width and the column width.</returns>
	/// <exception cref="FormulaException" />
	internal static int[] ComputeColumnMetrics( Workbook2 A_0 )
	{
		FontInfo4 a;
		int b = 0, c = 96, d = 96, e = 0, g = 0, i = 0;
		bool l = false;

		a = (FontInfo4)A_0.tch()[0];

		if ( a.xrg() == 0 )
		{
			throw new FormulaException( ErrorCode3.InvalidArgument, "Font size must not be zero." );
		}

		using ( Bitmap n = new Bitmap(1,1) )
		{
			n.SetResolution( 96, 96 );

			using ( Graphics o = Graphics.FromImage( n ) )
			{
				FontStyle r = FontStyle.Regular;

				string s;

				float t;

				if ( a.xqs() )
				{
					r |= FontStyle.Bold;
				}

				if ( a.xqr() )
				{
					r |= FontStyle.Italic;
				}

				s = A_0.tdi().afoj( a.xre() );
				t = (float)a.xrf();

				UtilityMethods.WriteLineToLogFile( A_0.tdi().afpd(),"", 0, 0,spr295.aqxu, spr295.aqxu, s + spr295.aqxu + t + spr295.aqxu + a.xrd() + spr295.aqxu );

				if ( t > 409.5 )
				{
					s = spr295.aqxu;
					t = 10;
				}

				if ( r != FontStyle.Regular )
				{
					using ( Font cr = new Font( s, t, r ) )
					{
						e = MeasureTextWidth( o, cr );
					}

					int by;
					if ( t > 1 )
					{
						by = (int)t / 2;
					}
					else
					{
						by = 1;
					}

					using ( Font cs = new Font( s, (float)by, r ) )
					{
						b = MeasureSizedTextWidth( o, cs );
					}
				}
				else
				{
					using ( Font w = new Font( s, t, r ) )
					{
						string id = w.FontFamily.GetName( 1033 );
						int index;

						if ( id != null )
						{
							if ( LookupTables.bcqt == null )
							{
								Dictionary<string, int> fonts = new Dictionary<string, int>( 7 );
								fonts.Add( "FontName0", 0 );
								fonts.Add( "FontName1", 1 );
								fonts.Add( "FontName2", 2 );
								fonts.Add( "FontName3", 3 );
								fonts.Add( "FontName4", 4 );
								fonts.Add( "FontName5", 5 );
								fonts.Add( "FontName6", 6 );
								LookupTables.bcqt = fonts;
							}

							if ( LookupTables.bcqt.TryGetValue( id, out index ) )
							{
								int size = (int)t;
								switch ( index )
								{
								case 0:
									if ( size == 8 )
									{
										e = 6;
										b = 5;
										l = true;
									}
									else if ( size == 10 )
									{
										e = 7;
										b = 5;
										l = true;
									}
									break;

								case 1:
									if ( size == 7 )
									{
										e = 7;
										b = 5;
										l = true;
									}
									break;

								case 2:
								case 3:
									if ( size == 11 )
									{
										e = 8;
										b = 5;
										l = true;
									}
									break;

								case 4:
									if ( size == 9 )
									{
										e = 6;
										b = 5;
										l = true;
									}
									else if ( size == 11 )
									{
										e = 8;
										b = 5;
										l = true;
									}
									break;

								case 5:
									if ( size == 10 )
									{
										e = 6;
										b = 5;
										l = true;
									}
									break;

								case 6:
									if ( size == 10 )
									{
										e = 8;
										b = 5;
										l = true;
									}
									break;
								}
							}
						}

						if ( !l )
						{
							e = MeasureTextWidth( o, w );
						}
					}

					if ( !l )
					{
						float x;
						if ( t > 1 )
						{
							x = (int)t / 2;
						}
						else
						{
							x = 1f;
						}

						using ( Font y = new Font( s, x, r ) )
						{
							b = MeasureSizedTextWidth( o, y );
						}
					}
				}

				o.Dispose();
			}

			n.Dispose();
		}

		if ( l )
		{
			g = b;
		}
		else if ( a.xrg() > 30 )
		{
			int gap = 2;
			g = b + gap;
		}
		else
		{
			int gap = 1;
			g = b + gap;
		}

		int[] @do = new int[5];

		{
			@do[0] = c;
			@do[1] = d;
			@do[2] = e;

			i = (int)(g*1.0/e*256);
			@do[3] = i;
			@do[4] = g;

			UtilityMethods.WriteLineToLogFile( A_0.tdi().afpd(), "", 0 , 0, spr295.aqxu, spr295.aqxu, e + "ColCount" );
			return @do;
		}
	}

	/// <summary>
	/// Finds where the pattern part starting at the specified index matches the second array.
	/// </summary>
	/// <param name="A_0">first array</param>
	/// <param name="A_1">second array</param>
	/// <param name="A_2">first array index.</param>
	/// <param name="A_3">second array index</param>
	/// <returns>the index in the second array reached by the match.</returns>
	internal static int FindWildcardMatchIndex(char[] A_0,char[] A_1,int A_2,int A_3)
	{
		bool a = false;
		int b,c;

		while ( A_3 < A_1.Length )
		{
			if ( A_0[A_2] == A_1[A_3] )
			{
				a = true;
				b = A_3 + 1;
				c = A_2 + 1;

				while ( c < A_0.Length )
				{
					if( A_0[c]=='*' )
					{
						if( c+1==A_0.Length )
							return A_1.Length - 1;
						else
						{
							return FindWildcardMatchIndex(A_0,A_1,c+1,b);
						}
					}

					if ( b >= A_1.Length )
					{
						return b;
					}

					if( A_0[c] == A_1[b] )
					{
						c++;
						b++;
					}
					else
					{
						a = false;
						break;
					}
				}

				if ( a )
				{
					return b - 1;
				}
			}

			A_3++;
		}
		return A_3;
	}


	/// <summary>
	/// Compares two strings, the first of which may hold wild cards.
	/// </summary>
	/// <param name="A_0">the first string</param>
	/// <param name="A_1">the second string</param>
	/// <param name="A_2">indicate whether to ignore case.</param>
	/// <returns>0 when the strings match, 1 when the first is greater, -1 when it is less.</returns>
	public static int CompareWildcardPatterns(string A_0,string A_1,bool A_2)
	{
		char[] a,b;
		int c,d,e,g = 0;
		char i;

		if ( A_2 )
		{
			A_0 = A_0.ToUpper();
			A_1 = A_1.ToUpper();
		}

		a = A_0.ToCharArray();
		b = A_1.ToCharArray();

		c = a.Length;
		d = b.Length;

		e = 0;

		while ( e < c && g < d )
		{
			i = a[e];

			if ( i == '*' )
			{
				if ( e + 1 == c )
				{
					return 0;
				}

				if ( a[e + 1] == '*' )
				{
					g--;
				}
				else
				{
					int start = g;
					g = FindWildcardMatchIndex( a, b, e + 1, start );
					while ( g < d - 1 )
					{
						int next = FindWildcardMatchIndex( a, b, e + 1, ++start );
						if ( next >= d )
						{
							break;
						}
						g = next;
					}

					if ( g >= d )
					{
						return 1;
					}

					if ( g != d - 1 )
					{
						return -1;
					}

					return 0;
				}
			}
			else if ( i != '?' )
			{
				if ( i == '~' && e + 1 < c && ( a[e + 1] == '*' || a[e + 1] == '?' ) )
				{
					e++;
				}

				if ( a[e] > b[g] )
				{
					return 1;
				}

				if ( a[e] < b[g] )
				{
					return -1;
				}
			}

			e++;
			g++;
		}

		if ( e < c )
		{
			if ( a[e] == '*' && e + 1 == c )
			{
				return 0;
			}

			return 1;
		}

		if ( g >= d )
		{
			return 0;
		}

		return -1;
	}


	/// <summary>
	/// To compare two strings by specified wild cards
	/// </summary>
	/// <param name="A_0">the first string</param>
	/// <param name="A_1">the second string</param>
	/// <param name="A_2">indicate whether to ignore case.</param>
	/// <returns>whether the two strings matches by the specified wild card.</returns>
	public static bool MatchWildcard(string A_0, string A_1, bool A_2)
	{
		char[] a, b;
		int c, d, e, g = 0;
		char i;
		if ( A_2 )
		{
			A_0 = A_0.ToUpper();
			A_1 = A_1.ToUpper();
		}

		a = A_0.ToCharArray();
		b = A_1.ToCharArray();

		c = a.Length;
		d = b.Length;

		e = 0;

		while ( e < c && g < d )
		{
			i = a[e];
			if ( i == '*' )
			{
				if ( e + 1 == c )
				{
					return true;
				}

				if ( a[e + 1] == '*' )
				{
					g--;
				}
				else
				{
					int start = g;
					g = FindWildcardMatchIndex( a, b, e + 1, start );
					while ( g < d - 1 )
					{
						int next = FindWildcardMatchIndex( a, b, e + 1, ++start );
						if ( next >= d )
						{
							break;
						}
						g = next;
					}

					if ( g >= d )
					{
						return false;
					}

					if ( g != d - 1 )
					{
						return false;
					}
					return true;
				}
			}
			else if ( i != '?' )
			{
				if ( i == '~' && e + 1 < c && ( a[e + 1] == '*' || a[e + 1] == '?' ) )
				{
					e++;
				}

				if ( a[e] != b[g] )
				{
					return false;
				}
			}

			e++;
			g++;
		}

		if ( e < c )
		{
			if ( a[e] == '*' && e + 1 == c )
			{
				return true;
			}

			return false;
		}

		if ( g >= d )
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Reverses the specified input.
	/// </summary>
	/// <param name="A_0">The input.</param>
	/// <returns>the string reversed from the A_0.</returns>
	internal static string ReverseString(string A_0)
	{
		StringBuilder a = new StringBuilder();

		char[] b = A_0.ToCharArray();

		int c = b.Length - 1;

		while ( c >= 0 )
		{
			a.Append( b[c] );
			c = c - 1;
		}

		return a.ToString();
	}


	/// <summary>
	/// Gets the width of the specified string using the specified font or, when none is given, the default normal font (size 10, style 0).
	/// </summary>
	/// <param name="A_0">A_0 - string.</param>
	/// <param name="A_1">The font.</param>
	/// <returns>the string width.</returns>
	internal static int MeasureStyledTextWidth(string A_0,FontInfo4 A_1)
	{
		FontStyle a;
		float b;
		string c;

		FontMetrics d = null;
		int e,g;

		a = FontStyle.Regular;
		b = 10;
		c = spr295.aqxu;

		if ( A_1 != null )
		{
			if ( A_1.xqs() )
			{
				a = a | FontStyle.Bold;
			}
			if ( A_1.xqr() )
			{
				a = a | FontStyle.Italic;
			}
			if ( A_1.xqv() )
			{
				a = a | FontStyle.Strikeout;
			}

			if ( A_1.xrc() != 0 )
			{
				a = a | FontStyle.Underline;
			}

			c = A_1.xrd();
			b = (float)A_1.xrf();
		}

		d = FontFactory.aqzr( c, a, false );

		e = 0;

		g = 0;

		while ( g < A_0.Length )
		{
			e += (int)(d.aame( A_0[g], b ));
			g++;
		}

		return e;

	}

	/// <summary>
	/// Gets the row height for the specified font, measured at the designed resolution.
	/// </summary>
	/// <param name="A_0">The graphics.</param>
	/// <param name="A_1">The font.</param>
	/// <returns>the height.</returns>
	internal static int MeasureFontHeight(Graphics A_0,FontInfo4 A_1)
	{
		FontStyle a;
		int b;
		string c;
		Font d = null;

		a = FontStyle.Regular;
		b = 10;
		c = spr295.aqxu;

		if ( A_1 != null )
		{
			if ( A_1.xqs() )
			{
				a = a | FontStyle.Bold;
			}
			if ( A_1.xqr() )
			{
				a = a | FontStyle.Italic;
			}
			if ( A_1.xqv() )
			{
				a = a | FontStyle.Strikeout;
			}

			if ( A_1.xrc() != 0 )
			{
				a = a | FontStyle.Underline;
			}

			c = A_1.xrd();
			b = A_1.xrg();
		}

		try
		{
			d = new Font( c, b, a, GraphicsUnit.Point );
		}
		catch
		{
			d = new Font( c, b );
		}

		return (int)(d.GetHeight( A_0 ) * 1.1 + 0.5) + 6;
	}

	private static int MeasureRotatedRangeExtent( Graphics A_0,RectangleF A_1, Font A_2,int A_3,string A_4,int A_5 )
	{
		double l;
		int e,g,i;

		if ( A_3 == 90 )
		{
			return (int)(A_2.GetHeight(A_0) * 1.1 + 0.5) + 6;
		}

		CharacterRange[] a = new CharacterRange[1];
		StringFormat b = new StringFormat();
		Region[] c = new Region[1];

		a[0] = new CharacterRange(0, A_4.Length);
		b.SetMeasurableCharacterRanges(a);
		c = A_0.MeasureCharacterRanges(A_4, A_2, A_1, b);
		RectangleF d = c[0].GetBounds(A_0);

		if ( A_3 == 0 || A_3 == 255 )
		{
			if ( d.Width < 400 )
			{
				return((int)(d.Width * 0.95));
			}
			else
			{
				return((int)(d.Width - 20));
			}
		}

		g = (int)(d.Width + 0.5) + A_5;
		i = (int)(A_2.GetHeight(A_0) * 1.1 + 0.5);
		l = Math.PI * Math.Abs(A_3) / 180.0;
		e = (int)(g * Math.Cos(l) + i * Math.Sin(l) + 6.5);
		return e;
	}

	internal static int MeasureRotatedTextExtent( Graphics A_0,SizeF A_1,FontInfo4 A_2,int A_3,string A_4,int A_5 )
	{
		FontStyle a;
		int b,g;
		string c;

		Font d = null;
		SizeF e;
		a = FontStyle.Regular;
		b = 10;
		c = spr295.aqxu;

		if ( A_2 != null )
		{
			if ( A_2.xqs() )
			{
				a = a | FontStyle.Bold;
			}
			if ( A_2.xqr() )
			{
				a = a | FontStyle.Italic;
			}
			if ( A_2.xqv() )
			{
				a = a | FontStyle.Strikeout;
			}

			if ( A_2.xrc() != 0 )
			{
				a = a | FontStyle.Underline;
			}

			c = A_2.xrd();
			b = A_2.xrg();
		}

		try
		{
			d = new Font( c, b, a, GraphicsUnit.Point );
		}
		catch
		{
			d = new Font( c, b );
		}

		if ( A_3 == 90 )
		{
			return (int)(d.GetHeight( A_0 )*1.1 + 0.5) + 6;
		}

		e = A_0.MeasureString( A_4, d, A_1, null );

		if ( A_3 == 0 || A_3 == 255 )
		{
			if ( e.Width < 400 )
			{
				g = (int)(e.Width*0.95);
			}
			else
			{
				g = (int)(e.Width - 20);
			}
			return g;
		}

		int z;
		z = (int)( e.Width + 0.5 ) + A_5;
		int x;
		x = (int)( d.GetHeight( A_0 )*1.1 + 0.5 );
		double y;
		y = Math.PI*Math.Abs( A_3 )/180;
		int w;
		w = (int)( z*Math.Cos( y ) + x*Math.Sin( y ) + 6.5 );
		return w;
	}


	/// <summary>
	/// Reads a string from the binary stream.
	/// </summary>
	/// <param name="A_0">the binary reader.</param>
	/// <param name="A_1">the length.</param>
	/// <param name="A_2">true - if current string is unicode.</param>
	/// <returns>the string gets from the binary stream.</returns>
	internal static string ReadEncodedString(BinaryReader A_0,int A_1,bool A_2)
	{
		if ( A_2 )
		{
			byte[] a = A_0.ReadBytes( A_1 * 2 );
			return System.Text.Encoding.Unicode.GetString( a );
		}

		byte[] b = A_0.ReadBytes( A_1 );
		return System.Text.Encoding.ASCII.GetString( b );
	}

	private static bool[] AnalyzeWildcards(char[] A_0)
	{
		bool flag = false;
		int i = 0;

		while ( i < A_0.Length )
		{
			char j = A_0[i];
			if ( j == '*' || j == '?' )
			{
				return new bool[] {
					true,
					false
				};
			}
			if ( j == '~' && i + 1 < A_0.Length && ( A_0[i + 1] == '*' || A_0[i + 1] == '?' ) )
			{
				flag = true;
				i++;
			}
			i++;
		}

		return new bool[] {
			false,
			flag
		};
	}

	/// <summary>
	/// Converts the specified wildcard pattern to a regular expression.
	/// </summary>
	/// <param name="A_0">The pattern.</param>
	/// <param name="A_1">if set to <c>true</c> the case is ignored.</param>
	/// <returns>Regular expression for the pattern, the plain text when the pattern holds only escaped wild cards, or null when it holds none.</returns>
	public static object ToRegex(string A_0,bool A_1)
	{
		char[] a = A_0.ToCharArray();
		bool[] b = AnalyzeWildcards( a );
		bool c = b[0];
		bool d = b[1];

		if ( !c )
		{
			if ( !d )
				return null;

			StringBuilder sb;

			sb = new StringBuilder(a.Length);

			int l = 0;
			while ( l < a.Length )
			{
				char n = a[l];
				if ( n == '~' && l + 1 < a.Length && ( a[l + 1] == '*' || a[l + 1] == '?' ) )
				{
					l = l + 1;
				}

				sb.Append( a[l] );
				l = l + 1;
			}

			return sb.ToString();
		}

		StringBuilder e = new StringBuilder(a.Length + a.Length / 2);

		e.Append( '^' );

		int g = 0;

		while ( g < a.Length )
		{
			char i = a[g];
			switch ( i )
			{
			case '\\':
			case '.':
			case '[':
			case ']':
			case '^':
			case '$':
			case '(':
			case ')':
			case '{':
			case '}':
			case '+':
			case '|':
				e.Append('\\');
				e.Append(a[g]);
				break;

			case '~':
				if ( g + 1 < a.Length && ( a[g + 1] == '*' || a[g + 1] == '?' ) )
				{
					g = g + 1;
					e.Append( '\\' );
					e.Append( a[g] );
				}
				else
				{
					e.Append( a[g] );
				}
				break;

			case '*':
				e.Append( '.' );
				e.Append( a[g] );
				break;

			case '?':
				e.Append( '.' );
				break;

			default:
				e.Append( a[g] );
				break;
			}

			g = g + 1;
		}

		e.Append( '$' );

		String regex = e.ToString();
		RegexOptions options;

		if ( A_1 )
		{
			options = RegexOptions.IgnoreCase;
		}
		else
		{
			options = RegexOptions.None;
		}

		return new Regex(regex, options);
	}
}
