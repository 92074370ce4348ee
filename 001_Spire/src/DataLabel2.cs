// The renderer's error bars of one series and direction (also named DataLabel3, DataLabel4, SeriesFormat, ErrorBars
// and ErrorBarFormat by its users, see GlobalUsings.Chart.cs). Written from its callers: the bar layouts read the value
// type (a TabStop: Custom, FixedValue, Percentage, StandardDeviation, StandardError), the amount and the custom
// plus/minus values, turn them into lengths in pixels and hand each bar back with its anchor point; each of those
// steps records the bar (the anchor, the plus length and the minus length) in Entries, in the order they come.
using System.Collections;
using System.Drawing;

internal partial class DataLabel2
{
    private TabStop valueType;
    private double amount;
    private IList plusValues = new ArrayList();
    private IList minusValues = new ArrayList();
    private LabelFormat line;
    internal readonly ArrayList Entries = new ArrayList();

    internal DataLabel2()
    {
        this.valueType = TabStop.FixedValue;
    }

    internal DataLabel2(TabStop valueType, double amount)
    {
        this.valueType = valueType;
        this.amount = amount;
    }

    // The value type, under its callers' names.
    internal TabStop GetValueType() => this.valueType;
    internal TabStop ValueType() => this.valueType;
    internal TabStop GetErrorBarType() => this.valueType;
    internal TabStop GetErrorType() => this.valueType;
    internal TabStop GetErrorValueType() => this.valueType;
    internal TabStop GetKind() => this.valueType;
    internal TabStop __n7902699be42c8a8e46fbbb45() => this.valueType;
    internal void SetValueType(TabStop value) => this.valueType = value;

    // The amount: the fixed value, the percentage or the number of standard deviations.
    internal double GetValue() => this.amount;
    internal double GetAmount() => this.amount;
    internal double Amount() => this.amount;
    internal double Value() => this.amount;
    internal double GetScale() => this.amount;
    internal double __n4e07408562bedb8b60ce05c1() => this.amount;
    internal void SetAmount(double value) => this.amount = value;

    // The custom values, one per point.
    internal IList GetPlusValues() => this.plusValues;
    internal IList PlusValues() => this.plusValues;
    internal IList __nef2d127de37b942baad06145() => this.plusValues;
    internal IList GetMinusValues() => this.minusValues;
    internal IList MinusValues() => this.minusValues;
    internal IList __ne7f6c011776e8db7cd330b54() => this.minusValues;
    internal void SetCustomValues(IList plus, IList minus)
    {
        this.plusValues = plus ?? new ArrayList();
        this.minusValues = minus ?? new ArrayList();
    }

    // The bars' line format.
    internal LabelFormat GetLine() => this.line ??= new LabelFormat();

    // One bar placed by a layout: its anchor, plus length and minus length in pixels.
    internal void AddErrorBar(PointF anchor, float plus, float minus)
    {
        this.Entries.Add(new PlacedSize(anchor, plus, minus));
    }

    internal void Draw(PointF anchor, float plus, float minus) => AddErrorBar(anchor, plus, minus);
    internal void aeov(PointF anchor, float plus, float minus) => AddErrorBar(anchor, plus, minus);
    internal void AddBar(PointF anchor, float plus, float minus) => AddErrorBar(anchor, plus, minus);
    internal void Place(PointF anchor, float plus, float minus) => AddErrorBar(anchor, plus, minus);
    internal void Arrange(PointF anchor, float plus, float minus) => AddErrorBar(anchor, plus, minus);
    internal void SetBar(PointF anchor, float plus, float minus) => AddErrorBar(anchor, plus, minus);
    internal void SetGeometry(PointF anchor, float plus, float minus) => AddErrorBar(anchor, plus, minus);
    internal void AddPosition(PointF anchor, float plus, float minus) => AddErrorBar(anchor, plus, minus);
    internal void SetExtent(PointF anchor, float plus, float minus) => AddErrorBar(anchor, plus, minus);
    internal void AddMark(PointF anchor, float plus, float minus) => AddErrorBar(anchor, plus, minus);
    internal void SetPosition(PointF anchor, float plus, float minus) => AddErrorBar(anchor, plus, minus);
    internal void Add(PointF anchor, float plus, float minus) => AddErrorBar(anchor, plus, minus);
    internal void Render(PointF anchor, float plus, float minus) => AddErrorBar(anchor, plus, minus);
    internal void rcv(PointF anchor, float plus, float minus) => AddErrorBar(anchor, plus, minus);
    internal void rcy(PointF anchor, float plus, float minus) => AddErrorBar(anchor, plus, minus);
    internal void aepb(PointF anchor, float plus, float minus) => AddErrorBar(anchor, plus, minus);
}

