/// <summary>
/// Holds a fixed pair of byte codes, min and max, and passes the resolve modes on to the base class
/// through three constructors. PrimaryCode returns min and SecondaryCode returns max, each as an
/// integer from 0 to 255. IsEmpty always reports false.
/// </summary>
internal class CodeRangeFormat : FormatBase {
    private byte min;
    private byte max;

    public CodeRangeFormat(ResolveMode scale, byte min, byte max) : base(scale) {
        this.min = min;
        this.max = max;
    }
    
    public CodeRangeFormat(ResolveMode scale, ResolveMode xScale, ResolveMode yScale, 
            byte min, byte max) : base(scale, xScale, yScale) {
        this.min = min;
        this.max = max;
    }
    
    public CodeRangeFormat(ResolveMode scale, ResolveMode[] xScaleR, ResolveMode[] yScaleR, 
            byte min, byte max) : base(scale, xScaleR, yScaleR) {
        this.min = min;
        this.max = max;
    }

    public override int SecondaryCode() {
        return max & 0xFF;
    }

    public override int PrimaryCode() {
        return min & 0xFF;
    }

    public override bool IsEmpty() {
        return false;
    }
}
