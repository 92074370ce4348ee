/*
 * Keeps a color format and one style attribute read from an element node, and writes them back
 * under another node later. CaptureStyle loads both from a node, and ApplyCapturedStyle saves them
 * into a new element. Capture must therefore come first, because until then the stored attribute
 * is null.
 */
using Spire.Presentation.Drawing;

namespace Spire.Presentation {
    internal class SlideFormatter : IActiveSlide {
        private IActivePresentation presentation;
        private ColorFormat colorFormat;
        private string styleValue;

        ActiveSlide Spire.Presentation.IActiveSlide.Slide {
            get {
                return null;
            }
        }

        Presentation Spire.Presentation.IActivePresentation.Presentation {
            get {
                return null;
            }
        }

        internal SlideFormatter(IActivePresentation presentation) {
            this.presentation = presentation;
            // The formatter passes itself as the slide context for its own color format.
            colorFormat = new ColorFormat((IActiveSlide)this);
        }

        internal void ApplyStyle(ElementNode node, string name, string ns) {
            // The style is captured from the newly appended child, not from node itself.
            ElementNode child = node.AppendChild(name, ns);
            CaptureStyle(child);
        }

        internal void CaptureStyle(ElementNode node) {
            int key = 16;
            colorFormat.Load(node, false);
            styleValue = node.GetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.GetString("", key), "", "");
        }

        internal void ApplyCapturedStyle(ElementNode node, string name, string ns) {
            int key = 13;
            ElementNode element = colorFormat.Save(node, name, ns);
            element.SetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.GetString("", key), "", styleValue, "");
        }
    }
}
