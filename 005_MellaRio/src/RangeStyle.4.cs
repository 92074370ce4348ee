/// <summary>
/// Style token that carries a pattern index and a color as bytes and passes one binder, a binder
/// pair or binder arrays to the base, depending on the constructor. Masking with 255 returns each
/// byte's unsigned value, 0 to 255, as an int, and IsHidden is always false.
/// </summary>
class RangeStyle : StyleTokenBase
{
    private byte patternIndex;
    private byte colorValue;

    public RangeStyle(Binder binder, byte patternIndex, byte colorValue) : base(binder)
    {
        this.patternIndex = patternIndex;
        this.colorValue = colorValue;
    }

    public RangeStyle(Binder binder, Binder first, Binder second, byte patternIndex, byte colorValue) : base(binder, first, second)
    {
        this.patternIndex = patternIndex;
        this.colorValue = colorValue;
    }

    public RangeStyle(Binder binder, Binder[] first, Binder[] second, byte patternIndex, byte colorValue) : base(binder, first, second)
    {
        this.patternIndex = patternIndex;
        this.colorValue = colorValue;
    }

    public override int ColorValue
    {
        get { return colorValue & 255; }
    }

    public override int PatternIndex
    {
        get { return patternIndex & 255; }
    }

    public override bool IsHidden
    {
        get { return false; }
    }
}
