/*
 * Works out how conditional formatting changes one cell's appearance. EvaluateRules collects every
 * rule whose region has a range containing the cell's row and column, orders them by ascending
 * priority, and evaluates each through EvaluateRule. Matching style results are folded into one
 * CellInfo with MergeBorderProperties, so properties set by earlier rules are kept, while color
 * scale, data bar and icon set entries go into a lookup table. ResolveStyleResult then lays that
 * conditional style over the cell's base style. The other Merge methods repeat the same
 * per-category copy but differ in whether a target property is overwritten, kept when already set,
 * or limited to a range's outer and inner edges.
 */
using System;
using System.Collections;

internal class ConditionalStyleResolver
{
	/// <summary>
	/// Returns a ConditionalStyleResult whose Secondary holds the style to draw. It is the base
	/// style unchanged when there is no context, no result or no conditional style; otherwise it is
	/// the base style with the conditional Primary merged over it. With copyBase true the merge
	/// goes into a fresh CellInfo copied from baseStyle, so the caller's base object is left as it
	/// was. With copyBase false, baseStyle itself is changed in place.
	/// </summary>
	public static ConditionalStyleResult ResolveStyleResult(Workbook4 workbook, EvaluationContext context, CellInfo baseStyle, bool copyBase)
	{
		if (context == null)
		{
			// Without a context no rule can be located, so the base style is passed back as the
			// third constructor argument, with a null style and a null lookup.
			return new ConditionalStyleResult(null, null, baseStyle);
		}
		ConditionalStyleResult result = EvaluateRules(workbook, context);
		// EvaluateRules returns null only for a null context, which is already handled above, so
		// this check is a guard.
		if (result == null)
		{
			return new ConditionalStyleResult(null, null, baseStyle);
		}
		// Primary is null when no matching rule produced a CellInfo. The lookup of color scale,
		// data bar or icon set entries may still be present, and the base style is used unchanged
		// as Secondary.
		if (result.Primary == null)
		{
			result.Secondary = baseStyle;
			return result;
		}
		CellInfo merged = baseStyle;
		CellInfo conditional = result.Primary;
		if (copyBase)
		{
			merged = new CellInfo(workbook.Book());
			merged.CopyFrom(baseStyle);
		}
		// MergeFontProperties overwrites every category the conditional style has set: font,
		// borders, fill, gradient, number format and protection. Conditional values therefore win
		// over the base.
		MergeFontProperties(merged, conditional);
		result.Secondary = merged;
		return result;
	}

	/// <summary>
	/// Copies onto target each property flagged as set in source, overwriting what target holds.
	/// Each category (font, borders, fill, number format, protection) is taken only when source
	/// also reports that category as applied through its matching Is...Applied check. Unlike
	/// MergeFontProperties, this method never touches gradient state.
	/// </summary>
	internal static void MergeStyleProperties(CellInfo target, CellInfo source)
	{
		// Font properties are taken only when source marks the font as both set and applied, and
		// each single property still needs its own flag.
		if (source.IsSet(RecordKind.Font) && source.IsFontApplied())
		{
			if (source.IsSet(RecordKind.FontName))
			{
				// Name and charset are copied together, so the target's character set matches the
				// copied name.
				target.Font().SetName(source.Font().Name(), source.Font().Charset());
			}
			if (source.IsSet(RecordKind.FontSize))
			{
				target.Font().SetSize(source.Font().Size());
			}
			if (source.IsSet(RecordKind.FontColor))
			{
				// The color is copied into the target's own color object rather than assigned.
				// FontColor is then marked, so first-wins merges later see it as set.
				target.Font().Color.CopyFrom(source.Font().Color);
				target.MarkSet(RecordKind.FontColor);
			}
			if (source.IsSet(RecordKind.FontBold))
			{
				target.Font().SetBold(source.Font().IsBold());
			}
			if (source.IsSet(RecordKind.FontItalic))
			{
				target.Font().SetItalic(source.Font().IsItalic());
			}
			if (source.IsSet(RecordKind.FontUnderline))
			{
				target.Font().SetUnderline(source.Font().Underline());
			}
			if (source.IsSet(RecordKind.FontStrikeout))
			{
				target.Font().SetStrikeout(source.Font().IsStrikeout());
			}
			if (source.IsSet(RecordKind.FontScript))
			{
				target.Font().SetScript(source.Font().Script());
			}
		}
		if (source.IsSet(RecordKind.Borders) && source.IsBorderApplied())
		{
			if (source.IsSet(RecordKind.BorderTop))
			{
				// Each side is copied from the same side of source. Sides that source has not set
				// leave the target's border untouched.
				target.Borders().Get(AttributeName.Top).CopyFrom(source.Borders().Get(AttributeName.Top));
				target.MarkSet(RecordKind.BorderTop);
			}
			if (source.IsSet(RecordKind.BorderBottom))
			{
				target.Borders().Get(AttributeName.Bottom).CopyFrom(source.Borders().Get(AttributeName.Bottom));
				target.MarkSet(RecordKind.BorderBottom);
			}
			if (source.IsSet(RecordKind.BorderRight))
			{
				target.Borders().Get(AttributeName.Right).CopyFrom(source.Borders().Get(AttributeName.Right));
				target.MarkSet(RecordKind.BorderRight);
			}
			if (source.IsSet(RecordKind.BorderLeft))
			{
				target.Borders().Get(AttributeName.Left).CopyFrom(source.Borders().Get(AttributeName.Left));
				target.MarkSet(RecordKind.BorderLeft);
			}
			if (source.IsSet(RecordKind.BorderDiagonalUp))
			{
				target.Borders().Get(AttributeName.DiagonalUp).CopyFrom(source.Borders().Get(AttributeName.DiagonalUp));
				target.MarkSet(RecordKind.BorderDiagonalUp);
			}
			if (source.IsSet(RecordKind.BorderDiagonalDown))
			{
				target.Borders().Get(AttributeName.DiagonalDown).CopyFrom(source.Borders().Get(AttributeName.DiagonalDown));
				target.MarkSet(RecordKind.BorderDiagonalDown);
			}
		}
		if (source.IsSet(RecordKind.Fill) && source.IsFillApplied())
		{
			if (source.IsSet(RecordKind.FillPattern))
			{
				target.SetPattern(source.Pattern());
			}
			if (source.IsSet(RecordKind.FillForeColor))
			{
				target.ForeColor.CopyFrom(source.ForeColor);
				target.MarkSet(RecordKind.FillForeColor);
			}
			// This test reads the target pattern after the line above may have copied source's
			// pattern. With no pattern or a solid one, the back color is written as the fore color
			// of a Solid pattern; only other patterns get it as a back color. Example: target
			// pattern None and source back color set, so target becomes Solid with fore color
			// equal to source's back color, and FillForeColor is marked.
			if (source.IsSet(RecordKind.FillBackColor))
			{
				if (target.Pattern() == CellKind5.None || target.Pattern() == CellKind5.Solid)
				{
					target.SetPattern(CellKind5.Solid);
					target.ForeColor.CopyFrom(source.BackColor);
					target.MarkSet(RecordKind.FillForeColor);
				}
				else
				{
					target.BackColor.CopyFrom(source.BackColor);
					target.MarkSet(RecordKind.FillBackColor);
				}
			}
		}
		// Number format, format string and culture are copied separately, all gated by the same
		// number-format applied check.
		if (source.IsSet(RecordKind.NumberFormat) && source.IsNumberFormatApplied())
		{
			target.SetNumberFormat(source.NumberFormat());
		}
		if (source.IsSet(RecordKind.FormatString) && source.IsNumberFormatApplied())
		{
			target.SetFormatString(source.FormatString());
		}
		if (source.IsSet(RecordKind.FormatCulture) && source.IsNumberFormatApplied())
		{
			target.SetFormatCulture(source.FormatCulture());
		}
		// Locked and hidden are copied together as one Protection unit.
		if (source.IsSet(RecordKind.Protection) && source.IsProtectionApplied())
		{
			target.SetLocked(source.IsLocked());
			target.SetHidden(source.IsHidden());
		}
	}

