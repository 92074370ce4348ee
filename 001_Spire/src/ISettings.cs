/*
 * Declares a bag of display settings typed with Spire.Presentation.Charts types, holding flags,
 * numeric values, line formats and style values. Several members are set-only, so code that holds
 * only this interface can assign them but never read them back. The three ILineFormat members and
 * Anchor are get-only and cannot be replaced through it.
 */
using Spire.Presentation.Charts;
using System.Web;
using System.Xml.Serialization;

internal interface ISettings
{
	bool IsEnabled
	{
		get;
		set;
	}
    ILineFormat Alignment
    {
        get;
    }
    /// <summary>
    /// Style is set-only, so an assigned range cannot be read back through this interface.
    /// </summary>
    ValueRange Style
    {
        set;
    }
    SortKind SortOrder
    {
        set;
    }
    double Scale
    {
        set;
    }
    Priority Priority
    {
        get;
        set;
    }
    bool IsVisible
    {
        get;
        set;
    }
    double Opacity
    {
        get;
        set;
    }
    bool IsLocked
    {
        get;
        set;
    }
    bool IsReadOnly
    {
        get;
        set;
    }
    bool IsHidden
    {
        get;
        set;
    }
    ILineFormat Justify
    {
        get;
    }
    ILineFormat Orientation
    {
        get;
    }
    ChartStyle Density
    {
        get;
        set;
    }
    double Weight
    {
        get;
        set;
    }
    ValueRange Theme
    {
        set;
    }
    double Padding
    {
        set;
    }
    ChartStyle Compactness
    {
        set;
    }
    double Spacing
    {
        get;
        set;
    }
    ValueRange Fill
    {
        get;
        set;
    }
    double Offset
    {
        get;
        set;
    }
    AxisDirection Margin
    {
        get;
        set;
    }
    int Index
    {
        get;
        set;
    }
    bool Enabled
    {
        get;
        set;
    }
    /// <summary>
    /// Index can be read and written, but Index2 only accepts writes.
    /// </summary>
    int Index2
    {
        set;
    }
    bool Selected
    {
        get;
        set;
    }
    bool Focused
    {
        set;
    }
    bool Pinned
    {
        set;
    }
    bool Collapsed
    {
        set;
    }
    AnchorPoint Anchor
    {
        get;
    }
}
