/*
 * Works out which formatting rules apply to one cell and turns them into a style plus a set of
 * painters, and copies or merges flagged style properties between CellStyle5 objects.
 * FindOrCreateRecord calls EvaluateRecords, which does four things: it scans the context's row
 * list for tables whose ranges contain the cell, gathers their rules, orders them with
 * SortItemsByOrder, and evaluates each one through EvaluateRule. EvaluateRule returns either the
 * rule's style or a new renderer. Style results are folded into one accumulated style by
 * MergeRecordProperties, renderers are kept in a hashtable, and the merged style is then laid over
 * a base style with CopyRecordFormatting. The copy and merge helpers only transfer properties
 * whose modified flags are set on the source.
 */
using System;
using System.Collections;

internal partial class CellWriter4
{
	/// <summary>
	/// Returns the style to use for a cell, together with any painters. If the cell is null or
	/// evaluation yields nothing, the result carries baseStyle unchanged. If copyBase is true, the
	/// rule style is applied to a fresh clone of baseStyle, so the caller's object stays untouched.
	/// If copyBase is false, baseStyle itself is modified in place and returned as the result's
	/// Style.
	/// </summary>
	public static RecordResult FindOrCreateRecord(WorkbookContext context, CellValue8 cell, CellStyle5 baseStyle, bool copyBase)
	{
		if (cell == null)
		{
			return new RecordResult(null, null, baseStyle);
		}
		// EvaluateRecords also collects renderer painters, and those stay in the returned result
		// even when no style came out of the rules.
		RecordResult result = EvaluateRecords(context, cell);
		if (result == null)
		{
			return new RecordResult(null, null, baseStyle);
		}
		// Format holds the style merged from matching rules. It is null when no rule produced a
		// style, for example when every match was a renderer, and in that case baseStyle is used
		// as is.
		if (result.Format == null)
		{
			result.Style = baseStyle;
			return result;
		}
		CellStyle5 target = baseStyle;
		CellStyle5 source = result.Format;
		// Cloning goes through CopyFrom on a new style bound to the same book, so the flagged
		// changes below land on the copy and never on the shared base.
		if (copyBase)
		{
			target = new CellStyle5(context.GetBook());
			target.CopyFrom(baseStyle);
		}
		// Only properties the rule style reports as modified overwrite the target. Everything else
		// keeps the base style's value.
		CopyRecordFormatting(target, source);
		result.Style = target;
		return result;
	}

	/// <summary>
	/// Copies flagged properties from source to target, overwriting what the target has. Each group
	/// (font, borders, fill, alignment, protection) also needs the source to report that it
	/// actually has that part, through HasFont, HasBorders and so on. Unlike CopyRecordFormatting,
	/// this method leaves gradient state alone and does not clear an existing gradient on the
	/// target.
	/// </summary>
	internal static void CopyRecordProperties(CellStyle5 target, CellStyle5 source)
	{
		if (source.IsModified(RecordFlag.Font) && source.HasFont())
		{
			if (source.IsModified(RecordFlag.FontName))
			{
				// Name and family travel together in one Update call, so a font name is never
				// applied with the target's old family.
				target.GetFont().Update(source.GetFont().GetName(), source.GetFont().GetFamily());
			}
			if (source.IsModified(RecordFlag.FontSize))
			{
				target.GetFont().SetSize(source.GetFont().GetSize());
			}
			if (source.IsModified(RecordFlag.FontColor))
			{
				// The colour is copied into the target's existing colour object instead of being
				// assigned, and the flag is set explicitly so the target records the colour as
				// changed.
				target.GetFont().Color.CopyFrom(source.GetFont().Color);
				target.MarkModified(RecordFlag.FontColor);
			}
			if (source.IsModified(RecordFlag.FontItalic))
			{
				target.GetFont().SetItalic(source.GetFont().GetItalic());
			}
			if (source.IsModified(RecordFlag.FontStrikeout))
			{
				target.GetFont().SetStrikeout(source.GetFont().IsStrikeout());
			}
			if (source.IsModified(RecordFlag.FontWeight))
			{
				target.GetFont().Update(source.GetFont().GetWeight());
			}
			if (source.IsModified(RecordFlag.FontUnderline))
			{
				target.GetFont().Update(source.GetFont().GetUnderline());
			}
			if (source.IsModified(RecordFlag.FontScript))
			{
				target.GetFont().SetScript(source.GetFont().GetScript());
			}
		}
		if (source.IsModified(RecordFlag.Borders) && source.HasBorders())
		{
			if (source.IsModified(RecordFlag.BorderLeft))
			{
				// Each border side is copied into the target's own border object for that side and
				// then flagged. Sides the source has not flagged keep the target's current border.
				target.GetBorders().GetBorder(BorderSide2.Left).CopyFrom(source.GetBorders().GetBorder(BorderSide2.Left));
				target.MarkModified(RecordFlag.BorderLeft);
			}
			if (source.IsModified(RecordFlag.BorderRight))
			{
				target.GetBorders().GetBorder(BorderSide2.Right).CopyFrom(source.GetBorders().GetBorder(BorderSide2.Right));
				target.MarkModified(RecordFlag.BorderRight);
			}
			if (source.IsModified(RecordFlag.BorderTop))
			{
				target.GetBorders().GetBorder(BorderSide2.Top).CopyFrom(source.GetBorders().GetBorder(BorderSide2.Top));
				target.MarkModified(RecordFlag.BorderTop);
			}
			if (source.IsModified(RecordFlag.BorderBottom))
			{
				target.GetBorders().GetBorder(BorderSide2.Bottom).CopyFrom(source.GetBorders().GetBorder(BorderSide2.Bottom));
				target.MarkModified(RecordFlag.BorderBottom);
			}
			if (source.IsModified(RecordFlag.BorderDiagonalUp))
			{
				target.GetBorders().GetBorder(BorderSide2.DiagonalUp).CopyFrom(source.GetBorders().GetBorder(BorderSide2.DiagonalUp));
				target.MarkModified(RecordFlag.BorderDiagonalUp);
			}
			if (source.IsModified(RecordFlag.BorderDiagonalDown))
			{
				target.GetBorders().GetBorder(BorderSide2.DiagonalDown).CopyFrom(source.GetBorders().GetBorder(BorderSide2.DiagonalDown));
				target.MarkModified(RecordFlag.BorderDiagonalDown);
			}
		}
		if (source.IsModified(RecordFlag.Fill) && source.HasFill())
		{
			if (source.IsModified(RecordFlag.FillPattern))
			{
				// The pattern is applied before the colours. The back-colour branch below tests
				// the target's pattern as it stands after this step.
				target.Apply(source.GetPattern());
			}
			if (source.IsModified(RecordFlag.FillForeColor))
			{
				target.ForeColor.CopyFrom(source.ForeColor);
				target.MarkModified(RecordFlag.FillForeColor);
			}
			if (source.IsModified(RecordFlag.FillBackColor))
			{
				// When the target ends up with no pattern or a solid one, a source back colour
				// becomes the solid foreground colour. Example: a source back colour of red on a
				// target with pattern None gives pattern Solid, ForeColor red and the
				// FillForeColor flag. On a target with any other pattern, only BackColor is set to
				// red and the pattern is kept.
				if (target.GetPattern() == BorderStyle2.None || target.GetPattern() == BorderStyle2.Solid)
				{
					target.Apply(BorderStyle2.Solid);
					target.ForeColor.CopyFrom(source.BackColor);
					target.MarkModified(RecordFlag.FillForeColor);
				}
				else
				{
					target.BackColor.CopyFrom(source.BackColor);
					target.MarkModified(RecordFlag.FillBackColor);
				}
			}
		}
		// The three alignment-related properties are checked one by one, and each also needs
		// HasAlignment on the source. A source that flags rotation but has no alignment part
		// copies nothing here.
		if (source.IsModified(RecordFlag.HorizontalAlignment) && source.HasAlignment())
		{
			target.Assign(source.GetHorizontalAlignment());
		}
		if (source.IsModified(RecordFlag.VerticalAlignment) && source.HasAlignment())
		{
			target.SetVerticalAlignment(source.GetVerticalAlignment());
		}
		if (source.IsModified(RecordFlag.TextRotation) && source.HasAlignment())
		{
			target.Apply(source.GetTextRotation());
		}
		if (source.IsModified(RecordFlag.Protection) && source.HasProtection())
		{
			// Locked and hidden are copied as a pair under the single Protection flag, using two
			// Assign overloads.
			target.Assign(source.GetLocked());
			target.Assign(source.GetHidden());
		}
	}

