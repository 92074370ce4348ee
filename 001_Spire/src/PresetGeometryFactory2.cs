/*
 * Builds one fixed geometry description as an AnimationEffectTables instance from constant tables.
 * CreatePresetGeometry passes these to a single constructor call, in order: two ShapeAdjust
 * entries, fifteen FormulaTerm entries, eight AdjustRecord entries, two BlockEntry entries, one
 * AnimationTrack and two AdjustGuide values. The first argument of each ShapeAdjust and
 * FormulaTerm comes from AnimationEffectCollection.b with the same num, and every other value is a
 * literal. Each call therefore builds the same content again.
 */
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using Spire.Presentation;
using System.Resources;
using LanvoDex.Widget;
using System.Xml.Schema;
using System.CodeDom.Compiler;
using System.Web;
using Microsoft.Win32;
internal partial class PresetGeometryFactory2
{
    /// <summary>
    /// Every array and entry is allocated anew on each call. Of the fifteen FormulaTerm entries,
    /// eight use MultiplyDivide, five use AddSubtract and two use Pin. The first eleven pass false
    /// as their last argument. The last four pass true, with literal second and third operands of 1
    /// and 2, 3 and 4, 1 and 2, and 1 and 4.
    /// </summary>
    public static AnimationEffectTables CreatePresetGeometry()
    {
        // num is the second argument of every AnimationEffectCollection.b call below, so changing
        // it alters the input to all of them at once.
        int num = 3;
        // Both ShapeAdjust entries take 50000. In the two BlockEntry rows, the first sets its
        // first three long slots and passes long.MaxValue in the next three, and the second does
        // the reverse. The AnimationTrack lists MoveTo, nine LineTo and Close. Its coordinate
        // array holds 20 values, one pair for each of the ten MoveTo and LineTo commands and none
        // for Close. The track ends with 0, 0, CodeKind.Normal and two true flags.
        AnimationEffectTables result = new AnimationEffectTables(new Spire.Presentation.ShapeAdjust[]
        {
            new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.AnimationEffectCollection.b("ÚØÒ×Ý", num), 50000L),
            new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.AnimationEffectCollection.b("ÚØÒ×Ý", num), 50000L)
        }, new FormulaTerm[]
        {
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("ÌÍÇËÅÌÝÛ×Ý×ËÉ", num), EffectKind.MultiplyDivide, 50000L, -27273042329603L, -27273042329604L, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("ØÍÌÉÇËËÑÝÉÏÛÉ", num), EffectKind.Pin, 0L, 27273042316901L, 100000L, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("ÌÙØØÎÏßÉÒÙØ", num), EffectKind.Pin, 0L, 27273042316902L, -27273042329612L, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("ÌÛÈÊáÍÌÒÉ", num), EffectKind.MultiplyDivide, -27273042329604L, -27273042329614L, 100000L, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("ÜÉÌÙØÎÏ", num), EffectKind.AddSubtract, -27273042329611L, 0L, -27273042329615L, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("ÌÍÇËÅÌÝÛÛÇ×ÜÑÒ×", num), EffectKind.MultiplyDivide, -27273042329602L, -27273042329613L, 200000L, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("ôØÒ×Ý", num), EffectKind.AddSubtract, -27273042329606L, 0L, -27273042329617L, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("ôØÒ×ÝÚØÒ×Ý", num), EffectKind.AddSubtract, -27273042329606L, -27273042329617L, 0L, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("ÚØÒ×Ý", num), EffectKind.MultiplyDivide, -27273042329618L, -27273042329615L, -27273042329623L, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("ÛÌÑÉÌÉÒÒ×ÒÑ×Õ", num), EffectKind.AddSubtract, -27273042329615L, 0L, -27273042329620L, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("ÏÉÔÑÉÛÑÇÒÉÛÑÇÒ", num), EffectKind.AddSubtract, -27273042329616L, -27273042329620L, 0L, false),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("ÏÉÔÑÉÛÑÇÒÉÛÑÇÒÒ×ÒÑ×Õ", num), EffectKind.MultiplyDivide, -27273042329602L, 1L, 2L, true),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("ÏÉÔÑÉÛÑÇÒÉÛÑÇÒÚØÒ×Ý", num), EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, true),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("ôØÒ×ÝÚØÒ×ÝôØÒ×Ý", num), EffectKind.MultiplyDivide, -27273042329601L, 1L, 2L, true),
            new FormulaTerm(Spire.Presentation.Collections.AnimationEffectCollection.b("Ý×ÜÇÒÑÉÑÚÙØÌ", num), EffectKind.MultiplyDivide, -27273042329601L, 1L, 4L, true)
        }, new AnimationEffectTables.AdjustRecord[]
        {
            new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329609L, -27273042329624L),
            new AnimationEffectTables.AdjustRecord(-27273042329608L, -27273042329615L, -27273042329625L),
            new AnimationEffectTables.AdjustRecord(-27273042329618L, -27273042329607L, -27273042329625L),
            new AnimationEffectTables.AdjustRecord(-27273042329608L, -27273042329616L, -27273042329625L),
            new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329611L, -27273042329626L),
            new AnimationEffectTables.AdjustRecord(-27273042329610L, -27273042329616L, 0L),
            new AnimationEffectTables.AdjustRecord(-27273042329619L, -27273042329607L, 0L),
            new AnimationEffectTables.AdjustRecord(-27273042329610L, -27273042329615L, 0L)
        }, new AnimationEffectTables.BlockEntry[]
        {
            new AnimationEffectTables.BlockEntry(false, 27273042316901L, 0L, 100000L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329618L, -27273042329616L),
            new AnimationEffectTables.BlockEntry(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316902L, 0L, -27273042329612L, -27273042329608L, -27273042329615L)
        }, new AnimationTrack[]
        {
            new AnimationTrack(new ConnectorType[]
            {
                ConnectorType.MoveTo,
                ConnectorType.LineTo,
                ConnectorType.LineTo,
                ConnectorType.LineTo,
                ConnectorType.LineTo,
                ConnectorType.LineTo,
                ConnectorType.LineTo,
                ConnectorType.LineTo,
                ConnectorType.LineTo,
                ConnectorType.LineTo,
                ConnectorType.Close
            }, new long[]
            {
                -27273042329608L, -27273042329615L, -27273042329606L, -27273042329609L, -27273042329610L, -27273042329615L, -27273042329619L, -27273042329615L, -27273042329619L, -27273042329616L, -27273042329610L, -27273042329616L, -27273042329606L, -27273042329611L, -27273042329608L, -27273042329616L,
                -27273042329618L, -27273042329616L, -27273042329618L, -27273042329615L
            }, 0L, 0L, CodeKind.Normal, true, true)
        }, new AnimationEffectTables.AdjustGuide(-27273042329618L, -27273042329621L), new AnimationEffectTables.AdjustGuide(-27273042329619L, -27273042329622L));
        return result;
    }
}
