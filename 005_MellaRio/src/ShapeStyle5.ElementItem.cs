// ShapeRenderer2 (ShapeRenderer2.4.cs), the shape classes built on ShapeBase and the metafile writer
// draw the shape ShapeStyle5 under the name ElementItem: its position and size, rotation and flips,
// line, fill, text, font and alignment, the connector's direction and end points, read under a
// fourth set of names (aqe*, aqf*, aqd*). MetafileWriter reads it by GetRotation and GetFill.
global using ElementItem = ShapeStyle5;

using System.Collections;
using System.Drawing;

/// <summary>
/// The shape's values under the names ShapeRenderer2 reads them by, and the state of the form
/// controls it draws (check box, list box, combo box).
/// </summary>
internal partial class ShapeStyle5
{
	private System.Windows.Forms.CheckState checkState;
	private IList listItems;
	private IList listSelection;
	private string comboText;

	/// <summary>The connector's direction (1 to 4: which corners its line joins).</summary>
	internal int aqdj { get { return arme; } set { arme = value; } }

	/// <summary>Set when a picture is drawn with the shape's rotation and flips.</summary>
	internal bool aqdm;

	/// <summary>The start and end points of the connector line last drawn.</summary>
	internal PointF aqdr { get { return armm; } set { armm = value; } }

	internal PointF aqds { get { return armn; } set { armn = value; } }

	internal ShapeOffset5 aqee() { return textOffset; }

	/// <summary>The rotation the metafile export checks on the shape it exports (MetafileWriter's GetRotation).</summary>
	internal int aqei() { return rotation; }
	internal float aqek() { return bounds.Width; }
	internal float aqem() { return bounds.Height; }
	internal float aqeo() { return bounds.X; }
	internal int aqeq() { return rotation; }
	internal RectangleF aqer() { return bounds; }
	internal FillInfo aqes() { return fill; }
	internal LineStyle4 aqet() { return line; }
	internal Font aqeu() { return arnp(); }
	internal Color aqev() { return fontColor; }
	internal ShapeKind2 aqew() { return horizontalAlignment; }
	internal ShapeKind2 aqex() { return verticalAlignment; }
	internal FillStyle3 aqfa() { return textDirection; }
	internal string aqff() { return text; }
	internal bool aqfm() { return flipVertical; }
	internal bool aqfn() { return flipHorizontal; }

	/// <summary>The outer box; a thin border is drawn from its corner.</summary>
	internal RectangleF aqfo() { return arok(); }

	// A check box's or option button's state.
	internal System.Windows.Forms.CheckState aqfh() { return checkState; }
	internal void SetCheckState(ScrollState state) { checkState = (System.Windows.Forms.CheckState)(int)state; }

	// A list box's items, the index of the first one shown, and the indexes of the selected ones.
	internal IList aqfi() { return listItems; }
	// No converter scrolls a list box: it is shown from its first item.
	internal int aqfj() { return 0; }
	internal IList aqfk() { return listSelection; }

	// The converters fill the list the same way under their names: items added one by one or handed on whole,
	// and the selected indexes.
	internal IList GetItems() { return listItems ?? (listItems = new ArrayList()); }
	internal IList GetListItems() { return GetItems(); }
	internal void SetListItems(IList items) { listItems = items; }
	internal void SetSelectedIndexes(IList indexes) { listSelection = indexes; }

	// The text a combo box shows.
	internal string aqfl() { return comboText; }
	internal void SetSelectedValue(object value) { comboText = System.Convert.ToString(value); }
}

/// <summary>
/// aqep is the adjustments property of ShapeStyle5 under the older painters' names; ShapeRenderer2
/// calls aqep() for the shape's top edge, reached here.
/// </summary>
internal static class ElementItemCalls
{
	internal static float aqep(this ShapeStyle5 shape)
	{
		return shape.GetTop();
	}
}