	/// <summary>
	/// Overwrites the target with every property the source flags. Font, borders, alignment and
	/// protection follow the same rules as CopyRecordProperties but without the Has checks. Fill is
	/// handled differently: any source fill first switches off an existing gradient on the target,
	/// and a gradient source then replaces the target's fill entirely.
	/// </summary>
	internal static void CopyRecordFormatting(CellStyle5 target, CellStyle5 source)
	{
		if (source.IsModified(RecordFlag.Font))
		{
			if (source.IsModified(RecordFlag.FontName))
			{
				target.GetFont().Update(source.GetFont().GetName(), source.GetFont().GetFamily());
			}
			if (source.IsModified(RecordFlag.FontSize))
			{
				target.GetFont().SetSize(source.GetFont().GetSize());
			}
			if (source.IsModified(RecordFlag.FontColor))
			{
				target.GetFont().Color.CopyFrom(source.GetFont().Color);
				target.MarkModified(RecordFlag.FontColor);
			}
			if (source.IsModified(RecordFlag.FontItalic))
			{
				target.GetFont().SetItalic(source.GetFont().GetItalic());
			}
			if (source.IsModified(RecordFlag.FontStrikeout))
			{
				target.GetFont().SetStrikeout(source.GetFont().IsStrikeout());
			}
			if (source.IsModified(RecordFlag.FontWeight))
			{
				target.GetFont().Update(source.GetFont().GetWeight());
			}
			if (source.IsModified(RecordFlag.FontUnderline))
			{
				target.GetFont().Update(source.GetFont().GetUnderline());
			}
			if (source.IsModified(RecordFlag.FontScript))
			{
				target.GetFont().SetScript(source.GetFont().GetScript());
			}
		}
		if (source.IsModified(RecordFlag.Borders))
		{
			if (source.IsModified(RecordFlag.BorderLeft))
			{
				target.GetBorders().GetBorder(BorderSide2.Left).CopyFrom(source.GetBorders().GetBorder(BorderSide2.Left));
				target.MarkModified(RecordFlag.BorderLeft);
			}
			if (source.IsModified(RecordFlag.BorderRight))
			{
				target.GetBorders().GetBorder(BorderSide2.Right).CopyFrom(source.GetBorders().GetBorder(BorderSide2.Right));
				target.MarkModified(RecordFlag.BorderRight);
			}
			if (source.IsModified(RecordFlag.BorderTop))
			{
				target.GetBorders().GetBorder(BorderSide2.Top).CopyFrom(source.GetBorders().GetBorder(BorderSide2.Top));
				target.MarkModified(RecordFlag.BorderTop);
			}
			if (source.IsModified(RecordFlag.BorderBottom))
			{
				target.GetBorders().GetBorder(BorderSide2.Bottom).CopyFrom(source.GetBorders().GetBorder(BorderSide2.Bottom));
				target.MarkModified(RecordFlag.BorderBottom);
			}
			if (source.IsModified(RecordFlag.BorderDiagonalUp))
			{
				target.GetBorders().GetBorder(BorderSide2.DiagonalUp).CopyFrom(source.GetBorders().GetBorder(BorderSide2.DiagonalUp));
				target.MarkModified(RecordFlag.BorderDiagonalUp);
			}
			if (source.IsModified(RecordFlag.BorderDiagonalDown))
			{
				target.GetBorders().GetBorder(BorderSide2.DiagonalDown).CopyFrom(source.GetBorders().GetBorder(BorderSide2.DiagonalDown));
				target.MarkModified(RecordFlag.BorderDiagonalDown);
			}
		}
		if (source.IsModified(RecordFlag.Fill))
		{
			// A pattern or colour fill from the source must not sit on top of an earlier gradient,
			// so the gradient flag is cleared before the pattern and colours are written.
			if (target.IsGradientFill())
			{
				target.SetGradientFill(false);
			}
			if (source.IsModified(RecordFlag.FillPattern))
			{
				target.Apply(source.GetPattern());
			}
			if (source.IsModified(RecordFlag.FillForeColor))
			{
				target.ForeColor.CopyFrom(source.ForeColor);
				target.MarkModified(RecordFlag.FillForeColor);
			}
			if (source.IsModified(RecordFlag.FillBackColor))
			{
				if (target.GetPattern() == BorderStyle2.None || target.GetPattern() == BorderStyle2.Solid)
				{
					// Turning the gradient off again here keeps the solid-foreground conversion
					// from mixing with gradient state on the target.
					target.SetGradientFill(false);
					target.Apply(BorderStyle2.Solid);
					target.ForeColor.CopyFrom(source.BackColor);
					target.MarkModified(RecordFlag.FillForeColor);
				}
				else
				{
					target.BackColor.CopyFrom(source.BackColor);
					target.MarkModified(RecordFlag.FillBackColor);
				}
			}
		}
		// This block is not gated by the Fill flag. Any source that is a gradient fill copies its
		// gradient, style, angle and variant. Both fill colour flags are then marked, so later
		// gap-filling merges treat the fill colours as already set.
		if (source.IsGradientFill())
		{
			target.SetGradientFill(true);
			target.SetGradient(source.GetGradient());
			target.Apply(source.GetGradientStyle());
			target.Assign(source.GetGradientAngle());
			target.MarkModified(RecordFlag.FillForeColor);
			target.Apply(source.GetGradientVariant());
			target.MarkModified(RecordFlag.FillBackColor);
		}
		// Alignment, rotation and protection overwrite the target without the HasAlignment or
		// HasProtection checks that CopyRecordProperties uses.
		if (source.IsModified(RecordFlag.HorizontalAlignment))
		{
			target.Assign(source.GetHorizontalAlignment());
		}
		if (source.IsModified(RecordFlag.VerticalAlignment))
		{
			target.SetVerticalAlignment(source.GetVerticalAlignment());
		}
		if (source.IsModified(RecordFlag.TextRotation))
		{
			target.Apply(source.GetTextRotation());
		}
		if (source.IsModified(RecordFlag.Protection))
		{
			target.Assign(source.GetLocked());
			target.Assign(source.GetHidden());
		}
	}

