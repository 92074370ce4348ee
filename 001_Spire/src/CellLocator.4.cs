/*
 * Builds the fully resolved style for one cell, identified by kind and nesting level, within the
 * document that owns a grid node. ResolveCell3 climbs the node's parent chain to find that
 * document, falling back to a default one. It returns a cached result when there is one; otherwise
 * it copies the style sheet entry, lays the per-level template overrides on top, and passes the
 * cell to ApplyStyleFlags. ApplyStyleFlags replaces every remaining "unset" sentinel (-1, or -2
 * for FontAlignment) with a fixed default and turns font indexes into resolved fonts. The finished
 * cell is then stored in the document's two-dimensional cache, indexed by kind and level.
 */
using System;

internal sealed partial class CellLocator {
    /// <summary>
    /// The flag parameter is not read here; the result depends only on the owning document, kind
    /// and level.
    /// </summary>
    internal Cell2 ResolveCell3(uint id, CellKind kind, int level, bool flag) {
        Document document = null;
        GridNode node = this.FindNode(id);
        // Walks parent ids upward until a node is a Document, so a deeply nested node still finds
        // its owner; the loop ends when FindNode returns null.
        while (node != null) {
            object candidate = node;
            if (candidate is Document) {
                document = (Document)candidate;
                break;
            }
            node = this.FindNode(node.GetParentId());
        }

        // Reached when no ancestor is a Document, including when id itself matches no node.
        if (document == null) {
            document = this.GetDefaultDocument();
        }

        Cell2[,] cache = document.CellCache;
        // The cache is read with the level as passed, before it is clamped, and its bounds are
        // checked on both dimensions.
        if (cache != null && (int)kind < cache.GetLength(0) && level < cache.GetLength(1)) {
            Cell2 cached = cache[(int)kind, level];
            if (cached != null) {
                return cached;
            }
        }

        Cell2 cell = new Cell2();
        Cell2 source = null;
        StyleTable table = document.StyleSheet.GetStyleTable(kind);
        if (table != null) {
            // Levels past the table's end fall back to its last entry: with 3 entries, level 5
            // becomes 2; an empty table gives -1, leaving no source.
            if (table.entries.Count <= level) {
                level = table.entries.Count - 1;
            }

            if (level >= 0) {
                source = (Cell2)table.entries[level];
            }
        }

        if (source != null) {
            // Cloning keeps later changes to this cell from being written into the style table's
            // own objects.
            cell.Attributes = (CellAttributes)source.Attributes.Clone();
            cell.Format = (CellFormatBlock)source.Format.Clone();
        }
        CellTemplate template = document.StyleSheet.GetTemplate(kind);

        // Each template value overrides the copied format only when it differs from its sentinel;
        // FontAlignment uses -2 as its sentinel because -1 is a real value for it.
        if (template != null && level >= 0 && level < template.Specs.Count) {
            CellSpec spec = (CellSpec)template.Specs[level];

            if (spec.GetFontAlignment() != -2) {
                cell.Format.FontAlignment = spec.GetFontAlignment();
            }

            if (spec.GetWordWrap() != -1) {
                cell.Format.WordWrap = spec.GetWordWrap();
            }

            if (spec.GetLineBreakMode() != -1) {
                cell.Format.LineBreakMode = spec.GetLineBreakMode();
            }

            if (spec.GetLevelStyle() != -1) {
                cell.Format.LevelStyle = spec.GetLevelStyle();
            }
        }

        ApplyStyleFlags(document, kind, level, cell);

        // The store uses the clamped level, so a request past the table's end is cached under the
        // last existing level's slot.
        if (cache != null && (int)kind < cache.GetLength(0) && level >= 0 && level < cache.GetLength(1)) {
            cache[(int)kind, level] = cell;
        }

        return cell;
    }

