/// <summary>
/// Chart settings where the axis and reference are read-only, while scale, alignment, both item
/// lists, the Settings object, visibility and the automatic flag can be changed; Apply and Reset
/// take untyped arguments.
/// </summary>
internal interface IChartSettings
{
    IAxis Axis { get; }
    CellReference2 Reference { get; }
    double Scale { get; set; }
    Alignment2 Alignment { get; set; }
    System.Collections.IList PrimaryItems { get; set; }
    System.Collections.IList SecondaryItems { get; set; }
    spr᪺ Settings { get; set; }
    bool IsVisible { get; set; }
    bool IsAutomatic { get; set; }
    void Apply(params object[] arguments);
    void Reset(params object[] arguments);
}
