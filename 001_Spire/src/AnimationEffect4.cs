// AnimationEffect4: the mark of the binary records that hold one drawing container record (DocumentContainer, type
// 4101): DocumentRootRecord, EffectContainerRecord, GroupRecord. No caller reads them through the mark, so it
// declares no member. Written from its implementers.
internal interface AnimationEffect4
{
}
