/*
 * Formats a number into a general form that fits a width, using either plain digits with a
 * separator or a mantissa with an exponent, placed between text from up to two neighbouring
 * elements. The public overload sends Double, Int32 and DateTime values to FormatNumber, which
 * checks the neighbours, gets the width, calls FormatDigits, then joins sign, neighbour text and
 * digits in the sink. The helpers all insert the separator held in eur.
 */
using System;
using System.Text;

partial class GeneralNumberElement : FormatElement {
	/// <summary>
	/// eup and euq are the leading and trailing elements. euv records that either one exists, eut
	/// and euu that the respective one is a Condition whose check returns true. eus joins their
	/// digit positions, leading first.
	/// </summary>
	internal GeneralNumberElement(FormatContext A_0, FormatElement A_1, FormatElement A_2)
	    : base(A_0, "") {
		LoadDecimalSeparator(FormatHelper.adfx());
		eup = A_1;
		euq = A_2;
		euv = false;
		eut = false;
		euu = false;
		if (A_1 != null) {
			euv = true;
			if (A_1.__nb17ef6d19c7a5b1ee83b907c() == FormatOutputKind.Condition && ((ConditionalSection)A_1).__n5feceb66ffc86f38d952786c()) {
				eut = true;
			}

			if (A_1.DigitPositions() != null) {
				eus = A_1.DigitPositions();
			}
		}

		if (A_2 != null) {
			euv = true;
			if (A_2.__nb17ef6d19c7a5b1ee83b907c() == FormatOutputKind.Condition && ((ConditionalSection)A_2).__n5feceb66ffc86f38d952786c()) {
				euu = true;
			}

			if (A_2.DigitPositions() != null) {

				if (eus == null) {
					eus = new int[A_2.DigitPositions().Length];
					Array.Copy(A_2.DigitPositions(), eus, eus.Length);
				} else {
					int[] A_3 = new int[eus.Length + A_2.DigitPositions().Length];
					Array.Copy(eus, A_3, eus.Length);
					Array.Copy(A_2.DigitPositions(), 0, A_3, eus.Length, A_2.DigitPositions().Length);
					eus = A_3;
				}
			}
		}
	}

	internal override int[] DigitPositions() {
		return eus;
	}

	protected override void __n5feceb66ffc86f38d952786c(char[] A_0, int A_1, int A_2) {
	}

	/// <summary>
	/// The base overload resolves the value first, and only an Unresolved result is handled here.
	/// Decimal and unlisted types go to the base's other overload.
	/// </summary>
	public override FormatSink __n5feceb66ffc86f38d952786c(FormatSpec A_0, TypeCode A_1, object A_2) {
		FormatSink o = base.__n5feceb66ffc86f38d952786c(A_0, A_1, A_2);
		if (o.adfi() != FormatOutputKind.Unresolved) {
			return o;
		}

		switch (A_1) {
			case TypeCode.Decimal: {
				base.__n5feceb66ffc86f38d952786c(A_2, A_1, o);
				return o;
			}
			case TypeCode.Double: {
				FormatNumber(A_0, (double)A_2, o);
				return o;
			}
			case TypeCode.Int32: {
				int k = (int)A_2;
				FormatNumber(A_0, k, o);
				return o;
			}
			case TypeCode.DateTime: {
				FormatNumber(A_0, __n5feceb66ffc86f38d952786c((DateTime)A_2), o);
				return o;
			}
		}

		base.__n5feceb66ffc86f38d952786c(A_2, A_1, o);
		return o;
	}

