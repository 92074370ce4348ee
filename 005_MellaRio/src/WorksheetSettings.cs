/// <summary>
/// Holds a worksheet's display, print and protection settings as plain fields with no logic. The
/// constructor sets SheetIndex and Copies to -1 and IsVisible to true, and sets Alignment to
/// FormatInfo.Default and Border to FormatInfo.None. It sets every other assigned flag to false and
/// every other assigned number to zero. IsFrozen, IsLandscape and Header are not assigned, so they
/// keep their type defaults.
/// </summary>
internal class WorksheetSettings {
    internal int SheetIndex;

    internal bool IsHidden;

    internal FormatInfo Alignment;

    internal FormatInfo Border;

    internal int Zoom;

    internal bool ShowGridlines;

    internal int FirstRow;

    internal bool IsProtected;

    internal bool IsVisible;

    internal bool IsSelected;

    internal bool IsFrozen;

    internal bool IsLandscape;

    internal short RowStart;

    internal short RowEnd;

    internal short ColumnStart;

    internal short ColumnEnd;

    internal short Scale;

    internal short Copies;

    internal HeaderInfo Header;

    internal bool ShowRowHeaders;

    internal bool ShowColumnHeaders;

    internal bool ShowFormulas;

    internal bool ShowComments;

    internal bool PrintGridlines;

    internal bool PrintHeadings;

    internal WorksheetSettings() {
        this.SheetIndex = -1;
        this.IsHidden = false;
        this.RowStart = 0;
        this.RowEnd = 0;
        this.ColumnStart = 0;
        this.ColumnEnd = 0;
        this.Scale = 0;
        this.Copies = -1;
        this.ShowRowHeaders = false;
        this.ShowColumnHeaders = false;
        this.ShowFormulas = false;
        this.ShowComments = false;
        this.PrintGridlines = false;
        this.PrintHeadings = false;
        this.Alignment = FormatInfo.Default;
        this.Border = FormatInfo.None;
        this.Zoom = 0;
        this.ShowGridlines = false;
        this.FirstRow = 0;
        this.IsProtected = false;
        this.IsVisible = true;
        this.IsSelected = false;
    }
}
