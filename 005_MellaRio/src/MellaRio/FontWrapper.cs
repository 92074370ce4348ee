/*
 * Wraps a source channel in a new channel under the same parent, with its own font created from
 * the source's font and the source's state copied.
 */
using MellaRio.Core;

namespace MellaRio
{
    internal class FontWrapper : ChannelBase
    {
        public FontWrapper(ChannelBase source) :
            base((AppHost)source.AppImplementation, source.Parent)
        {
            source.AttachWrapper(this);
            font = AppImplementation.CreateFont(source.GetFont());
            this.SetIndex(-1);
            this.Initialize();
            this.CopyFrom(source);
        }

        /// <summary>
        /// Returns the font made in the constructor, not the source's.
        /// </summary>
        public override IFont GetFont()
        {
            return font;
        }
    }
}
