/*
 * Parses a date/time format section into a sequence of parts and renders a DateTime through them.
 * The parse method walks the pattern once. It keeps runs of date letters as strings and repeat or
 * space markers as FormatTemplate parts. It turns special tokens (five Ms, [h]/[m]/[s], fractional
 * seconds, AM/PM markers, runs of three or more a's) into dedicated parts. It also records a
 * rounding amount in milliseconds, template widths and two status flags. Rendering may round the
 * date, returns the base result unless it is Pending, and otherwise joins each part's output, so
 * parsing must run first.
 */
using System;
using System.Collections;
using System.Text;

internal partial class MarkupRenderer : ConditionNode {
	/// <summary>
	/// Key passed to the flag setter when an AM/PM marker is parsed, and read back when literal
	/// runs are turned into nodes.
	/// </summary>
	private const short TwelveHourFlag = 128;

	internal MarkupRenderer( FormatContext A_0, string A_1 ) : base( A_0, A_1 ) {
	}

	/// <summary>
	/// Widths gathered from every FormatTemplate part during parsing; stays null when the pattern
	/// had no repeat or space marker.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal override int[] Widths() {
		return ahte;
	}

	internal override FormatResult5 __n5feceb66ffc86f38d952786c( DateArguments A_0, DateTime A_1, double A_2, bool A_3 ) {
		// Rounding happens only when the caller asks for it, the pattern leaves a nonzero rounding
		// amount, and ahtd was set during parsing.
		if ( A_3 && ahtf != 0 && __n5feceb66ffc86f38d952786c() ) {
			// ahtg is DateTime.MaxValue minus the rounding amount, so a later date would overflow
			// in AddMilliseconds; such dates skip rounding and take the base result.
			if ( A_1.CompareTo( ahtg ) > 0 ) {
				FormatResult5 overflowResult = base.__n5feceb66ffc86f38d952786c( A_0, A_1, A_2, A_3 );
				if ( overflowResult.adhc() == TokenKind.Pending ) {
					overflowResult.adha( A_0.alxf() );
				}
				return overflowResult;
			}
			// With the default 500 ms, 10:00:59.600 becomes 10:01:00.100, so whole-second fields
			// show the rounded-up second.
			A_1 = A_1.AddMilliseconds( ahtf );
		}
		FormatResult5 result = base.__n5feceb66ffc86f38d952786c( A_0, A_1, A_2, false );
		if ( result.adhc() != TokenKind.Pending ) {
			return result;
		}
		if ( ahte != null ) {
			result.adha( ahte );
		}
		StringBuilder stringBuilder = new StringBuilder();
		int position = 0;
		// Parts are rendered in pattern order: Number parts are templates merged at a running
		// position, and every other part appends its own date text.
		for ( int j = 0; j < ahtb.Length; j++ ) {
			if ( ahtb[j].__nb17ef6d19c7a5b1ee83b907c() == TokenKind.Number ) {
				position = __n5feceb66ffc86f38d952786c( result, ( (FormatTemplate)ahtb[j] ).__n5feceb66ffc86f38d952786c( A_0, TypeCode.Double, 0.0 ), stringBuilder, position );
			}
			else {
				stringBuilder.Append( ( (ConditionNode)ahtb[j] ).__n5feceb66ffc86f38d952786c( A_0, A_1, A_2, false ).adhd() );
			}
		}
		result.adha( TokenKind.Date, stringBuilder.ToString() );
		return result;
	}

	/// <summary>
	/// The first pass through evb rewrites the pattern into the builder. The rescan then uses flag
	/// when the builder holds pending date letters and flag2 when it holds template text. arrayList
	/// collects parts and arrayList2 collects template widths.
	/// </summary>
	protected override void __n5feceb66ffc86f38d952786c( char[] A_0, int A_1, int A_2 ) {
		ahtc = false;
		ahtd = false;
		// Default rounding is half a second; a fractional-seconds token lowers it.
		ahtf = 500;
		bool flag = false;
		bool flag2 = false;
		ArrayList arrayList = new ArrayList( 3 );
		ArrayList arrayList2 = new ArrayList( 3 );
		StringBuilder stringBuilder = new StringBuilder( A_2 - A_1 );
		evb( A_0, A_1, A_2, stringBuilder );
		A_0 = stringBuilder.ToString().ToCharArray();
		stringBuilder.Length = 0;
		A_1 = 0;
		A_2 = A_0.Length;
		while ( A_1 < A_2 ) {
			char c = A_0[A_1];
			switch ( c ) {
			case 'G':
			case 'H':
			case 'd':
			case 'g':
			case 'h':
			case 'm':
			case 's':
			case 'y':
				if ( flag2 ) {
					FlushTemplate( arrayList, arrayList2, stringBuilder );
					flag2 = false;
				}
				flag = true;
				stringBuilder.Append( A_0[A_1] );
				A_1++;
				break;
			case 'M': {
					int monthStart = A_1;
					A_1++;
					while ( A_1 < A_2 && A_0[A_1] == 'M' ) {
						A_1++;
					}
					// Exactly five Ms become a narrow-month part; any other run length stays as
					// date letters.
					if ( A_1 - monthStart == 5 ) {
						AddPart( arrayList, arrayList2, stringBuilder, flag, flag2, new NarrowMonthFormatter( eum, null, null ) );
						flag = false;
						flag2 = false;
						break;
					}
					if ( flag2 ) {
						FlushTemplate( arrayList, arrayList2, stringBuilder );
						flag2 = false;
					}
					flag = true;
					while ( monthStart < A_1 ) {
						stringBuilder.Append( 'M' );
						monthStart++;
					}
					break;
				}
			// After "[x" the scan runs to the closing bracket. For "[hh]" the length is 4 - 2 = 2,
			// and for "[h]" it is 1, which matches the letter count.
			case '[': {
					int kind = -1;
					if ( A_1 + 1 < A_2 ) {
						switch ( A_0[A_1 + 1] ) {
						case 'H':
						case 'h':
							kind = 0;
							break;
						case 'M':
						case 'm':
							kind = 1;
							break;
						case 'S':
						case 's':
							kind = 2;
							break;
						}
					}
					// A bracket not followed by h, m or s is handed to eum.adhq, which returns the
					// index to resume at.
					if ( kind <= -1 ) {
						A_1 = eum.adhq( A_0, A_1, A_2, stringBuilder, false );
						break;
					}
					ahtc = true;
					A_1 += 2;
					int elapsedStart = A_1;
					while ( A_1 < A_2 && A_0[A_1] != ']' ) {
						A_1++;
					}
					A_1++;
					AddPart( arrayList, arrayList2, stringBuilder, flag, flag2, new Reference( eum, null, null, kind, A_1 - elapsedStart ) );
					flag = false;
					flag2 = false;
					break;
				}
			// A repeat or space marker takes the following character, if any, with it.
			case '*':
			case '_':
				// Pending date letters are pushed as a string first, so they never mix with
				// template text.
				if ( flag ) {
					arrayList.Add( stringBuilder.ToString() );
					stringBuilder.Length = 0;
					flag = false;
				}
				flag2 = true;
				stringBuilder.Append( A_0[A_1] );
				A_1++;
				if ( A_1 < A_2 ) {
					stringBuilder.Append( A_0[A_1] );
					A_1++;
				}
				break;
			case '.':
				// Only a dot directly after 's' starts fractional seconds; any other dot is kept
				// as text.
				if ( A_1 > 0 && A_0[A_1 - 1] == 's' ) {
					A_1++;
					int fractionStart = A_1;
					while ( A_1 < A_2 && A_0[A_1] == '0' ) {
						A_1++;
					}
					if ( A_1 > fractionStart ) {
						int digits = A_1 - fractionStart;
						AddPart( arrayList, arrayList2, stringBuilder, flag, flag2, new CountMarker( eum, null, null, digits ) );
						flag = false;
						flag2 = false;
						// Rounding is half of the last shown digit: "ss.0" gives 50 ms and "ss.00"
						// gives 5 ms. Three or more digits turn rounding off.
						switch ( digits ) {
						case 1:
							ahtf = Math.Min( 50, ahtf );
							break;
						case 2:
							ahtf = Math.Min( 5, ahtf );
							break;
						default:
							ahtf = 0;
							break;
						}
					}
					else {
						stringBuilder.Append( '.' );
					}
				}
				else {
					stringBuilder.Append( '.' );
					A_1++;
				}
				break;
			case 'A':
			case 'a':
				// "A/P" produces one-character markers; "AM/PM" is checked below with a length
				// test before its last two characters are read.
				if ( A_1 + 2 < A_0.Length ) {
					char next = A_0[A_1 + 1];
					if ( next == '/' ) {
						char third = A_0[A_1 + 2];
						if ( third == 'p' || third == 'P' ) {
							AddPart( arrayList, arrayList2, stringBuilder, flag, flag2, new AmPmFormatter( eum, null, null, new string( A_0, A_1, 1 ), new string( A_0, A_1 + 2, 1 ) ) );
							flag = false;
							flag2 = false;
							A_1 += 3;
							__n5feceb66ffc86f38d952786c( TwelveHourFlag, true );
							break;
						}
					}
					else if ( next == 'M' || next == 'm' ) {
						if ( A_0[A_1 + 2] == '/' && A_1 + 4 < A_0.Length && ( A_0[A_1 + 3] == 'p' || A_0[A_1 + 3] == 'P' ) && ( A_0[A_1 + 4] == 'm' || A_0[A_1 + 4] == 'M' ) ) {
							AddPart( arrayList, arrayList2, stringBuilder, flag, flag2, new AmPmFormatter( eum, null, null, new string( A_0, A_1, 2 ), new string( A_0, A_1 + 3, 2 ) ) );
							flag = false;
							flag2 = false;
							__n5feceb66ffc86f38d952786c( TwelveHourFlag, true );
							A_1 += 5;
							break;
						}
					}
					else if ( next == 'A' || next == 'a' ) {
						// A run of three a's gives a DateFormatter with false, and four or more
						// give true; two a's fall through as ordinary text.
						int end = A_1 + 2;
						while ( end < A_0.Length && ( A_0[end] == 'A' || A_0[end] == 'a' ) ) {
							end++;
						}
						if ( end - A_1 > 2 ) {
							AddPart( arrayList, arrayList2, stringBuilder, flag, flag2, new DateFormatter( eum, null, null, end - A_1 > 3 ) );
							flag = false;
							flag2 = false;
							A_1 = end;
							break;
						}
					}
				}
				// Anything not matched above is consumed by euo, which returns the next index.
				A_1 = euo( A_0, A_1, A_0.Length, stringBuilder );
				break;
			case '\u4E0A':
				// Matches a five-character marker: the first marker from Prefixes.koj, a slash,
				// then the two characters of Prefixes.kok.
				if ( A_1 + 4 < A_0.Length && A_0[A_1 + 1] == Prefixes.koj[1] && A_0[A_1 + 2] == '/' && A_0[A_1 + 3] == Prefixes.kok[0] && A_0[A_1 + 4] == Prefixes.kok[1] ) {
					AddPart( arrayList, arrayList2, stringBuilder, flag, flag2, new AmPmFormatter( eum, null, null, new string( A_0, A_1, 2 ), new string( A_0, A_1 + 3, 2 ) ) );
					flag = false;
					flag2 = false;
					__n5feceb66ffc86f38d952786c( TwelveHourFlag, true );
					A_1 += 5;
				}
				else {
					stringBuilder.Append( A_0[A_1] );
					A_1++;
				}
				break;
			default:
				A_1 = euo( A_0, A_1, A_2, stringBuilder );
				break;
			}
		}
		// Whatever is left in the builder is flushed. Leftover literal text is unquoted and
		// attached to the last part through evg, or stands alone if there are no parts.
		if ( flag ) {
			arrayList.Add( stringBuilder.ToString() );
		}
		else if ( flag2 ) {
			FlushTemplate( arrayList, arrayList2, stringBuilder );
			flag2 = false;
		}
		else if ( stringBuilder.Length > 0 ) {
			if ( arrayList.Count > 0 ) {
				( (FormatPartBase)arrayList[arrayList.Count - 1] ).evg( Unquote( stringBuilder ) );
			}
			else {
				arrayList.Add( stringBuilder.ToString() );
			}
		}
		if ( arrayList.Count > 0 ) {
			ahtb = new Node[arrayList.Count];
			for ( int i = 0; i < ahtb.Length; i++ ) {
				if ( arrayList[i] is string ) {
					string text = (string)arrayList[i];
					char[] chars = text.ToCharArray();
					// Before a literal run becomes a node, AsciiText is called with 'H','h' when
					// the 12-hour flag is set and 'h','H' otherwise. The text is rebuilt from the
					// array only when that call returns true.
					if ( __n5feceb66ffc86f38d952786c( TwelveHourFlag ) ) {
						if ( AsciiText.__n5feceb66ffc86f38d952786c( chars, 0, chars.Length, 'H', 'h' ) ) {
							text = new string( chars );
						}
					}
					else if ( AsciiText.__n5feceb66ffc86f38d952786c( chars, 0, chars.Length, 'h', 'H' ) ) {
						text = new string( chars );
					}
					ahtb[i] = new Literal( eum, text, false );
					ahtd = true;
				}
				else {
					ahtb[i] = (Node)arrayList[i];
					// ahtd becomes true when any literal run exists or any Date-kind part reports
					// true.
					if ( !ahtd && ahtb[i].__nb17ef6d19c7a5b1ee83b907c() == TokenKind.Date ) {
						ahtd = ( (ConditionNode)ahtb[i] ).__n5feceb66ffc86f38d952786c();
					}
				}
			}
		}
		if ( arrayList2.Count > 0 ) {
			ahte = new int[arrayList2.Count];
			for ( int i = 0; i < ahte.Length; i++ ) {
				ahte[i] = (int)arrayList2[i];
			}
		}
		if ( ahtf > 0 ) {
			ahtg = DateTime.MaxValue.AddMilliseconds( -ahtf );
		}
	}

	/// <summary>
	/// Flushes pending builder content before the new part: date letters become a string and
	/// template text becomes a template. Other leftover text is unquoted and handed to the new
	/// part, not stored as its own node.
	/// </summary>
	private void AddPart( ArrayList A_0, ArrayList A_1, StringBuilder A_2, bool A_3, bool A_4, FormatPartBase A_5 ) {
		if ( A_3 ) {
			A_0.Add( A_2.ToString() );
			A_2.Length = 0;
		}
		else if ( A_4 ) {
			FlushTemplate( A_0, A_1, A_2 );
		}
		else if ( A_2.Length > 0 ) {
			A_5.__n5feceb66ffc86f38d952786c( Unquote( A_2 ) );
		}
		A_0.Add( A_5 );
	}

	/// <summary>
	/// Each template's Counts are appended to the shared widths list, so widths follow template
	/// order.
	/// </summary>
	private void FlushTemplate( ArrayList A_0, ArrayList A_1, StringBuilder A_2 ) {
		FormatTemplate template = new FormatTemplate( eum, A_2.ToString() );
		A_2.Length = 0;
		A_0.Add( template );
		int[] array = template.Counts();
		for ( int i = 0; i < array.Length; i++ ) {
			int num = array[i];
			A_1.Add( num );
		}
	}

	/// <summary>
	/// Removes a pair of double quotes but keeps the text between them. A backslash is dropped and
	/// the loop steps past the next character, so \"x yields "x. The builder is emptied before
	/// returning.
	/// </summary>
	private string Unquote( StringBuilder A_0 ) {
		for ( int i = 0; i < A_0.Length; i++ ) {
			char c = A_0[i];
			if ( c == '"' ) {
				A_0.Remove( i, 1 );
				for ( ; i < A_0.Length; i++ ) {
					if ( A_0[i] == '"' ) {
						A_0.Remove( i, 1 );
						i--;
						break;
					}
				}
			}
			else if ( c == '\\' ) {
				A_0.Remove( i, 1 );
			}
		}
		string result = A_0.ToString();
		A_0.Length = 0;
		return result;
	}

	/// <summary>
	/// True once any elapsed-time token such as [h] was parsed.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public override bool IsPreformatted() {
		return ahtc;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override bool __n5feceb66ffc86f38d952786c() {
		return ahtd;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override TokenKind __n4e07408562bedb8b60ce05c1() {
		return TokenKind.Date;
	}

	/// <summary>
	/// Passes the culture settings to every parsed node in order.
	/// </summary>
	public override void __n5feceb66ffc86f38d952786c( CultureSettings A_0 ) {
		Node[] array = ahtb;
		for ( int i = 0; i < array.Length; i++ ) {
			Node node = array[i];
			node.__n4523540f1504cd17100c4835( A_0 );
		}
	}
}