// The same error bars as the layouts that name them DataLabel3 or DataLabel4 see them: they read the value type as a
// LabelPosition2 (whose Custom, FixedValue, Percentage, StandardDeviation and StandardError are these kinds). A series
// hands out its DataLabel2; this view reads and places through it.
internal sealed class ErrorBarsView
{
    private readonly DataLabel2 bars;

    private ErrorBarsView(DataLabel2 bars)
    {
        this.bars = bars;
    }

    public static implicit operator ErrorBarsView(DataLabel2 bars) => bars == null ? null : new ErrorBarsView(bars);

    internal LabelPosition2 GetValueType()
    {
        switch (this.bars.GetValueType())
        {
            case TabStop.Custom: return LabelPosition2.Custom;
            case TabStop.Percentage: return LabelPosition2.Percentage;
            case TabStop.StandardDeviation: return LabelPosition2.StandardDeviation;
            case TabStop.StandardError: return LabelPosition2.StandardError;
            default: return LabelPosition2.FixedValue;
        }
    }

    internal LabelPosition2 ValueType() => GetValueType();
    internal LabelPosition2 GetErrorType() => GetValueType();
    internal LabelPosition2 Type() => GetValueType();
    internal LabelPosition2 GetPosition() => GetValueType();
    internal LabelPosition2 __n7902699be42c8a8e46fbbb45() => GetValueType();

    internal double GetValue() => this.bars.GetAmount();
    internal double GetAmount() => this.bars.GetAmount();
    internal double Amount() => this.bars.GetAmount();
    internal double Value() => this.bars.GetAmount();
    internal double GetScale() => this.bars.GetAmount();
    internal double __n4e07408562bedb8b60ce05c1() => this.bars.GetAmount();

    internal IList GetPlusValues() => this.bars.GetPlusValues();
    internal IList PlusValues() => this.bars.GetPlusValues();
    internal IList __nef2d127de37b942baad06145() => this.bars.GetPlusValues();
    internal IList GetMinusValues() => this.bars.GetMinusValues();
    internal IList MinusValues() => this.bars.GetMinusValues();
    internal IList __ne7f6c011776e8db7cd330b54() => this.bars.GetMinusValues();

    internal void Draw(PointF anchor, float plus, float minus) => this.bars.AddErrorBar(anchor, plus, minus);
    internal void aeov(PointF anchor, float plus, float minus) => this.bars.AddErrorBar(anchor, plus, minus);
    internal void AddBar(PointF anchor, float plus, float minus) => this.bars.AddErrorBar(anchor, plus, minus);
    internal void AddErrorBar(PointF anchor, float plus, float minus) => this.bars.AddErrorBar(anchor, plus, minus);
    internal void Place(PointF anchor, float plus, float minus) => this.bars.AddErrorBar(anchor, plus, minus);
    internal void Arrange(PointF anchor, float plus, float minus) => this.bars.AddErrorBar(anchor, plus, minus);
    internal void rcv(PointF anchor, float plus, float minus) => this.bars.AddErrorBar(anchor, plus, minus);
    internal void rcy(PointF anchor, float plus, float minus) => this.bars.AddErrorBar(anchor, plus, minus);
    internal void aepb(PointF anchor, float plus, float minus) => this.bars.AddErrorBar(anchor, plus, minus);
}
