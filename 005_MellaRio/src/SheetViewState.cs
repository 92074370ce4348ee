/// <summary>
/// A mutable holder of sheet view settings whose constructor sets defaults. Most flags start false
/// and most positions start at 0, but SelectedIndex and TopRow start at -1 and IsVisible starts
/// true. The panes default to CenterRow and TopLeft. IsLocked, IsFrozen and Style are not assigned,
/// so they keep their type defaults.
/// </summary>
internal class SheetViewState
{
	internal int SelectedIndex;
	internal bool ShowFormulas;
	internal LineStyle3 PrimaryPane;
	internal LineStyle3 SecondaryPane;
	internal int Offset;
	internal bool IsSelected;
	internal int Level;
	internal bool IsHidden;
	internal bool IsVisible;
	internal bool IsCollapsed;
	internal bool IsLocked;
	internal bool IsFrozen;
	internal short Column;
	internal short Row;
	internal short ColumnOffset;
	internal short RowOffset;
	internal short LeftColumn;
	internal short TopRow;
	internal ProtectionKind Style;
	internal bool ShowGridLines;
	internal bool ShowHeaders;
	internal bool ShowZeros;
	internal bool ShowRuler;
	internal bool IsProtected;
	internal bool IsRightToLeft;

	internal SheetViewState()
	{
		SelectedIndex = -1;
		ShowFormulas = false;
		Column = 0;
		Row = 0;
		ColumnOffset = 0;
		RowOffset = 0;
		LeftColumn = 0;

		TopRow = -1;

		ShowGridLines = false;
		ShowHeaders = false;
		ShowZeros = false;
		ShowRuler = false;
		IsProtected = false;
		IsRightToLeft = false;

		PrimaryPane = LineStyle3.CenterRow;
		SecondaryPane = LineStyle3.TopLeft;
		Offset = 0;
		IsSelected = false;
		Level = 0;
		IsHidden = false;
		IsVisible = true;
		IsCollapsed = false;
	}
}
