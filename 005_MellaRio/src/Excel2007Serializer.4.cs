internal partial class Excel2007Serializer {
	/// <summary>
	/// Builds the table of distinct fills and writes it, returning for each extended format (by its
	/// position in workbook.InnerExtFormats) the index of its fill in the written list. Two
	/// built-in fills are always inserted first, one with no pattern and one with a Percent10
	/// pattern, so workbook fills start at index 2 unless they equal one of those. Equal fills
	/// share one entry, as decided by XlsFill equality and hashing in the dictionary.
	/// </summary>
	private int[] WriteFills(System.Xml.XmlWriter A_0) {
		System.Collections.Generic.Dictionary<MellaRio.Core.Spreadsheet.XlsFill, int> a = default;
		StyleCollection b = default;
		int c = default;
		int[] d = default;
		MellaRio.Core.Spreadsheet.XlsFill[] e = default;
		int g = default, i = default;
		MellaRio.Core.Spreadsheet.XlsFill l = default;
		int n = default;
		int s = 10;
		if (A_0 == null) {
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", s));
		}
		// Maps each distinct fill to its output position; a.Count before an insert is the next
		// free position.
		a = new System.Collections.Generic.Dictionary<MellaRio.Core.Spreadsheet.XlsFill, int>();
		b = workbook.InnerExtFormats;
		c = b.Count;
		d = new int[c];
		// Sized to the format count, but the two built-in fills can push the distinct count to c +
		// 2, hence the resize below.
		e = new MellaRio.Core.Spreadsheet.XlsFill[c];
		// g holds the last position assigned; -1 means nothing has been added yet and selects the
		// first built-in fill.
		g = -1;
		i = 0;
		while (i < c) {
			if (g == -1) {
				l = new MellaRio.Core.Spreadsheet.XlsFill();
				l.Pattern = MellaRio.ExcelPatternType.None;
				l.PatternColorObject.SetKnownColor(MellaRio.ExcelColors.BlackCustom);
				l.OColor.SetKnownColor(MellaRio.ExcelColors.None);
			} else if (g == 0) {
				l = new MellaRio.Core.Spreadsheet.XlsFill();
				l.Pattern = MellaRio.ExcelPatternType.Percent10;
				l.PatternColorObject.SetKnownColor(MellaRio.ExcelColors.BlackCustom);
				l.OColor.SetKnownColor(MellaRio.ExcelColors.None);
			} else {
				// Only reached once both built-in fills are in, because g then becomes at least 1
				// and a duplicate keeps g unchanged.
				l = new MellaRio.Core.Spreadsheet.XlsFill(b.GetAt(i));
			}
			if (!a.ContainsKey(l)) {
				g = a.Count;
				a.Add(l, g);
				if (g >= e.Length) {
					System.Array.Resize<MellaRio.Core.Spreadsheet.XlsFill>(ref e, g + 1);
				}
				e[g] = l;
				d[i] = g;
				// Undoes the coming i++ so the same format index is handled again after a built-in
				// fill goes in. Trace: i=0 adds the no-pattern fill (g=0), i=0 again adds
				// Percent10 (g=1), and i=0 a third time finally reads format 0 and overwrites
				// d[0].
				if (g == 0 || g == 1) {
					i--;
				}
			} else {
				// A duplicate reuses the earlier position and leaves g as it is.
				d[i] = a[l];
			}
			i++;
		}
		A_0.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", s));
		// The attribute is g + 1, the number of distinct fills; with no extended formats the loop
		// never runs, g stays -1 and the value is 0 with no children.
		A_0.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", s), (g + 1).ToString());
		n = 0;
		// Written in position order, so the n-th child matches index n in the returned array.
		while (n <= g) {
			WriteFill(A_0, e[n]);
			n++;
		}
		A_0.WriteEndElement();
		return d;
	}
	/// <summary>
	/// Wraps one fill in an element and picks the gradient writer only for
	/// ExcelPatternType.Gradient; every other pattern, None included, goes through the pattern
	/// writer. Null arguments throw ArgumentNullException.
	/// </summary>
	private void WriteFill(System.Xml.XmlWriter A_0, MellaRio.Core.Spreadsheet.XlsFill A_1) {
		int b = 18;
		if (A_0 == null) {
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", b));
		}
		if (A_1 == null) {
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", b));
		}
		A_0.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", b));
		if (A_1.Pattern != MellaRio.ExcelPatternType.Gradient) {
			WritePatternFill(A_0, A_1);
		} else {
			WriteGradientFill(A_0, A_1);
		}
		A_0.WriteEndElement();
	}
	/// <summary>
	/// Writes the pattern name attribute, then up to two colors. Solid fills always write both,
	/// OColor first and then PatternColorObject; other patterns write PatternColorObject first and
	/// then OColor, and skip each one when it is indexed and resolves to its own default.
	/// </summary>
	private void WritePatternFill(System.Xml.XmlWriter A_0, MellaRio.Core.Spreadsheet.XlsFill A_1) {
		MellaRio.OColor a = default;
		int c = 11;
		if (A_0 == null) {
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", c));
		}
		if (A_1 == null) {
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", c));
		}
		A_0.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", c));
		A_0.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", c), GetPatternName(A_1.Pattern));
		if (A_1.Pattern != MellaRio.ExcelPatternType.Solid) {
			a = A_1.PatternColorObject;
			// The pattern color is skipped only when it is indexed and resolves to
			// ExcelColors.None; any non-indexed color is always written.
			if (a.ColorType != MellaRio.ColorType.Indexed || a.GetExcelColor(workbook) != MellaRio.ExcelColors.None) {
				WriteColor(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", c), a);
			}
			a = A_1.OColor;
			// The other color uses a different default: it is skipped only when indexed and
			// resolving to ExcelColors.BlackCustom.
			if (a.ColorType != MellaRio.ColorType.Indexed || a.GetExcelColor(workbook) != MellaRio.ExcelColors.BlackCustom) {
				WriteColor(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", c), a);
			}
		} else {
			WriteColor(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", c), A_1.OColor);
			WriteColor(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", c), A_1.PatternColorObject);
		}
		A_0.WriteEndElement();
	}
	/// <summary>
	/// From_Corner and From_Center styles become a path gradient; every other style goes to the
	/// linear writer, which throws for styles it does not know.
	/// </summary>
	private void WriteGradientFill(System.Xml.XmlWriter A_0, MellaRio.Core.Spreadsheet.XlsFill A_1) {
		MellaRio.GradientStyleType a = default;
		int c = 3;
		if (A_0 == null) {
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", c));
		}
		if (A_1 == null) {
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", c));
		}
		A_0.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", c));
		a = A_1.GradientStyle;
		if (a != MellaRio.GradientStyleType.From_Corner && a != MellaRio.GradientStyleType.From_Center) {
			WriteLinearGradient(A_0, A_1);
		} else {
			WritePathGradient(A_0, A_1);
		}
		A_0.WriteEndElement();
	}
	/// <summary>
	/// Turns the gradient style and variant into an angle in degrees and a list of stops. Unlike
	/// its callers it does not check its arguments for null.
	/// </summary>
	private void WriteLinearGradient(System.Xml.XmlWriter A_0, MellaRio.Core.Spreadsheet.XlsFill A_1) {
		MellaRio.GradientStyleType a = default;
		MellaRio.GradientVariantsType b = default;
		double c = default;
		int i = 16;
		a = A_1.GradientStyle;
		b = A_1.GradientVariant;
		c = 0d;
		// Variant 3 mirrors the gradient: OColor at both ends and PatternColorObject at the
		// midpoint 0.5, with the base angle and no reversal.
		if (b == MellaRio.GradientVariantsType.ShadingVariants3) {
			switch (a) {
			case MellaRio.GradientStyleType.Horizontal:
				c = 90d;
				break;
			case MellaRio.GradientStyleType.Vertical:
				// Vertical keeps the initial angle of 0.
				break;
			case MellaRio.GradientStyleType.Diagonl_Up:
				c = 45d;
				break;
			case MellaRio.GradientStyleType.Diagonl_Down:
				c = 135d;
				break;
			default:
				throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", i));
			}
			WriteDoubleAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", i), c, 0d);
			WriteGradientStop(A_0, 0d, A_1.OColor);
			WriteGradientStop(A_0, 0.5, A_1.PatternColorObject);
			WriteGradientStop(A_0, 1d, A_1.OColor);
			return;
		}
		// For other variants, ShadingVariants1 keeps the base angle and any other variant adds 180
		// degrees to reverse it; for example, Diagonl_Up with ShadingVariants2 gives 225.
		switch (a) {
		case MellaRio.GradientStyleType.Horizontal:
			if (b == MellaRio.GradientVariantsType.ShadingVariants1) {
				c = 90d;
			} else {
				c = 270d;
			}
			break;
		case MellaRio.GradientStyleType.Vertical:
			if (b == MellaRio.GradientVariantsType.ShadingVariants1) {
				c = 0d;
			} else {
				c = 180d;
			}
			break;
		case MellaRio.GradientStyleType.Diagonl_Up:
			if (b == MellaRio.GradientVariantsType.ShadingVariants1) {
				c = 45d;
			} else {
				c = 225d;
			}
			break;
		case MellaRio.GradientStyleType.Diagonl_Down:
			if (b == MellaRio.GradientVariantsType.ShadingVariants1) {
				c = 135d;
			} else {
				c = 315d;
			}
			break;
		// From_Corner and From_Center land here, so this method must only be reached through the
		// style check in WriteGradientFill.
		default:
			throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", i));
		}
		WriteDoubleAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", i), c, 0d);
		// Two stops run from OColor at 0 to PatternColorObject at 1.
		WriteGradientStop(A_0, 0d, A_1.OColor);
		WriteGradientStop(A_0, 1d, A_1.PatternColorObject);
	}
	/// <summary>
	/// Writes a path gradient with four coordinate values and two stops, OColor at 0 and
	/// PatternColorObject at 1.
	/// </summary>
	private void WritePathGradient(System.Xml.XmlWriter A_0, MellaRio.Core.Spreadsheet.XlsFill A_1) {
		MellaRio.GradientStyleType a = default;
		MellaRio.GradientVariantsType b = default;
		double c, d, e, g;
		int n = 13;
		a = A_1.GradientStyle;
		b = A_1.GradientVariant;
		WriteAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", n), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", n), string.Empty);
		// double.MinValue marks an unset value and is also what each WriteDoubleAttribute call
		// below receives as its default.
		c = d = e = g = double.MinValue;
		if (a == MellaRio.GradientStyleType.From_Center) {
			// From_Center sets all four values to 0.5 whatever the variant.
			c = d = e = g = 0.5;
		} else {
			// From_Corner picks a corner by variant. Variant 1 leaves all four unset, variant 2
			// sets the third and fourth to 1, variant 3 sets the first and second to 1, variant 4
			// sets all four to 1, and any other variant throws.
			switch (b) {
			case MellaRio.GradientVariantsType.ShadingVariants1:
				break;
			case MellaRio.GradientVariantsType.ShadingVariants2:
				e = g = 1;
				break;
			case MellaRio.GradientVariantsType.ShadingVariants3:
				c = d = 1;
				break;
			case MellaRio.GradientVariantsType.ShadingVariants4:
				c = d = e = g = 1;
				break;
			default:
				throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", n));
			}
		}
		WriteDoubleAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", n), c, double.MinValue);
		WriteDoubleAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", n), d, double.MinValue);
		WriteDoubleAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", n), e, double.MinValue);
		WriteDoubleAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", n), g, double.MinValue);
		WriteGradientStop(A_0, 0, A_1.OColor);
		WriteGradientStop(A_0, 1, A_1.PatternColorObject);
	}
	/// <summary>
	/// Writes one stop element with its position as a double attribute (default double.MinValue)
	/// and the color as a nested element.
	/// </summary>
	private void WriteGradientStop(System.Xml.XmlWriter A_0, double A_1, MellaRio.OColor A_2) {
		int a = 4;
		A_0.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a));
		WriteDoubleAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a), A_1, double.MinValue);
		WriteColor(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a), A_2);
		A_0.WriteEndElement();
	}
	/// <summary>
	/// Casts by numeric value into XLSXPattern and uses that member's name, so it relies on both
	/// enums sharing numbering; a value with no XLSXPattern member formats as its number.
	/// </summary>
	private string GetPatternName(MellaRio.ExcelPatternType A_0) {
		MellaRio.XLSXPattern a = (MellaRio.XLSXPattern)A_0;
		return a.ToString();
	}
	/// <summary>
	/// Same deduplication as WriteFills, but with one built-in entry: a border set on a temporary
	/// 2007 workbook with six borders, both diagonals and all four edges, sharing one format
	/// wrapper with index 0 and color None. Returns, per extended format, the index of its border
	/// set among those passed to WriteBorders.
	/// </summary>
	private int[] WriteAllBorders(System.Xml.XmlWriter A_0) {
		System.Collections.Generic.Dictionary<MellaRio.Core.Spreadsheet.Collections.XlsBordersCollection, int> a = default;
		StyleCollection b = default;
		int c = default;
		int[] d = default;
		MellaRio.Core.Spreadsheet.Collections.XlsBordersCollection[] e = default;
		int g = default, i = default;
		MellaRio.Core.Spreadsheet.Collections.XlsBordersCollection l = default;
		bool s = default;
		int t = default, x = default;
		MellaRio.Core.Spreadsheet.XlsWorkbook n;
		MellaRio.Core.Spreadsheet.Collections.XlsBordersCollection o;
		MellaRio.Core.Spreadsheet.AddtionalFormatWrapper r;
		if (A_0 == null) {
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
		}
		a = new System.Collections.Generic.Dictionary<MellaRio.Core.Spreadsheet.Collections.XlsBordersCollection, int>();
		b = workbook.InnerExtFormats;
		c = b.Count;
		d = new int[c];
		e = new MellaRio.Core.Spreadsheet.Collections.XlsBordersCollection[c];
		g = -1;
		i = 0;
		while (i < c) {
			if (g != -1) {
				l = (MellaRio.Core.Spreadsheet.Collections.XlsBordersCollection)b.GetAt(i).GetBorders();
			} else {
				n = new MellaRio.Core.Spreadsheet.XlsWorkbook((AppContext)workbook.AppImplementation, (object)workbook, MellaRio.ExcelVersion.Version2007);
				o = new MellaRio.Core.Spreadsheet.Collections.XlsBordersCollection((AppContext)n.AppImplementation, (object)n, true);
				r = new MellaRio.Core.Spreadsheet.AddtionalFormatWrapper(n, 0);
				o.InnerList.Clear();
				o.InnerList.Add((MellaRio.Core.IBorder)new MellaRio.Core.Spreadsheet.XlsBorder((AppContext)n.AppImplementation, (object)n,
					(MellaRio.Core.Interfaces.IInternalAddtionalFormat)r, MellaRio.BordersLineType.DiagonalDown));
				o.InnerList.Add((MellaRio.Core.IBorder)new MellaRio.Core.Spreadsheet.XlsBorder((AppContext)n.AppImplementation, (object)n,
					(MellaRio.Core.Interfaces.IInternalAddtionalFormat)r, MellaRio.BordersLineType.DiagonalUp));
				o.InnerList.Add((MellaRio.Core.IBorder)new MellaRio.Core.Spreadsheet.XlsBorder((AppContext)n.AppImplementation, (object)n,
					(MellaRio.Core.Interfaces.IInternalAddtionalFormat)r, MellaRio.BordersLineType.EdgeBottom));
				o.InnerList.Add((MellaRio.Core.IBorder)new MellaRio.Core.Spreadsheet.XlsBorder((AppContext)n.AppImplementation, (object)n,
					(MellaRio.Core.Interfaces.IInternalAddtionalFormat)r, MellaRio.BordersLineType.EdgeLeft));
				o.InnerList.Add((MellaRio.Core.IBorder)new MellaRio.Core.Spreadsheet.XlsBorder((AppContext)n.AppImplementation, (object)n,
					(MellaRio.Core.Interfaces.IInternalAddtionalFormat)r, MellaRio.BordersLineType.EdgeRight));
				o.InnerList.Add((MellaRio.Core.IBorder)new MellaRio.Core.Spreadsheet.XlsBorder((AppContext)n.AppImplementation, (object)n,
					(MellaRio.Core.Interfaces.IInternalAddtionalFormat)r, MellaRio.BordersLineType.EdgeTop));
				o.KnownColor = MellaRio.ExcelColors.None;
				l = o;
			}
			// A set is cleared to color None before the lookup when its own line style is None and
			// no member border has a line style. An empty InnerList counts as all None; a null
			// InnerList skips this check.
			if (l.LineStyle == MellaRio.LineStyleType.None && l.InnerList != null) {
				s = true;
				t = 0;
				while (t < l.InnerList.Count) {
					if (l.InnerList[t].LineStyle != MellaRio.LineStyleType.None) {
						s = false;
						break;
					}
					t++;
				}
				if (s) {
					l.KnownColor = MellaRio.ExcelColors.None;
				}
			}
			if (!a.ContainsKey(l)) {
				g = a.Count;
				a.Add(l, g);
				if (g >= e.Length) {
					System.Array.Resize<MellaRio.Core.Spreadsheet.Collections.XlsBordersCollection>(ref e, g + 1);
				}
				e[g] = l;
				d[i] = g;
				// Only the single built-in entry triggers the repeat of index 0, so workbook
				// border sets start at index 1 unless they equal it.
				if (g == 0) {
					i--;
				}
			} else {
				d[i] = a[l];
			}
			i++;
		}
		A_0.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
		// Number of distinct border sets, g + 1; it is 0 when there are no extended formats.
		A_0.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), (g + 1).ToString());
		x = 0;
		while (x <= g) {
			WriteBorders(A_0, e[x]);
			x++;
		}
		A_0.WriteEndElement();
		return d;
	}
}