	/// <summary>
	/// Overwrites target with every property flagged in source, without the applied checks of
	/// MergeStyleProperties, and also carries gradient fills. ResolveStyleResult uses it to lay the
	/// conditional style over the base style.
	/// </summary>
	internal static void MergeFontProperties(CellInfo target, CellInfo source)
	{
		if (source.IsSet(RecordKind.Font))
		{
			if (source.IsSet(RecordKind.FontName))
			{
				target.Font().SetName(source.Font().Name(), source.Font().Charset());
			}
			if (source.IsSet(RecordKind.FontSize))
			{
				target.Font().SetSize(source.Font().Size());
			}
			if (source.IsSet(RecordKind.FontColor))
			{
				target.Font().Color.CopyFrom(source.Font().Color);
				target.MarkSet(RecordKind.FontColor);
			}
			if (source.IsSet(RecordKind.FontBold))
			{
				target.Font().SetBold(source.Font().IsBold());
			}
			if (source.IsSet(RecordKind.FontItalic))
			{
				target.Font().SetItalic(source.Font().IsItalic());
			}
			if (source.IsSet(RecordKind.FontUnderline))
			{
				target.Font().SetUnderline(source.Font().Underline());
			}
			if (source.IsSet(RecordKind.FontStrikeout))
			{
				target.Font().SetStrikeout(source.Font().IsStrikeout());
			}
			if (source.IsSet(RecordKind.FontScript))
			{
				target.Font().SetScript(source.Font().Script());
			}
		}
		if (source.IsSet(RecordKind.Borders))
		{
			if (source.IsSet(RecordKind.BorderTop))
			{
				target.Borders().Get(AttributeName.Top).CopyFrom(source.Borders().Get(AttributeName.Top));
				target.MarkSet(RecordKind.BorderTop);
			}
			if (source.IsSet(RecordKind.BorderBottom))
			{
				target.Borders().Get(AttributeName.Bottom).CopyFrom(source.Borders().Get(AttributeName.Bottom));
				target.MarkSet(RecordKind.BorderBottom);
			}
			if (source.IsSet(RecordKind.BorderRight))
			{
				target.Borders().Get(AttributeName.Right).CopyFrom(source.Borders().Get(AttributeName.Right));
				target.MarkSet(RecordKind.BorderRight);
			}
			if (source.IsSet(RecordKind.BorderLeft))
			{
				target.Borders().Get(AttributeName.Left).CopyFrom(source.Borders().Get(AttributeName.Left));
				target.MarkSet(RecordKind.BorderLeft);
			}
			if (source.IsSet(RecordKind.BorderDiagonalUp))
			{
				target.Borders().Get(AttributeName.DiagonalUp).CopyFrom(source.Borders().Get(AttributeName.DiagonalUp));
				target.MarkSet(RecordKind.BorderDiagonalUp);
			}
			if (source.IsSet(RecordKind.BorderDiagonalDown))
			{
				target.Borders().Get(AttributeName.DiagonalDown).CopyFrom(source.Borders().Get(AttributeName.DiagonalDown));
				target.MarkSet(RecordKind.BorderDiagonalDown);
			}
		}
		if (source.IsSet(RecordKind.Fill))
		{
			// A source fill switches off any gradient on target, so target ends with a pattern
			// fill unless source itself carries a gradient, which is handled further down.
			if (target.IsGradient())
			{
				target.SetGradient(false);
			}
			if (source.IsSet(RecordKind.FillPattern))
			{
				target.SetPattern(source.Pattern());
			}
			if (source.IsSet(RecordKind.FillForeColor))
			{
				target.ForeColor.CopyFrom(source.ForeColor);
				target.MarkSet(RecordKind.FillForeColor);
			}
			if (source.IsSet(RecordKind.FillBackColor))
			{
				if (target.Pattern() == CellKind5.None || target.Pattern() == CellKind5.Solid)
				{
					target.SetGradient(false);
					target.SetPattern(CellKind5.Solid);
					target.ForeColor.CopyFrom(source.BackColor);
					target.MarkSet(RecordKind.FillForeColor);
				}
				else
				{
					target.BackColor.CopyFrom(source.BackColor);
					target.MarkSet(RecordKind.FillBackColor);
				}
			}
		}
		// The gradient step runs after the pattern fill and does not depend on the Fill flag, so a
		// source gradient turns target's gradient back on. Its two colors mark both fill color
		// flags, so first-wins merges treat the fill as fully set.
		if (source.IsGradient())
		{
			target.SetGradient(true);
			target.SetGradientStyle(source.GradientStyle());
			target.SetGradientVariant(source.GradientVariant());
			target.SetGradientColor1(source.GradientColor1());
			target.MarkSet(RecordKind.FillForeColor);
			target.SetGradientColor2(source.GradientColor2());
			target.MarkSet(RecordKind.FillBackColor);
		}
		if (source.IsSet(RecordKind.NumberFormat))
		{
			target.SetNumberFormat(source.NumberFormat());
		}
		if (source.IsSet(RecordKind.FormatString))
		{
			target.SetFormatString(source.FormatString());
		}
		if (source.IsSet(RecordKind.FormatCulture))
		{
			target.SetFormatCulture(source.FormatCulture());
		}
		if (source.IsSet(RecordKind.Protection))
		{
			target.SetLocked(source.IsLocked());
			target.SetHidden(source.IsHidden());
		}
	}

