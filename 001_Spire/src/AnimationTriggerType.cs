// AnimationTriggerType: written from its callers (this fragment holds no definition of it): the members the code names.
internal enum AnimationTriggerType
{
    AfterPrevious = 0,
    OnPageClick = 1,
    WithPrevious = 2
}