	/// <summary>
	/// Fills gaps in the target rather than overwriting. A flagged source property is copied only
	/// when the target does not already report that property as modified. EvaluateRecords calls
	/// this once per matching style rule, in priority order, so for properties whose flag ends up
	/// on the accumulated style, a property set by an earlier rule keeps its value.
	/// </summary>
	internal static void MergeRecordProperties(CellStyle5 target, CellStyle5 source)
	{
		if (source.IsModified(RecordFlag.Font))
		{
			// The source's Font group flag gates every font property. An individual font flag
			// without the group flag copies nothing.
			if (source.IsModified(RecordFlag.FontName) && !target.IsModified(RecordFlag.FontName))
			{
				target.GetFont().Update(source.GetFont().GetName(), source.GetFont().GetFamily());
			}
			if (source.IsModified(RecordFlag.FontSize) && !target.IsModified(RecordFlag.FontSize))
			{
				target.GetFont().SetSize(source.GetFont().GetSize());
			}
			if (source.IsModified(RecordFlag.FontColor) && !target.IsModified(RecordFlag.FontColor))
			{
				target.GetFont().Color.CopyFrom(source.GetFont().Color);
				target.MarkModified(RecordFlag.FontColor);
			}
			if (source.IsModified(RecordFlag.FontItalic) && !target.IsModified(RecordFlag.FontItalic))
			{
				target.GetFont().SetItalic(source.GetFont().GetItalic());
			}
			if (source.IsModified(RecordFlag.FontStrikeout) && !target.IsModified(RecordFlag.FontStrikeout))
			{
				target.GetFont().SetStrikeout(source.GetFont().IsStrikeout());
			}
			if (source.IsModified(RecordFlag.FontWeight) && !target.IsModified(RecordFlag.FontWeight))
			{
				target.GetFont().Update(source.GetFont().GetWeight());
			}
			if (source.IsModified(RecordFlag.FontUnderline) && !target.IsModified(RecordFlag.FontUnderline))
			{
				target.GetFont().Update(source.GetFont().GetUnderline());
			}
			if (source.IsModified(RecordFlag.FontScript) && !target.IsModified(RecordFlag.FontScript))
			{
				target.GetFont().SetScript(source.GetFont().GetScript());
			}
		}
		if (source.IsModified(RecordFlag.Borders))
		{
			if (source.IsModified(RecordFlag.BorderLeft) && !target.IsModified(RecordFlag.BorderLeft))
			{
				target.GetBorders().GetBorder(BorderSide2.Left).CopyFrom(source.GetBorders().GetBorder(BorderSide2.Left));
				target.MarkModified(RecordFlag.BorderLeft);
			}
			if (source.IsModified(RecordFlag.BorderRight) && !target.IsModified(RecordFlag.BorderRight))
			{
				target.GetBorders().GetBorder(BorderSide2.Right).CopyFrom(source.GetBorders().GetBorder(BorderSide2.Right));
				target.MarkModified(RecordFlag.BorderRight);
			}
			if (source.IsModified(RecordFlag.BorderTop) && !target.IsModified(RecordFlag.BorderTop))
			{
				target.GetBorders().GetBorder(BorderSide2.Top).CopyFrom(source.GetBorders().GetBorder(BorderSide2.Top));
				target.MarkModified(RecordFlag.BorderTop);
			}
			if (source.IsModified(RecordFlag.BorderBottom) && !target.IsModified(RecordFlag.BorderBottom))
			{
				target.GetBorders().GetBorder(BorderSide2.Bottom).CopyFrom(source.GetBorders().GetBorder(BorderSide2.Bottom));
				target.MarkModified(RecordFlag.BorderBottom);
			}
			if (source.IsModified(RecordFlag.BorderDiagonalUp) && !target.IsModified(RecordFlag.BorderDiagonalUp))
			{
				target.GetBorders().GetBorder(BorderSide2.DiagonalUp).CopyFrom(source.GetBorders().GetBorder(BorderSide2.DiagonalUp));
				target.MarkModified(RecordFlag.BorderDiagonalUp);
			}
			if (source.IsModified(RecordFlag.BorderDiagonalDown) && !target.IsModified(RecordFlag.BorderDiagonalDown))
			{
				target.GetBorders().GetBorder(BorderSide2.DiagonalDown).CopyFrom(source.GetBorders().GetBorder(BorderSide2.DiagonalDown));
				target.MarkModified(RecordFlag.BorderDiagonalDown);
			}
		}
		if (source.IsModified(RecordFlag.Fill))
		{
			if (source.IsModified(RecordFlag.FillPattern) && !target.IsModified(RecordFlag.FillPattern))
			{
				target.Apply(source.GetPattern());
			}
			if (source.IsModified(RecordFlag.FillForeColor) && !target.IsModified(RecordFlag.FillForeColor))
			{
				target.ForeColor.CopyFrom(source.ForeColor);
				target.MarkModified(RecordFlag.FillForeColor);
			}
			// The back colour has no gap check of its own. Its guard depends on where it would
			// land: FillForeColor when the target's pattern is None or Solid, FillBackColor
			// otherwise.
			if (source.IsModified(RecordFlag.FillBackColor))
			{
				if (target.GetPattern() == BorderStyle2.None || target.GetPattern() == BorderStyle2.Solid)
				{
					// Example: an earlier rule gave the target a solid fore colour, so
					// FillForeColor is already set. A later rule's back colour is then ignored
					// instead of replacing that colour.
					if (!target.IsModified(RecordFlag.FillForeColor))
					{
						target.SetGradientFill(false);
						target.Apply(BorderStyle2.Solid);
						target.ForeColor.CopyFrom(source.BackColor);
						target.MarkModified(RecordFlag.FillForeColor);
					}
				}
				else if (!target.IsModified(RecordFlag.FillBackColor))
				{
					target.BackColor.CopyFrom(source.BackColor);
					target.MarkModified(RecordFlag.FillBackColor);
				}
			}
		}
		// Gradient fills are not gap-filled. A gradient source always replaces the target's fill
		// and marks both fill colour flags, which blocks later plain colour merges.
		if (source.IsGradientFill())
		{
			target.SetGradientFill(true);
			target.SetGradient(source.GetGradient());
			target.Apply(source.GetGradientStyle());
			target.Assign(source.GetGradientAngle());
			target.MarkModified(RecordFlag.FillForeColor);
			target.Apply(source.GetGradientVariant());
			target.MarkModified(RecordFlag.FillBackColor);
		}
		// Protection is guarded by the group flag on the target, not by separate flags for locked
		// and hidden.
		if (source.IsModified(RecordFlag.HorizontalAlignment) && !target.IsModified(RecordFlag.HorizontalAlignment))
		{
			target.Assign(source.GetHorizontalAlignment());
		}
		if (source.IsModified(RecordFlag.VerticalAlignment) && !target.IsModified(RecordFlag.VerticalAlignment))
		{
			target.SetVerticalAlignment(source.GetVerticalAlignment());
		}
		if (source.IsModified(RecordFlag.TextRotation) && !target.IsModified(RecordFlag.TextRotation))
		{
			target.Apply(source.GetTextRotation());
		}
		if (source.IsModified(RecordFlag.Protection) && !target.IsModified(RecordFlag.Protection))
		{
			target.Assign(source.GetLocked());
			target.Assign(source.GetHidden());
		}
	}

