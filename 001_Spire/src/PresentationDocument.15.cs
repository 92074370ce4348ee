/*
 * Declares one document's drawing, font, layout and animation fields, plus static state shared by
 * every instance, and exposes the readonly handle through an accessor.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Resources;
using System.Collections;

internal sealed partial class PresentationDocument
{
    AnimationEffectList document;
    PackageHeader brush;
    PackageHeader accentBrush;
    Font2 font;
    Layout layout;
    NamedCollectionView effects;

    internal DocumentBuilder Surface;

    internal Graphics Canvas;
    NamedItemCollection effectQueue;

    readonly AnimationEffect2 handle;
    ElementWrapper activeTarget;

    /// <summary>
    /// Static, so one table serves all instances.
    /// </summary>
    private static readonly IDictionary Table;

    internal static string Label = null;

    /// <summary>
    /// Because the field is readonly, every call on an object returns the same reference.
    /// </summary>
    internal AnimationEffect2 GetHandle()
    {
        return handle;
    }
}
