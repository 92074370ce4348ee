internal sealed partial class CellLocator
{
	/// <summary>
	/// Builds the fully resolved text style for one kind and outline level. It finds the owning
	/// document, returns a cached cell if there is one, and otherwise merges inherited and
	/// style-table attributes into a new cell. It then applies template numbering, fills every
	/// still-unset field with a default, and resolves colour indices to colours. In the fields
	/// shown, -1 marks a value as unset; NumberingScheme uses -2 and Position uses -101. The result
	/// is cached per kind and level.
	/// </summary>
	internal Cell2 ResolveCell2(uint id, CellKind kind, int level, bool force)
	{
		Document document = null;
		bool copyDirectly = false;
		// Walks up the parent chain from the node until a node is a Document, stopping when a
		// lookup returns null; with no Document ancestor, the default document is used.
		GridNode node = LookupNode(id);
		while (node != null)
		{
			document = ((object)node) as Document;
			if (document != null)
			{
				break;
			}
			node = LookupNode(node.GetParentId());
		}
		if (document == null)
		{
			document = GetDefaultDocument();
		}

		Cell2[,] cache = document.CellCache;
		// The cache is a two-dimensional array indexed by kind and level, so both must be inside
		// its bounds before the read.
		if (cache != null && (int)kind < cache.GetLength(0) && level < cache.GetLength(1))
		{
			Cell2 cached = cache[(int)kind, level];
			if (cached != null)
			{
				return cached;
			}
		}

		Cell2 cell = new Cell2();
		Cell2 source = null;
		// Derived kinds start from the resolved cell of a base kind at the same level: CenterTitle
		// inherits from Title, and the other derived kinds inherit from Body. All remaining kinds
		// copy their own style entry as a whole.
		if (kind == CellKind.CenterTitle || kind == CellKind.CenterBody || kind == CellKind.HalfBody || kind == CellKind.QuarterBody || kind == CellKind.Other)
		{
			source = ResolveInheritedCell(document.Resolve(), kind == CellKind.CenterTitle ? CellKind.Title : CellKind.Body, level);
		}
		else
		{
			copyDirectly = true;
		}

		// On the first pass the inherited cell, if any, is merged and source then moves to the
		// kind's own style-table entry. For derived kinds, the second pass merges that entry over
		// the inherited values, so the kind's own settings win. Direct kinds clone on the first
		// pass and break.
		for (int pass = 0; pass < 2; pass++)
		{
			if (source != null)
			{
				// Merges each of the five style bits only when the source defines it. For example,
				// if source.Mask has 4 and source.StyleBits has 4, bit 4 is set in both the mask
				// and StyleBits of the cell, and bits the source leaves undefined keep their
				// current state.
				foreach (uint bit in new uint[] { 1u, 2u, 4u, 16u, 512u })
				{
					if ((source.Attributes.Mask & bit) != 0u)
					{
						cell.Attributes.Mask |= bit;
						cell.Attributes.StyleBits = (ushort)((cell.Attributes.StyleBits & ~bit) | (source.Attributes.StyleBits & bit));
					}
				}
				cell.Attributes.StylePending = false;
				// Each field is copied only when its mask bit is set and the source value is not
				// the unset marker, so a defined-but-unset source value cannot overwrite one taken
				// from an earlier pass.
				if ((source.Attributes.Mask & 0x10000u) != 0u && source.Attributes.Typeface != -1)
				{
					cell.Attributes.Typeface = source.Attributes.Typeface;
				}
				if ((source.Attributes.Mask & 0x20000u) != 0u && source.Attributes.FontSize != -1)
				{
					cell.Attributes.FontSize = source.Attributes.FontSize;
				}
				if ((source.Attributes.Mask & 0x40000u) != 0u && !source.Attributes.UseDefaultColor)
				{
					cell.Attributes.Color = source.Attributes.Color;
					cell.Attributes.ColorIndex = source.Attributes.ColorIndex;
					cell.Attributes.UseDefaultColor = source.Attributes.UseDefaultColor;
				}
				if ((source.Attributes.Mask & 0x80000u) != 0u && source.Attributes.Position != -101)
				{
					cell.Attributes.Position = source.Attributes.Position;
				}
				if ((source.Attributes.Mask & 0x200000u) != 0u && source.Attributes.EastAsianTypeface != -1)
				{
					cell.Attributes.EastAsianTypeface = source.Attributes.EastAsianTypeface;
				}
				if ((source.Attributes.Mask & 0x400000u) != 0u && source.Attributes.AnsiTypeface != -1)
				{
					cell.Attributes.AnsiTypeface = source.Attributes.AnsiTypeface;
				}
				if ((source.Attributes.Mask & 0x800000u) != 0u && source.Attributes.SymbolTypeface != -1)
				{
					cell.Attributes.SymbolTypeface = source.Attributes.SymbolTypeface;
				}
				// The masks and BulletFlags are ORed together, so flags accumulate across passes
				// and are never cleared here.
				cell.Attributes.Mask |= source.Attributes.Mask;
				cell.Format.BulletFlags |= source.Format.BulletFlags;
				cell.Format.Mask |= source.Format.Mask;

				if ((source.Format.Mask & 0x10u) != 0u && source.Format.BulletFont != -1)
				{
					cell.Format.BulletFont = source.Format.BulletFont;
				}
				if ((source.Format.Mask & 0x20u) != 0u && !source.Format.UseDefaultBulletColor)
				{
					cell.Format.BulletColor = source.Format.BulletColor;
					cell.Format.BulletColorIndex = source.Format.BulletColorIndex;
					cell.Format.UseDefaultBulletColor = source.Format.UseDefaultBulletColor;
				}
				if ((source.Format.Mask & 0x40u) != 0u && source.Format.BulletSize != -1)
				{
					cell.Format.BulletSize = source.Format.BulletSize;
				}
				if ((source.Format.Mask & 0x80u) != 0u && source.Format.BulletChar != -1)
				{
					cell.Format.BulletChar = source.Format.BulletChar;
				}
				if ((source.Format.Mask & 0x100u) != 0u && source.Format.LeftMargin != -1)
				{
					cell.Format.LeftMargin = source.Format.LeftMargin;
				}
				if ((source.Format.Mask & 0x400u) != 0u && source.Format.Indent != -1)
				{
					cell.Format.Indent = source.Format.Indent;
				}
				if ((source.Format.Mask & 0x800u) != 0u && source.Format.Alignment != -1)
				{
					cell.Format.Alignment = source.Format.Alignment;
				}
				if ((source.Format.Mask & 0x1000u) != 0u && source.Format.LineSpacing != -1)
				{
					cell.Format.LineSpacing = source.Format.LineSpacing;
				}
				if ((source.Format.Mask & 0x2000u) != 0u && source.Format.SpaceBefore != -1)
				{
					cell.Format.SpaceBefore = source.Format.SpaceBefore;
				}
				if ((source.Format.Mask & 0x4000u) != 0u && source.Format.SpaceAfter != -1)
				{
					cell.Format.SpaceAfter = source.Format.SpaceAfter;
				}
				if ((source.Format.Mask & 0xE0000u) != 0u && source.Format.CharWrap >= 0)
				{
					cell.Format.CharWrap = source.Format.CharWrap;
				}
				if ((source.Format.Mask & 0xE0000u) != 0u && source.Format.WordWrap >= 0)
				{
					cell.Format.WordWrap = source.Format.WordWrap;
				}
				if ((source.Format.Mask & 0xE0000u) != 0u && source.Format.Overflow >= 0)
				{
					cell.Format.Overflow = source.Format.Overflow;
				}
				if ((source.Format.Mask & 0x100000u) != 0u && source.Format.TabStops != -1)
				{
					cell.Format.TabStops = source.Format.TabStops;
				}
				if ((source.Format.Mask & 0x200000u) != 0u && source.Format.TextDirection != -1)
				{
					cell.Format.TextDirection = source.Format.TextDirection;
				}
				// The four numbering fields are copied whenever they hold a value, with no mask
				// check.
				if (source.Format.NumberingScheme != -2)
				{
					cell.Format.NumberingScheme = source.Format.NumberingScheme;
				}
				if (source.Format.NumberingStart != -1)
				{
					cell.Format.NumberingStart = source.Format.NumberingStart;
				}
				if (source.Format.NumberingLevel != -1)
				{
					cell.Format.NumberingLevel = source.Format.NumberingLevel;
				}
				if (source.Format.NumberingStyle != -1)
				{
					cell.Format.NumberingStyle = source.Format.NumberingStyle;
				}
			}

			StyleTable styles;
			if (kind != CellKind.Other)
			{
				styles = document.Styles.GetStyleTable(kind);
			}
			else
			{
				styles = Document().GetRoot().GetDefaultStyles().GetStyleTable(kind);
			}
			if (styles != null)
			{
				// A level past the last entry clamps to the last entry, and level stays clamped
				// for the template, defaults and cache index below. With no entries, level is kept
				// and source keeps its previous value.
				if (styles.entries.Count > 0 && styles.entries.Count <= level)
				{
					level = styles.entries.Count - 1;
				}
				if (level >= 0 && level < styles.entries.Count)
				{
					source = (Cell2)styles.entries[level];
				}
			}

			// For non-derived kinds the cell becomes a clone of the style entry, replacing
			// anything built so far, and the second pass is skipped.
			if (copyDirectly)
			{
				cell.Attributes = (CellAttributes)source.Attributes.Clone();
				cell.Format = (CellFormatBlock)source.Format.Clone();
				break;
			}
		}

		// Template numbering values for the clamped level are applied after the merge, so they
		// override numbering that came from style entries.
		CellTemplate template = document.Styles.GetTemplate(kind);
		if (template != null && level >= 0 && level < template.Specs.Count)
		{
			CellSpec spec = (CellSpec)template.Specs[level];
			if (spec.GetNumberingScheme() != -2)
			{
				cell.Format.NumberingScheme = spec.GetNumberingScheme();
			}
			if (spec.GetNumberingStart() != -1)
			{
				cell.Format.NumberingStart = spec.GetNumberingStart();
			}
			if (spec.GetNumberingLevel() != -1)
			{
				cell.Format.NumberingLevel = spec.GetNumberingLevel();
			}
			if (spec.GetNumberingStyle() != -1)
			{
				cell.Format.NumberingStyle = spec.GetNumberingStyle();
			}
		}

		// Default font sizes depend on kind and, for body kinds, on level. For example, Body at
		// level 1 gets 28, and Body at level 7 gets 20 through the default branch.
		if (cell.Attributes.FontSize == -1)
		{
			switch (kind)
			{
			case CellKind.Title:
			case CellKind.CenterTitle:
				cell.Attributes.FontSize = 44;
				break;
			case CellKind.Body:
			case CellKind.CenterBody:
			case CellKind.QuarterBody:
				switch (level)
				{
				case 0:
					cell.Attributes.FontSize = 32;
					break;
				case 1:
					cell.Attributes.FontSize = 28;
					break;
				case 2:
					cell.Attributes.FontSize = 24;
					break;
				default:
					cell.Attributes.FontSize = 20;
					break;
				}
				break;
			case CellKind.Notes:
				cell.Attributes.FontSize = 12;
				break;
			case CellKind.HalfBody:
				cell.Attributes.FontSize = 28;
				break;
			default:
				cell.Attributes.FontSize = 18;
				break;
			}
		}
		if (cell.Attributes.Typeface == -1)
		{
			cell.Attributes.Typeface = 0;
		}
		if (cell.Attributes.SymbolTypeface == -1)
		{
			cell.Attributes.SymbolTypeface = 0;
		}
		if (cell.Attributes.AnsiTypeface == -1)
		{
			cell.Attributes.AnsiTypeface = 0;
		}
		if (cell.Attributes.EastAsianTypeface == -1)
		{
			cell.Attributes.EastAsianTypeface = 0;
		}
		// An unset colour is resolved through the document's resolver with key 1 for kinds at or
		// after CenterBody in the enum and key 3 otherwise. An explicit colour index is resolved
		// next, and ColorIndex is then set to -1, so Color holds the final value.
		if (cell.Attributes.UseDefaultColor)
		{
			cell.Attributes.Color = ((KeyResolver)document).Resolve(kind >= CellKind.CenterBody ? 1 : 3);
			cell.Attributes.ColorIndex = -1;
			cell.Attributes.UseDefaultColor = false;
		}
		if (cell.Attributes.ColorIndex >= 0)
		{
			cell.Attributes.Color = ((KeyResolver)document).Resolve(cell.Attributes.ColorIndex);
			cell.Attributes.ColorIndex = -1;
		}

		if (cell.Format.SpaceBefore == -1)
		{
			switch (kind)
			{
			case CellKind.Body:
			case CellKind.CenterBody:
			case CellKind.HalfBody:
			case CellKind.QuarterBody:
				cell.Format.SpaceBefore = 20;
				break;
			case CellKind.Notes:
				cell.Format.SpaceBefore = 30;
				break;
			default:
				cell.Format.SpaceBefore = 0;
				break;
			}
		}

		// Per-level defaults exist only for levels 0 to 4; at other levels, unset bullet
		// character, indent and left margin stay at -1.
		switch (level)
		{
		case 0:
			if (cell.Format.BulletChar == -1)
			{
				cell.Format.BulletChar = 8226;
			}
			if (cell.Format.Indent == -1)
			{
				cell.Format.Indent = 0;
			}
			if (cell.Format.LeftMargin == -1)
			{
				// At level 0 the left margin depends on bit 1 of BulletFlags. For example, flags 1
				// gives 216, and flags 0 or 4 gives 0.
				cell.Format.LeftMargin = (cell.Format.BulletFlags & 1) > 0 ? (short)216 : (short)0;
			}
			break;
		case 1:
			if (cell.Format.BulletChar == -1)
			{
				cell.Format.BulletChar = 8211;
			}
			if (cell.Format.Indent == -1)
			{
				cell.Format.Indent = 288;
			}
			if (cell.Format.LeftMargin == -1)
			{
				cell.Format.LeftMargin = 468;
			}
			break;
		case 2:
			if (cell.Format.BulletChar == -1)
			{
				cell.Format.BulletChar = 8226;
			}
			if (cell.Format.Indent == -1)
			{
				cell.Format.Indent = 576;
			}
			if (cell.Format.LeftMargin == -1)
			{
				cell.Format.LeftMargin = 720;
			}
			break;
		case 3:
			if (cell.Format.BulletChar == -1)
			{
				cell.Format.BulletChar = 8211;
			}
			if (cell.Format.Indent == -1)
			{
				cell.Format.Indent = 864;
			}
			if (cell.Format.LeftMargin == -1)
			{
				cell.Format.LeftMargin = 1008;
			}
			break;
		case 4:
			if (cell.Format.BulletChar == -1)
			{
				cell.Format.BulletChar = 187;
			}
			if (cell.Format.Indent == -1)
			{
				cell.Format.Indent = 1152;
			}
			if (cell.Format.LeftMargin == -1)
			{
				cell.Format.LeftMargin = 1296;
			}
			break;
		}

		if (cell.Format.BulletFont == -1)
		{
			cell.Format.BulletFont = 0;
		}
		if (cell.Format.BulletSize == -1)
		{
			cell.Format.BulletSize = 100;
		}
		// When bit 4 of BulletFlags is set, UseDefaultBulletColor is cleared, so the default
		// resolution below is skipped for the bullet colour.
		if ((cell.Format.BulletFlags & 4) > 0)
		{
			if (cell.Format.BulletColorIndex == -1)
			{
				cell.Format.BulletColorIndex = cell.Attributes.ColorIndex;
			}
			cell.Format.UseDefaultBulletColor = false;
		}
		if (cell.Format.UseDefaultBulletColor)
		{
			cell.Format.BulletColor = ((KeyResolver)document).Resolve(kind >= CellKind.CenterBody ? 1 : 3);
			cell.Format.BulletColorIndex = -1;
			cell.Format.UseDefaultBulletColor = false;
		}
		// As with the text colour, an explicit bullet colour index is resolved to a colour and
		// then reset to -1.
		if (cell.Format.BulletColorIndex >= 0)
		{
			cell.Format.BulletColor = ((KeyResolver)document).Resolve(cell.Format.BulletColorIndex);
			cell.Format.BulletColorIndex = -1;
		}
		if (cell.Format.NumberingStart == -1)
		{
			cell.Format.NumberingStart = 1;
		}
		if (cell.Format.NumberingLevel == -1)
		{
			cell.Format.NumberingLevel = 0;
		}
		if (cell.Format.NumberingStyle == -1)
		{
			cell.Format.NumberingStyle = 3;
		}
		// A scheme still at the -2 marker becomes -1, so the returned cell never carries -2.
		if (cell.Format.NumberingScheme == -2)
		{
			cell.Format.NumberingScheme = -1;
		}
		if (cell.Format.Alignment == -1)
		{
			cell.Format.Alignment = 0;
		}
		if (cell.Format.LineSpacing == -1)
		{
			cell.Format.LineSpacing = 100;
		}
		if (cell.Format.SpaceAfter == -1)
		{
			cell.Format.SpaceAfter = 0;
		}
		if (cell.Format.TabStops == -1)
		{
			cell.Format.TabStops = 0;
		}

		// The cell is stored under the level as it stands after clamping, and only when that level
		// is non-negative and inside the cache bounds.
		if (cache != null && (int)kind < cache.GetLength(0) && level >= 0 && level < cache.GetLength(1))
		{
			cache[(int)kind, level] = cell;
		}
		return cell;
	}
}
