internal partial class CellStyle
{
	internal int Index = -1;

	internal bool IsHidden;

	internal FillStyle HorizontalAlignment;

	internal FillStyle VerticalAlignment;

	internal int IndentLevel;

	internal bool WrapText;

	internal int RotationAngle;

	internal bool ShrinkToFit;

	internal bool IsLocked;

	internal bool IsMerged;

	internal bool HasBorder;

	internal bool HasFill;

	internal short LeftMargin;

	internal short RightMargin;

	internal short TopMargin;

	internal short BottomMargin;

	internal short ColumnSpan;

	internal short RowSpan = -1;

	internal FontInfo Font;

	internal bool IsFrozen;

	internal bool IsDirty;

	internal bool IsDeleted;

	internal bool IsValidated;

	internal bool IsVisible;

	internal bool IsReadOnly;

	internal CellStyle()
	{
		HorizontalAlignment = FillStyle.General;
		VerticalAlignment = FillStyle.Bottom;
		IsLocked = true;
	}
}