	/// <summary>
	/// Merges source into target using a mix of rules. Most font properties only fill gaps. The
	/// font colour is decided against the parent style. Borders, pattern, back colour, alignment,
	/// rotation and protection overwrite unconditionally. Fore colour only fills a gap.
	/// </summary>
	internal static void MergeRecordWithParent(CellStyle5 target, CellStyle5 source, CellStyle5 parent)
	{
		if (source.IsModified(RecordFlag.Font))
		{
			if (source.IsModified(RecordFlag.FontName) && !target.IsModified(RecordFlag.FontName))
			{
				target.GetFont().Update(source.GetFont().GetName(), source.GetFont().GetFamily());
			}
			if (source.IsModified(RecordFlag.FontSize) && !target.IsModified(RecordFlag.FontSize))
			{
				target.GetFont().SetSize(source.GetFont().GetSize());
			}
			if (source.IsModified(RecordFlag.FontColor))
			{
				// The source font colour wins when the target has no font object yet, or when the
				// target's font colour is the same as the parent's. In that case the target's
				// colour counts as inherited, not as its own choice. This comparison reads the
				// parent's font, so parent must be non-null whenever the source flags a font
				// colour.
				if (target.FindFont() == null || target.FindFont().Color.IsSameAs(parent.GetFont().Color))
				{
					target.GetFont().Color.CopyFrom(source.GetFont().Color);
					target.MarkModified(RecordFlag.FontColor);
				}
			}
			if (source.IsModified(RecordFlag.FontItalic) && !target.IsModified(RecordFlag.FontItalic))
			{
				target.GetFont().SetItalic(source.GetFont().GetItalic());
			}
			if (source.IsModified(RecordFlag.FontStrikeout) && !target.IsModified(RecordFlag.FontStrikeout))
			{
				target.GetFont().SetStrikeout(source.GetFont().IsStrikeout());
			}
			if (source.IsModified(RecordFlag.FontWeight) && !target.IsModified(RecordFlag.FontWeight))
			{
				target.GetFont().Update(source.GetFont().GetWeight());
			}
			if (source.IsModified(RecordFlag.FontUnderline) && !target.IsModified(RecordFlag.FontUnderline))
			{
				target.GetFont().Update(source.GetFont().GetUnderline());
			}
			if (source.IsModified(RecordFlag.FontScript) && !target.IsModified(RecordFlag.FontScript))
			{
				target.GetFont().SetScript(source.GetFont().GetScript());
			}
		}
		if (source.IsModified(RecordFlag.Borders))
		{
			if (source.IsModified(RecordFlag.BorderLeft))
			{
				target.GetBorders().GetBorder(BorderSide2.Left).CopyFrom(source.GetBorders().GetBorder(BorderSide2.Left));
				target.MarkModified(RecordFlag.BorderLeft);
			}
			if (source.IsModified(RecordFlag.BorderRight))
			{
				target.GetBorders().GetBorder(BorderSide2.Right).CopyFrom(source.GetBorders().GetBorder(BorderSide2.Right));
				target.MarkModified(RecordFlag.BorderRight);
			}
			if (source.IsModified(RecordFlag.BorderTop))
			{
				target.GetBorders().GetBorder(BorderSide2.Top).CopyFrom(source.GetBorders().GetBorder(BorderSide2.Top));
				target.MarkModified(RecordFlag.BorderTop);
			}
			if (source.IsModified(RecordFlag.BorderBottom))
			{
				target.GetBorders().GetBorder(BorderSide2.Bottom).CopyFrom(source.GetBorders().GetBorder(BorderSide2.Bottom));
				target.MarkModified(RecordFlag.BorderBottom);
			}
			if (source.IsModified(RecordFlag.BorderDiagonalUp))
			{
				target.GetBorders().GetBorder(BorderSide2.DiagonalUp).CopyFrom(source.GetBorders().GetBorder(BorderSide2.DiagonalUp));
				target.MarkModified(RecordFlag.BorderDiagonalUp);
			}
			if (source.IsModified(RecordFlag.BorderDiagonalDown))
			{
				target.GetBorders().GetBorder(BorderSide2.DiagonalDown).CopyFrom(source.GetBorders().GetBorder(BorderSide2.DiagonalDown));
				target.MarkModified(RecordFlag.BorderDiagonalDown);
			}
		}
		if (source.IsModified(RecordFlag.Fill))
		{
			// Unlike the pure merge, the pattern here overwrites the target even when the target
			// already set one.
			if (source.IsModified(RecordFlag.FillPattern))
			{
				target.Apply(source.GetPattern());
			}
			if (source.IsModified(RecordFlag.FillForeColor) && !target.IsModified(RecordFlag.FillForeColor))
			{
				target.ForeColor.CopyFrom(source.ForeColor);
				target.MarkModified(RecordFlag.FillForeColor);
			}
			if (source.IsModified(RecordFlag.FillBackColor))
			{
				// The back colour always overwrites. With a None or Solid pattern it becomes a
				// solid fore colour and clears any gradient on the target, whatever the target's
				// own flags say.
				if (target.GetPattern() == BorderStyle2.None || target.GetPattern() == BorderStyle2.Solid)
				{
					target.SetGradientFill(false);
					target.Apply(BorderStyle2.Solid);
					target.ForeColor.CopyFrom(source.BackColor);
					target.MarkModified(RecordFlag.FillForeColor);
				}
				else
				{
					target.BackColor.CopyFrom(source.BackColor);
					target.MarkModified(RecordFlag.FillBackColor);
				}
			}
		}
		if (source.IsGradientFill())
		{
			target.SetGradientFill(true);
			target.SetGradient(source.GetGradient());
			target.Apply(source.GetGradientStyle());
			target.Assign(source.GetGradientAngle());
			target.MarkModified(RecordFlag.FillForeColor);
			target.Apply(source.GetGradientVariant());
			target.MarkModified(RecordFlag.FillBackColor);
		}
		if (source.IsModified(RecordFlag.HorizontalAlignment))
		{
			target.Assign(source.GetHorizontalAlignment());
		}
		if (source.IsModified(RecordFlag.VerticalAlignment))
		{
			target.SetVerticalAlignment(source.GetVerticalAlignment());
		}
		if (source.IsModified(RecordFlag.TextRotation))
		{
			target.Apply(source.GetTextRotation());
		}
		if (source.IsModified(RecordFlag.Protection))
		{
			target.Assign(source.GetLocked());
			target.Assign(source.GetHidden());
		}
	}

