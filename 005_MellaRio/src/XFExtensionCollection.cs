/*
 * Stores cell-format extensions as spr810 entries, each pairing an XFExtensionType (aict) with an
 * untyped value (aicu), and replays them onto a BorderWriter. Both add methods append to the inner
 * list and return the new entry's index. ApplyExtensions visits the entries in insertion order. By
 * type, it copies colours into the target's colour objects, sets the font scheme or sets the
 * indent. Because entries are applied in order, a later entry of the same type overwrites an
 * earlier one.
 */
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio;

internal class XFExtensionCollection : CollectionExtended<object>
{

    /// <summary>
    /// Count - 1 is the index of the entry just appended.
    /// </summary>
    public int AddExtension(spr810 extension)
    {
        InnerList.Add(extension);
        return Count - 1;
    }

    /// <summary>
    /// The value is stored as an object, so its runtime type must match the casts in
    /// ApplyExtensions: OColor for the colour types, a boxed int for FontScheme and a boxed short
    /// for Indent.
    /// </summary>
    public int AddExtension(XFExtensionType type, object value)
    {
        spr810 extension = new spr810();
        extension.aict = type;
        extension.aicu = value;
        InnerList.Add(extension);
        return Count - 1;
    }

    public void ApplyExtensions(BorderWriter target)
    {
        for (int i = 0; i < Count; i++)
        {
            // Items are stored as object, so an item that is not an spr810 throws
            // InvalidCastException here.
            spr810 extension = (spr810)this[i];
            switch (extension.aict)
            {
                case XFExtensionType.ForeColor:
                    // A null colour is skipped, which leaves the target's current colour
                    // unchanged.
                    if (extension.aicu != null)
                    {
                        target.krh().apg((OColor)extension.aicu, false);
                    }
                    break;
                case XFExtensionType.BackColor:
                    if (extension.aicu != null)
                    {
                        target.kri().apg((OColor)extension.aicu, false);
                    }
                    break;
                case XFExtensionType.BorderColorTop:
                    if (extension.aicu != null)
                    {
                        target.krj().apg((OColor)extension.aicu, false);
                    }
                    break;
                case XFExtensionType.BorderColorBottom:
                    if (extension.aicu != null)
                    {
                        target.krk().apg((OColor)extension.aicu, false);
                    }
                    break;
                case XFExtensionType.BorderColorLeft:
                    if (extension.aicu != null)
                    {
                        target.krl().apg((OColor)extension.aicu, false);
                    }
                    break;
                case XFExtensionType.BorderColorRight:
                    if (extension.aicu != null)
                    {
                        target.krm().apg((OColor)extension.aicu, false);
                    }
                    break;
                case XFExtensionType.BorderColorDiag:
                    if (extension.aicu != null)
                    {
                        target.krn().apg((OColor)extension.aicu, false);
                    }
                    break;
                case XFExtensionType.TextColor:
                    if (extension.aicu != null)
                    {
                        ((XlsFont)(object)target.__n5feceb66ffc86f38d952786c()).OColor.apg((OColor)extension.aicu, false);
                    }
                    break;
                case XFExtensionType.FontScheme:
                    // This case has no null check, so the value must be a boxed int. 1 selects
                    // "major", 2 selects "minor", and any other number leaves the scheme
                    // unchanged.
                    switch ((int)extension.aicu)
                    {
                        case 1:
                            ((XlsFont)(object)target.__n5feceb66ffc86f38d952786c()).Scheme = "major";
                            break;
                        case 2:
                            ((XlsFont)(object)target.__n5feceb66ffc86f38d952786c()).Scheme = "minor";
                            break;
                    }
                    break;
                case XFExtensionType.Indent:
                    // Unboxing needs exactly a boxed short; a boxed int here throws
                    // InvalidCastException.
                    target.kqt((short)extension.aicu);
                    break;
                case XFExtensionType.GradientTint:
                // These types, and any type not listed above, are accepted and ignored.
                case XFExtensionType.Reserved3:
                    break;
            }
        }
    }
}
