/*
 * Converts a style's gradient fill, read from CellStyle5 as two colors, a FillStyle shape and an
 * integer variant, into a FormulaPattern, and back again. ReadPattern sets color stops plus either
 * an angle for linear shapes or four doubles for the centered and corner shapes. WriteTo inverts
 * those choices to recover the shape and variant, and HasSameShape compares two patterns field by
 * field. An empty Name marks the centered and corner shapes, while linear shapes leave Name null.
 */
using System;
using MellaRio.Core.Spreadsheet.Fills;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

namespace MellaRio.Core
{
	internal class FormulaPattern
	{
		/// <summary>
		/// Weight, Offset, Scale and Factor are set only for FromCenter and FromCorner: all 0.5 for
		/// FromCenter, and 0s and 1s for FromCorner, which WriteTo reads back through Scale and
		/// Weight alone.
		/// </summary>
		internal double Weight;
		internal double Offset;
		internal double Scale;
		internal double Factor;
		internal string Name;
		internal int Angle;
		/// <summary>
		/// Stop positions from 0 to 1, parallel to Tokens, which holds the color at each stop.
		/// </summary>
		internal double[] Weights;
		internal ThemeColor[] Tokens;

		internal static FormulaPattern ReadPattern(CellStyle5 A_0)
		{
			ThemeColor vcolor;
			ThemeColor color;
			// When apda() returns false no pattern is built and the caller gets null.
			if (!A_0.apda())
			{
				return null;
			}
			vcolor = A_0.apap;
			color = A_0.apao;
			FillStyle gradientType = A_0.apbv();
			int gradientStyle = A_0.apdb();

			var xlsGradient = new FormulaPattern();
			switch (gradientType)
			{
				case FillStyle.FromCenter:
				case FillStyle.FromCorner:
					xlsGradient.Name = "";
					xlsGradient.Weights = new[] { 0.0, 1.0 };
					xlsGradient.Tokens = new[] { vcolor, color };
					break;
				case FillStyle.DiagonalUp:
				case FillStyle.DiagonalDown:
				case FillStyle.Horizontal:
				case FillStyle.Vertical:
					// Variant 3 builds a symmetric three-stop ramp (first color, second, first
					// again), while variants 1 and 2 build two-stop ramps that differ only in
					// angle. Any other variant leaves Weights and Tokens null.
					if (gradientStyle == 1 || gradientStyle == 2)
					{
						xlsGradient.Weights = new[] { 0.0, 1.0 };
						xlsGradient.Tokens = new[] { vcolor, color };
					}
					else if (gradientStyle == 3)
					{
						xlsGradient.Weights = new[] { 0.0, 0.5, 1.0 };
						xlsGradient.Tokens = new[] { vcolor, color, vcolor };
					}
					break;
			}

			switch (gradientType)
			{
				case FillStyle.DiagonalUp:
					// Variants 1 and 3 share an angle, and variant 2 points the opposite way, 180
					// degrees off, for example 135 against 315.
					if (gradientStyle == 1 || gradientStyle == 3)
						xlsGradient.Angle = 135;
					else if (gradientStyle == 2)
						xlsGradient.Angle = 315;
					break;
				case FillStyle.DiagonalDown:
					if (gradientStyle == 1 || gradientStyle == 3)
						xlsGradient.Angle = 45;
					else if (gradientStyle == 2)
						xlsGradient.Angle = 225;
					break;
				case FillStyle.FromCenter:
					xlsGradient.Factor = 0.5;
					xlsGradient.Weight = 0.5;
					xlsGradient.Offset = 0.5;
					xlsGradient.Scale = 0.5;
					break;
				case FillStyle.FromCorner:
					// Variant 1 leaves all four values at 0, which WriteTo maps back to style 1.
					if (gradientStyle == 2)
					{
						xlsGradient.Weight = 1;
						xlsGradient.Offset = 1;
					}
					else if (gradientStyle == 3)
					{
						xlsGradient.Scale = 1;
						xlsGradient.Factor = 1;
					}
					else if (gradientStyle == 4)
					{
						xlsGradient.Factor = 1;
						xlsGradient.Weight = 1;
						xlsGradient.Offset = 1;
						xlsGradient.Scale = 1;
					}
					break;
				case FillStyle.Horizontal:
					if (gradientStyle == 1 || gradientStyle == 3)
						xlsGradient.Angle = 90;
					else if (gradientStyle == 2)
						xlsGradient.Angle = 270;
					break;
				case FillStyle.Vertical:
					if (gradientStyle == 1 || gradientStyle == 3)
						xlsGradient.Angle = 0;
					else if (gradientStyle == 2)
						xlsGradient.Angle = 180;
					break;
			}
			return xlsGradient;
		}

