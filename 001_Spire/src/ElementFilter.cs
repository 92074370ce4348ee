// ElementFilter: written from its callers (this fragment holds no definition of it): the members the code names.
internal enum ElementFilter
{
    None = 0,
    All = 1,
    Assistant = 2,
    Document = 3,
    Node = 4,
    NonAssistant = 5,
    NonNormal = 6,
    Normal = 7,
    ParentTransition = 8,
    Presentation = 9,
    SiblingTransition = 10
}