	/// <summary>
	/// First-wins merge: each property is copied only when source has it and target has not yet set
	/// it. EvaluateRules calls this in ascending priority order, so a property set by an earlier
	/// rule is not replaced by a later one. Example: rule A sets a top border and rule B sets top
	/// and bottom. The result keeps A's top and takes B's bottom, because MarkSet after A's copy
	/// makes BorderTop count as set.
	/// </summary>
	internal static void MergeBorderProperties(CellInfo target, CellInfo source)
	{
		if (source.IsSet(RecordKind.Font))
		{
			if (source.IsSet(RecordKind.FontName) && !target.IsSet(RecordKind.FontName))
			{
				target.Font().SetName(source.Font().Name(), source.Font().Charset());
			}
			if (source.IsSet(RecordKind.FontSize) && !target.IsSet(RecordKind.FontSize))
			{
				target.Font().SetSize(source.Font().Size());
			}
			if (source.IsSet(RecordKind.FontColor) && !target.IsSet(RecordKind.FontColor))
			{
				target.Font().Color.CopyFrom(source.Font().Color);
				target.MarkSet(RecordKind.FontColor);
			}
			if (source.IsSet(RecordKind.FontBold) && !target.IsSet(RecordKind.FontBold))
			{
				target.Font().SetBold(source.Font().IsBold());
			}
			if (source.IsSet(RecordKind.FontItalic) && !target.IsSet(RecordKind.FontItalic))
			{
				target.Font().SetItalic(source.Font().IsItalic());
			}
			if (source.IsSet(RecordKind.FontUnderline) && !target.IsSet(RecordKind.FontUnderline))
			{
				target.Font().SetUnderline(source.Font().Underline());
			}
			if (source.IsSet(RecordKind.FontStrikeout) && !target.IsSet(RecordKind.FontStrikeout))
			{
				target.Font().SetStrikeout(source.Font().IsStrikeout());
			}
			if (source.IsSet(RecordKind.FontScript) && !target.IsSet(RecordKind.FontScript))
			{
				target.Font().SetScript(source.Font().Script());
			}
		}
		if (source.IsSet(RecordKind.Borders))
		{
			if (source.IsSet(RecordKind.BorderTop) && !target.IsSet(RecordKind.BorderTop))
			{
				target.Borders().Get(AttributeName.Top).CopyFrom(source.Borders().Get(AttributeName.Top));
				target.MarkSet(RecordKind.BorderTop);
			}
			if (source.IsSet(RecordKind.BorderBottom) && !target.IsSet(RecordKind.BorderBottom))
			{
				target.Borders().Get(AttributeName.Bottom).CopyFrom(source.Borders().Get(AttributeName.Bottom));
				target.MarkSet(RecordKind.BorderBottom);
			}
			if (source.IsSet(RecordKind.BorderRight) && !target.IsSet(RecordKind.BorderRight))
			{
				target.Borders().Get(AttributeName.Right).CopyFrom(source.Borders().Get(AttributeName.Right));
				target.MarkSet(RecordKind.BorderRight);
			}
			if (source.IsSet(RecordKind.BorderLeft) && !target.IsSet(RecordKind.BorderLeft))
			{
				target.Borders().Get(AttributeName.Left).CopyFrom(source.Borders().Get(AttributeName.Left));
				target.MarkSet(RecordKind.BorderLeft);
			}
			if (source.IsSet(RecordKind.BorderDiagonalUp) && !target.IsSet(RecordKind.BorderDiagonalUp))
			{
				target.Borders().Get(AttributeName.DiagonalUp).CopyFrom(source.Borders().Get(AttributeName.DiagonalUp));
				target.MarkSet(RecordKind.BorderDiagonalUp);
			}
			if (source.IsSet(RecordKind.BorderDiagonalDown) && !target.IsSet(RecordKind.BorderDiagonalDown))
			{
				target.Borders().Get(AttributeName.DiagonalDown).CopyFrom(source.Borders().Get(AttributeName.DiagonalDown));
				target.MarkSet(RecordKind.BorderDiagonalDown);
			}
		}
		if (source.IsSet(RecordKind.Fill))
		{
			if (source.IsSet(RecordKind.FillPattern) && !target.IsSet(RecordKind.FillPattern))
			{
				target.SetPattern(source.Pattern());
			}
			if (source.IsSet(RecordKind.FillForeColor) && !target.IsSet(RecordKind.FillForeColor))
			{
				target.ForeColor.CopyFrom(source.ForeColor);
				target.MarkSet(RecordKind.FillForeColor);
			}
			if (source.IsSet(RecordKind.FillBackColor))
			{
				// With no pattern or a solid one, the back color lands in the fore color slot, so
				// it is skipped when a fore color is already set. With other patterns it is
				// skipped when a back color is already set.
				if (target.Pattern() == CellKind5.None || target.Pattern() == CellKind5.Solid)
				{
					if (!target.IsSet(RecordKind.FillForeColor))
					{
						target.SetGradient(false);
						target.SetPattern(CellKind5.Solid);
						target.ForeColor.CopyFrom(source.BackColor);
						target.MarkSet(RecordKind.FillForeColor);
					}
				}
				else if (!target.IsSet(RecordKind.FillBackColor))
				{
					target.BackColor.CopyFrom(source.BackColor);
					target.MarkSet(RecordKind.FillBackColor);
				}
			}
		}
		// Gradients are not first-wins. Any source with a gradient replaces target's gradient
		// settings and marks both fill colors as set.
		if (source.IsGradient())
		{
			target.SetGradient(true);
			target.SetGradientStyle(source.GradientStyle());
			target.SetGradientVariant(source.GradientVariant());
			target.SetGradientColor1(source.GradientColor1());
			target.MarkSet(RecordKind.FillForeColor);
			target.SetGradientColor2(source.GradientColor2());
			target.MarkSet(RecordKind.FillBackColor);
		}
		if (source.IsSet(RecordKind.NumberFormat) && !target.IsSet(RecordKind.NumberFormat))
		{
			target.SetNumberFormat(source.NumberFormat());
		}
		if (source.IsSet(RecordKind.FormatString) && !target.IsSet(RecordKind.FormatString))
		{
			target.SetFormatString(source.FormatString());
		}
		if (source.IsSet(RecordKind.FormatCulture) && !target.IsSet(RecordKind.FormatCulture))
		{
			target.SetFormatCulture(source.FormatCulture());
		}
		// Protection is checked on target as one flag, not separately for locked and hidden.
		if (source.IsSet(RecordKind.Protection) && !target.IsSet(RecordKind.Protection))
		{
			target.SetLocked(source.IsLocked());
			target.SetHidden(source.IsHidden());
		}
	}

