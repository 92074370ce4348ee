// EffectCategory2: written from its callers (this fragment holds no definition of it): the members the code names.
internal enum EffectCategory2
{
    None = 0,
    All = 1,
    Node = 2,
    ParentTransition = 3,
    Presentation = 4,
    SiblingTransition = 5
}
