/*
 * Couples an EffectDag with a TextLineFormat, both created with a null argument. The element is
 * passed to each in turn, Dag first, when loading in WriteTo and when saving in
 * __n5feceb66ffc86f38d952786c.
 */
using Spire.Presentation;
using Spire.Presentation.Drawing;
using CollID = Spire.Presentation.Collections.AnimationEffectCollection;

internal class TextEffectStep : EffectSerializerBase
{
    // Fields
    internal EffectDag Dag = new EffectDag(null);
    internal TextLineFormat LineFormat = new TextLineFormat(null);

    // Methods
    internal override void WriteTo(ElementNode element)
    {
        int num = 8;
        this.Dag.abkq(element);
        // The line format loads from the node that element.bbg returns. Saving instead hands it
        // the element itself together with a b value.
        this.LineFormat.acqy(element.bbg(CollID.b("", num), CollID.b("", num)));
    }

    internal override void __n5feceb66ffc86f38d952786c(ElementNode element)
    {
        int num = 0;
        this.Dag.abkr(element);
        element.__nef2d127de37b942baad06145(CollID.b("", num), CollID.b("", num));
        this.LineFormat.acqy(element, CollID.b("", num));
    }
}