	/// <summary>
	/// Applies one table-style element to one cell according to the cell's position in the table
	/// area. The sides hashtable records, for each border side written, which element index
	/// supplied it. A later call for the same side replaces the recorded index, so the last element
	/// to set a side is the one on record. Font and fill are copied as usual, but alignment,
	/// rotation and protection are not copied here.
	/// </summary>
	internal static void CopyRecordToTable(CellStyle5 target, CellStyle5 source, BorderStyle5 position, CellIndex index, Hashtable sides)
	{
		if (source.IsModified(RecordFlag.Font))
		{
			if (source.IsModified(RecordFlag.FontName))
			{
				target.GetFont().Update(source.GetFont().GetName(), source.GetFont().GetFamily());
			}
			if (source.IsModified(RecordFlag.FontSize))
			{
				target.GetFont().SetSize(source.GetFont().GetSize());
			}
			if (source.IsModified(RecordFlag.FontColor))
			{
				target.GetFont().Color.CopyFrom(source.GetFont().Color);
				target.MarkModified(RecordFlag.FontColor);
			}
			if (source.IsModified(RecordFlag.FontItalic))
			{
				target.GetFont().SetItalic(source.GetFont().GetItalic());
			}
			if (source.IsModified(RecordFlag.FontStrikeout))
			{
				target.GetFont().SetStrikeout(source.GetFont().IsStrikeout());
			}
			if (source.IsModified(RecordFlag.FontWeight))
			{
				target.GetFont().Update(source.GetFont().GetWeight());
			}
			if (source.IsModified(RecordFlag.FontUnderline))
			{
				target.GetFont().Update(source.GetFont().GetUnderline());
			}
			if (source.IsModified(RecordFlag.FontScript))
			{
				target.GetFont().SetScript(source.GetFont().GetScript());
			}
		}
		if (source.IsModified(RecordFlag.Borders))
		{
			// Outer borders are copied only to a cell that sits on that edge of the area, and only
			// when the source flags that side.
			if (source.IsModified(RecordFlag.BorderLeft) && position.IsLeftEdge)
			{
				target.GetBorders().GetBorder(BorderSide2.Left).CopyFrom(source.GetBorders().GetBorder(BorderSide2.Left));
				// BorderSide2 values are the keys, and the index is stored as an int so that
				// readers of sides get the same key and value types from this method and from
				// CopyRecordToTableByIndex.
				sides[BorderSide2.Left] = (int)index;
				target.MarkModified(RecordFlag.BorderLeft);
			}
			if (source.IsModified(RecordFlag.BorderRight) && position.IsRightEdge)
			{
				target.GetBorders().GetBorder(BorderSide2.Right).CopyFrom(source.GetBorders().GetBorder(BorderSide2.Right));
				sides[BorderSide2.Right] = (int)index;
				target.MarkModified(RecordFlag.BorderRight);
			}
			if (source.IsModified(RecordFlag.BorderTop) && position.IsTopEdge)
			{
				target.GetBorders().GetBorder(BorderSide2.Top).CopyFrom(source.GetBorders().GetBorder(BorderSide2.Top));
				sides[BorderSide2.Top] = (int)index;
				target.MarkModified(RecordFlag.BorderTop);
			}
			if (source.IsModified(RecordFlag.BorderBottom) && position.IsBottomEdge)
			{
				target.GetBorders().GetBorder(BorderSide2.Bottom).CopyFrom(source.GetBorders().GetBorder(BorderSide2.Bottom));
				sides[BorderSide2.Bottom] = (int)index;
				target.MarkModified(RecordFlag.BorderBottom);
			}
			// The source's inner horizontal border becomes the cell's top or bottom border on
			// interior sides. Example: a middle cell with HasInnerTop true and IsTopEdge false
			// gets its top border from GetHorizontalBorder, and sides[Top] is set to index.
			// Because of the !IsTopEdge test, an edge cell keeps the outer border written above.
			if (source.GetBorders().GetHorizontalBorder() != null)
			{
				if (position.HasInnerTop && !position.IsTopEdge)
				{
					target.GetBorders().GetBorder(BorderSide2.Top).CopyFrom(source.GetBorders().GetHorizontalBorder());
					sides[BorderSide2.Top] = (int)index;
					target.MarkModified(RecordFlag.BorderTop);
				}
				if (position.HasInnerBottom && !position.IsBottomEdge)
				{
					target.GetBorders().GetBorder(BorderSide2.Bottom).CopyFrom(source.GetBorders().GetHorizontalBorder());
					sides[BorderSide2.Bottom] = (int)index;
					target.MarkModified(RecordFlag.BorderBottom);
				}
			}
			// The inner vertical border does the same for left and right. It needs no source flag,
			// only a non-null vertical border on the source.
			if (source.GetBorders().GetVerticalBorder() != null)
			{
				if (position.HasInnerLeft && !position.IsLeftEdge)
				{
					target.GetBorders().GetBorder(BorderSide2.Left).CopyFrom(source.GetBorders().GetVerticalBorder());
					sides[BorderSide2.Left] = (int)index;
					target.MarkModified(RecordFlag.BorderLeft);
				}
				if (position.HasInnerRight && !position.IsRightEdge)
				{
					target.GetBorders().GetBorder(BorderSide2.Right).CopyFrom(source.GetBorders().GetVerticalBorder());
					sides[BorderSide2.Right] = (int)index;
					target.MarkModified(RecordFlag.BorderRight);
				}
			}
		}
		if (source.IsModified(RecordFlag.Fill))
		{
			if (source.IsModified(RecordFlag.FillPattern))
			{
				target.Apply(source.GetPattern());
			}
			if (source.IsModified(RecordFlag.FillForeColor))
			{
				target.ForeColor.CopyFrom(source.ForeColor);
				target.MarkModified(RecordFlag.FillForeColor);
			}
			if (source.IsModified(RecordFlag.FillBackColor))
			{
				// The back colour follows the same None/Solid conversion as the other helpers, but
				// here it leaves gradient state untouched.
				if (target.GetPattern() == BorderStyle2.None || target.GetPattern() == BorderStyle2.Solid)
				{
					target.Apply(BorderStyle2.Solid);
					target.ForeColor.CopyFrom(source.BackColor);
					target.MarkModified(RecordFlag.FillForeColor);
				}
				else
				{
					target.BackColor.CopyFrom(source.BackColor);
					target.MarkModified(RecordFlag.FillBackColor);
				}
			}
		}
	}