	/// <summary>
	/// Works on the magnitude and keeps the sign in d. Every failure writes A_0.alvm() to the sink
	/// in place of digits and returns.
	/// </summary>
	private void FormatNumber(FormatSpec A_0, double A_1, FormatSink A_2) {
		bool d = false;
		if (A_1 < 0) {
			A_1 = -A_1;
			d = true;
		}

		FormatSink i = null;
		FormatSink l = null;
		if (euv) {
			if (d && (eut || euu)) {
				A_2.adfg(A_0.alvm());
				return;
			}

			if (eup != null) {
				i = eup.__n5feceb66ffc86f38d952786c(A_0, TypeCode.Double, A_1);
				if (i.adfg()) {
					A_2.adfg(A_0.alvm());
					return;
				}
			}

			if (euq != null) {
				l = euq.__n5feceb66ffc86f38d952786c(A_0, TypeCode.Double, A_1);
				if (l.adfg()) {
					A_2.adfg(A_0.alvm());
					return;
				}
			}
		}

		int v;
		// The width v comes from A_0.alvl(), given the neighbours' text and the sign. Without it,
		// the default from FormatHelper.adfx() is used.
		if (A_0.alvl() != null) {
			StringBuilder s = null;
			if (euv) {
				s = new StringBuilder();
				if (i != null) {
					s.Append(i.adfg(0, false));
				}

				if (l != null) {
					s.Append(l.adfg(0, false));
				}
			}

			v = A_0.alvl().__n5feceb66ffc86f38d952786c(s == null ? null : s.ToString(), d);
		} else {
			v = FormatHelper.adfx().mlt();
		}

		if (v < 1) {
			A_2.adfg(A_0.alvm());
			return;
		}

		string o;

		if (A_1 != 0.0) {
			o = FormatDigits(A_0, A_1, v);
			if (o == null) {
				A_2.adfg(A_0.alvm());
				return;
			}
		} else {
			o = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
		}

		char[] u = o.ToCharArray();
		char[] x;
		if (euv) {
			// The buffer holds an optional '-', the leading neighbour's characters, the digits and
			// the trailing neighbour's characters, in that order.
			x = new char[(d ? 1 : 0) + ((i != null && i.adfj() != null) ? i.adfj().Length : 0) + u.Length + ((l != null && l.adfj() != null) ? l.adfj().Length : 0)];
			if (eus != null) {
				A_2.adfg(eus);
			}

			int s = 0;
			if (d) {
				x[0] = '-';
				s = 1;
			}

			int n = 0;
			if (i != null) {
				if (i.adfm() != null) {
					n = i.adfm().Length;
					if (s > 0) {
						for (int k = 0;
						     k < n; k++) {
							A_2.adfg(k, i.adff(k) + s);
						}
					} else if (n != eus.Length) {
						Array.Copy(i.adfm(), eus, n);
					}
				}

				char[] p = i.adfj();
				if (p != null) {
					Array.Copy(p, 0, x, s, p.Length);
					s += p.Length;
				}
			}

			Array.Copy(u, 0, x, s, u.Length);
			s += u.Length;
			if (l != null) {
				int t = l.adfo();
				// The trailing neighbour's positions continue the index after the leading ones and
				// shift by s, where its text starts. For example, '-', two leading characters and
				// five digits give s = 8.
				for (int k = 0;
				     k < t; k++, ++n) {
					A_2.adfg(n, l.adff(k) + s);
				}

				char[] p = l.adfj();
				if (p != null) {
					Array.Copy(p, 0, x, s, p.Length);
					s += p.Length;
				}
			}

			u = x;
		} else if (d) {
			x = new char[1 + u.Length];
			x[0] = '-';
			Array.Copy(u, 0, x, 1, u.Length);
			u = x;
		}

		A_2.adfg(FormatOutputKind.Number, u);
	}

	/// <summary>
	/// For n from 1 to 15, euo[n] is 10^n - 0.5, the first value whose rounded integer part needs
	/// more than n digits. FormatDigits indexes it by the width.
	/// </summary>
	static readonly double[] euo = new double[] {
		0.95, 9.5, 99.5, 999.5, 9999.5, 99999.5, 999999.5,
		9999999.5, 99999999.5, 999999999.5, 9999999999.5, 99999999999.5, 999999999999.5,
		9999999999999.5,
		99999999999999.5, 999999999999999.5, 1e16
	};

