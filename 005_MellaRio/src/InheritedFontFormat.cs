/*
 * Builds a channel registered as a dependent of a source channel, copying the source's settings
 * while returning its own font created from the source's font.
 */
using MellaRio.Core;

internal class InheritedFontFormat : Channel
{
    public InheritedFontFormat(Channel source)
      : base((ApplicationImplementation) source.AppImplementation, source.Parent)
    {
      source.RegisterDependent(this);
      this.font = this.AppImplementation.CreateFont(source.Font);
      this.SetIndex(-1);
      this.Initialize();
      this.CopyFrom(source);
    }

    public override IFont Font
    {
      get
      {
        return this.font;
      }
    }
}
