/*
 * Writes the workbook's fill table as XML and maps each extended format to the position of its
 * fill in that table. WriteFills collects distinct fills, placing two fixed fills ahead of the
 * fills read from InnerExtFormats, then hands each one to WriteFill. WriteFill routes a fill
 * either to pattern output or to gradient output, and gradient output is split into linear and
 * path forms. Each method writes one element and closes it before returning, so the XmlWriter must
 * be positioned where the fill table belongs.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using MellaRio;
using MellaRio.Core.Spreadsheet.Collections;

using MellaRio.Core.Spreadsheet;
using MellaRio.Core;

internal partial class SheetXmlWriter
{
	/// <summary>
	/// Returns one fill index per extended format, in format order. A fill whose value equals a
	/// fill already collected reuses its index, so this depends on how XlsFill compares for
	/// equality. With no formats, the loop never runs, num stays -1 and the count attribute is "0".
	/// </summary>
	private int[] WriteFills(XmlWriter A_0)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(spr5b2.kzm(2959, 17));
		}
		Dictionary<MellaRio.Core.Spreadsheet.XlsFill, int> dictionary = new Dictionary<MellaRio.Core.Spreadsheet.XlsFill, int>();
		ExtFormatCollection inner = aido.InnerExtFormats;
		int count = inner.Count;
		int[] array = new int[count];
		MellaRio.Core.Spreadsheet.XlsFill[] array2 = new MellaRio.Core.Spreadsheet.XlsFill[count];
		// num is -1 before the first fill is added and afterwards holds the highest index
		// assigned. The values -1 and 0 select the two fixed fills.
		int num = -1;
		for (int i = 0; i < count; i++)
		{
			MellaRio.Core.Spreadsheet.XlsFill xlsFill;
			if (num == -1)
			{
				xlsFill = new MellaRio.Core.Spreadsheet.XlsFill();
				xlsFill.Pattern = MellaRio.ExcelPatternType.None;
				xlsFill.PatternColorObject.SetKnownColor(MellaRio.ExcelColors.None);
				xlsFill.OColor.SetKnownColor(MellaRio.ExcelColors.None);
			}
			else if (num == 0)
			{
				xlsFill = new MellaRio.Core.Spreadsheet.XlsFill();
				xlsFill.Pattern = MellaRio.ExcelPatternType.Percent10;
				xlsFill.PatternColorObject.SetKnownColor(MellaRio.ExcelColors.BlackCustom);
				xlsFill.OColor.SetKnownColor(MellaRio.ExcelColors.None);
			}
			else
			{
				xlsFill = new MellaRio.Core.Spreadsheet.XlsFill(inner.kzm(i));
			}
			if (!dictionary.ContainsKey(xlsFill))
			{
				num = dictionary.Count;
				dictionary.Add(xlsFill, num);
				// The results array is sized to the format count, but the two fixed fills add up
				// to two extra entries, so it grows here.
				if (num >= array2.Length)
				{
					Array.Resize(ref array2, num + 1);
				}
				array2[num] = xlsFill;
				array[i] = num;
				// After each fixed fill is added, i is stepped back so the same format is read
				// again on the next pass. Example: with i = 0 the None fill takes index 0, then
				// the Percent10 fill takes index 1, and the third pass reads format 0 and
				// overwrites array[0] with 2 or with an existing index.
				if (num == 0 || num == 1)
				{
					i--;
				}
			}
			else
			{
				array[i] = dictionary[xlsFill];
			}
		}
		A_0.WriteStartElement(spr5b2.kzm(1295, 17));
		// num + 1 is the number of distinct fills written.
		A_0.WriteAttributeString(spr5b2.kzm(4311, 17), (num + 1).ToString());
		for (int j = 0; j <= num; j++)
		{
			WriteFill(A_0, array2[j]);
		}
		A_0.WriteEndElement();
		return array;
	}

	private void WriteFill(XmlWriter A_0, MellaRio.Core.Spreadsheet.XlsFill A_1)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(spr5b2.kzm(2959, 17));
		}
		if (A_1 != null)
		{
			A_0.WriteStartElement(spr5b2.kzm(1225, 17));
			// Gradient fills and every other pattern are written under the same outer element.
			if (A_1.Pattern == ExcelPatternType.Gradient)
			{
				WriteGradientFill(A_0, A_1);
			}
			else
			{
				WritePatternFill(A_0, A_1);
			}
			A_0.WriteEndElement();
			return;
		}
		throw new ArgumentNullException(spr5b2.kzm(2959, 17));
	}

	private void WritePatternFill(XmlWriter A_0, MellaRio.Core.Spreadsheet.XlsFill A_1)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(spr5b2.kzm(2959, 17));
		}
		if (A_1 != null)
		{
			A_0.WriteStartElement(spr5b2.kzm(1235, 17));
			A_0.WriteAttributeString(spr5b2.kzm(4311, 17), GetPatternName(A_1.Pattern));
			OColor oColor;
			// Solid fills write OColor first. Other patterns write PatternColorObject first and
			// leave out a color only when it is indexed and resolves to None or BlackCustom
			// respectively.
			if (A_1.Pattern == ExcelPatternType.Solid)
			{
				WriteColor(A_0, spr5b2.kzm(1245, 17), A_1.OColor);
				WriteColor(A_0, spr5b2.kzm(1250, 17), A_1.PatternColorObject);
			}
			else
			{
				oColor = A_1.PatternColorObject;
				if (oColor.ColorType != ColorType.Indexed || oColor.ara(aido) != ExcelColors.None)
				{
					WriteColor(A_0, spr5b2.kzm(1245, 17), oColor);
				}
				oColor = A_1.OColor;
				if (oColor.ColorType != ColorType.Indexed || oColor.ara(aido) != ExcelColors.BlackCustom)
				{
					WriteColor(A_0, spr5b2.kzm(1250, 17), oColor);
				}
			}
			A_0.WriteEndElement();
			return;
		}
		throw new ArgumentNullException(spr5b2.kzm(2959, 17));
	}

	private void WriteGradientFill(XmlWriter A_0, MellaRio.Core.Spreadsheet.XlsFill A_1)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(spr5b2.kzm(2959, 17));
		}
		if (A_1 != null)
		{
			A_0.WriteStartElement(spr5b2.kzm(1205, 17));
			GradientStyleType gradientStyle = A_1.GradientStyle;
			// Any style other than From_Center or From_Corner goes to the linear writer, which
			// throws for styles it does not handle.
			if (gradientStyle != GradientStyleType.From_Center && gradientStyle != GradientStyleType.From_Corner)
			{
				WriteLinearGradient(A_0, A_1);
			}
			else
			{
				WritePathGradient(A_0, A_1);
			}
			A_0.WriteEndElement();
			return;
		}
		throw new ArgumentNullException(spr5b2.kzm(2959, 17));
	}

	private void WriteLinearGradient(XmlWriter A_0, MellaRio.Core.Spreadsheet.XlsFill A_1)
	{
		GradientStyleType gradientStyle = A_1.GradientStyle;
		GradientVariantsType gradientVariant = A_1.GradientVariant;
		double degree = 0.0;
		// ShadingVariants3 mirrors the gradient with three stops at 0, 0.5 and 1, with OColor at
		// both ends. Horizontal gives 90, Vertical keeps 0, Diagonl_Up gives 45 and Diagonl_Down
		// gives 135.
		if (gradientVariant == GradientVariantsType.ShadingVariants3)
		{
			switch (gradientStyle)
			{
			case GradientStyleType.Horizontal:
				degree = 90.0;
				break;
			case GradientStyleType.Vertical:
				break;
			case GradientStyleType.Diagonl_Up:
				degree = 45.0;
				break;
			case GradientStyleType.Diagonl_Down:
				degree = 135.0;
				break;
			default:
				throw new ArgumentException(spr5b2.kzm(1074, 15));
			}
			WriteDoubleAttribute(A_0, spr5b2.kzm(1074, 15), degree, 0.0);
			WriteGradientStop(A_0, 0.0, A_1.OColor);
			WriteGradientStop(A_0, 0.5, A_1.PatternColorObject);
			WriteGradientStop(A_0, 1.0, A_1.OColor);
			return;
		}
		// ShadingVariants1 keeps the base angle and any other variant adds 180. For example,
		// Horizontal with ShadingVariants2 gives 270.
		switch (gradientStyle)
		{
		case GradientStyleType.Horizontal:
			degree = (gradientVariant == GradientVariantsType.ShadingVariants1) ? 90.0 : 270.0;
			break;
		case GradientStyleType.Vertical:
			degree = (gradientVariant == GradientVariantsType.ShadingVariants1) ? 0.0 : 180.0;
			break;
		case GradientStyleType.Diagonl_Up:
			degree = (gradientVariant == GradientVariantsType.ShadingVariants1) ? 45.0 : 225.0;
			break;
		case GradientStyleType.Diagonl_Down:
			degree = (gradientVariant == GradientVariantsType.ShadingVariants1) ? 135.0 : 315.0;
			break;
		default:
			throw new ArgumentException(spr5b2.kzm(1074, 15));
		}
		WriteDoubleAttribute(A_0, spr5b2.kzm(1074, 15), degree, 0.0);
		WriteGradientStop(A_0, 0.0, A_1.OColor);
		WriteGradientStop(A_0, 1.0, A_1.PatternColorObject);
	}

	private void WritePathGradient(XmlWriter A_0, MellaRio.Core.Spreadsheet.XlsFill A_1)
	{
		GradientStyleType gradientStyle = A_1.GradientStyle;
		GradientVariantsType gradientVariant = A_1.GradientVariant;
		WriteStringAttribute(A_0, spr5b2.kzm(1185, 15), spr5b2.kzm(1255, 15), string.Empty);
		// Each value starts at double.MinValue, the same value passed as the last argument below.
		// From_Center sets all four to 0.5. From_Corner with ShadingVariants1 leaves all four
		// unset, ShadingVariants2 sets the third and fourth to 1, ShadingVariants3 sets the first
		// and second, and ShadingVariants4 sets all four.
		double num = double.MinValue;
		double num2 = double.MinValue;
		double num3 = double.MinValue;
		double num4 = double.MinValue;
		if (gradientStyle == GradientStyleType.From_Center)
		{
			num4 = (num3 = (num2 = (num = 0.5)));
		}
		else
		{
			switch (gradientVariant)
			{
			case GradientVariantsType.ShadingVariants1:
				break;
			case GradientVariantsType.ShadingVariants2:
				num3 = (num4 = 1.0);
				break;
			case GradientVariantsType.ShadingVariants3:
				num = (num2 = 1.0);
				break;
			case GradientVariantsType.ShadingVariants4:
				num4 = (num2 = (num3 = (num = 1.0)));
				break;
			default:
				throw new ArgumentException(spr5b2.kzm(1074, 15));
			}
		}
		WriteDoubleAttribute(A_0, spr5b2.kzm(1074, 15), num, double.MinValue);
		WriteDoubleAttribute(A_0, spr5b2.kzm(1074, 15), num2, double.MinValue);
		WriteDoubleAttribute(A_0, spr5b2.kzm(1074, 15), num3, double.MinValue);
		WriteDoubleAttribute(A_0, spr5b2.kzm(1074, 15), num4, double.MinValue);
		WriteGradientStop(A_0, 0.0, A_1.OColor);
		WriteGradientStop(A_0, 1.0, A_1.PatternColorObject);
	}

	/// <summary>
	/// Writes one stop element holding the position A_1 (0 to 1 in the callers) and a single color
	/// child.
	/// </summary>
	private void WriteGradientStop(XmlWriter A_0, double A_1, OColor A_2)
	{
		A_0.WriteStartElement(spr5b2.kzm(1195, 9));
		WriteDoubleAttribute(A_0, spr5b2.kzm(1219, 9), A_1, double.MinValue);
		WriteColor(A_0, spr5b2.kzm(1081, 9), A_2);
		A_0.WriteEndElement();
	}

	private string GetPatternName(ExcelPatternType A_0)
	{
		// Converts by numeric value, so XLSXPattern must share ExcelPatternType's numbers, and its
		// member name becomes the attribute text.
		XLSXPattern xLSXPattern = (XLSXPattern)A_0;
		return xLSXPattern.ToString();
	}
}
