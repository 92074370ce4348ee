using System;
using System.Drawing;

// Moved out of InternalTypes.cs, whose other types compile without the types that these name.

/// <summary>
/// The line width is an int, so any fractional width is lost.
/// </summary>
internal interface ShapeBase2
{
    IColorFill GetFill();

    IFormatSettings GetStrokeSurface();

    int GetLineWidth();

    void SetLineWidth(int value);

    ShapeKind3 GetShapeKind();
}


/// <summary>
/// Angle has no setter, so implementers derive it or fix it elsewhere; it cannot be assigned
/// through this contract.
/// </summary>
internal interface GradientStyleBase
{
    GradientKind Kind { get; set; }

    float Angle { get; }

    IWeightedTint Stops { get; }

    SixPhase Phase { get; set; }
}

