// ColorTransformKind: written from its callers (this fragment holds no definition of it): the members the code names, in the order of the range tables of ColorEffect and ColorAdjustment
// (Tint first; Alpha, AlphaOffset and AlphaModulation together).
internal enum ColorTransformKind
{
    Tint = 0,
    Shade = 1,
    Complement = 2,
    Inverse = 3,
    Gray = 4,
    Alpha = 5,
    AlphaOffset = 6,
    AlphaModulation = 7,
    Hue = 8,
    HueOffset = 9,
    HueModulation = 10,
    Saturation = 11,
    SaturationOffset = 12,
    SaturationModulation = 13,
    Luminance = 14,
    LuminanceOffset = 15,
    LuminanceModulation = 16,
    Red = 17,
    RedOffset = 18,
    RedModulation = 19,
    Green = 20,
    GreenOffset = 21,
    GreenModulation = 22,
    Blue = 23,
    BlueOffset = 24,
    BlueModulation = 25,
    Gamma = 26,
    InverseGamma = 27
}
