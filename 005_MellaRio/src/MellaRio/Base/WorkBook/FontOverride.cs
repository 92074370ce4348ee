/*
 * Wraps another ForwardingBase, shares its AppImplementation and Parent, and answers GetFont with
 * a font derived from the wrapped object's font during construction.
 */
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;

namespace MellaRio.Base.WorkBook
{
    internal class FontOverride : ForwardingBase
    {
        public FontOverride(ForwardingBase dataHolder)
            : base(dataHolder.AppImplementation, dataHolder.Parent)
        {
            dataHolder.h(this);
            cia = AppImplementation.a(dataHolder.GetFont());
            c(-1);
            @as();
            d(dataHolder);
        }

        /// <summary>
        /// Returns the field set in the constructor, not the wrapped object's font.
        /// </summary>
        public override IFont GetFont()
        {
            return cia;
        }
    }
}
