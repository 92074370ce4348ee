/*
 * Builds a fixed set of animation-effect tables with no adjust values, no formula terms and a
 * single open path of one MoveTo and two LineTo commands. Each call constructs a new object.
 */
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Security;
using System.Xml.Schema;
using System.Xml.Serialization;
using Spire.Presentation;
using LanvoDex;
using System.Windows.Forms;

internal class EffectPresetFour {
    public static AnimationEffectTables Create() {
        AnimationTrack[] array = new AnimationTrack[1];
        int pathIndex = 0;
        ConnectorType[] path = new ConnectorType[]{ConnectorType.MoveTo, ConnectorType.LineTo, ConnectorType.LineTo};
        // The track has six values for three commands, and no Close command follows, so the path
        // stays open.
        array[pathIndex] = new AnimationTrack(path, new long[]{-27273042329608L, -27273042329609L, -27273042329610L, -27273042329609L, -27273042329610L, -27273042329611L}, 0L, 0L, CodeKind.None, true, true);
        return new AnimationEffectTables(new ShapeAdjust[0], new FormulaTerm[0], null, null, array, new AnimationEffectTables.AdjustGuide(-27273042329608L, -27273042329609L), new AnimationEffectTables.AdjustGuide(-27273042329610L, -27273042329611L));
    }
}
