/*
 * Declares internal enumerations, a four-edge integer struct and three small interfaces shared by
 * other code in the assembly. None of these types holds logic or state; they only fix names,
 * numeric values and storage sizes that callers compare, cast or store. Several enumerations are
 * backed by sbyte rather than int, which limits them to values from -128 to 127 and keeps fields
 * of those types one byte wide.
 */
using System.Drawing;
using System.Drawing.Drawing2D;



internal enum ChannelKind : sbyte
{
    ChannelKind0 = 0,
    ChannelKind1 = 1,
}



internal enum RenderStage
{
    RenderStage0 = 0,
    RenderStage1 = 1,
    RenderStage2 = 2,
    RenderStage3 = 3,
    RenderStage4 = 4,
    RenderStage5 = 5,
    RenderStage6 = 6,
    RenderStage7 = 7,
    RenderStage8 = 8,
    RenderStage9 = 9,
    RenderStage10 = 10,
    RenderStage11 = 11,
    RenderStage12 = 12,
    RenderStage13 = 13,
    RenderStage14 = 14,
    RenderStage15 = 15,
    RenderStage16 = 16,
}

internal enum BlendMode2 : sbyte
{
    BlendMode0 = 0,
    BlendMode1 = 1,
}

internal enum PaintLayer
{
    PaintLayer0 = 0,
    PaintLayer1 = 1,
    PaintLayer2 = 2,
    PaintLayer3 = 3,
    PaintLayer4 = 4,
    PaintLayer5 = 5,
    PaintLayer6 = 6,
    PaintLayer7 = 7,
    PaintLayer8 = 8,
    PaintLayer9 = 9,
    PaintLayer10 = 10,
    PaintLayer11 = 11,
    PaintLayer12 = 12,
    PaintLayer13 = 13,
    PaintLayer14 = 14,
    PaintLayer15 = 15,
}



internal enum ScrollAxis : sbyte
{
    ScrollAxis0 = 0,
    ScrollAxis1 = 1,
    ScrollAxis2 = 2,
    ScrollAxis3 = 3,
    ScrollAxis4 = 4,
    ScrollAxis5 = 5,
}


internal partial interface ITextStyle
{
    /// <summary>
    /// Every member is an ordinary method marked SpecialName rather than a C# property, so
    /// implementers and callers use method syntax. Colour and caption have getter and setter pairs,
    /// the font has only a setter, and the remaining members are read-only queries.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    void SetFont(System.Drawing.Font font);
    [System.Runtime.CompilerServices.SpecialName]
    Color ForeColor();
    [System.Runtime.CompilerServices.SpecialName]
    void SetForeColor(Color color);
    [System.Runtime.CompilerServices.SpecialName]
    string Caption();
    [System.Runtime.CompilerServices.SpecialName]
    void SetCaption(string caption);
    [System.Runtime.CompilerServices.SpecialName]
    bool IsVisible();
    [System.Runtime.CompilerServices.SpecialName]
    int Index();
    [System.Runtime.CompilerServices.SpecialName]
    int Level();
    [System.Runtime.CompilerServices.SpecialName]
    bool IsReadOnly();
}


/// <summary>
/// Values run without gaps from 0 to 83, so a cast from any int in that range lands on a named
/// member; any other int is still a legal CellKind but matches no name.
/// </summary>
internal enum CellKind
{
    CellKind0 = 0,
    CellKind1 = 1,
    CellKind2 = 2,
    CellKind3 = 3,
    CellKind4 = 4,
    CellKind5 = 5,
    CellKind6 = 6,
    CellKind7 = 7,
    CellKind8 = 8,
    CellKind9 = 9,
    CellKind10 = 10,
    CellKind11 = 11,
    CellKind12 = 12,
    CellKind13 = 13,
    CellKind14 = 14,
    CellKind15 = 15,
    CellKind16 = 16,
    CellKind17 = 17,
    CellKind18 = 18,
    CellKind19 = 19,
    CellKind20 = 20,
    CellKind21 = 21,
    CellKind22 = 22,
    CellKind23 = 23,
    CellKind24 = 24,
    CellKind25 = 25,
    CellKind26 = 26,
    CellKind27 = 27,
    CellKind28 = 28,
    CellKind29 = 29,
    CellKind30 = 30,
    CellKind31 = 31,
    CellKind32 = 32,
    CellKind33 = 33,
    CellKind34 = 34,
    CellKind35 = 35,
    CellKind36 = 36,
    CellKind37 = 37,
    CellKind38 = 38,
    CellKind39 = 39,
    CellKind40 = 40,
    CellKind41 = 41,
    CellKind42 = 42,
    CellKind43 = 43,
    CellKind44 = 44,
    CellKind45 = 45,
    CellKind46 = 46,
    CellKind47 = 47,
    CellKind48 = 48,
    CellKind49 = 49,
    CellKind50 = 50,
    CellKind51 = 51,
    CellKind52 = 52,
    CellKind53 = 53,
    CellKind54 = 54,
    CellKind55 = 55,
    CellKind56 = 56,
    CellKind57 = 57,
    CellKind58 = 58,
    CellKind59 = 59,
    CellKind60 = 60,
    CellKind61 = 61,
    CellKind62 = 62,
    CellKind63 = 63,
    CellKind64 = 64,
    CellKind65 = 65,
    CellKind66 = 66,
    CellKind67 = 67,
    CellKind68 = 68,
    CellKind69 = 69,
    CellKind70 = 70,
    CellKind71 = 71,
    CellKind72 = 72,
    CellKind73 = 73,
    CellKind74 = 74,
    CellKind75 = 75,
    CellKind76 = 76,
    CellKind77 = 77,
    CellKind78 = 78,
    CellKind79 = 79,
    CellKind80 = 80,
    CellKind81 = 81,
    CellKind82 = 82,
    CellKind83 = 83,
}