	/// <summary>
	/// Mixed merge of source into target. Font properties and the fill fore color are taken only
	/// when target has not set them. Font color is taken when target has no font yet, or when its
	/// font color equals the reference style's font color, so a color still shared with reference
	/// is treated as replaceable. Borders, fill pattern, fill back color, gradient, number format
	/// and protection always overwrite.
	/// </summary>
	internal static void MergeCellStyles(CellInfo target, CellInfo source, CellInfo reference)
	{
		if (source.IsSet(RecordKind.Font))
		{
			if (source.IsSet(RecordKind.FontName) && !target.IsSet(RecordKind.FontName))
			{
				target.Font().SetName(source.Font().Name(), source.Font().Charset());
			}
			if (source.IsSet(RecordKind.FontSize) && !target.IsSet(RecordKind.FontSize))
			{
				target.Font().SetSize(source.Font().Size());
			}
			// FontIfCreated can return null, and null counts as no font color chosen on target.
			if (source.IsSet(RecordKind.FontColor) && (target.FontIfCreated() == null || target.FontIfCreated().Color.IsSameAs(reference.Font().Color)))
			{
				target.Font().Color.CopyFrom(source.Font().Color);
				target.MarkSet(RecordKind.FontColor);
			}
			if (source.IsSet(RecordKind.FontBold) && !target.IsSet(RecordKind.FontBold))
			{
				target.Font().SetBold(source.Font().IsBold());
			}
			if (source.IsSet(RecordKind.FontItalic) && !target.IsSet(RecordKind.FontItalic))
			{
				target.Font().SetItalic(source.Font().IsItalic());
			}
			if (source.IsSet(RecordKind.FontUnderline) && !target.IsSet(RecordKind.FontUnderline))
			{
				target.Font().SetUnderline(source.Font().Underline());
			}
			if (source.IsSet(RecordKind.FontStrikeout) && !target.IsSet(RecordKind.FontStrikeout))
			{
				target.Font().SetStrikeout(source.Font().IsStrikeout());
			}
			if (source.IsSet(RecordKind.FontScript) && !target.IsSet(RecordKind.FontScript))
			{
				target.Font().SetScript(source.Font().Script());
			}
		}
		// Unlike the font part of this method, borders always overwrite.
		if (source.IsSet(RecordKind.Borders))
		{
			if (source.IsSet(RecordKind.BorderTop))
			{
				target.Borders().Get(AttributeName.Top).CopyFrom(source.Borders().Get(AttributeName.Top));
				target.MarkSet(RecordKind.BorderTop);
			}
			if (source.IsSet(RecordKind.BorderBottom))
			{
				target.Borders().Get(AttributeName.Bottom).CopyFrom(source.Borders().Get(AttributeName.Bottom));
				target.MarkSet(RecordKind.BorderBottom);
			}
			if (source.IsSet(RecordKind.BorderRight))
			{
				target.Borders().Get(AttributeName.Right).CopyFrom(source.Borders().Get(AttributeName.Right));
				target.MarkSet(RecordKind.BorderRight);
			}
			if (source.IsSet(RecordKind.BorderLeft))
			{
				target.Borders().Get(AttributeName.Left).CopyFrom(source.Borders().Get(AttributeName.Left));
				target.MarkSet(RecordKind.BorderLeft);
			}
			if (source.IsSet(RecordKind.BorderDiagonalUp))
			{
				target.Borders().Get(AttributeName.DiagonalUp).CopyFrom(source.Borders().Get(AttributeName.DiagonalUp));
				target.MarkSet(RecordKind.BorderDiagonalUp);
			}
			if (source.IsSet(RecordKind.BorderDiagonalDown))
			{
				target.Borders().Get(AttributeName.DiagonalDown).CopyFrom(source.Borders().Get(AttributeName.DiagonalDown));
				target.MarkSet(RecordKind.BorderDiagonalDown);
			}
		}
		// The pattern always overwrites, while the fore color below is first-wins.
		if (source.IsSet(RecordKind.Fill))
		{
			if (source.IsSet(RecordKind.FillPattern))
			{
				target.SetPattern(source.Pattern());
			}
			if (source.IsSet(RecordKind.FillForeColor) && !target.IsSet(RecordKind.FillForeColor))
			{
				target.ForeColor.CopyFrom(source.ForeColor);
				target.MarkSet(RecordKind.FillForeColor);
			}
			if (source.IsSet(RecordKind.FillBackColor))
			{
				// The pattern may have just been overwritten from source, so this test sees
				// source's pattern whenever source set one.
				if (target.Pattern() == CellKind5.None || target.Pattern() == CellKind5.Solid)
				{
					target.SetGradient(false);
					target.SetPattern(CellKind5.Solid);
					target.ForeColor.CopyFrom(source.BackColor);
					target.MarkSet(RecordKind.FillForeColor);
				}
				else
				{
					target.BackColor.CopyFrom(source.BackColor);
					target.MarkSet(RecordKind.FillBackColor);
				}
			}
		}
		if (source.IsGradient())
		{
			target.SetGradient(true);
			target.SetGradientStyle(source.GradientStyle());
			target.SetGradientVariant(source.GradientVariant());
			target.SetGradientColor1(source.GradientColor1());
			target.MarkSet(RecordKind.FillForeColor);
			target.SetGradientColor2(source.GradientColor2());
			target.MarkSet(RecordKind.FillBackColor);
		}
		if (source.IsSet(RecordKind.NumberFormat))
		{
			target.SetNumberFormat(source.NumberFormat());
		}
		if (source.IsSet(RecordKind.FormatString))
		{
			target.SetFormatString(source.FormatString());
		}
		if (source.IsSet(RecordKind.FormatCulture))
		{
			target.SetFormatCulture(source.FormatCulture());
		}
		if (source.IsSet(RecordKind.Protection))
		{
			target.SetLocked(source.IsLocked());
			target.SetHidden(source.IsHidden());
		}
	}