	/// <summary>
	/// Same position-based copy as CopyRecordToTable, taking a plain int index. It also copies
	/// horizontal alignment, vertical alignment and text rotation, though still not protection.
	/// </summary>
	internal static void CopyRecordToTableByIndex(CellStyle5 target, CellStyle5 source, BorderStyle5 position, int index, Hashtable sides)
	{
		if (source.IsModified(RecordFlag.Font))
		{
			if (source.IsModified(RecordFlag.FontName))
			{
				target.GetFont().Update(source.GetFont().GetName(), source.GetFont().GetFamily());
			}
			if (source.IsModified(RecordFlag.FontSize))
			{
				target.GetFont().SetSize(source.GetFont().GetSize());
			}
			if (source.IsModified(RecordFlag.FontColor))
			{
				target.GetFont().Color.CopyFrom(source.GetFont().Color);
				target.MarkModified(RecordFlag.FontColor);
			}
			if (source.IsModified(RecordFlag.FontItalic))
			{
				target.GetFont().SetItalic(source.GetFont().GetItalic());
			}
			if (source.IsModified(RecordFlag.FontStrikeout))
			{
				target.GetFont().SetStrikeout(source.GetFont().IsStrikeout());
			}
			if (source.IsModified(RecordFlag.FontWeight))
			{
				target.GetFont().Update(source.GetFont().GetWeight());
			}
			if (source.IsModified(RecordFlag.FontUnderline))
			{
				target.GetFont().Update(source.GetFont().GetUnderline());
			}
			if (source.IsModified(RecordFlag.FontScript))
			{
				target.GetFont().SetScript(source.GetFont().GetScript());
			}
		}
		if (source.IsModified(RecordFlag.Borders))
		{
			if (source.IsModified(RecordFlag.BorderLeft) && position.IsLeftEdge)
			{
				target.GetBorders().GetBorder(BorderSide2.Left).CopyFrom(source.GetBorders().GetBorder(BorderSide2.Left));
				sides[BorderSide2.Left] = index;
				target.MarkModified(RecordFlag.BorderLeft);
			}
			if (source.IsModified(RecordFlag.BorderRight) && position.IsRightEdge)
			{
				target.GetBorders().GetBorder(BorderSide2.Right).CopyFrom(source.GetBorders().GetBorder(BorderSide2.Right));
				sides[BorderSide2.Right] = index;
				target.MarkModified(RecordFlag.BorderRight);
			}
			if (source.IsModified(RecordFlag.BorderTop) && position.IsTopEdge)
			{
				target.GetBorders().GetBorder(BorderSide2.Top).CopyFrom(source.GetBorders().GetBorder(BorderSide2.Top));
				sides[BorderSide2.Top] = index;
				target.MarkModified(RecordFlag.BorderTop);
			}
			if (source.IsModified(RecordFlag.BorderBottom) && position.IsBottomEdge)
			{
				target.GetBorders().GetBorder(BorderSide2.Bottom).CopyFrom(source.GetBorders().GetBorder(BorderSide2.Bottom));
				sides[BorderSide2.Bottom] = index;
				target.MarkModified(RecordFlag.BorderBottom);
			}
			if (source.GetBorders().GetHorizontalBorder() != null)
			{
				if (position.HasInnerTop && !position.IsTopEdge)
				{
					target.GetBorders().GetBorder(BorderSide2.Top).CopyFrom(source.GetBorders().GetHorizontalBorder());
					sides[BorderSide2.Top] = index;
					target.MarkModified(RecordFlag.BorderTop);
				}
				if (position.HasInnerBottom && !position.IsBottomEdge)
				{
					target.GetBorders().GetBorder(BorderSide2.Bottom).CopyFrom(source.GetBorders().GetHorizontalBorder());
					sides[BorderSide2.Bottom] = index;
					target.MarkModified(RecordFlag.BorderBottom);
				}
			}
			if (source.GetBorders().GetVerticalBorder() != null)
			{
				if (position.HasInnerLeft && !position.IsLeftEdge)
				{
					target.GetBorders().GetBorder(BorderSide2.Left).CopyFrom(source.GetBorders().GetVerticalBorder());
					sides[BorderSide2.Left] = index;
					target.MarkModified(RecordFlag.BorderLeft);
				}
				if (position.HasInnerRight && !position.IsRightEdge)
				{
					target.GetBorders().GetBorder(BorderSide2.Right).CopyFrom(source.GetBorders().GetVerticalBorder());
					sides[BorderSide2.Right] = index;
					target.MarkModified(RecordFlag.BorderRight);
				}
			}
		}
		if (source.IsModified(RecordFlag.Fill))
		{
			if (source.IsModified(RecordFlag.FillPattern))
			{
				target.Apply(source.GetPattern());
			}
			if (source.IsModified(RecordFlag.FillForeColor))
			{
				target.ForeColor.CopyFrom(source.ForeColor);
				target.MarkModified(RecordFlag.FillForeColor);
			}
			if (source.IsModified(RecordFlag.FillBackColor))
			{
				if (target.GetPattern() == BorderStyle2.None || target.GetPattern() == BorderStyle2.Solid)
				{
					target.Apply(BorderStyle2.Solid);
					target.ForeColor.CopyFrom(source.BackColor);
					target.MarkModified(RecordFlag.FillForeColor);
				}
				else
				{
					target.BackColor.CopyFrom(source.BackColor);
					target.MarkModified(RecordFlag.FillBackColor);
				}
			}
		}
		if (source.IsModified(RecordFlag.HorizontalAlignment))
		{
			target.Assign(source.GetHorizontalAlignment());
		}
		if (source.IsModified(RecordFlag.VerticalAlignment))
		{
			target.SetVerticalAlignment(source.GetVerticalAlignment());
		}
		if (source.IsModified(RecordFlag.TextRotation))
		{
			target.Apply(source.GetTextRotation());
		}
	}

