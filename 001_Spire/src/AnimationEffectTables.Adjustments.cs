/*
 * Loads a shape preset into this table: its fields and converted blocks go to BuildGeometry, then
 * any adjustment values are rescaled into Adjusts by index.
 */
using e = Spire.Presentation.Collections.PowerPointCollection;
using System.Web;
using Spire.Presentation.Utilities;
using Spire.Presentation.Texts;
using Spire.Presentation.Collections;
using LanvoDex;
using Spire.Presentation.AutoShapes;
using Spire.Presentation.Shapes;
using System.Windows.Forms;
using Spire.Presentation.Diagrams;
using Spire.Presentation.Drawing;
using Spire.Presentation.Tables;
using Spire.Presentation.Drawing.Animation;
using Spire.Presentation.Slides.Slicers;
using Spire.Presentation.Charts;
using Spire.Presentation.Diagrams.Geometries;
using Spire.Presentation.Drawing.Effect3DStyles;
using DocumentObject = Spire.Presentation.Packaging.DocumentObject;
using System.Linq.Expressions;

internal partial class AnimationEffectTables
{
    internal void LoadAdjustments(ShapePresets presets)
    {
        this.BuildGeometry(presets.eph, presets.epi, presets.ToUshortBlock(), presets.ToPointBlock(), presets.PackAnimationSteps(), presets.PackKeyFrames(), presets.ToSecondPointBlock());
        // With no adjustment values the geometry is still built; only the Adjusts step is skipped.
        if (presets.epf == null)
        {
            return;
        }

        for (int i = 0; i < presets.epf.Length; ++i)
        {
            // Each value is rescaled from a 21600 range to a 100000 range, so 10800 becomes 50000,
            // then truncated to long; the name is the b result with the index appended.
            this.Adjusts[i] = new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19) + i, (long)((double)presets.epf[i] / 21600d * 100000d));
        }
    }
}