	/// <summary>
	/// Overwrites target with source's font and fill, and copies borders only onto the sides named
	/// by edges. For each side it records in sources, keyed by AttributeName, which source kind
	/// supplied it, stored as an int. Number format, protection and gradients are not copied.
	/// </summary>
	internal static void MergeIndexedProperties(CellInfo target, CellInfo source, EdgeInfo edges, StyleSource sourceKind, System.Collections.Hashtable sources)
	{
		if (source.IsSet(RecordKind.Font))
		{
			if (source.IsSet(RecordKind.FontName))
			{
				target.Font().SetName(source.Font().Name(), source.Font().Charset());
			}
			if (source.IsSet(RecordKind.FontSize))
			{
				target.Font().SetSize(source.Font().Size());
			}
			if (source.IsSet(RecordKind.FontColor))
			{
				target.Font().Color.CopyFrom(source.Font().Color);
				target.MarkSet(RecordKind.FontColor);
			}
			if (source.IsSet(RecordKind.FontBold))
			{
				target.Font().SetBold(source.Font().IsBold());
			}
			if (source.IsSet(RecordKind.FontItalic))
			{
				target.Font().SetItalic(source.Font().IsItalic());
			}
			if (source.IsSet(RecordKind.FontUnderline))
			{
				target.Font().SetUnderline(source.Font().Underline());
			}
			if (source.IsSet(RecordKind.FontStrikeout))
			{
				target.Font().SetStrikeout(source.Font().IsStrikeout());
			}
			if (source.IsSet(RecordKind.FontScript))
			{
				target.Font().SetScript(source.Font().Script());
			}
		}
		if (source.IsSet(RecordKind.Borders))
		{
			// An outer side takes the source's border for the same side.
			if (source.IsSet(RecordKind.BorderTop) && edges.OuterTop)
			{
				target.Borders().Get(AttributeName.Top).CopyFrom(source.Borders().Get(AttributeName.Top));
				sources[AttributeName.Top] = (int)sourceKind;
				target.MarkSet(RecordKind.BorderTop);
			}
			if (source.IsSet(RecordKind.BorderBottom) && edges.OuterBottom)
			{
				target.Borders().Get(AttributeName.Bottom).CopyFrom(source.Borders().Get(AttributeName.Bottom));
				sources[AttributeName.Bottom] = (int)sourceKind;
				target.MarkSet(RecordKind.BorderBottom);
			}
			if (source.IsSet(RecordKind.BorderRight) && edges.OuterRight)
			{
				target.Borders().Get(AttributeName.Right).CopyFrom(source.Borders().Get(AttributeName.Right));
				sources[AttributeName.Right] = (int)sourceKind;
				target.MarkSet(RecordKind.BorderRight);
			}
			if (source.IsSet(RecordKind.BorderLeft) && edges.OuterLeft)
			{
				target.Borders().Get(AttributeName.Left).CopyFrom(source.Borders().Get(AttributeName.Left));
				sources[AttributeName.Left] = (int)sourceKind;
				target.MarkSet(RecordKind.BorderLeft);
			}
			// InnerVertical is used only for a left or right side that is an inner edge and not
			// also an outer edge, so it never replaces a border applied as an outer side above.
			// Example: with OuterRight and InnerLeft true, the right side takes source's Right
			// border and the left side takes InnerVertical.
			if (source.Borders().InnerVertical() != null)
			{
				if (edges.InnerRight && !edges.OuterRight)
				{
					target.Borders().Get(AttributeName.Right).CopyFrom(source.Borders().InnerVertical());
					sources[AttributeName.Right] = (int)sourceKind;
					target.MarkSet(RecordKind.BorderRight);
				}
				if (edges.InnerLeft && !edges.OuterLeft)
				{
					target.Borders().Get(AttributeName.Left).CopyFrom(source.Borders().InnerVertical());
					sources[AttributeName.Left] = (int)sourceKind;
					target.MarkSet(RecordKind.BorderLeft);
				}
			}
			// InnerHorizontal is applied the same way to top and bottom sides that are inner but
			// not outer edges.
			if (source.Borders().InnerHorizontal() != null)
			{
				if (edges.InnerTop && !edges.OuterTop)
				{
					target.Borders().Get(AttributeName.Top).CopyFrom(source.Borders().InnerHorizontal());
					sources[AttributeName.Top] = (int)sourceKind;
					target.MarkSet(RecordKind.BorderTop);
				}
				if (edges.InnerBottom && !edges.OuterBottom)
				{
					target.Borders().Get(AttributeName.Bottom).CopyFrom(source.Borders().InnerHorizontal());
					sources[AttributeName.Bottom] = (int)sourceKind;
					target.MarkSet(RecordKind.BorderBottom);
				}
			}
		}
		if (source.IsSet(RecordKind.Fill))
		{
			if (source.IsSet(RecordKind.FillPattern))
			{
				target.SetPattern(source.Pattern());
			}
			if (source.IsSet(RecordKind.FillForeColor))
			{
				target.ForeColor.CopyFrom(source.ForeColor);
				target.MarkSet(RecordKind.FillForeColor);
			}
			if (source.IsSet(RecordKind.FillBackColor))
			{
				if (target.Pattern() == CellKind5.None || target.Pattern() == CellKind5.Solid)
				{
					target.SetPattern(CellKind5.Solid);
					target.ForeColor.CopyFrom(source.BackColor);
					target.MarkSet(RecordKind.FillForeColor);
					// The return ends the method once the back color has gone into the fore color
					// slot. It is already the last step, so nothing after it is skipped.
					return;
				}
				target.BackColor.CopyFrom(source.BackColor);
				target.MarkSet(RecordKind.FillBackColor);
			}
		}
	}

