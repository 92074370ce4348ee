// AxisDirection: written from its callers (this fragment holds no definition of it): the members the code names.
internal enum AxisDirection
{
    Auto = 0,
    Bottom = 1,
    Category = 2,
    Date = 3,
    Depth = 4,
    Left = 5,
    Right = 6,
    SecondaryCategory = 7,
    SecondaryValue = 8,
    Series = 9,
    Text = 10,
    Top = 11,
    Value = 12,
    blinds_EffectProperties = 13,
    blinds_Sld = 14,
    box_EffectProperties = 15,
    box_Sld = 16
}
