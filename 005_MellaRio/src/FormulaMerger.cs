/*
 * Works out which conditional style and drawing items apply to one worksheet cell, and copies
 * style attributes from one CellStyle2 to another. ResolveReference calls CollectMatches, which
 * takes the records of every section table whose bounds contain the cell and puts them in one rank
 * order with SortByRank. It then evaluates each record through EvaluateRule, using
 * MatchesCondition or IsBetween for value comparisons, and merges the matched styles with
 * CopyReferenceState. ResolveReference lays that merged style over the caller's style with
 * CopyFormulaTokens. The other copy methods follow the same per-flag pattern but differ in whether
 * attributes already flagged on the target are kept, and the CopyCellFormula pair limits borders
 * to selected edges. No state is shared between calls: each call builds its own lists, tables and
 * styles.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Every member is static. In every copy method, source flags are read with apcb, and for colours
/// and border sides the matching flag is set on target with apce.
/// </summary>
internal class FormulaMerger
{
    /// <summary>
    /// Returns a result that carries the style to use for cell. The caller's style is passed
    /// through unchanged when cell is null, when nothing is collected, or when no matching rule
    /// gives a style. Otherwise the matched attributes are laid over style. With copyStyle false,
    /// style itself is modified; with copyStyle true, a new CellStyle2 takes the overlay instead.
    /// </summary>
    public static FormulaResult ResolveReference(Worksheet2 sheet, Cell4 cell, CellStyle2 style, bool copyStyle)
    {
        if (cell == null)
        {
            return new FormulaResult(null, null, style);
        }

        // CollectMatches returns null only for a null cell, which the check above already handles,
        // so the test below is a second guard.
        FormulaResult result = CollectMatches(sheet, cell);
        if (result == null)
        {
            return new FormulaResult(null, null, style);
        }

        // No rule produced a style, though the values table may still hold drawing items, so the
        // caller's style is attached as it is.
        if (result.ardh == null)
        {
            result.ardi = style;
            return result;
        }

        // Without copyStyle the overlay is written straight into the caller's instance.
        CellStyle2 target = style;
        CellStyle2 merged = result.ardh;
        // The fresh style is built from the same sheet object and seeded through apch(style). The
        // caller's own instance is never passed to CopyFormulaTokens.
        if (copyStyle)
        {
            target = new CellStyle2(sheet.loe());
            target.apch(style);
        }

        // CopyFormulaTokens overwrites every attribute flagged in merged, so the matched
        // conditional attributes take the place of the base style's.
        CopyFormulaTokens(target, merged);
        result.ardi = target;
        return result;
    }

    /// <summary>
    /// Overlays source onto target group by group. A group runs only when source has the group flag
    /// and the group's second test is true: apcz for font, apcy for borders, apdb for fill, apda
    /// for alignment and indent, and apcx for protection. Inside a group, each attribute flagged in
    /// source replaces target's value whatever target already holds. Unlike the other copy methods
    /// it never reads apdv or calls apcp.
    /// </summary>
    internal static void MergeFormulaState(CellStyle2 target, CellStyle2 source)
    {
        if (source.apcb(CellFlag.Font) && source.apcz())
        {
            if (source.apcb(CellFlag.FontName))
            {
                target.apdg().xqp(source.apdg().xrd(), source.apdg().xrl());
            }

            if (source.apcb(CellFlag.FontUnderline))
            {
                target.apdg().xqy(source.apdg().xrg());
            }

            if (source.apcb(CellFlag.FontColor))
            {
                // The colour is copied through hah onto the colour object already held by target's
                // font. The FontColor flag is then set on target with a separate call.
                target.apdg().xpx.hah(source.apdg().xpx);
                target.apce(CellFlag.FontColor);
            }

            if (source.apcb(CellFlag.FontSize))
            {
                target.apdg().xqm(source.apdg().xqr());
            }

            if (source.apcb(CellFlag.FontBold))
            {
                target.apdg().xqs(source.apdg().xqs());
            }

            if (source.apcb(CellFlag.FontItalic))
            {
                target.apdg().xqp(source.apdg().xrc());
            }

            if (source.apcb(CellFlag.FontStrikeout))
            {
                target.apdg().xqp(source.apdg().xqw());
            }

            if (source.apcb(CellFlag.FontScript))
            {
                target.apdg().xqk(source.apdg().xqv());
            }
        }

        // Each side is copied with bbcf from source's border on the same BorderSide and then
        // flagged. A side that source does not flag keeps target's current border.
        if (source.apcb(CellFlag.Borders) && source.apcy())
        {
            if (source.apcb(CellFlag.BorderLeft))
            {
                target.apcl().abai(BorderSide.Left).bbcf(source.apcl().abai(BorderSide.Left));
                target.apce(CellFlag.BorderLeft);
            }

            if (source.apcb(CellFlag.BorderRight))
            {
                target.apcl().abai(BorderSide.Right).bbcf(source.apcl().abai(BorderSide.Right));
                target.apce(CellFlag.BorderRight);
            }

            if (source.apcb(CellFlag.BorderTop))
            {
                target.apcl().abai(BorderSide.Top).bbcf(source.apcl().abai(BorderSide.Top));
                target.apce(CellFlag.BorderTop);
            }

            if (source.apcb(CellFlag.BorderBottom))
            {
                target.apcl().abai(BorderSide.Bottom).bbcf(source.apcl().abai(BorderSide.Bottom));
                target.apce(CellFlag.BorderBottom);
            }

            if (source.apcb(CellFlag.BorderDiagonalUp))
            {
                target.apcl().abai(BorderSide.DiagonalUp).bbcf(source.apcl().abai(BorderSide.DiagonalUp));
                target.apce(CellFlag.BorderDiagonalUp);
            }

            if (source.apcb(CellFlag.BorderDiagonalDown))
            {
                target.apcl().abai(BorderSide.DiagonalDown).bbcf(source.apcl().abai(BorderSide.DiagonalDown));
                target.apce(CellFlag.BorderDiagonalDown);
            }
        }

        if (source.apcb(CellFlag.Fill) && source.apdb())
        {
            // The pattern kind is copied before PatternColor is examined. So when source flags
            // both, the None/Solid test below sees the kind just taken from source.
            if (source.apcb(CellFlag.FillPattern))
            {
                target.apce(source.apcj());
            }

            if (source.apcb(CellFlag.FillColor))
            {
                target.apbk.hah(source.apbk);
                target.apce(CellFlag.FillColor);
            }

            // On a None or Solid fill kind, a pattern colour is stored as the solid fill colour
            // (apbk) with FillColor flagged, and the kind becomes Solid. Any other kind keeps it
            // as the separate pattern colour (apbj). Example: target kind None and source flagging
            // only PatternColor leaves target Solid, with apbk equal to source's apbj.
            if (source.apcb(CellFlag.PatternColor))
            {
                if (target.apcj() == ValueKind2.None || target.apcj() == ValueKind2.Solid)
                {
                    target.apce(ValueKind2.Solid);
                    target.apbk.hah(source.apbj);
                    target.apce(CellFlag.FillColor);
                }
                else
                {
                    target.apbj.hah(source.apbj);
                    target.apce(CellFlag.PatternColor);
                }
            }
        }

        // Horizontal alignment, vertical alignment and indent all share the same apda test on
        // source.
        if (source.apcb(CellFlag.HorizontalAlignment) && source.apda())
        {
            target.apcb(source.apdk());
        }

        if (source.apcb(CellFlag.VerticalAlignment) && source.apda())
        {
            target.apcy(source.apdh());
        }

        if (source.apcb(CellFlag.Indent) && source.apda())
        {
            target.apce(source.apde());
        }

        // One Protection flag carries two values, apdp and apdm, which are always copied together.
        if (source.apcb(CellFlag.Protection) && source.apcx())
        {
            target.apcb(source.apdp());
            target.apcb(source.apdm());
        }
    }

    /// <summary>
    /// The unconditional overlay used by ResolveReference: every attribute flagged in source
    /// replaces target's, in every group. It also handles the apdv state, which is switched off
    /// while a plain fill is written and switched back on after the fill group whenever source has
    /// it set.
    /// </summary>
    internal static void CopyFormulaTokens(CellStyle2 target, CellStyle2 source)
    {
        if (source.apcb(CellFlag.Font))
        {
            if (source.apcb(CellFlag.FontName))
            {
                target.apdg().xqp(source.apdg().xrd(), source.apdg().xrl());
            }

            if (source.apcb(CellFlag.FontUnderline))
            {
                target.apdg().xqy(source.apdg().xrg());
            }

            if (source.apcb(CellFlag.FontColor))
            {
                target.apdg().xpx.hah(source.apdg().xpx);
                target.apce(CellFlag.FontColor);
            }

            if (source.apcb(CellFlag.FontSize))
            {
                target.apdg().xqm(source.apdg().xqr());
            }

            if (source.apcb(CellFlag.FontBold))
            {
                target.apdg().xqs(source.apdg().xqs());
            }

            if (source.apcb(CellFlag.FontItalic))
            {
                target.apdg().xqp(source.apdg().xrc());
            }

            if (source.apcb(CellFlag.FontStrikeout))
            {
                target.apdg().xqp(source.apdg().xqw());
            }

            if (source.apcb(CellFlag.FontScript))
            {
                target.apdg().xqk(source.apdg().xqv());
            }
        }

        if (source.apcb(CellFlag.Borders))
        {
            if (source.apcb(CellFlag.BorderLeft))
            {
                target.apcl().abai(BorderSide.Left).bbcf(source.apcl().abai(BorderSide.Left));
                target.apce(CellFlag.BorderLeft);
            }

            if (source.apcb(CellFlag.BorderRight))
            {
                target.apcl().abai(BorderSide.Right).bbcf(source.apcl().abai(BorderSide.Right));
                target.apce(CellFlag.BorderRight);
            }

            if (source.apcb(CellFlag.BorderTop))
            {
                target.apcl().abai(BorderSide.Top).bbcf(source.apcl().abai(BorderSide.Top));
                target.apce(CellFlag.BorderTop);
            }

            if (source.apcb(CellFlag.BorderBottom))
            {
                target.apcl().abai(BorderSide.Bottom).bbcf(source.apcl().abai(BorderSide.Bottom));
                target.apce(CellFlag.BorderBottom);
            }

            if (source.apcb(CellFlag.BorderDiagonalUp))
            {
                target.apcl().abai(BorderSide.DiagonalUp).bbcf(source.apcl().abai(BorderSide.DiagonalUp));
                target.apce(CellFlag.BorderDiagonalUp);
            }

            if (source.apcb(CellFlag.BorderDiagonalDown))
            {
                target.apcl().abai(BorderSide.DiagonalDown).bbcf(source.apcl().abai(BorderSide.DiagonalDown));
                target.apce(CellFlag.BorderDiagonalDown);
            }
        }

        if (source.apcb(CellFlag.Fill))
        {
            // When source carries a fill and target has apdv set, apcp(false) switches it off
            // before the plain fill values are written.
            if (target.apdv())
            {
                target.apcp(false);
            }

            if (source.apcb(CellFlag.FillPattern))
            {
                target.apce(source.apcj());
            }

            if (source.apcb(CellFlag.FillColor))
            {
                target.apbk.hah(source.apbk);
                target.apce(CellFlag.FillColor);
            }

            if (source.apcb(CellFlag.PatternColor))
            {
                if (target.apcj() == ValueKind2.None || target.apcj() == ValueKind2.Solid)
                {
                    // Turning the pattern colour into a solid fill also switches apdv off, as at
                    // the top of this block, for a target whose apdv was set elsewhere.
                    target.apcp(false);
                    target.apce(ValueKind2.Solid);
                    target.apbk.hah(source.apbj);
                    target.apce(CellFlag.FillColor);
                }
                else
                {
                    target.apbj.hah(source.apbj);
                    target.apce(CellFlag.PatternColor);
                }
            }
        }

        // This runs whether or not source has the Fill flag. When source.apdv() holds, target gets
        // apcp(true) and source's apdw, apcq, apch and apcn values, and both FillColor and
        // PatternColor are flagged. Coming after the fill group, it overrides any apcp(false) made
        // there.
        if (source.apdv())
        {
            target.apcp(true);
            target.apcu(source.apdw());
            target.apce(source.apcq());
            target.apcb(source.apch());
            target.apce(CellFlag.FillColor);
            target.apce(source.apcn());
            target.apce(CellFlag.PatternColor);
        }

        // From here on each group depends only on source's flag, with no second test as in
        // MergeFormulaState.
        if (source.apcb(CellFlag.HorizontalAlignment))
        {
            target.apcb(source.apdk());
        }

        if (source.apcb(CellFlag.VerticalAlignment))
        {
            target.apcy(source.apdh());
        }

        if (source.apcb(CellFlag.Indent))
        {
            target.apce(source.apde());
        }

        if (source.apcb(CellFlag.Protection))
        {
            target.apcb(source.apdp());
            target.apcb(source.apdm());
        }
    }

    /// <summary>
    /// Fills in only what target still lacks: an attribute is copied when source flags it and
    /// target does not. CollectMatches feeds styles in ascending rank, so the lowest-ranked style
    /// keeps each attribute it sets. Example: rank 1 sets a left border, and rank 2 sets left and
    /// top borders. Target keeps rank 1's left border and gains rank 2's top border.
    /// </summary>
    internal static void CopyReferenceState(CellStyle2 target, CellStyle2 source)
    {
        if (source.apcb(CellFlag.Font))
        {
            // Font attributes are copied one by one, each guarded by its own flag on target.
            if (source.apcb(CellFlag.FontName) && !target.apcb(CellFlag.FontName))
            {
                target.apdg().xqp(source.apdg().xrd(), source.apdg().xrl());
            }

            if (source.apcb(CellFlag.FontUnderline) && !target.apcb(CellFlag.FontUnderline))
            {
                target.apdg().xqy(source.apdg().xrg());
            }

            if (source.apcb(CellFlag.FontColor) && !target.apcb(CellFlag.FontColor))
            {
                target.apdg().xpx.hah(source.apdg().xpx);
                target.apce(CellFlag.FontColor);
            }

            if (source.apcb(CellFlag.FontSize) && !target.apcb(CellFlag.FontSize))
            {
                target.apdg().xqm(source.apdg().xqr());
            }

            if (source.apcb(CellFlag.FontBold) && !target.apcb(CellFlag.FontBold))
            {
                target.apdg().xqs(source.apdg().xqs());
            }

            if (source.apcb(CellFlag.FontItalic) && !target.apcb(CellFlag.FontItalic))
            {
                target.apdg().xqp(source.apdg().xrc());
            }

            if (source.apcb(CellFlag.FontStrikeout) && !target.apcb(CellFlag.FontStrikeout))
            {
                target.apdg().xqp(source.apdg().xqw());
            }

            if (source.apcb(CellFlag.FontScript) && !target.apcb(CellFlag.FontScript))
            {
                target.apdg().xqk(source.apdg().xqv());
            }
        }

        if (source.apcb(CellFlag.Borders))
        {
            // A border side, once flagged on target, blocks every later source for that side.
            if (source.apcb(CellFlag.BorderLeft) && !target.apcb(CellFlag.BorderLeft))
            {
                target.apcl().abai(BorderSide.Left).bbcf(source.apcl().abai(BorderSide.Left));
                target.apce(CellFlag.BorderLeft);
            }

            if (source.apcb(CellFlag.BorderRight) && !target.apcb(CellFlag.BorderRight))
            {
                target.apcl().abai(BorderSide.Right).bbcf(source.apcl().abai(BorderSide.Right));
                target.apce(CellFlag.BorderRight);
            }

            if (source.apcb(CellFlag.BorderTop) && !target.apcb(CellFlag.BorderTop))
            {
                target.apcl().abai(BorderSide.Top).bbcf(source.apcl().abai(BorderSide.Top));
                target.apce(CellFlag.BorderTop);
            }

            if (source.apcb(CellFlag.BorderBottom) && !target.apcb(CellFlag.BorderBottom))
            {
                target.apcl().abai(BorderSide.Bottom).bbcf(source.apcl().abai(BorderSide.Bottom));
                target.apce(CellFlag.BorderBottom);
            }

            if (source.apcb(CellFlag.BorderDiagonalUp) && !target.apcb(CellFlag.BorderDiagonalUp))
            {
                target.apcl().abai(BorderSide.DiagonalUp).bbcf(source.apcl().abai(BorderSide.DiagonalUp));
                target.apce(CellFlag.BorderDiagonalUp);
            }

            if (source.apcb(CellFlag.BorderDiagonalDown) && !target.apcb(CellFlag.BorderDiagonalDown))
            {
                target.apcl().abai(BorderSide.DiagonalDown).bbcf(source.apcl().abai(BorderSide.DiagonalDown));
                target.apce(CellFlag.BorderDiagonalDown);
            }
        }

        if (source.apcb(CellFlag.Fill))
        {
            if (source.apcb(CellFlag.FillPattern) && !target.apcb(CellFlag.FillPattern))
            {
                target.apce(source.apcj());
            }

            if (source.apcb(CellFlag.FillColor) && !target.apcb(CellFlag.FillColor))
            {
                target.apbk.hah(source.apbk);
                target.apce(CellFlag.FillColor);
            }

            // On a None or Solid kind, the pattern colour becomes the solid fill colour only if no
            // fill colour has been taken yet. On any other kind it becomes the pattern colour only
            // if none is set.
            if (source.apcb(CellFlag.PatternColor))
            {
                if (target.apcj() == ValueKind2.None || target.apcj() == ValueKind2.Solid)
                {
                    if (!target.apcb(CellFlag.FillColor))
                    {
                        target.apcp(false);
                        target.apce(ValueKind2.Solid);
                        target.apbk.hah(source.apbj);
                        target.apce(CellFlag.FillColor);
                    }
                }
                else if (!target.apcb(CellFlag.PatternColor))
                {
                    target.apbj.hah(source.apbj);
                    target.apce(CellFlag.PatternColor);
                }
            }
        }

        // No target flag guards this block, so a later source with apdv set replaces the values
        // written by an earlier one.
        if (source.apdv())
        {
            target.apcp(true);
            target.apcu(source.apdw());
            target.apce(source.apcq());
            target.apcb(source.apch());
            target.apce(CellFlag.FillColor);
            target.apce(source.apcn());
            target.apce(CellFlag.PatternColor);
        }

        // Horizontal alignment is taken only while target has not flagged it.
        if (source.apcb(CellFlag.HorizontalAlignment) && !target.apcb(CellFlag.HorizontalAlignment))
        {
            target.apcb(source.apdk());
        }

        if (source.apcb(CellFlag.VerticalAlignment) && !target.apcb(CellFlag.VerticalAlignment))
        {
            target.apcy(source.apdh());
        }

        if (source.apcb(CellFlag.Indent) && !target.apcb(CellFlag.VerticalAlignment))
        {
            target.apce(source.apde());
        }

        // Both protection values are taken together, and only while target has no Protection flag.
        if (source.apcb(CellFlag.Protection) && !target.apcb(CellFlag.Protection))
        {
            target.apcb(source.apdp());
            target.apcb(source.apdm());
        }
    }

    /// <summary>
    /// A mixed overlay. Font attributes other than colour are copied only when target lacks them,
    /// and so is the fill colour. Borders, fill pattern, pattern colour, apdv state, alignment,
    /// indent and protection always overwrite. reference is read only for the font colour test.
    /// </summary>
    internal static void CopyArrayState(CellStyle2 target, CellStyle2 source, CellStyle2 reference)
    {
        if (source.apcb(CellFlag.Font))
        {
            if (source.apcb(CellFlag.FontName) && !target.apcb(CellFlag.FontName))
            {
                target.apdg().xqp(source.apdg().xrd(), source.apdg().xrl());
            }

            if (source.apcb(CellFlag.FontUnderline) && !target.apcb(CellFlag.FontUnderline))
            {
                target.apdg().xqy(source.apdg().xrg());
            }

            // The font colour is copied when target.apdf() is null, or when hag, called on
            // target's font colour with reference's font colour, returns true. Because the null
            // test comes first, hag is never called on a missing object.
            if (source.apcb(CellFlag.FontColor) && (target.apdf() == null || target.apdf().xpx.hag(reference.apdg().xpx)))
            {
                target.apdg().xpx.hah(source.apdg().xpx);
                target.apce(CellFlag.FontColor);
            }

            if (source.apcb(CellFlag.FontSize) && !target.apcb(CellFlag.FontSize))
            {
                target.apdg().xqm(source.apdg().xqr());
            }

            if (source.apcb(CellFlag.FontBold) && !target.apcb(CellFlag.FontBold))
            {
                target.apdg().xqs(source.apdg().xqs());
            }

            if (source.apcb(CellFlag.FontItalic) && !target.apcb(CellFlag.FontItalic))
            {
                target.apdg().xqp(source.apdg().xrc());
            }

            if (source.apcb(CellFlag.FontStrikeout) && !target.apcb(CellFlag.FontStrikeout))
            {
                target.apdg().xqp(source.apdg().xqw());
            }

            if (source.apcb(CellFlag.FontScript) && !target.apcb(CellFlag.FontScript))
            {
                target.apdg().xqk(source.apdg().xqv());
            }
        }

        // Unlike font, border sides are not guarded by target's flags, so source replaces any side
        // it flags.
        if (source.apcb(CellFlag.Borders))
        {
            if (source.apcb(CellFlag.BorderLeft))
            {
                target.apcl().abai(BorderSide.Left).bbcf(source.apcl().abai(BorderSide.Left));
                target.apce(CellFlag.BorderLeft);
            }

            if (source.apcb(CellFlag.BorderRight))
            {
                target.apcl().abai(BorderSide.Right).bbcf(source.apcl().abai(BorderSide.Right));
                target.apce(CellFlag.BorderRight);
            }

            if (source.apcb(CellFlag.BorderTop))
            {
                target.apcl().abai(BorderSide.Top).bbcf(source.apcl().abai(BorderSide.Top));
                target.apce(CellFlag.BorderTop);
            }

            if (source.apcb(CellFlag.BorderBottom))
            {
                target.apcl().abai(BorderSide.Bottom).bbcf(source.apcl().abai(BorderSide.Bottom));
                target.apce(CellFlag.BorderBottom);
            }

            if (source.apcb(CellFlag.BorderDiagonalUp))
            {
                target.apcl().abai(BorderSide.DiagonalUp).bbcf(source.apcl().abai(BorderSide.DiagonalUp));
                target.apce(CellFlag.BorderDiagonalUp);
            }

            if (source.apcb(CellFlag.BorderDiagonalDown))
            {
                target.apcl().abai(BorderSide.DiagonalDown).bbcf(source.apcl().abai(BorderSide.DiagonalDown));
                target.apce(CellFlag.BorderDiagonalDown);
            }
        }

        if (source.apcb(CellFlag.Fill))
        {
            if (source.apcb(CellFlag.FillPattern))
            {
                target.apce(source.apcj());
            }

            // Only the fill colour is kept when target already has one; the pattern kind just
            // above always comes from source.
            if (source.apcb(CellFlag.FillColor) && !target.apcb(CellFlag.FillColor))
            {
                target.apbk.hah(source.apbk);
                target.apce(CellFlag.FillColor);
            }

            if (source.apcb(CellFlag.PatternColor))
            {
                if (target.apcj() == ValueKind2.None || target.apcj() == ValueKind2.Solid)
                {
                    target.apcp(false);
                    target.apce(ValueKind2.Solid);
                    target.apbk.hah(source.apbj);
                    target.apce(CellFlag.FillColor);
                }
                else
                {
                    target.apbj.hah(source.apbj);
                    target.apce(CellFlag.PatternColor);
                }
            }
        }

        if (source.apdv())
        {
            target.apcp(true);
            target.apcu(source.apdw());
            target.apce(source.apcq());
            target.apcb(source.apch());
            target.apce(CellFlag.FillColor);
            target.apce(source.apcn());
            target.apce(CellFlag.PatternColor);
        }

        if (source.apcb(CellFlag.HorizontalAlignment))
        {
            target.apcb(source.apdk());
        }

        if (source.apcb(CellFlag.VerticalAlignment))
        {
            target.apcy(source.apdh());
        }

        if (source.apcb(CellFlag.Indent))
        {
            target.apce(source.apde());
        }

        if (source.apcb(CellFlag.Protection))
        {
            target.apcb(source.apdp());
            target.apcb(source.apdm());
        }
    }

    /// <summary>
    /// Copies font and fill as CopyFormulaTokens does, but copies borders only for the sides that
    /// edges selects. For each side it writes, the integer value of key goes into sources under
    /// that BorderSide, so a later call for the same side replaces the entry. Alignment, indent,
    /// protection and apdv state are not copied.
    /// </summary>
    internal static void CopyCellFormula(CellStyle2 target, CellStyle2 source, CellRecord4 edges, BindingKey key, Hashtable sources)
    {
        if (source.apcb(CellFlag.Font))
        {
            if (source.apcb(CellFlag.FontName))
            {
                target.apdg().xqp(source.apdg().xrd(), source.apdg().xrl());
            }

            if (source.apcb(CellFlag.FontUnderline))
            {
                target.apdg().xqy(source.apdg().xrg());
            }

            if (source.apcb(CellFlag.FontColor))
            {
                target.apdg().xpx.hah(source.apdg().xpx);
                target.apce(CellFlag.FontColor);
            }

            if (source.apcb(CellFlag.FontSize))
            {
                target.apdg().xqm(source.apdg().xqr());
            }

            if (source.apcb(CellFlag.FontBold))
            {
                target.apdg().xqs(source.apdg().xqs());
            }

            if (source.apcb(CellFlag.FontItalic))
            {
                target.apdg().xqp(source.apdg().xrc());
            }

            if (source.apcb(CellFlag.FontStrikeout))
            {
                target.apdg().xqp(source.apdg().xqw());
            }

            if (source.apcb(CellFlag.FontScript))
            {
                target.apdg().xqk(source.apdg().xqv());
            }
        }

        if (source.apcb(CellFlag.Borders))
        {
            // tmf, tmg, tmd and tme gate source's own left, right, top and bottom borders.
            if (source.apcb(CellFlag.BorderLeft) && edges.tmf)
            {
                target.apcl().abai(BorderSide.Left).bbcf(source.apcl().abai(BorderSide.Left));
                sources[BorderSide.Left] = (int)key;
                target.apce(CellFlag.BorderLeft);
            }

            if (source.apcb(CellFlag.BorderRight) && edges.tmg)
            {
                target.apcl().abai(BorderSide.Right).bbcf(source.apcl().abai(BorderSide.Right));
                sources[BorderSide.Right] = (int)key;
                target.apce(CellFlag.BorderRight);
            }

            if (source.apcb(CellFlag.BorderTop) && edges.tmd)
            {
                target.apcl().abai(BorderSide.Top).bbcf(source.apcl().abai(BorderSide.Top));
                sources[BorderSide.Top] = (int)key;
                target.apce(CellFlag.BorderTop);
            }

            if (source.apcb(CellFlag.BorderBottom) && edges.tme)
            {
                target.apcl().abai(BorderSide.Bottom).bbcf(source.apcl().abai(BorderSide.Bottom));
                sources[BorderSide.Bottom] = (int)key;
                target.apce(CellFlag.BorderBottom);
            }

            // Source's parameterless abai() border fills top and bottom when tmh or tmi is set and
            // the matching outer flag, tmd or tme, is not. When tmd is set, top comes only from
            // the BorderTop check above. Example: with tmd false, tmh true and abai() non-null,
            // top takes abai() and sources[Top] becomes key.
            if (source.apcl().abai() != null)
            {
                if (edges.tmh && !edges.tmd)
                {
                    target.apcl().abai(BorderSide.Top).bbcf(source.apcl().abai());
                    sources[BorderSide.Top] = (int)key;
                    target.apce(CellFlag.BorderTop);
                }

                if (edges.tmi && !edges.tme)
                {
                    target.apcl().abai(BorderSide.Bottom).bbcf(source.apcl().abai());
                    sources[BorderSide.Bottom] = (int)key;
                    target.apce(CellFlag.BorderBottom);
                }
            }

            // In the same way, abaj() fills left and right when tmj or tmk is set and tmf or tmg
            // is not.
            if (source.apcl().abaj() != null)
            {
                if (edges.tmj && !edges.tmf)
                {
                    target.apcl().abai(BorderSide.Left).bbcf(source.apcl().abaj());
                    sources[BorderSide.Left] = (int)key;
                    target.apce(CellFlag.BorderLeft);
                }

                if (edges.tmk && !edges.tmg)
                {
                    target.apcl().abai(BorderSide.Right).bbcf(source.apcl().abaj());
                    sources[BorderSide.Right] = (int)key;
                    target.apce(CellFlag.BorderRight);
                }
            }
        }

        // The fill group matches MergeFormulaState's without its apdb test, and apdv state is not
        // touched.
        if (source.apcb(CellFlag.Fill))
        {
            if (source.apcb(CellFlag.FillPattern))
            {
                target.apce(source.apcj());
            }

            if (source.apcb(CellFlag.FillColor))
            {
                target.apbk.hah(source.apbk);
                target.apce(CellFlag.FillColor);
            }

            if (source.apcb(CellFlag.PatternColor))
            {
                if (target.apcj() == ValueKind2.None || target.apcj() == ValueKind2.Solid)
                {
                    target.apce(ValueKind2.Solid);
                    target.apbk.hah(source.apbj);
                    target.apce(CellFlag.FillColor);
                }
                else
                {
                    target.apbj.hah(source.apbj);
                    target.apce(CellFlag.PatternColor);
                }
            }
        }
    }

    /// <summary>
    /// The same border and fill logic as CopyCellFormula, but the plain int index is stored in
    /// sources instead of a BindingKey. It also copies horizontal alignment, vertical alignment and
    /// indent; protection and apdv state are not copied.
    /// </summary>
    internal static void CopyCellFormulaIndexed(CellStyle2 target, CellStyle2 source, CellRecord4 edges, int index, Hashtable sources)
    {
        if (source.apcb(CellFlag.Font))
        {
            if (source.apcb(CellFlag.FontName))
            {
                target.apdg().xqp(source.apdg().xrd(), source.apdg().xrl());
            }

            if (source.apcb(CellFlag.FontUnderline))
            {
                target.apdg().xqy(source.apdg().xrg());
            }

            if (source.apcb(CellFlag.FontColor))
            {
                target.apdg().xpx.hah(source.apdg().xpx);
                target.apce(CellFlag.FontColor);
            }

            if (source.apcb(CellFlag.FontSize))
            {
                target.apdg().xqm(source.apdg().xqr());
            }

            if (source.apcb(CellFlag.FontBold))
            {
                target.apdg().xqs(source.apdg().xqs());
            }

            if (source.apcb(CellFlag.FontItalic))
            {
                target.apdg().xqp(source.apdg().xrc());
            }

            if (source.apcb(CellFlag.FontStrikeout))
            {
                target.apdg().xqp(source.apdg().xqw());
            }

            if (source.apcb(CellFlag.FontScript))
            {
                target.apdg().xqk(source.apdg().xqv());
            }
        }

        if (source.apcb(CellFlag.Borders))
        {
            if (source.apcb(CellFlag.BorderLeft) && edges.tmf)
            {
                target.apcl().abai(BorderSide.Left).bbcf(source.apcl().abai(BorderSide.Left));
                sources[BorderSide.Left] = index;
                target.apce(CellFlag.BorderLeft);
            }

            if (source.apcb(CellFlag.BorderRight) && edges.tmg)
            {
                target.apcl().abai(BorderSide.Right).bbcf(source.apcl().abai(BorderSide.Right));
                sources[BorderSide.Right] = index;
                target.apce(CellFlag.BorderRight);
            }

            if (source.apcb(CellFlag.BorderTop) && edges.tmd)
            {
                target.apcl().abai(BorderSide.Top).bbcf(source.apcl().abai(BorderSide.Top));
                sources[BorderSide.Top] = index;
                target.apce(CellFlag.BorderTop);
            }

            if (source.apcb(CellFlag.BorderBottom) && edges.tme)
            {
                target.apcl().abai(BorderSide.Bottom).bbcf(source.apcl().abai(BorderSide.Bottom));
                sources[BorderSide.Bottom] = index;
                target.apce(CellFlag.BorderBottom);
            }

            // The parameterless abai() and abaj() borders fill sides that the outer-edge flags
            // leave unselected, as in CopyCellFormula.
            if (source.apcl().abai() != null)
            {
                if (edges.tmh && !edges.tmd)
                {
                    target.apcl().abai(BorderSide.Top).bbcf(source.apcl().abai());
                    sources[BorderSide.Top] = index;
                    target.apce(CellFlag.BorderTop);
                }

                if (edges.tmi && !edges.tme)
                {
                    target.apcl().abai(BorderSide.Bottom).bbcf(source.apcl().abai());
                    sources[BorderSide.Bottom] = index;
                    target.apce(CellFlag.BorderBottom);
                }
            }

            if (source.apcl().abaj() != null)
            {
                if (edges.tmj && !edges.tmf)
                {
                    target.apcl().abai(BorderSide.Left).bbcf(source.apcl().abaj());
                    sources[BorderSide.Left] = index;
                    target.apce(CellFlag.BorderLeft);
                }

                if (edges.tmk && !edges.tmg)
                {
                    target.apcl().abai(BorderSide.Right).bbcf(source.apcl().abaj());
                    sources[BorderSide.Right] = index;
                    target.apce(CellFlag.BorderRight);
                }
            }
        }

        if (source.apcb(CellFlag.Fill))
        {
            if (source.apcb(CellFlag.FillPattern))
            {
                target.apce(source.apcj());
            }

            if (source.apcb(CellFlag.FillColor))
            {
                target.apbk.hah(source.apbk);
                target.apce(CellFlag.FillColor);
            }

            if (source.apcb(CellFlag.PatternColor))
            {
                if (target.apcj() == ValueKind2.None || target.apcj() == ValueKind2.Solid)
                {
                    target.apce(ValueKind2.Solid);
                    target.apbk.hah(source.apbj);
                    target.apce(CellFlag.FillColor);
                }
                else
                {
                    target.apbj.hah(source.apbj);
                    target.apce(CellFlag.PatternColor);
                }
            }
        }

        // These alignment and indent copies are what this method adds over CopyCellFormula.
        if (source.apcb(CellFlag.HorizontalAlignment))
        {
            target.apcb(source.apdk());
        }

        if (source.apcb(CellFlag.VerticalAlignment))
        {
            target.apcy(source.apdh());
        }

        if (source.apcb(CellFlag.Indent))
        {
            target.apce(source.apde());
        }
    }

    /// <summary>
    /// Returns the first RecordTable whose bounds contain the cell, scanning sections in order and
    /// each table's bounds in order. A bounds entry contains the cell when uax lies between Left
    /// and aeer and ube lies between aees and Bottom, all inclusive. Returns null for a null cell
    /// or when no bounds match. Example: bounds with Left 2, aeer 4, aees 1 and Bottom 3 contain a
    /// cell with uax 3 and ube 3, but not one with uax 5.
    /// </summary>
    internal static RecordTable LocateRange(Worksheet2 sheet, Cell4 cell)
    {
        if (cell == null)
        {
            return null;
        }

        SectionList sections = sheet.lrl();
        for (int i = 0; i < sections.Count; i++)
        {
            RecordTable table = sections.aphq(i);
            for (int j = 0; j < table.bbeb.Count; j++)
            {
                // Entries in bbeb are untyped and cast to CellBounds; an entry of any other type
                // throws InvalidCastException.
                CellBounds bounds = (CellBounds)table.bbeb[j];
                if (bounds.Left <= cell.uax() && bounds.aeer >= cell.uax() && bounds.aees <= cell.ube() && bounds.Bottom >= cell.ube())
                {
                    return table;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Builds a new list ordered by ascending xvc() using insertion sort, and leaves the input list
    /// unchanged; empty input gives an empty list. Example: ranks 3, 1, 3, 2 become 1, 2, 3, 3, and
    /// the two 3s stay in input order. Cost grows with the square of the count.
    /// </summary>
    internal static ArrayList SortByRank(ArrayList records)
    {
        ArrayList sorted = new ArrayList();
        for (int i = 0; i < records.Count; i++)
        {
            CellRecord11 record = (CellRecord11)records[i];
            bool inserted = false;
            for (int j = 0; j < sorted.Count; j++)
            {
                CellRecord11 current = (CellRecord11)sorted[j];
                // The strict greater-than test puts a record after every record of equal rank
                // already placed, which keeps ties in input order.
                if (current.xvc() > record.xvc())
                {
                    sorted.Insert(j, record);
                    inserted = true;
                    break;
                }
            }

            // No placed record outranks this one, so it goes at the end.
            if (!inserted)
            {
                sorted.Add(record);
            }
        }

        return sorted;
    }

    /// <summary>
    /// Gathers every record of every section table that covers the cell, evaluates them in
    /// ascending rank and builds the result. Styles from matching rules are merged into one new
    /// CellStyle2 through CopyReferenceState, and drawing items go into values. A record whose
    /// xvb() is true ends the scan at once. Returns null only for a null cell; otherwise the style
    /// may be null and values may be empty.
    /// </summary>
    private static FormulaResult CollectMatches(Worksheet2 sheet, Cell4 cell)
    {
        if (cell == null)
        {
            return null;
        }

        SectionList sections = sheet.lrl();
        ArrayFormulaBuilder builder = sheet.loe().teo();
        // akpu(true) is called once before any rule runs, and this one builder is shared by every
        // EvaluateRule call and every drawing object created there.
        builder.akpu(true);
        CellStyle2 style = null;
        ArrayList records = new ArrayList();
        Hashtable values = new Hashtable();

        for (int i = 0; i < sections.Count; i++)
        {
            RecordTable table = sections.aphq(i);
            for (int j = 0; j < table.bbeb.Count; j++)
            {
                CellBounds bounds = (CellBounds)table.bbeb[j];
                // The break stops at the first bounds entry that contains the cell. A table with
                // several containing bounds still adds its records only once.
                if (bounds.Left <= cell.uax() && bounds.aeer >= cell.uax() && bounds.aees <= cell.ube() && bounds.Bottom >= cell.ube())
                {
                    records.AddRange((ICollection)table.GetRecords());
                    break;
                }
            }
        }

        if (records.Count > 0)
        {
            // One combined sort means ranks are compared across all tables, not just within each
            // one.
            ArrayList sorted = SortByRank(records);
            for (int i = 0; i < sorted.Count; i++)
            {
                CellRecord11 record = (CellRecord11)sorted[i];
                RecordTable table = record.xty;
                CellBounds bounds = default(CellBounds);
                // Finds the bounds of the record's own table that contain the cell. If none match,
                // bounds stays at the last entry checked, or at default when the table has no
                // bounds, and that value goes to the drawing objects.
                for (int j = 0; j < table.bbeb.Count; j++)
                {
                    bounds = (CellBounds)table.bbeb[j];
                    if (bounds.Left <= cell.uax() && bounds.aeer >= cell.uax() && bounds.aees <= cell.ube() && bounds.Bottom >= cell.ube())
                    {
                        break;
                    }
                }

                // Gives null when the rule does not apply, a CellStyle2 for a matching style rule,
                // or a drawing object for icon set, data bar and colour scale rules.
                object value = EvaluateRule(sheet, cell, record, builder, bounds);
                if (value == null)
                {
                    continue;
                }

                bool isStyle = value is CellStyle2;
                if (isStyle)
                {
                    // The merged style is created at the first matching style, so it stays null
                    // when no style rule matches.
                    if (style == null)
                    {
                        style = new CellStyle2(sheet.loe());
                    }

                    CopyReferenceState(style, (CellStyle2)value);
                }

                // xvb() ends evaluation after this record. A style result returns only the
                // accumulated style and drops the values gathered so far. A non-style value is
                // added under its ToString() text, unless that key exists, and values is returned
                // without the accumulated style.
                if (record.xvb())
                {
                    if (isStyle)
                    {
                        return new FormulaResult(style, null, null);
                    }

                    if (!values.ContainsKey(value.ToString()))
                    {
                        values[value.ToString()] = value;
                    }

                    return new FormulaResult(null, values, null);
                }

                if (isStyle)
                {
                    continue;
                }

                // Every non-style value reaching here is cast to ItemValue so its drawing type can
                // be tested.
                ItemValue item = (ItemValue)value;
                // A colour scale is skipped once the merged style carries a fill, so a fill from a
                // lower-ranked style rule takes precedence over it.
                if (style != null && style.apcb(CellFlag.Fill) && item is GradientPaintFactory)
                {
                    continue;
                }

                // Each of the three drawing types is stored under the key returned by
                // RecordTableEnumerator.b with argument 15, and only when values does not yet
                // contain that key. Items of any other type are not stored.
                if (item is GradientPaintFactory && !values.Contains(RecordTableEnumerator.b("", 15)))
                {
                    values[RecordTableEnumerator.b("", 15)] = item;
                }
                else if (item is GradientRenderer && !values.Contains(RecordTableEnumerator.b("", 15)))
                {
                    values[RecordTableEnumerator.b("", 15)] = item;
                }
                else if (item is PictureRenderer && !values.Contains(RecordTableEnumerator.b("", 15)))
                {
                    values[RecordTableEnumerator.b("", 15)] = item;
                }
            }
        }

        // Reached when no record ends the scan early.
        return new FormulaResult(style, values, null);
    }

    /// <summary>
    /// Prepares the cell's display value for comparison. Null is returned as null, and an Int32 is
    /// widened to double, so 5 becomes 5.0. A string accepted by NameValidator.bbke is replaced by
    /// the result of CodeTranslator.anim, and any other value is returned unchanged.
    /// </summary>
    private static object GetComparableValue(Cell4 cell)
    {
        object value = cell.GetDisplayValue();
        if (value == null)
        {
            return value;
        }

        TypeCode code = Type.GetTypeCode(value.GetType());
        if (code == TypeCode.Int32)
        {
            value = (double)(int)value;
        }
        else if (code == TypeCode.String && NameValidator.bbke((string)value))
        {
            return CodeTranslator.anim((string)value);
        }

        return value;
    }

    /// <summary>
    /// Tests the cell's prepared value against two bounds with
    /// CellValueComparer.CompareValuesWithCulture. Any comparison that does not return a bool, or a
    /// null operatorName, makes the result false.
    /// </summary>
    private static bool IsBetween(string operatorName, object lower, object upper, Cell4 cell, bool compareFlag)
    {
        object cellValue = GetComparableValue(cell);
        object ordered = CellValueComparer.CompareValuesWithCulture(lower, upper, RecordTableEnumerator.b("", 16), compareFlag);
        if (!(ordered is bool))
        {
            return false;
        }

        // When the ordering comparison gives false the bounds are swapped, so a rule may state
        // them in either order. Example: lower 10 and upper 5 are compared as 5 and 10.
        if (!(bool)ordered)
        {
            object swap = lower;
            lower = upper;
            upper = swap;
        }

        // Both tests use the same operator as the ordering check, with the cell value on the right
        // of the first and on the left of the second.
        object aboveLower = CellValueComparer.CompareValuesWithCulture(lower, cellValue, RecordTableEnumerator.b("", 16), compareFlag);
        object belowUpper = CellValueComparer.CompareValuesWithCulture(cellValue, upper, RecordTableEnumerator.b("", 16), compareFlag);
        if (!(aboveLower is bool) || !(belowUpper is bool))
        {
            return false;
        }

        string name = operatorName;
        if (name == null)
        {
            return false;
        }

        // This branch needs both comparisons to hold, with the cell value between the two bounds.
        if (name == RecordTableEnumerator.b("", 16))
        {
            return (bool)aboveLower && (bool)belowUpper;
        }

        if (name == RecordTableEnumerator.b("", 16))
        {
            return !(bool)aboveLower || !(bool)belowUpper;
        }

        return false;
    }

    /// <summary>
    /// Compares the cell's prepared value, on the left, with value using operatorName. Any result
    /// that is not a bool counts as no match.
    /// </summary>
    private static bool MatchesCondition(string operatorName, object value, Cell4 cell, bool compareFlag)
    {
        object result = CellValueComparer.CompareValuesWithCulture(GetComparableValue(cell), value, operatorName, compareFlag);
        if (result is bool)
        {
            return (bool)result;
        }

        return false;
    }

    /// <summary>
    /// Evaluates one rule for cell, after record.xuv() is called. Kinds other than CellValue,
    /// ColorScale, DataBar and IconSet are formula rules: the formula from xuq is parsed relative
    /// to the cell, evaluated with builder and converted by ValueConverter.amjt. Only a boolean
    /// true returns the rule's style xug. The four listed kinds go on to drawing objects or a value
    /// comparison.
    /// </summary>
    private static object EvaluateRule(Worksheet2 sheet, Cell4 cell, CellRecord11 record, ArrayFormulaBuilder builder, CellBounds bounds)
    {
        record.xuv();
        ScriptArea area = record.xua;
        switch (area)
        {
            case ScriptArea.CellValue:
            case ScriptArea.ColorScale:
            case ScriptArea.DataBar:
            case ScriptArea.IconSet:
                break;
            default:
                {
                    // A formula rule without a formula never matches.
                    if (record.xuq() == null)
                    {
                        return null;
                    }

                    RecordNode node = sheet.loe().ten().mdl(cell, record.xuq(), -1);
                    object result = null;
                    // A parse that gives no node leaves result null, which counts as no match.
                    if (node != null)
                    {
                        result = builder.akpu(node, cell);
                        if (result != null)
                        {
                            // The same boolean from sheet.loe().tdi().afok().zqz() is also passed
                            // as compareFlag in the comparisons below.
                            result = ValueConverter.amjt(result, sheet.loe().tdi().afok().zqz());
                        }
                    }

                    // A value that is not a bool, or is false, counts as no match.
                    if (result is bool && (bool)result)
                    {
                        return record.xug;
                    }

                    return null;
                }
        }

        // The drawing kind is read from xvg(), not from the xua value switched on above. Each kind
        // needs its own settings object (xvi, xvj or xut) to be non-null, and the new object gets
        // the shared builder, the cell and the bounds.
        if (record.xvg() == ScriptArea.IconSet && record.xvi() != null)
        {
            return new PictureRenderer(record.xvi(), builder, cell, bounds);
        }

        if (record.xvg() == ScriptArea.DataBar && record.xvj() != null)
        {
            return new GradientRenderer(record.xvj(), builder, cell, bounds);
        }

        if (record.xvg() == ScriptArea.ColorScale && record.xut() != null)
        {
            return new GradientPaintFactory(record.xut(), builder, cell, bounds);
        }

        // A value-comparison rule with no operator kind, or with no first formula, never matches.
        if (record.xva() == ValueKind.None)
        {
            return null;
        }

        if (record.xuq() == null)
        {
            return null;
        }

        // Equal keeps this first operator and every other kind sets its own. Between and
        // NotBetween read two formulas and go to IsBetween; the rest compare one value through
        // MatchesCondition.
        string operatorName = RecordTableEnumerator.b("", 2);
        bool singleValue = true;
        switch (record.xva())
        {
            case ValueKind.Between:
                operatorName = RecordTableEnumerator.b("", 2);
                singleValue = false;
                break;
            case ValueKind.Equal:
                singleValue = true;
                break;
            case ValueKind.Greater:
                operatorName = RecordTableEnumerator.b("", 2);
                singleValue = true;
                break;
            case ValueKind.Less:
                operatorName = RecordTableEnumerator.b("", 2);
                singleValue = true;
                break;
            case ValueKind.GreaterOrEqual:
                operatorName = RecordTableEnumerator.b("", 2);
                singleValue = true;
                break;
            case ValueKind.LessOrEqual:
                operatorName = RecordTableEnumerator.b("", 2);
                singleValue = true;
                break;
            case ValueKind.NotBetween:
                operatorName = RecordTableEnumerator.b("", 2);
                singleValue = false;
                break;
            case ValueKind.NotEqual:
                operatorName = RecordTableEnumerator.b("", 2);
                singleValue = true;
                break;
            default:
                return false;
        }

        if (singleValue)
        {
            // The first formula is parsed relative to the cell, with -1 as the last argument as
            // everywhere in this method. Its result is then compared with the cell's prepared
            // value.
            RecordNode node = sheet.loe().ten().mdl(cell, record.xuq(), -1);
            object value = builder.akpu(node, cell);
            if (!MatchesCondition(operatorName, value, cell, sheet.loe().tdi().afok().zqz()))
            {
                return null;
            }

            return record.xug;
        }

        // Two-value rules read the lower bound from xuq and the upper from xuu, and IsBetween
        // swaps them when they are out of order.
        RecordNode lowerNode = sheet.loe().ten().mdl(cell, record.xuq(), -1);
        object lower = builder.akpu(lowerNode, cell);
        RecordNode upperNode = sheet.loe().ten().mdl(cell, record.xuu(), -1);
        object upper = builder.akpu(upperNode, cell);
        if (!IsBetween(operatorName, lower, upper, cell, sheet.loe().tdi().afok().zqz()))
        {
            return null;
        }

        return record.xug;
    }
}