	/// <summary>
	/// Renders the magnitude A_1 for a width of A_2 characters. It returns null when no form is
	/// possible, and FormatNumber turns that into the alvm() output.
	/// </summary>
	private string FormatDigits(FormatSpec A_0, double A_1, int A_2) {
		if (A_1 == 0.0) {
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
		}

		if (A_1 >= 9999.5) {
			if (A_2 < 5) {
				return null;
			}

			StringBuilder y = new StringBuilder(A_2);
			int q = (int)Math.Log10(A_1);
			if (A_1 >= euo[A_2]) {
				// Six characters, or seven for a three-digit exponent, go to the first digit,
				// separator and exponent. A_2 becomes the count of further mantissa digits. For
				// example, 123456789 in width 8 gives q = 8, A_2 = 2, mantissa 123 and exponent
				// +08.
				A_2 -= q > 99 ? 7 : 6;
				if (A_2 > 0) {
					A_1 /= Math.Pow(10.0, q - A_2);
				} else {
					A_1 /= Math.Pow(10.0, q);
				}

				y.Append((long)(A_1 + 0.5));
				if (y.Length > (A_2 > 0 ? A_2 + 1 : 1)) {
					q++;
				}

				TrimTrailingZeros(y, 0);
				AppendExponent(y, q);
				return y.ToString();
			}

			// The integer part fits, so the value is scaled until the rounded integer holds A_2 -
			// 1 digits, leaving room for the separator. For example, 12345.678 in width 8 rounds
			// to 1234568, and the separator goes after 12345.
			if (A_2 > q + 2) {
				A_1 *= Math.Pow(10.0, A_2 - (q + 2));
			}

			y.Append((long)(A_1 + 0.5));
			if (y.Length > (A_2 >= q + 2 ? A_2 - 1 : A_2)) {
				q++;
			}

			TrimTrailingZeros(y, q);
			if (y.Length > q + 1) {
				y.Insert(q + 1, eur);
			}

			return y.ToString();
		}

		if (A_1 < 1) {
			// b counts the places to the first significant digit, for example 2 for 0.0123.
			int b = -(int)Math.Floor(Math.Log10(A_1));
			StringBuilder u;
			int i;
			if (b < A_2 - 1) {
				u = new StringBuilder(A_2);
				if (A_2 >= 5 && b >= 4 && A_2 != 6) {
					if (b == 4) {
						long w = (long)(A_1 * Math.Pow(10.0, (double)(A_2 - 2)) + 0.5);
						string v = w.ToString();
						if (v.Length > A_2 - 5) {
							AppendLeadingZeros(u, 3);
							u.Append(v[0]);
							return u.ToString();
						}
					}

					if (A_2 > 6) {
						A_1 *= Math.Pow(10.0, A_2 + b - 6);
					} else {
						A_1 *= Math.Pow(10.0, b);
					}

					u.Append((long)(A_1 + 0.5));
					bool h = false;
					if (u.Length > A_2 - 5) {
						b--;
						h = true;
					}

					TrimTrailingZeros(u, 0);
					// The padded form takes b + 1 + u.Length characters. It is kept when that fits
					// A_2 and no carry occurred, otherwise the exponent -b is written.
					if (!h && u.Length < A_2 - b) {
						string m = u.ToString();
						u.Length = 0;
						AppendLeadingZeros(u, b);
						u.Append(m);
						return u.ToString();
					}

					AppendExponent(u, -b);
					return u.ToString();
				}

				// For 0.0123 in width 8, the leading part is 0, separator, 0, then the digits
				// 12300 are appended and trimmed to 123.
				AppendLeadingZeros(u, b);
				i = u.Length;
				u.Append((long)(A_1 * Math.Pow(10.0, A_2 - 2) + 0.5));

				if (u.Length - i > A_2 - 1 - b) {
					if (b > 1) {
						u.Remove(i - 1, 1);
						i -= 2;
					} else {
						u.Remove(0, 2);
						i = 0;
					}
				}

				TrimTrailingZeros(u, i);
				return u.ToString();
			} else {
				if (A_2 < 5) {
					return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
				}

				u = new StringBuilder(A_2);
				A_2 -= b > 99 ? 7 : 6;
				if (A_2 > 0) {
					A_1 *= Math.Pow(10.0, A_2 + b);
				} else {
					A_1 *= Math.Pow(10.0, b);
				}

				u.Append((long)(A_1 + 0.5));
				if (u.Length > (A_2 > 0 ? A_2 + 1 : 1)) {
					b--;
				}

				TrimTrailingZeros(u, 0);
				AppendExponent(u, -b);

				return u.ToString();
			}
		}

		if (A_1 >= euo[A_2]) {
			return null;
		}

		int x;
		StringBuilder z;
		if (A_1 >= 1000) {
			x = 3;
		} else if (A_1 >= 100) {
			x = 2;
		} else if (A_1 >= 10) {
			x = 1;
		} else {
			x = 0;
		}

		if (A_2 > x + 2) {
			A_1 *= Math.Pow(10.0, A_2 - x - 2);
		}

		z = new StringBuilder(A_2);
		z.Append((long)(A_1 + 0.5));
		if (z.Length > (A_2 >= x + 2 ? A_2 - 1 : A_2)) {
			x++;
		}

		TrimTrailingZeros(z, x);
		if (z.Length > x + 1) {
			z.Insert(x + 1, eur);
		}

		return z.ToString();
	}

	/// <summary>
	/// Cuts trailing '0' characters but never at or before index A_1. With A_1 = 0, 12300 becomes
	/// 123, and with A_1 = 4 it stays whole.
	/// </summary>
	private void TrimTrailingZeros(StringBuilder A_0, int A_1) {
		int x = A_0.Length - 1;
		while (x > A_1) {
			if (A_0[x] != '0') {
				break;
			}

			x--;
		}

		A_0.Length = x + 1;
	}

	private void AppendLeadingZeros(StringBuilder A_0, int A_1) {
		A_0.Append('0');
		A_0.Append(eur);
		for (int i = 1;
		     i < A_1; ++i) {
			A_0.Append('0');
		}
	}

	/// <summary>
	/// Puts the separator after the first mantissa digit, then appends the marker text and a sign.
	/// The exponent is padded to two digits, so 5 gives +05.
	/// </summary>
	private void AppendExponent(StringBuilder A_0, int A_1) {
		if (A_0.Length > 1) {
			A_0.Insert(1, eur);
		}

		A_0.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));

		if (A_1 < 0) {
			A_0.Append('-');
			A_1 = -A_1;
		} else {
			A_0.Append('+');
		}

		if (A_1 >= 10) {
			A_0.Append(A_1);
		} else {
			A_0.Append('0');
			A_0.Append(A_1);
		}
	}

	public override FormatOutputKind __n5feceb66ffc86f38d952786c() {
		return FormatOutputKind.General;
	}

	private void LoadDecimalSeparator(FormatInfoSource A_0) {
		eur = A_0.mln().ahqp();
	}

	public override void Initialize(FormatInfoSource A_0) {
		LoadDecimalSeparator(A_0);
	}
}
