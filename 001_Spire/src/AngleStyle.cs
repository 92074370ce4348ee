/*
 * Keeps an angle offset and an active flag on top of the base shape style. The offset setter
 * rejects values that fail Guard.IsValidAngle. Clone copies both fields, then the base state.
 */
using System;

internal sealed class AngleStyle : ShapeStyleBase2
{
    private double offset;
    private bool isActive;

    public AngleStyle() : base(DefaultShapeKind.Default) {
        offset = 0;
        isActive = false;
    }
    public AngleStyle(double offset, bool isActive) : base(DefaultShapeKind.Default) {
        this.offset = offset;
        this.isActive = isActive;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public double Offset() { return offset; }
    [System.Runtime.CompilerServices.SpecialName]
    public void Offset(double value) { if (!Guard.IsValidAngle(value)) throw new ArgumentOutOfRangeException("value"); offset = value; }
    [System.Runtime.CompilerServices.SpecialName]
    public bool IsActive() { return isActive; }
    [System.Runtime.CompilerServices.SpecialName]
    public void IsActive(bool value) { isActive = value; }
    public override StyleElement Clone() {
        AngleStyle copy = new AngleStyle(Offset(), IsActive());
        // The constructor sets only offset and the flag, so CopyTo(copy) is called afterwards for
        // the rest of the style.
        CopyTo(copy);
        return copy;
    }
}