    /// <summary>
    /// Changes cell in place and never overwrites a value that is already set, so explicit styles
    /// from the table or template always win.
    /// </summary>
    internal static void ApplyStyleFlags(Document document, CellKind kind, int level, Cell2 cell) {
        CellAttributes attributes = cell.Attributes;
        CellFormatBlock format = cell.Format;

        if (attributes.FontSize == -1) {
            switch (kind) {
                case CellKind.Title:
                case CellKind.CenterTitle:
                    attributes.FontSize = 44;
                    break;
                case CellKind.Body:
                case CellKind.CenterBody:
                case CellKind.QuarterBody:
                    // Body sizes shrink with depth: level 0 gives 32, level 1 gives 28, level 2
                    // gives 24, and level 3 or deeper gives 20.
                    switch (level) {
                        case 0:
                            attributes.FontSize = 32;
                            break;
                        case 1:
                            attributes.FontSize = 28;
                            break;
                        case 2:
                            attributes.FontSize = 24;
                            break;
                        default:
                            attributes.FontSize = 20;
                            break;
                    }
                    break;
                case CellKind.Notes:
                    attributes.FontSize = 12;
                    break;
                case CellKind.HalfBody:
                    attributes.FontSize = 28;
                    break;
                default:
                    attributes.FontSize = 18;
                    break;
            }
        }

        if (attributes.Color == -1) {
            attributes.Color = 0;
        }

        // These three fall back to the primary Color, which must already be settled above; an
        // unset primary therefore makes all four colors 0.
        if (attributes.SecondaryColor == -1) {
            attributes.SecondaryColor = attributes.Color;
        }

        if (attributes.AccentColor == -1) {
            attributes.AccentColor = attributes.Color;
        }

        if (attributes.AltColor == -1) {
            attributes.AltColor = attributes.Color;
        }

        // Kinds at or after CenterBody in enum order resolve key 1, and earlier kinds resolve key
        // 3; clearing FontIndex stops the next step from replacing this font.
        if (attributes.UseDefaultFont) {
            attributes.Font = ((KeyResolver)document).Resolve(kind >= CellKind.CenterBody ? 1 : 3);
            attributes.FontIndex = -1;
            attributes.UseDefaultFont = false;
        }

        // Saved before the index is reset to -1 so the bullet font can still follow the text font
        // further down.
        int textFontIndex = attributes.FontIndex;

        if (attributes.FontIndex >= 0) {
            attributes.Font = ((KeyResolver)document).Resolve(attributes.FontIndex);
            attributes.FontIndex = -1;
        }

        if (format.SpaceBefore == -1) {
            switch (kind) {
                case CellKind.Body:
                case CellKind.CenterBody:
                case CellKind.HalfBody:
                case CellKind.QuarterBody:
                    format.SpaceBefore = 20;
                    break;
                case CellKind.Notes:
                    format.SpaceBefore = 30;
                    break;
                default:
                    format.SpaceBefore = 0;
                    break;
            }
        }

        // Each of levels 0 to 4 has its own bullet, left margin and indent; for example, level 2
        // gets margin 576 and indent 720. Levels above 4 keep their -1 values here.
        switch (level) {
            case 0:
                if (format.BulletChar == -1) {
                    format.BulletChar = 8226;
                }

                if (format.LeftMargin == -1) {
                    format.LeftMargin = 0;
                }

                if (format.Indent == -1) {
                    // At level 0, bit 1 of Flags chooses a hanging indent of 216 instead of 0.
                    if ((format.Flags & 1) > 0) format.Indent = 216; else format.Indent = 0;
                }

                break;
            case 1:
                if (format.BulletChar == -1) {
                    format.BulletChar = 8211;
                }

                if (format.LeftMargin == -1) {
                    format.LeftMargin = 288;
                }

                if (format.Indent == -1) {
                    format.Indent = 468;
                }

                break;
            case 2:
                if (format.BulletChar == -1) {
                    format.BulletChar = 8226;
                }

                if (format.LeftMargin == -1) {
                    format.LeftMargin = 576;
                }

                if (format.Indent == -1) {
                    format.Indent = 720;
                }

                break;
            case 3:
                if (format.BulletChar == -1) {
                    format.BulletChar = 8211;
                }

                if (format.LeftMargin == -1) {
                    format.LeftMargin = 864;
                }

                if (format.Indent == -1) {
                    format.Indent = 1008;
                }

                break;
            case 4:
                if (format.BulletChar == -1) {
                    format.BulletChar = 187;
                }

                if (format.LeftMargin == -1) {
                    format.LeftMargin = 1152;
                }

                if (format.Indent == -1) {
                    format.Indent = 1296;
                }

                break;
        }

        if (format.BulletColor == -1) {
            format.BulletColor = 0;
        }

        if (format.BulletSize == -1) {
            format.BulletSize = 100;
        }

        // Bit 4 makes the bullet reuse the text's font index and cancels the default bullet font,
        // so the next branch is skipped.
        if ((format.Flags & 4) > 0) {
            if (format.BulletFontIndex == -1) {
                format.BulletFontIndex = textFontIndex;
            }

            format.UseBulletFont = false;
        }

        if (format.UseBulletFont) {
            format.BulletFont = ((KeyResolver)document).Resolve(kind >= CellKind.CenterBody ? 1 : 3);
            format.BulletFontIndex = -1;
            format.UseBulletFont = false;
        }

        if (format.BulletFontIndex >= 0) {
            format.BulletFont = ((KeyResolver)document).Resolve(format.BulletFontIndex);
            format.BulletFontIndex = -1;
        }

        if (format.WordWrap == -1) {
            format.WordWrap = 1;
        }

        if (format.LineBreakMode == -1) {
            format.LineBreakMode = 0;
        }

        if (format.LevelStyle == -1) {
            format.LevelStyle = 3;
        }

        // After this step -1 is the final FontAlignment value, not a sentinel.
        if (format.FontAlignment == -2) {
            format.FontAlignment = -1;
        }

        if (format.Alignment == -1) {
            format.Alignment = 0;
        }

        if (format.LineSpacing == -1) {
            format.LineSpacing = 100;
        }

        if (format.SpaceAfter == -1) {
            format.SpaceAfter = 0;
        }

        if (format.TabSize == -1) {
            format.TabSize = 0;
        }
    }
}
