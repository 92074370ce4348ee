/*
 * Builds the 16-byte body of a record with code 4106 that describes a fill: foreground RGB in
 * bytes 0–2, background RGB in bytes 4–6, a pattern code in byte 8, flag bits in byte 10, and
 * foreground and background palette indexes in bytes 12 and 14. The constructor writes defaults,
 * and several methods overwrite chosen bytes. Assigning Style rebuilds the bytes through
 * ApplyStyle, which looks colours up in the palette passed to the constructor. UsesPalette reports
 * whether any lookup missed or hit a low index.
 */
using System.Drawing;

internal class FillPatternRecord : PacketBase
	{
		private ColorPalette palette;

		private bool usesPalette;

		private AttrList style;

		/// <summary>
		/// Defaults are a white foreground, a black background, pattern byte 1, flag byte 1, and
		/// indexes 78 and 77.
		/// </summary>
		internal FillPatternRecord(BlockKind3 blockKind, ColorPalette colorPalette)
		{
			palette = colorPalette;
			base.SetRecordCode(4106);
			base.BlockKind = blockKind;
			base.SetLength(16);
			base.Data = new byte[16];
			base.Data[0] = byte.MaxValue;
			base.Data[1] = byte.MaxValue;
			base.Data[2] = byte.MaxValue;
			base.Data[8] = 1;
			base.Data[10] = 1;
			base.Data[12] = 78;
			base.Data[14] = 77;
		}

		/// <summary>
		/// Leaves the background bytes and flag byte 10 as they were.
		/// </summary>
		internal void ResetToBlack()
		{
			base.Data[0] = 0;
			base.Data[1] = 0;
			base.Data[2] = 0;
			base.Data[8] = 0;
			base.Data[12] = 77;
		}

		internal void ApplyHighlight()
		{
			base.Data[0] = 153;
			base.Data[1] = 153;
			base.Data[4] = byte.MaxValue;
			base.Data[5] = byte.MaxValue;
			base.Data[6] = byte.MaxValue;
			base.Data[12] = 24;
			base.Data[14] = 9;
		}

		internal void ApplyBlackSolid()
		{
			base.Data[0] = 0;
			base.Data[1] = 0;
			base.Data[2] = 0;
			base.Data[10] = 1;
		}

		/// <summary>
		/// Only mode 1 has an effect, setting bit 1 of byte 10; any other value changes nothing.
		/// </summary>
		internal void SetMode(int mode)
		{
			switch (mode)
			{
			case 1:
				base.Data[10] |= 2;
				return;
			default:
				return;
			}
		}

		internal AttrList Style
		{
			get
			{
				return style;
			}
			set
			{
				style = value;
				ApplyStyle();
			}
		}

		/// <summary>
		/// Only ApplyStyle sets this, and nothing clears it, so once a style sets it, later Style
		/// assignments keep it true.
		/// </summary>
		internal bool UsesPalette
		{
			get
			{
				return usesPalette;
			}
		}

		private void ApplyStyle()
		{
			// A solid fill writes the default bytes for both colours below, whatever colours the
			// style holds.
			bool flag = style.GetFillType() == CellAlignment2.Solid;
			Color color = style.GetForeColor();
			Color color2 = style.GetBackColor();
			// With no foreground but a background present, the foreground is looked up as white
			// instead of taking the default.
			if (ColorHelper.IsEmptyColor(color) && !ColorHelper.IsEmptyColor(color2))
			{
				color = Color.White;
			}
			if (flag || ColorHelper.IsEmptyColor(color))
			{
				base.Data[0] = 255;
				base.Data[1] = 255;
				base.Data[2] = 255;
				base.Data[12] = 78;
			}
			else
			{
				// The first lookup uses the Color itself. On a miss usesPalette is set and the RGB
				// components are tried; if both miss, the white/78 defaults are written.
				int num = palette.FindColorIndex(color);
				if (num == -1)
				{
					usesPalette = true;
					num = palette.FindColorIndex(color.R, color.G, color.B);
					if (num == -1)
					{
						base.Data[0] = 255;
						base.Data[1] = 255;
						base.Data[2] = 255;
						base.Data[12] = 78;
					}
					else
					{
						base.Data[0] = color.R;
						base.Data[1] = color.G;
						base.Data[2] = color.B;
						base.Data[12] = (byte)num;
						base.Data[10] &= 254;
					}
				}
				else
				{
					base.Data[0] = color.R;
					base.Data[1] = color.G;
					base.Data[2] = color.B;
					base.Data[12] = (byte)num;
					base.Data[10] &= 254;
					// Indexes below 9 also count as palette use, e.g. index 5 sets usesPalette but
					// index 20 does not.
					if (num < 9)
					{
						usesPalette = true;
					}
				}
			}
			if (flag || ColorHelper.IsEmptyColor(color2))
			{
				base.Data[4] = 0;
				base.Data[5] = 0;
				base.Data[6] = 0;
				base.Data[14] = 77;
			}
			else
			{
				int num = palette.FindColorIndex(color2);
				// Unlike the foreground, a background miss gets no RGB retry and falls back to
				// black with index 77.
				if (num == -1)
				{
					usesPalette = true;
					base.Data[4] = 0;
					base.Data[5] = 0;
					base.Data[6] = 0;
					base.Data[14] = 77;
				}
				else
				{
					base.Data[4] = color2.R;
					base.Data[5] = color2.G;
					base.Data[6] = color2.B;
					base.Data[14] = (byte)num;
					base.Data[10] &= 254;
				}
			}
			// Runs after the colour steps and overrides byte 10: None sets it to 1, while Solid
			// and Pattern zero it. Solid also zeroes byte 8 and Pattern sets its bit 0.
			switch (style.GetFillType())
			{
			case CellAlignment2.None:
				base.Data[10] = 1;
				break;
			case CellAlignment2.Solid:
				base.Data[8] = 0;
				base.Data[10] = 0;
				break;
			case CellAlignment2.Pattern:
				base.Data[8] |= 1;
				base.Data[10] = 0;
				break;
			}
			// The pattern code replaces byte 8 from the switch above. The invert flag is applied
			// last, so both earlier steps leave it in place.
			if (style.GetFillData() != null && style.GetFill().GetFillKind() == FillKind.Pattern)
			{
				ApplyFillPattern();
			}
			if (style.GetInvertIfNegative())
			{
				base.Data[10] |= 2;
			}
		}

		/// <summary>
		/// Maps the style's pattern to a code in byte 8, and several patterns share one code
		/// (Percent50 through Percent80 all give 3). Patterns not listed leave byte 8 unchanged.
		/// Style must be set first.
		/// </summary>
		internal void ApplyFillPattern()
		{
			if (style.GetFillData() == null)
			{
				return;
			}
			if (style.GetFill().GetFillKind() != FillKind.Pattern)
			{
				return;
			}
			FillPattern4 fillStyle = style.GetFill().GetPattern();
			switch (fillStyle)
			{
			case FillPattern4.Percent5:
			case FillPattern4.Percent10:
				base.Data[8] = 18;
				break;
			case FillPattern4.Percent20:
			case FillPattern4.SmallConfetti:
			case FillPattern4.DottedGrid:
				base.Data[8] = 17;
				break;
			case FillPattern4.Percent25:
			case FillPattern4.Percent30:
			case FillPattern4.LargeConfetti:
				base.Data[8] = 16;
				break;
			case FillPattern4.Percent40:
				base.Data[8] = 2;
				break;
			case FillPattern4.Percent50:
			case FillPattern4.Percent60:
			case FillPattern4.Percent70:
			case FillPattern4.Percent75:
			case FillPattern4.Percent80:
				base.Data[8] = 3;
				break;
			case FillPattern4.Percent90:
				base.Data[8] = 4;
				break;
			case FillPattern4.LightDownwardDiagonal:
			case FillPattern4.DashedDownwardDiagonal:
			case FillPattern4.ZigZag:
			case FillPattern4.Wave:
			case FillPattern4.DiagonalBrick:
			case FillPattern4.Divot:
			case FillPattern4.DottedDiamond:
			case FillPattern4.Shingle:
				base.Data[8] = 13;
				break;
			case FillPattern4.LightUpwardDiagonal:
			case FillPattern4.DashedUpwardDiagonal:
			case FillPattern4.Weave:
			case FillPattern4.Plaid:
				base.Data[8] = 14;
				break;
			case FillPattern4.DarkDownwardDiagonal:
			case FillPattern4.WideDownwardDiagonal:
				base.Data[8] = 7;
				break;
			case FillPattern4.DarkUpwardDiagonal:
			case FillPattern4.WideUpwardDiagonal:
				base.Data[8] = 8;
				break;
			case FillPattern4.LightVertical:
			case FillPattern4.NarrowVertical:
			case FillPattern4.DashedVertical:
				base.Data[8] = 12;
				break;
			case FillPattern4.LightHorizontal:
			case FillPattern4.NarrowHorizontal:
			case FillPattern4.DashedHorizontal:
				base.Data[8] = 11;
				break;
			case FillPattern4.DarkVertical:
				base.Data[8] = 6;
				break;
			case FillPattern4.DarkHorizontal:
				base.Data[8] = 5;
				break;
			case FillPattern4.SmallGrid:
			case FillPattern4.SmallCheckerBoard:
			case FillPattern4.OutlinedDiamond:
				base.Data[8] = 15;
				break;
			case FillPattern4.LargeGrid:
			case FillPattern4.Sphere:
			case FillPattern4.LargeCheckerBoard:
			case FillPattern4.SolidDiamond:
			case FillPattern4.Cross:
				base.Data[8] = 9;
				break;
			case FillPattern4.Trellis:
				base.Data[8] = 10;
				break;
			default:
				break;
			}
		}
	} 