		internal static void WriteTo(FormulaPattern A_0, CellStyle5 A_1)
		{
			ThemeColor startcolor;
			ThemeColor endColor;
			FillStyle gradientShapeType = FillStyle.Horizontal;
			int style = 0;
			// An empty Tokens array writes nothing to the style.
			if (A_0.Tokens.Length == 0)
			{
				return;
			}
			// Only the first two colors are read, since the third stop of a three-stop ramp
			// repeats the first.
			startcolor = A_0.Tokens[0];
			endColor = A_0.Tokens[1];
			// Variants 1 and 3 share an angle, so the stop count tells them apart. For example,
			// DiagonalUp variant 3 gives Angle 135 and three Tokens, so variant becomes 3 and the
			// 135 case below writes style 3.
			int variant = A_0.Tokens.Length == 3 ? 3 : 1;

			if (A_0.Name != null && A_0.Name == "")
			{
				if (A_0.Scale == 0.5)
				{
					gradientShapeType = FillStyle.FromCenter;
				}
				else
				{
					gradientShapeType = FillStyle.FromCorner;
					if (A_0.Scale == 1)
					{
						// FromCorner decodes as follows: Scale 1 with Weight 1 gives style 4,
						// Scale 1 alone gives 3, Scale 0 with Weight 1 gives 2, and all zeros
						// gives 1. FromCenter keeps style 0.
						style = A_0.Weight == 1 ? 4 : 3;
					}
					else if (A_0.Scale == 0)
					{
						style = A_0.Weight == 0 ? 1 : 2;
					}
				}
			}
			else
			{
				// An angle outside these eight values keeps the Horizontal default with style 0.
				switch (A_0.Angle)
				{
					case 0:
						gradientShapeType = FillStyle.Vertical;
						style = variant;
						break;
					case 45:
						gradientShapeType = FillStyle.DiagonalDown;
						style = variant;
						break;
					case 90:
						gradientShapeType = FillStyle.Horizontal;
						style = variant;
						break;
					case 135:
						gradientShapeType = FillStyle.DiagonalUp;
						style = variant;
						break;
					case 180:
						gradientShapeType = FillStyle.Vertical;
						style = 2;
						break;
					case 225:
						gradientShapeType = FillStyle.DiagonalDown;
						style = 2;
						break;
					case 270:
						gradientShapeType = FillStyle.Horizontal;
						style = 2;
						break;
					case 315:
						gradientShapeType = FillStyle.DiagonalUp;
						style = 2;
						break;
				}
			}

			// Passes both colors, the recovered shape and the variant to the style.
			A_1.apbj(startcolor, endColor, gradientShapeType, style);
			A_1.apbu(true);
		}

		internal static bool HasSameShape(FormulaPattern A_0, FormulaPattern A_1)
		{
			if (A_0 == null)
				return A_1 == null;
			if (A_1 == null)
				return false;

			// Doubles are compared exactly, which matches the fixed values ReadPattern assigns.
			if (!(A_0.Weight == A_1.Weight && A_0.Offset == A_1.Offset &&
					A_0.Scale == A_1.Scale && A_0.Factor == A_1.Factor &&
					A_0.Name == A_1.Name && A_0.Angle == A_1.Angle))
				return false;

			// Two null arrays match, but a null and a non-null array never do.
			if (A_0.Weights != null || A_1.Weights != null)
			{
				if (A_0.Weights == null || A_1.Weights == null)
					return false;
				if (A_0.Weights.Length != A_1.Weights.Length)
					return false;
				for (int i = 0; i < A_0.Weights.Length; i++)
				{
					if (A_0.Weights[i] != A_1.Weights[i])
						return false;
				}
			}

			if (A_0.Tokens != null || A_1.Tokens != null)
			{
				if (A_0.Tokens == null || A_1.Tokens == null)
					return false;
				if (A_0.Tokens.Length != A_1.Tokens.Length)
					return false;
				for (int i = 0; i < A_0.Tokens.Length; i++)
				{
					// Colors are compared with Equals, so matching follows ThemeColor's own
					// equality.
					if (!A_0.Tokens[i].Equals(A_1.Tokens[i]))
						return false;
				}
			}
			return true;
		}
	}
}