	/// <summary>
	/// Returns the first table, in row-list order, that has any range containing the cell, or null
	/// if none does. Bounds are inclusive on all four sides. Example: a range over rows 2..5 and
	/// columns 1..3 contains the cell at row 5, column 3 but not row 6.
	/// </summary>
	internal static CellTable FindRecordAtPosition(WorkbookContext context, CellValue8 cell)
	{
		if (cell == null)
		{
			return null;
		}
		RowList rows = context.GetRowList();
		for (int i = 0; i < rows.Count; i++)
		{
			CellTable row = rows.GetRow(i);
			for (int n = 0; n < row.ranges.Count; n++)
			{
				CellRange4 range = (CellRange4)row.ranges[n];
				if (range.FirstRow <= cell.Row() && range.LastRow >= cell.Row() && range.FirstColumn <= cell.Column() && range.LastColumn >= cell.Column())
				{
					return row;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Builds a new list ordered by ascending GetPriority using insertion. Each item goes in just
	/// before the first existing item with a strictly greater priority, so equal priorities keep
	/// their input order. Example: priorities [3, 1, 3', 2] pass through [3], [1, 3] and [1, 3,
	/// 3'], ending as [1, 2, 3, 3']. The cost grows quadratically with the item count, and the
	/// input list is not changed.
	/// </summary>
	internal static ArrayList SortItemsByOrder(ArrayList items)
	{
		ArrayList sorted = new ArrayList();
		for (int i = 0; i < items.Count; i++)
		{
			Cell3 item = (Cell3)items[i];
			bool inserted = false;
			for (int n = 0; n < sorted.Count; n++)
			{
				Cell3 current = (Cell3)sorted[n];
				if (current.GetPriority() > item.GetPriority())
				{
					sorted.Insert(n, item);
					inserted = true;
					break;
				}
			}
			if (!inserted)
			{
				sorted.Add(item);
			}
		}
		return sorted;
	}

	/// <summary>
	/// Collects every rule from tables covering the cell and evaluates them in priority order.
	/// Style results are merged into one style, and renderer results go into a hashtable. A rule
	/// with StopIfTrue that matches ends the scan early.
	/// </summary>
	private static RecordResult EvaluateRecords(WorkbookContext context, CellValue8 cell)
	{
		if (cell == null)
		{
			return null;
		}
		RowList rows = context.GetRowList();
		// One render context with auto-commit enabled is shared by every formula and renderer
		// evaluated for this cell.
		CalcEngine2 renderContext = context.GetBook().CreateRenderContext();
		renderContext.SetAutoCommit(true);
		CellStyle5 style = null;
		ArrayList rules = new ArrayList();
		Hashtable painters = new Hashtable();
		for (int i = 0; i < rows.Count; i++)
		{
			CellTable row = rows.GetRow(i);
			for (int n = 0; n < row.ranges.Count; n++)
			{
				CellRange4 range = (CellRange4)row.ranges[n];
				if (range.FirstRow <= cell.Row() && range.LastRow >= cell.Row() && range.FirstColumn <= cell.Column() && range.LastColumn >= cell.Column())
				{
					// The break keeps a table's rules from being added twice when several of its
					// ranges contain the cell.
					rules.AddRange(row.CellList());
					break;
				}
			}
		}
		// With no covering table, the result has a null style and an empty painter table. It is
		// not null, so callers still get a result object.
		if (rules.Count <= 0)
		{
			return new RecordResult(style, painters, null);
		}
		ArrayList sorted = SortItemsByOrder(rules);
		for (int s = 0; s < sorted.Count; s++)
		{
			Cell3 rule = (Cell3)sorted[s];
			CellTable owner = rule.Owner;
			// For each rule, the owner's range that contains the cell is found and passed on to
			// the evaluator. If no range matches, the last range looked at is passed, or a default
			// range when the owner has none.
			CellRange4 ruleRange = default(CellRange4);
			for (int y = 0; y < owner.ranges.Count; y++)
			{
				ruleRange = (CellRange4)owner.ranges[y];
				if (ruleRange.FirstRow <= cell.Row() && ruleRange.LastRow >= cell.Row() && ruleRange.FirstColumn <= cell.Column() && ruleRange.LastColumn >= cell.Column())
				{
					break;
				}
			}
			object result = EvaluateRule(context, cell, rule, renderContext, ruleRange);
			if (result == null)
			{
				continue;
			}
			bool isStyle = result is CellStyle5;
			if (isStyle)
			{
				if (style == null)
				{
					style = new CellStyle5(context.GetBook());
				}
				// The first style result creates the accumulated style. Each later one only fills
				// properties not yet set, because MergeRecordProperties skips modified ones.
				MergeRecordProperties(style, (CellStyle5)result);
			}
			// A matching StopIfTrue rule ends evaluation right away. If it yielded a style, the
			// result carries only the merged style and drops any painters gathered so far. If it
			// yielded a painter, that painter is added under its ToString key and the result
			// carries only the painters, dropping the merged style.
			if (rule.StopIfTrue())
			{
				if (isStyle)
				{
					return new RecordResult(style, null, null);
				}
				if (!painters.ContainsKey(result.ToString()))
				{
					painters[result.ToString()] = result;
				}
				return new RecordResult(null, painters, null);
			}
			// A non-stopping style result needs no painter handling, so the loop goes on to the
			// next rule.
			if (isStyle)
			{
				continue;
			}
			BasePainter painter = (BasePainter)result;
			// A colour-scale renderer is dropped once an earlier style has already set a fill, so
			// the cell does not get both a fill and a gradient painter.
			if (style != null && style.IsModified(RecordFlag.Fill) && painter is GradientRenderer)
			{
				continue;
			}
			if (painter == null)
			{
				continue;
			}
			// Each renderer type is stored only if its key is not present yet, so within one key
			// the first renderer in priority order wins and later ones of the same kind are
			// ignored.
			if (painter is GradientRenderer && !painters.Contains(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)))
			{
				painters[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)] = painter;
				continue;
			}
			if (painter is IconSetRenderer && !painters.Contains(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)))
			{
				painters[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)] = painter;
				continue;
			}
			if (painter is ChartSeriesRenderer && !painters.Contains(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)))
			{
				painters[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)] = painter;
			}
		}
		return new RecordResult(style, painters, null);
	}

	/// <summary>
	/// Turns the cell's value into a form that suits comparison. Int32 values become double, so 7
	/// compares as 7.0. Strings that NameValidator2 accepts as numbers are parsed through
	/// ValueFormatter. Null and all other values are returned as they are.
	/// </summary>
	private static object GetComparableValue(CellValue8 cell)
	{
		object value = cell.ReadValue();
		if (value == null)
		{
			return value;
		}
		TypeCode code = Type.GetTypeCode(value.GetType());
		if (code == TypeCode.Int32)
		{
			value = (double)(int)value;
		}
		else if (code == TypeCode.String)
		{
			if (NameValidator2.IsNumber((string)value))
			{
				return ValueFormatter.ParseNumber((string)value);
			}
		}
		return value;
	}

	/// <summary>
	/// Tests whether the cell's value lies between two bounds, or outside them, depending on
	/// operation. Any comparison that yields null or a non-bool counts as no match, so mixed or
	/// incomparable types return false instead of throwing.
	/// </summary>
	private static bool MatchesRange(string operation, object low, object high, CellValue8 cell, bool caseSensitive)
	{
		object value = GetComparableValue(cell);
		object ordered = ValueComparer.Compare(low, high, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), caseSensitive);
		if (ordered == null || !(ordered is bool))
		{
			return false;
		}
		// The bounds are put in order first, so they can be given either way round. Example: low
		// 10 and high 1 are swapped to 1 and 10 before the cell value is tested.
		if (!(bool)ordered)
		{
			object swap = low;
			low = high;
			high = swap;
		}
		object aboveLow = ValueComparer.Compare(low, value, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), caseSensitive);
		object belowHigh = ValueComparer.Compare(value, high, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), caseSensitive);
		if (aboveLow == null || belowHigh == null)
		{
			return false;
		}
		if (!(aboveLow is bool) || !(belowHigh is bool))
		{
			return false;
		}
		string kind = operation;
		if (kind == null)
		{
			return false;
		}
		if (kind == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15))
		{
			// Inside the range means satisfying both the lower-bound and the upper-bound
			// comparison. The next branch treats failing either one as being outside.
			return (bool)aboveLow && (bool)belowHigh;
		}
		if (kind == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15))
		{
			return !(bool)aboveLow || !(bool)belowHigh;
		}
		return false;
	}

	/// <summary>
	/// Compares the cell's normalised value with a single operand using the given operation. Only a
	/// boxed true counts as a match, and null or any other result type gives false.
	/// </summary>
	private static bool MatchesOperand(string operation, object operand, CellValue8 cell, bool caseSensitive)
	{
		object value = GetComparableValue(cell);
		object result = ValueComparer.Compare(value, operand, operation, caseSensitive);
		if (result == null)
		{
			return false;
		}
		if (!(result is bool))
		{
			return false;
		}
		return (bool)result;
	}

	/// <summary>
	/// Evaluates one rule for the cell and returns the rule's style when a condition holds, a new
	/// renderer for data bar, icon set and colour scale rules, or null when nothing applies.
	/// Prepare runs first, so the kind and formulas are read from the prepared rule.
	/// </summary>
	private static object EvaluateRule(WorkbookContext context, CellValue8 cell, Cell3 rule, CalcEngine2 renderContext, CellRange4 range)
	{
		rule.Prepare();
		RecordKind2 kind = rule.Kind;
		// Kinds other than the four listed here are formula rules. The first formula is parsed
		// relative to the cell and computed, and the rule applies only when the result converts to
		// a boolean true.
		if (kind != RecordKind2.CellValue && kind != RecordKind2.ColorScale && kind != RecordKind2.IconSet && kind != RecordKind2.DataBar)
		{
			if (rule.GetFirstFormula() == null)
			{
				return null;
			}
			FormulaNode expression = context.GetBook().GetFormulaParser().Parse(cell, rule.GetFirstFormula(), -1);
			object outcome = null;
			if (expression != null)
			{
				outcome = renderContext.Materialize(expression, cell);
				if (outcome != null)
				{
					// The conversion uses the workbook's case-sensitivity setting, so text results
					// are judged the same way as cell comparisons elsewhere in this class.
					outcome = ValueConverter.ToBoolean(outcome, context.GetBook().GetSettings().GetCalculation().IsCaseSensitive());
				}
			}
			if (outcome == null || !(outcome is bool) || !(bool)outcome)
			{
				return null;
			}
			return rule.Style;
		}
		// A renderer kind whose settings object is null does not return here. It falls through to
		// the operator-based evaluation below.
		if (rule.GetKind() == RecordKind2.DataBar && rule.GetDataBar() != null)
		{
			// Each renderer gets the shared render context, the cell and the range found by the
			// caller, so it can evaluate against the whole range.
			return new ChartSeriesRenderer(rule.GetDataBar(), renderContext, cell, range);
		}
		if (rule.GetKind() == RecordKind2.IconSet && rule.GetIconSet() != null)
		{
			return new IconSetRenderer(rule.GetIconSet(), renderContext, cell, range);
		}
		if (rule.GetKind() == RecordKind2.ColorScale && rule.GetColorScale() != null)
		{
			return new GradientRenderer(rule.GetColorScale(), renderContext, cell, range);
		}
		// From this point the rule is treated as a cell-value comparison. It needs a real operator
		// and at least one formula.
		if (rule.GetOperator() == DataKind.None)
		{
			return null;
		}
		if (rule.GetFirstFormula() == null)
		{
			return null;
		}
		string operation = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16);
		bool singleOperand = true;
		// The operator picks the comparison keyword and whether one formula or two are needed.
		// Between and NotBetween use two formulas as range bounds, and every other operator
		// compares with a single operand. Equal keeps the keyword set before the switch.
		switch (rule.GetOperator())
		{
			case DataKind.Between:
				operation = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16);
				singleOperand = false;
				break;
			case DataKind.Equal:
				singleOperand = true;
				break;
			case DataKind.Greater:
				operation = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16);
				singleOperand = true;
				break;
			case DataKind.Less:
				operation = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16);
				singleOperand = true;
				break;
			case DataKind.GreaterOrEqual:
				operation = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16);
				singleOperand = true;
				break;
			case DataKind.LessOrEqual:
				operation = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16);
				singleOperand = true;
				break;
			case DataKind.NotBetween:
				operation = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16);
				singleOperand = false;
				break;
			case DataKind.NotEqual:
				operation = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16);
				singleOperand = true;
				break;
			default:
				return false;
		}
		if (singleOperand)
		{
			// The operand formula is evaluated relative to the cell itself, so a formula that
			// refers to other cells is computed from this cell's position.
			FormulaNode operandFormula = context.GetBook().GetFormulaParser().Parse(cell, rule.GetFirstFormula(), -1);
			object operand = renderContext.Materialize(operandFormula, cell);
			if (!MatchesOperand(operation, operand, cell, context.GetBook().GetSettings().GetCalculation().IsCaseSensitive()))
			{
				return null;
			}
			return rule.Style;
		}
		// The first formula gives one bound and the second gives the other. MatchesRange orders
		// them, so a rule stored with reversed bounds still works.
		FormulaNode lowFormula = context.GetBook().GetFormulaParser().Parse(cell, rule.GetFirstFormula(), -1);
		object low = renderContext.Materialize(lowFormula, cell);
		FormulaNode highFormula = context.GetBook().GetFormulaParser().Parse(cell, rule.GetSecondFormula(), -1);
		object high = renderContext.Materialize(highFormula, cell);
		if (!MatchesRange(operation, low, high, cell, context.GetBook().GetSettings().GetCalculation().IsCaseSensitive()))
		{
			return null;
		}
		return rule.Style;
	}
}
