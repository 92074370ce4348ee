/*
 * Copies cell style attributes from one style onto another, but only the attributes the source
 * reports as set through IsPropertySet. CopyStyleProperties writes straight into an existing
 * target, while MergeCellStyle first clones a base style, applies the same per-attribute overrides
 * to the clone and returns it. The two paths differ in one place: the merge passes the foreground
 * color through RemoveAlpha so it comes out opaque, while the copy keeps it as the source holds
 * it. Attributes the source has not set keep whatever the target or base already had.
 */
using Spire.Spreadsheet.Forms;
using Spire.Spreadsheet.Forms.Utility;
using System;

internal partial class StyleCopier
{
	/// <summary>
	/// Changes target in place and returns nothing. Each block tests one StyleProperty on the
	/// source, so unset source values never overwrite the target; for example, a source with only
	/// Indent set changes target.Indent and nothing else.
	/// </summary>
	internal static void CopyStyleProperties(CellStyle target, CellStyle source)
	{
		if (source.IsPropertySet(StyleProperty.AlignmentFlag))
		{
			target.AlignmentFlag = source.AlignmentFlag;
		}
		if (source.IsPropertySet(StyleProperty.BorderFlag))
		{
			// A single BorderFlag test gates all six edges, so when it is set every edge's line
			// type and color is replaced together, even edges the source left at their defaults.
			target.BorderFlag = source.BorderFlag;
			target.SetBorderLine(BorderType.Bottom, source.GetBorderLineType(BorderType.Bottom));
			target.SetBorderLine(BorderType.DiagonalDown, source.GetBorderLineType(BorderType.DiagonalDown));
			target.SetBorderLine(BorderType.DiagonalUp, source.GetBorderLineType(BorderType.DiagonalUp));
			target.SetBorderLine(BorderType.Left, source.GetBorderLineType(BorderType.Left));
			target.SetBorderLine(BorderType.Right, source.GetBorderLineType(BorderType.Right));
			target.SetBorderLine(BorderType.Top, source.GetBorderLineType(BorderType.Top));
			target.SetBorderColor(BorderType.Bottom, source.GetBorderColor(BorderType.Bottom));
			target.SetBorderColor(BorderType.DiagonalDown, source.GetBorderColor(BorderType.DiagonalDown));
			target.SetBorderColor(BorderType.DiagonalUp, source.GetBorderColor(BorderType.DiagonalUp));
			target.SetBorderColor(BorderType.Left, source.GetBorderColor(BorderType.Left));
			target.SetBorderColor(BorderType.Right, source.GetBorderColor(BorderType.Right));
			target.SetBorderColor(BorderType.Top, source.GetBorderColor(BorderType.Top));
		}
		if (source.IsPropertySet(StyleProperty.CellLocked))
		{
			// The CellLocked flag is what guards the Readonly value.
			target.Readonly = source.Readonly;
		}
		if (source.IsPropertySet(StyleProperty.Color))
		{
			// The foreground color keeps its alpha channel here, unlike the merge path.
			target.ForegroundColor = source.ForegroundColor;
		}
		if (source.IsPropertySet(StyleProperty.Custom))
		{
			// The Custom flag guards the NumberFormat value, while the NumberFormat flag further
			// down guards BuiltInFormatIndex, so the two format settings are copied independently.
			target.NumberFormat = source.NumberFormat;
		}
		if (source.IsPropertySet(StyleProperty.FontFlag))
		{
			target.FontFlag = source.FontFlag;
		}
		if (source.IsPropertySet(StyleProperty.FormulaHidden))
		{
			target.FormulaHidden = source.FormulaHidden;
		}
		// The integer and enum forms of horizontal alignment are tested separately; if both are
		// set, HorizontalAlignment is written after HAlignInt.
		if (source.IsPropertySet(StyleProperty.HAlignInt))
		{
			target.HAlignInt = source.HAlignInt;
		}
		if (source.IsPropertySet(StyleProperty.HAlignment))
		{
			target.HorizontalAlignment = source.HorizontalAlignment;
		}
		if (source.IsPropertySet(StyleProperty.Indent))
		{
			target.Indent = source.Indent;
		}
		if (source.IsPropertySet(StyleProperty.Name))
		{
			target.StyleName = source.StyleName;
		}
		if (source.IsPropertySet(StyleProperty.NumberFlag))
		{
			target.NumberFlag = source.NumberFlag;
		}
		if (source.IsPropertySet(StyleProperty.NumberFormat))
		{
			target.BuiltInFormatIndex = source.BuiltInFormatIndex;
		}
		if (source.IsPropertySet(StyleProperty.PatternColor))
		{
			target.BackgroundColor = source.BackgroundColor;
		}
		if (source.IsPropertySet(StyleProperty.PatternsFlag))
		{
			target.PatternsFlag = source.PatternsFlag;
		}
		if (source.IsPropertySet(StyleProperty.PatternStyle))
		{
			target.PatternStyle = source.PatternStyle;
		}
		if (source.IsPropertySet(StyleProperty.ProtectionFlag))
		{
			target.ProtectionFlag = source.ProtectionFlag;
		}
		if (source.IsPropertySet(StyleProperty.Rotation))
		{
			target.Rotation = source.Rotation;
		}
		if (source.IsPropertySet(StyleProperty.Shrink))
		{
			// The Shrink flag is what guards the Trimming value.
			target.Trimming = source.Trimming;
		}
		if (source.IsPropertySet(StyleProperty.StyleIndex))
		{
			target.StyleIndex = source.StyleIndex;
		}
		if (source.IsPropertySet(StyleProperty.TextDirection))
		{
			target.TextDirection = source.TextDirection;
		}
		if (source.IsPropertySet(StyleProperty.TextWrapped))
		{
			target.WrapText = source.WrapText;
		}
		// The vertical alignment pair follows the same pattern as the horizontal one: VAlignInt
		// first, then VerticalAlignment if its own flag is set.
		if (source.IsPropertySet(StyleProperty.VAlignInt))
		{
			target.VAlignInt = source.VAlignInt;
		}
		if (source.IsPropertySet(StyleProperty.VAlignment))
		{
			target.VerticalAlignment = source.VerticalAlignment;
		}
	}

