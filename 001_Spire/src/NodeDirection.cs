// NodeDirection: written from its callers (this fragment holds no definition of it): the members the code names.
internal enum NodeDirection
{
    Assistant = 0,
    Document = 1,
    Node = 2,
    ParentTransition = 3,
    Presentation = 4,
    SiblingTransition = 5
}
