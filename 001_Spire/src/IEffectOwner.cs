// IEffectOwner: the mark of the binary container records (ContentRecord2, StyledTextContainer, RootRecord, the group
// and document records): records that hold child records. The records name it; no caller reads it through the mark,
// so it declares no member. Written from its implementers.
internal interface IEffectOwner
{
}