	/// <summary>
	/// Same edge-limited merge as MergeIndexedProperties, but it records the caller's integer index
	/// for each side. It also copies number format, format string and culture; protection and
	/// gradients are not copied.
	/// </summary>
	internal static void MergeIndexedValues(CellInfo target, CellInfo source, EdgeInfo edges, int sourceIndex, System.Collections.Hashtable sources)
	{
		if (source.IsSet(RecordKind.Font))
		{
			if (source.IsSet(RecordKind.FontName))
			{
				target.Font().SetName(source.Font().Name(), source.Font().Charset());
			}
			if (source.IsSet(RecordKind.FontSize))
			{
				target.Font().SetSize(source.Font().Size());
			}
			if (source.IsSet(RecordKind.FontColor))
			{
				target.Font().Color.CopyFrom(source.Font().Color);
				target.MarkSet(RecordKind.FontColor);
			}
			if (source.IsSet(RecordKind.FontBold))
			{
				target.Font().SetBold(source.Font().IsBold());
			}
			if (source.IsSet(RecordKind.FontItalic))
			{
				target.Font().SetItalic(source.Font().IsItalic());
			}
			if (source.IsSet(RecordKind.FontUnderline))
			{
				target.Font().SetUnderline(source.Font().Underline());
			}
			if (source.IsSet(RecordKind.FontStrikeout))
			{
				target.Font().SetStrikeout(source.Font().IsStrikeout());
			}
			if (source.IsSet(RecordKind.FontScript))
			{
				target.Font().SetScript(source.Font().Script());
			}
		}
		if (source.IsSet(RecordKind.Borders))
		{
			if (source.IsSet(RecordKind.BorderTop) && edges.OuterTop)
			{
				target.Borders().Get(AttributeName.Top).CopyFrom(source.Borders().Get(AttributeName.Top));
				sources[AttributeName.Top] = sourceIndex;
				target.MarkSet(RecordKind.BorderTop);
			}
			if (source.IsSet(RecordKind.BorderBottom) && edges.OuterBottom)
			{
				target.Borders().Get(AttributeName.Bottom).CopyFrom(source.Borders().Get(AttributeName.Bottom));
				sources[AttributeName.Bottom] = sourceIndex;
				target.MarkSet(RecordKind.BorderBottom);
			}
			if (source.IsSet(RecordKind.BorderRight) && edges.OuterRight)
			{
				target.Borders().Get(AttributeName.Right).CopyFrom(source.Borders().Get(AttributeName.Right));
				sources[AttributeName.Right] = sourceIndex;
				target.MarkSet(RecordKind.BorderRight);
			}
			if (source.IsSet(RecordKind.BorderLeft) && edges.OuterLeft)
			{
				target.Borders().Get(AttributeName.Left).CopyFrom(source.Borders().Get(AttributeName.Left));
				sources[AttributeName.Left] = sourceIndex;
				target.MarkSet(RecordKind.BorderLeft);
			}
			if (source.Borders().InnerVertical() != null)
			{
				if (edges.InnerRight && !edges.OuterRight)
				{
					target.Borders().Get(AttributeName.Right).CopyFrom(source.Borders().InnerVertical());
					sources[AttributeName.Right] = sourceIndex;
					target.MarkSet(RecordKind.BorderRight);
				}
				if (edges.InnerLeft && !edges.OuterLeft)
				{
					target.Borders().Get(AttributeName.Left).CopyFrom(source.Borders().InnerVertical());
					sources[AttributeName.Left] = sourceIndex;
					target.MarkSet(RecordKind.BorderLeft);
				}
			}
			if (source.Borders().InnerHorizontal() != null)
			{
				if (edges.InnerTop && !edges.OuterTop)
				{
					target.Borders().Get(AttributeName.Top).CopyFrom(source.Borders().InnerHorizontal());
					sources[AttributeName.Top] = sourceIndex;
					target.MarkSet(RecordKind.BorderTop);
				}
				if (edges.InnerBottom && !edges.OuterBottom)
				{
					target.Borders().Get(AttributeName.Bottom).CopyFrom(source.Borders().InnerHorizontal());
					sources[AttributeName.Bottom] = sourceIndex;
					target.MarkSet(RecordKind.BorderBottom);
				}
			}
		}
		if (source.IsSet(RecordKind.Fill))
		{
			if (source.IsSet(RecordKind.FillPattern))
			{
				target.SetPattern(source.Pattern());
			}
			if (source.IsSet(RecordKind.FillForeColor))
			{
				target.ForeColor.CopyFrom(source.ForeColor);
				target.MarkSet(RecordKind.FillForeColor);
			}
			if (source.IsSet(RecordKind.FillBackColor))
			{
				if (target.Pattern() == CellKind5.None || target.Pattern() == CellKind5.Solid)
				{
					target.SetPattern(CellKind5.Solid);
					target.ForeColor.CopyFrom(source.BackColor);
					target.MarkSet(RecordKind.FillForeColor);
				}
				else
				{
					target.BackColor.CopyFrom(source.BackColor);
					target.MarkSet(RecordKind.FillBackColor);
				}
			}
		}
		if (source.IsSet(RecordKind.NumberFormat))
		{
			target.SetNumberFormat(source.NumberFormat());
		}
		if (source.IsSet(RecordKind.FormatString))
		{
			target.SetFormatString(source.FormatString());
		}
		if (source.IsSet(RecordKind.FormatCulture))
		{
			target.SetFormatCulture(source.FormatCulture());
		}
	}

	/// <summary>
	/// Returns the first region record, in RegionTable order, that has a range whose rows and
	/// columns contain the context cell. Bounds are inclusive on both ends. The result is null for
	/// a null context or when no range contains the cell. Example: a range of columns 2 to 4 and
	/// rows 10 to 12 matches a cell at column 4, row 10.
	/// </summary>
	internal static CellRecord2 FindMatchingEntries(Workbook4 workbook, EvaluationContext context)
	{
		if (context == null)
		{
			return null;
		}
		RegionTable regions = workbook.Regions();
		for (int i = 0; i < regions.Count; i++)
		{
			CellRecord2 record = regions.GetRecord(i);
			for (int j = 0; j < record.Ranges.Count; j++)
			{
				CellBounds bounds = (CellBounds)record.Ranges[j];
				// A range is skipped when the cell lies to its left, to its right, above it or
				// below it.
				if (bounds.FirstColumn > context.Column() || bounds.LastColumn < context.Column() || bounds.FirstRow > context.Row() || bounds.LastRow < context.Row())
				{
					continue;
				}
				return record;
			}
		}
		return null;
	}

