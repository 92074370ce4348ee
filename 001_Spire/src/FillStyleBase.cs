// FillStyleBase: the base of the options that a save or a render takes (PresentationWriter.Save, the slide
// renderers). The options classes carry their own settings; the callers that this fragment holds read nothing
// from the base itself.
internal abstract class FillStyleBase
{
}
