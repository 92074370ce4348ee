// EffectKind7: written from its callers (this fragment holds no definition of it): the members the code names.
internal enum EffectKind7
{
    Behavior = 0,
    Document = 1,
    Gradient = 2,
    Group = 3,
    Hidden = 4,
    NoFill = 5,
    Node = 6,
    ParentTransition = 7,
    Pattern = 8,
    Picture = 9,
    Presentation = 10,
    Shape = 11,
    SiblingTransition = 12,
    Solid = 13,
    Timing = 14,
    Visible = 15
}