	/// <summary>
	/// Builds a new list ordered by ascending Priority by inserting each rule before the first
	/// entry with a strictly greater priority, so equal priorities keep their input order. Example:
	/// priorities 2, 1, 2 give 1, 2, 2, with the two 2s in their original order. The input list is
	/// not modified, and the cost grows with the square of the count.
	/// </summary>
	internal static System.Collections.ArrayList SortedInsertAll(System.Collections.ArrayList rules)
	{
		System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
		for (int i = 0; i < rules.Count; i++)
		{
			FormatRule rule = (FormatRule)rules[i];
			bool inserted = false;
			for (int j = 0; j < arrayList.Count; j++)
			{
				FormatRule existing = (FormatRule)arrayList[j];
				if (existing.Priority() > rule.Priority())
				{
					arrayList.Insert(j, rule);
					inserted = true;
					break;
				}
			}
			if (!inserted)
			{
				arrayList.Add(rule);
			}
		}
		return arrayList;
	}

	/// <summary>
	/// Collects rules from every region containing the cell, evaluates them in priority order, and
	/// returns the merged style together with the lookup of style entries.
	/// </summary>
	private static ConditionalStyleResult EvaluateRules(Workbook4 workbook, EvaluationContext context)
	{
		if (context == null)
		{
			return null;
		}
		RegionTable regions = workbook.Regions();
		// One ValueSet with caching enabled is shared by every rule evaluated for this cell,
		// including the ones handed to color scale, data bar and icon set entries.
		ValueSet values = workbook.Book().CreateValueSet();
		values.SetCacheEnabled(true);
		CellInfo style = null;
		System.Collections.ArrayList rules = new System.Collections.ArrayList();
		System.Collections.Hashtable lookup = new System.Collections.Hashtable();
		for (int i = 0; i < regions.Count; i++)
		{
			CellRecord2 record = regions.GetRecord(i);
			for (int j = 0; j < record.Ranges.Count; j++)
			{
				CellBounds bounds = (CellBounds)record.Ranges[j];
				if (bounds.FirstColumn > context.Column() || bounds.LastColumn < context.Column() || bounds.FirstRow > context.Row() || bounds.LastRow < context.Row())
				{
					continue;
				}
				rules.AddRange(record.Rules());
				// Stopping at the first containing range means a region's rules are added once,
				// even when several of its ranges contain the cell.
				break;
			}
		}
		if (rules.Count <= 0)
		{
			// With no rules, the method still returns a non-null result, holding a null style and
			// an empty lookup.
			return new ConditionalStyleResult(style, lookup, null);
		}
		System.Collections.ArrayList sorted = SortedInsertAll(rules);
		for (int k = 0; k < sorted.Count; k++)
		{
			FormatRule rule = (FormatRule)sorted[k];
			CellRecord2 owner = rule.Record;
			CellBounds bounds = default(CellBounds);
			// Finds the owner's range that contains the cell and uses it as the bounds for
			// evaluating the rule. If none contains the cell, bounds ends as the last range
			// checked, or stays default when the owner has no ranges.
			for (int m = 0; m < owner.Ranges.Count; m++)
			{
				bounds = (CellBounds)owner.Ranges[m];
				if (bounds.FirstColumn <= context.Column() && bounds.LastColumn >= context.Column() && bounds.FirstRow <= context.Row() && bounds.LastRow >= context.Row())
				{
					break;
				}
			}
			object value = EvaluateRule(workbook, context, rule, values, bounds);
			// Null means the rule does not apply to this cell.
			if (value == null)
			{
				continue;
			}
			// Only CellInfo results are merged into the style. Other non-null results are style
			// entries handled below.
			bool isStyle = value is CellInfo;
			if (isStyle)
			{
				if (style == null)
				{
					style = new CellInfo(workbook.Book());
				}
				// Rules arrive with the lowest Priority first, so the first-wins merge keeps each
				// property from the earliest rule that set it.
				MergeBorderProperties(style, (CellInfo)value);
			}
			// A stop-if-true rule that applied ends evaluation. A style rule returns only the
			// merged style. Any other value returns only the lookup, with that value added under
			// its ToString key if absent, so no style merged from earlier rules is returned in
			// that case.
			if (rule.StopIfTrue())
			{
				if (isStyle)
				{
					return new ConditionalStyleResult(style, null, null);
				}
				if (!lookup.ContainsKey(value.ToString()))
				{
					lookup[value.ToString()] = value;
				}
				return new ConditionalStyleResult(null, lookup, null);
			}
			if (isStyle)
			{
				continue;
			}
			StyleEntry entry = (StyleEntry)value;
			// A color scale is dropped once earlier rules have set a fill on the merged style.
			if (style != null && style.IsSet(RecordKind.Fill) && entry is ColorScaleStyle)
			{
				continue;
			}
			if (entry == null)
			{
				continue;
			}
			// Color scale, data bar and icon set entries are each stored under a key from
			// RecordTableEnumerator.b only when that key is not yet present. The first such entry
			// in priority order is therefore kept.
			if (entry is ColorScaleStyle && !lookup.Contains(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9)))
			{
				lookup[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9)] = entry;
				continue;
			}
			if (entry is DataBarStyle && !lookup.Contains(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9)))
			{
				lookup[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9)] = entry;
				continue;
			}
			if (entry is IconSetStyle && !lookup.Contains(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9)))
			{
				lookup[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9)] = entry;
			}
		}
		return new ConditionalStyleResult(style, lookup, null);
	}

	/// <summary>
	/// Normalizes the cell value for comparison. An Int32 becomes a double, a string that
	/// TextHelper.IsNumber accepts is parsed with ValueConverter2.ParseNumber, and null or any
	/// other type passes through. Example: int 5 becomes 5.0.
	/// </summary>
	private static object GetCellValue(EvaluationContext context)
	{
		object obj = context.Value();
		if (obj == null)
		{
			return obj;
		}
		// Only Int32 is converted; other numeric types such as double are returned as they are.
		System.TypeCode typeCode = System.Type.GetTypeCode(obj.GetType());
		if (typeCode == System.TypeCode.Int32)
		{
			obj = (double)(int)obj;
			return obj;
		}
		if (typeCode == System.TypeCode.String && TextHelper.IsNumber((string)obj))
		{
			return ValueConverter2.ParseNumber((string)obj);
		}
		return obj;
	}

	/// <summary>
	/// Tests the cell value against two bounds that may be given in either order. The bounds are
	/// first compared with each other, and when that comparison is false they are swapped so first
	/// holds the lower one. Example: bounds 10 and 5 for a cell value of 7 are swapped to 5 and 10
	/// before the two checks.
	/// </summary>
	private static bool IsBetween(string op, object first, object second, EvaluationContext context, bool date1904)
	{
		object cellValue = GetCellValue(context);
		object ordered = CellValueComparer.CompareValuesDefault(first, second, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), date1904);
		// A null or non-bool result from any comparison makes the whole test false.
		if (ordered == null)
		{
			return false;
		}
		if (!(ordered is bool))
		{
			return false;
		}
		if (!(bool)ordered)
		{
			object swap = first;
			first = second;
			second = swap;
		}
		// lower compares the low bound with the cell value, and upper compares the cell value with
		// the high bound, both using the same operator string.
		object lower = CellValueComparer.CompareValuesDefault(first, cellValue, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), date1904);
		object upper = CellValueComparer.CompareValuesDefault(cellValue, second, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), date1904);
		if (lower == null || upper == null)
		{
			return false;
		}
		if (!(lower is bool) || !(upper is bool))
		{
			return false;
		}
		// The operator string chooses between requiring both checks true and requiring at least
		// one false. Any other operator, or a null one, gives false.
		string text = op;
		if (text == null)
		{
			return false;
		}
		if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7))
		{
			return (bool)lower && (bool)upper;
		}
		if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7))
		{
			return !(bool)lower || !(bool)upper;
		}
		return false;
	}

	/// <summary>
	/// Compares the normalized cell value, as the left side, with the operand, using the operator
	/// string and the workbook's 1904 date setting. Only a bool true result counts as a match.
	/// </summary>
	private static bool CompareWithCell(string op, object operand, EvaluationContext context, bool date1904)
	{
		object obj = CellValueComparer.CompareValuesDefault(GetCellValue(context), operand, op, date1904);
		if (obj == null)
		{
			return false;
		}
		if (!(obj is bool))
		{
			return false;
		}
		return (bool)obj;
	}

	/// <summary>
	/// Returns what a rule contributes to the cell, or null when it does not apply. Color scale,
	/// data bar and icon set rules with a definition return a new entry built on the shared
	/// ValueSet and the range bounds. Cell value rules compare the cell against Formula1, or
	/// against Formula1 and Formula2, and return rule.Format on a match. Every other kind evaluates
	/// Formula1 as a condition and returns rule.Format when it converts to true.
	/// </summary>
	private static object EvaluateRule(Workbook4 workbook, EvaluationContext context, FormatRule rule, ValueSet values, CellBounds bounds)
	{
		// Prepare is called on every evaluation, before Kind or any formula is read.
		rule.Prepare();
		RuleKind kind = rule.Kind;
		if (kind == RuleKind.CellValue || kind == RuleKind.ColorScale || kind == RuleKind.DataBar || kind == RuleKind.IconSet)
		{
			if (kind == RuleKind.IconSet && rule.IconSet() != null)
			{
				return new IconSetStyle(rule.IconSet(), values, context, bounds);
			}
			if (kind == RuleKind.DataBar && rule.DataBar() != null)
			{
				return new DataBarStyle(rule.DataBar(), values, context, bounds);
			}
			if (kind == RuleKind.ColorScale && rule.ColorScale() != null)
			{
				return new ColorScaleStyle(rule.ColorScale(), values, context, bounds);
			}
			// Color scale, data bar and icon set rules without a definition also reach these
			// checks. Any rule here without an operator or without a first formula cannot be
			// compared and does not apply.
			if (rule.Operator() == BlockKind.None)
			{
				return null;
			}
			if (rule.Formula1() == null)
			{
				return null;
			}
			string op = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19);
			bool singleOperand = true;
			// The switch sets the operator string and whether one formula or two are used. Between
			// and NotBetween take two, for a range test; the rest take one, for a single
			// comparison.
			switch (rule.Operator())
			{
			case BlockKind.Between:
				op = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19);
				singleOperand = false;
				break;
			case BlockKind.Equal:
				singleOperand = true;
				break;
			case BlockKind.GreaterOrEqual:
				op = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19);
				singleOperand = true;
				break;
			case BlockKind.GreaterThan:
				op = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19);
				singleOperand = true;
				break;
			case BlockKind.LessOrEqual:
				op = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19);
				singleOperand = true;
				break;
			case BlockKind.LessThan:
				op = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19);
				singleOperand = true;
				break;
			case BlockKind.None:
				return false;
			case BlockKind.NotBetween:
				op = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19);
				singleOperand = false;
				break;
			case BlockKind.NotEqual:
				op = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19);
				singleOperand = true;
				break;
			default:
				return false;
			}
			if (singleOperand)
			{
				// Formula1 is parsed in the cell's context and evaluated through the shared
				// ValueSet, which has caching enabled above.
				FormulaNode node = workbook.Book().FormulaParser().Parse(context, rule.Formula1(), -1);
				object operand = values.Evaluate(node, context);
				if (!CompareWithCell(op, operand, context, workbook.Book().Settings().Options().IsDate1904()))
				{
					return null;
				}
				return rule.Format;
			}
			// Both bounds are evaluated before IsBetween runs. IsBetween orders them itself, so
			// Formula1 need not be the smaller bound.
			FormulaNode lowerNode = workbook.Book().FormulaParser().Parse(context, rule.Formula1(), -1);
			object lower = values.Evaluate(lowerNode, context);
			FormulaNode upperNode = workbook.Book().FormulaParser().Parse(context, rule.Formula2(), -1);
			object upper = values.Evaluate(upperNode, context);
			if (!IsBetween(op, lower, upper, context, workbook.Book().Settings().Options().IsDate1904()))
			{
				return null;
			}
			return rule.Format;
		}
		// Any other kind is a formula condition. It applies only when Formula1 parses, evaluates
		// to a non-null value, and ValueConverter.ToBoolean turns that value into true. A null,
		// non-bool or false result means the rule does not apply.
		if (rule.Formula1() == null)
		{
			return null;
		}
		FormulaNode formula = workbook.Book().FormulaParser().Parse(context, rule.Formula1(), -1);
		object result = null;
		if (formula != null)
		{
			result = values.Evaluate(formula, context);
			if (result != null)
			{
				result = ValueConverter.ToBoolean(result, workbook.Book().Settings().Options().IsDate1904());
			}
		}
		if (result == null)
		{
			return null;
		}
		if (!(result is bool))
		{
			return null;
		}
		if (!(bool)result)
		{
			return null;
		}
		return rule.Format;
	}
}