	/// <summary>
	/// Rebuilds the color from its red, green and blue parts only, which makes it fully opaque; for
	/// example A=128, R=10, G=20, B=30 becomes A=255 with the same RGB.
	/// </summary>
	private static global::System.Drawing.Color RemoveAlpha(global::System.Drawing.Color color)
	{
		// An empty color is returned as is, because rebuilding it from its zero components would
		// turn it into opaque black and lose the empty state.
		if (color.IsEmpty)
		{
			return color;
		}
		return global::System.Drawing.Color.FromArgb(color.R, color.G, color.B);
	}

	/// <summary>
	/// Builds a new style instead of editing either argument: every write goes to the object
	/// returned by baseStyle.Clone(), and source is only read.
	/// </summary>
	internal static CellStyle MergeCellStyle(CellStyle baseStyle, CellStyle source)
	{
		CellStyle cellStyle = (CellStyle)baseStyle.Clone();
		if (source.IsPropertySet(StyleProperty.AlignmentFlag))
		{
			cellStyle.AlignmentFlag = source.AlignmentFlag;
		}
		if (source.IsPropertySet(StyleProperty.BorderFlag))
		{
			cellStyle.BorderFlag = source.BorderFlag;
			// All six edges are taken from the source as a group, so a merged border never mixes
			// edges from the base and the source.
			cellStyle.SetBorderLine(BorderType.Bottom, source.GetBorderLineType(BorderType.Bottom));
			cellStyle.SetBorderLine(BorderType.DiagonalDown, source.GetBorderLineType(BorderType.DiagonalDown));
			cellStyle.SetBorderLine(BorderType.DiagonalUp, source.GetBorderLineType(BorderType.DiagonalUp));
			cellStyle.SetBorderLine(BorderType.Left, source.GetBorderLineType(BorderType.Left));
			cellStyle.SetBorderLine(BorderType.Right, source.GetBorderLineType(BorderType.Right));
			cellStyle.SetBorderLine(BorderType.Top, source.GetBorderLineType(BorderType.Top));
			cellStyle.SetBorderColor(BorderType.Bottom, source.GetBorderColor(BorderType.Bottom));
			cellStyle.SetBorderColor(BorderType.DiagonalDown, source.GetBorderColor(BorderType.DiagonalDown));
			cellStyle.SetBorderColor(BorderType.DiagonalUp, source.GetBorderColor(BorderType.DiagonalUp));
			cellStyle.SetBorderColor(BorderType.Left, source.GetBorderColor(BorderType.Left));
			cellStyle.SetBorderColor(BorderType.Right, source.GetBorderColor(BorderType.Right));
			cellStyle.SetBorderColor(BorderType.Top, source.GetBorderColor(BorderType.Top));
		}
		if (source.IsPropertySet(StyleProperty.CellLocked))
		{
			cellStyle.Readonly = source.Readonly;
		}
		if (source.IsPropertySet(StyleProperty.Color))
		{
			// Only the foreground color has its alpha removed; the pattern color and the border
			// colors are taken from the source unchanged.
			cellStyle.ForegroundColor = RemoveAlpha(source.ForegroundColor);
		}
		if (source.IsPropertySet(StyleProperty.Custom))
		{
			cellStyle.NumberFormat = source.NumberFormat;
		}
		if (source.IsPropertySet(StyleProperty.FontFlag))
		{
			cellStyle.FontFlag = source.FontFlag;
		}
		if (source.IsPropertySet(StyleProperty.FormulaHidden))
		{
			cellStyle.FormulaHidden = source.FormulaHidden;
		}
		if (source.IsPropertySet(StyleProperty.HAlignInt))
		{
			cellStyle.HAlignInt = source.HAlignInt;
		}
		if (source.IsPropertySet(StyleProperty.HAlignment))
		{
			cellStyle.HorizontalAlignment = source.HorizontalAlignment;
		}
		if (source.IsPropertySet(StyleProperty.Indent))
		{
			cellStyle.Indent = source.Indent;
		}
		if (source.IsPropertySet(StyleProperty.Name))
		{
			cellStyle.StyleName = source.StyleName;
		}
		if (source.IsPropertySet(StyleProperty.NumberFlag))
		{
			cellStyle.NumberFlag = source.NumberFlag;
		}
		if (source.IsPropertySet(StyleProperty.NumberFormat))
		{
			cellStyle.BuiltInFormatIndex = source.BuiltInFormatIndex;
		}
		if (source.IsPropertySet(StyleProperty.PatternColor))
		{
			// The PatternColor flag guards BackgroundColor, and no RemoveAlpha is applied to it.
			cellStyle.BackgroundColor = source.BackgroundColor;
		}
		if (source.IsPropertySet(StyleProperty.PatternsFlag))
		{
			cellStyle.PatternsFlag = source.PatternsFlag;
		}
		if (source.IsPropertySet(StyleProperty.PatternStyle))
		{
			cellStyle.PatternStyle = source.PatternStyle;
		}
		if (source.IsPropertySet(StyleProperty.ProtectionFlag))
		{
			cellStyle.ProtectionFlag = source.ProtectionFlag;
		}
		if (source.IsPropertySet(StyleProperty.Rotation))
		{
			cellStyle.Rotation = source.Rotation;
		}
		if (source.IsPropertySet(StyleProperty.Shrink))
		{
			cellStyle.Trimming = source.Trimming;
		}
		if (source.IsPropertySet(StyleProperty.StyleIndex))
		{
			cellStyle.StyleIndex = source.StyleIndex;
		}
		if (source.IsPropertySet(StyleProperty.TextDirection))
		{
			cellStyle.TextDirection = source.TextDirection;
		}
		if (source.IsPropertySet(StyleProperty.TextWrapped))
		{
			cellStyle.WrapText = source.WrapText;
		}
		if (source.IsPropertySet(StyleProperty.VAlignInt))
		{
			cellStyle.VAlignInt = source.VAlignInt;
		}
		if (source.IsPropertySet(StyleProperty.VAlignment))
		{
			cellStyle.VerticalAlignment = source.VerticalAlignment;
		}
		// The returned clone holds the base style's values overlaid with every property the source
		// had set.
		return cellStyle;
	}


}