internal enum FillStyle3
{
    FillStyle0 = 0,
    FillStyle1 = 1,
    FillStyle2 = 2,
    /// <summary>
    /// The name FillStyle32 holds 3, the value after FillStyle2; code should go by the number
    /// rather than read the name as 32.
    /// </summary>
    FillStyle32 = 3,
}

internal enum TrimMode : sbyte
{
    TrimMode0 = 0,
    TrimMode1 = 1,
}

internal enum HatchMode : sbyte
{
    HatchMode0 = 0,
    HatchMode1 = 1,
    HatchMode2 = 2,
    HatchMode3 = 3,
}

internal enum FrameKind
{
    FrameKind0 = 0,
    FrameKind1 = 1,
    FrameKind2 = 2,
    FrameKind3 = 3,
    FrameKind4 = 4,
    FrameKind5 = 5,
}

/// <summary>
/// As a value type, assigning or passing a Margin copies all four edges, so changing a copy leaves
/// the source untouched; default(Margin) has every edge at zero.
/// </summary>
internal struct Margin
{
    internal int Left;
    internal int Top;
    internal int Right;
    internal int Bottom;
}

internal enum AnchorMode
{
    AnchorMode0 = 0,
    AnchorMode1 = 1,
    AnchorMode2 = 2,
    // A SmartArt node's horizontal alignment: left (the default), centred or right.
    Default = 0,
    Center = 1,
    End = 2,
    Right = 2,
}

internal enum PriorityLevel : sbyte
{
    PriorityLevel0 = 0,
    PriorityLevel1 = 1,
    PriorityLevel2 = 2,
    PriorityLevel3 = 3,
    PriorityLevel4 = 4,
}

internal enum SnapMode
{
    SnapMode0 = 0,
    SnapMode1 = 1,
}


/// <summary>
/// The value is untyped, so any conversion or type check is up to the implementer.
/// </summary>
internal interface IValueSink
{
    void SetValue(object value);
}


/// <summary>
/// Numbers 2 through 6 have no member; casting one of them still yields a LayerKind, but
/// Enum.IsDefined reports it as undefined.
/// </summary>
internal enum LayerKind
{
    LayerKind0 = 0,
    LayerKind1 = 1,
    LayerKind7 = 7,
    LayerKind8 = 8,
    LayerKind9 = 9,
    LayerKind10 = 10,
}

internal enum MessageCode
{
    /// <summary>
    /// The values are not contiguous, 128 and then 260 to 262, so range checks or array indexing by
    /// this enum would not line up with the members.
    /// </summary>
    MessageCode128 = 128,
    MessageCode260 = 260,
    MessageCode261 = 261,
    MessageCode262 = 262,
}

internal enum FlagState
{
    FlagState0 = 0,
    FlagState1 = 1,
}

internal enum SlotKind
{
    SlotKind0 = 0,
    SlotKind1 = 1,
    SlotKind2 = 2,
    SlotKind3 = 3,
}



/// <summary>
/// Numbering starts at 1, so default(TierLevel), for example an uninitialised field, is 0 and
/// matches no member.
/// </summary>
internal enum TierLevel
{
    TierLevel1 = 1,
    TierLevel2 = 2,
    TierLevel3 = 3,
    TierLevel4 = 4,
    TierLevel5 = 5,
    TierLevel6 = 6,
    TierLevel7 = 7,
    TierLevel8 = 8,
    TierLevel9 = 9,
    TierLevel10 = 10,
    TierLevel11 = 11,
    TierLevel12 = 12,
    TierLevel13 = 13,
    TierLevel14 = 14,
    TierLevel15 = 15,
    TierLevel16 = 16,
    TierLevel17 = 17,
    TierLevel18 = 18,
    TierLevel19 = 19,
    TierLevel20 = 20,
    TierLevel21 = 21,
    TierLevel22 = 22,
    TierLevel23 = 23,
    TierLevel24 = 24,
}



internal enum LevelKind2
{
    LevelKind0 = 0,
    LevelKind1 = 1,
    /// <summary>
    /// Despite its name, LevelKind22 holds 2.
    /// </summary>
    LevelKind22 = 2,
    LevelKind3 = 3,
}




internal enum Quadrant
{
    Quadrant0 = 0,
    Quadrant1 = 1,
    Quadrant2 = 2,
    Quadrant3 = 3,
}

internal interface IDisplayUnit
{
    /// <summary>
    /// Like ITextStyle, the members are methods marked SpecialName; alignment can be read and
    /// written, while the enabled state can only be read.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    bool IsEnabled();
    [System.Runtime.CompilerServices.SpecialName]
    Alignment2 Alignment();
    [System.Runtime.CompilerServices.SpecialName]
    void SetAlignment(Alignment2 alignment);
}

internal enum GroupKind : sbyte
{
    GroupKind0 = 0,
    GroupKind1 = 1,
    GroupKind2 = 2,
}




/// <summary>
/// This is the only enumeration here with a negative member. sbyte is signed, so -1 fits, and
/// default(Balance) is Balance0.
/// </summary>
internal enum Balance : sbyte
{
    BalanceNeg1 = -1,
    Balance0 = 0,
    Balance1 = 1,
}
