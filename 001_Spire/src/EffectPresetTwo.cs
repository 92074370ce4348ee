/*
 * Builds a fixed set of animation-effect tables for a shape with one adjust value, nine formula
 * terms, four adjust records, one block entry and a single closed path, then returns them with two
 * guides. The adjust value and every formula term get their names from
 * AnimationEffectCollection.b, always with the same second argument. Each call constructs new
 * arrays and a new result object.
 */
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Security;
using System.Xml.Schema;
using System.Xml.Serialization;
using Spire.Presentation;
using Spire.Presentation.Collections;
using LanvoDex;
using System.Windows.Forms;

internal class EffectPresetTwo {
    public static AnimationEffectTables Create() {
        // Every name lookup in this method passes this value as its second argument.
        int adjustBP = 12;
        // The adjust value starts at 50000, and its name call passes the same string as the first
        // formula term below.
        ShapeAdjust[] array = new ShapeAdjust[]{new ShapeAdjust(AnimationEffectCollection.b("\0\0\0", adjustBP), 50000)};
        // Only the last three terms pass true as their final flag. They share one source value and
        // use the constant pairs 3 and 4, 1 and 2, and 1 and 4.
        FormulaTerm[] array2 = new FormulaTerm[]{new FormulaTerm(AnimationEffectCollection.b("\0\0\0", adjustBP), EffectKind.MultiplyDivide, 100000L, -27273042329602L, -27273042329604L, false), new FormulaTerm(AnimationEffectCollection.b("\0\0\u0001", adjustBP), EffectKind.Pin, 0L, 27273042316901L, -27273042329612L, false), new FormulaTerm(AnimationEffectCollection.b("\0\0\u0002", adjustBP), EffectKind.MultiplyDivide, -27273042329604L, -27273042329613L, 100000L, false), new FormulaTerm(AnimationEffectCollection.b("\0\0\u0003", adjustBP), EffectKind.AddSubtract, -27273042329610L, 0L, -27273042329614L, false), new FormulaTerm(AnimationEffectCollection.b("\0\0\u0004", adjustBP), EffectKind.AddDivide, -27273042329615L, -27273042329610L, 2L, false), new FormulaTerm(AnimationEffectCollection.b("\0\0\u0005", adjustBP), EffectKind.MultiplyDivide, -27273042329615L, 1L, 2L, false), new FormulaTerm(AnimationEffectCollection.b("\0\0\u0006", adjustBP), EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, true), new FormulaTerm(AnimationEffectCollection.b("\0\0\a", adjustBP), EffectKind.MultiplyDivide, -27273042329601L, 1L, 2L, true), new FormulaTerm(AnimationEffectCollection.b("\0\0\b", adjustBP), EffectKind.MultiplyDivide, -27273042329601L, 1L, 4L, true)};
        AnimationEffectTables.AdjustRecord[] array3 = new AnimationEffectTables.AdjustRecord[]{new AnimationEffectTables.AdjustRecord(-27273042329617L, -27273042329609L, -27273042329618L), new AnimationEffectTables.AdjustRecord(-27273042329608L, -27273042329607L, -27273042329619L), new AnimationEffectTables.AdjustRecord(-27273042329615L, -27273042329611L, -27273042329620L), new AnimationEffectTables.AdjustRecord(-27273042329610L, -27273042329607L, 0L)};
        // The Pin term's second and third operands reappear here as this entry's second and fourth
        // arguments.
        AnimationEffectTables.BlockEntry[] array4 = new AnimationEffectTables.BlockEntry[]{new AnimationEffectTables.BlockEntry(false, 27273042316901L, 0L, -27273042329612L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329615L, -27273042329609L)};
        AnimationTrack[] array5 = new AnimationTrack[1];
        int pathIndex = 0;
        ConnectorType[] path = new ConnectorType[]{ConnectorType.MoveTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.Close};
        // There are ten values for five MoveTo and LineTo commands, and Close takes none.
        // CodeKind.Normal differs from the CodeKind.None used by the open three-command preset.
        array5[pathIndex] = new AnimationTrack(path, new long[]{-27273042329608L, -27273042329609L, -27273042329615L, -27273042329609L, -27273042329610L, -27273042329607L, -27273042329615L, -27273042329611L, -27273042329608L, -27273042329611L}, 0L, 0L, CodeKind.Normal, true, true);
        return new AnimationEffectTables(array, array2, array3, array4, array5, new AnimationEffectTables.AdjustGuide(-27273042329608L, -27273042329609L), new AnimationEffectTables.AdjustGuide(-27273042329616L, -27273042329611L));
    }
}
