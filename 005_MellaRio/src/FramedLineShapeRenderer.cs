/*
 * Draws a straight line across a shape's frame rectangle. A one-segment preset geometry is built
 * from two guides and two points, then laid out over a rectangle whose origin depends on ᜅ.tnb and
 * whose size comes from ᜅ.ᜏ(). The rectangle path goes to sv.ᜀ together with ᜅ.ᜮ(). The line paths
 * are then stroked with anti-aliasing using the pen built from ᜅ.ᜊ(). After that base.ᜁ() runs and
 * the earlier smoothing mode is restored.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using MellaRio.Core.Spreadsheet.Collections;

internal class FramedLineShapeRenderer : sprᝰ
	{

        #region Constructors

        internal FramedLineShapeRenderer(hh shape, float left, float top, spr័ context)
            : base(shape, left, top, context)
        {
        }

        #endregion

        #region Internal Methods

        internal override void ᜀ() {
            int textKey = 15;
            iv[] guides = new iv[2]
            {
                new iv(RecordTableEnumerator.b("", textKey), default(sprẙ), -27273042329601L, 1L, 4L, true),
                new iv(RecordTableEnumerator.b("", textKey), default(sprẙ), -27273042329601L, 3L, 4L, true)
            };
            bkb[] points = new bkb[2]
            {
                new bkb(-27273042329608L, -27273042329609L, -27273042329612L),
                new bkb(-27273042329610L, -27273042329611L, -27273042329613L)
            };
            sprᝦ[] segments = new sprᝦ[1];
            // The segment's four values are, in order, the first two values of each point.
            segments[0] = new sprᝦ(new sprᬑ[2]
            {
                sprᬑ.ᜁ,
                sprᬑ.ᜂ
            }, new long[4]
            {
                -27273042329608L,
                -27273042329609L,
                -27273042329610L,
                -27273042329611L
            }, 0L, 0L, sprᝤ.ᜁ, true, true);
            sprយ geometry = new sprយ(new alm[0], guides, points, null, segments, null, null);
            geometry.ᜀ(aqp.ᜁ);

            float x;
            float y;
            // When tnb is false, the origin is the negated position of ᜅ.tnm(). A bound at (10,
            // 20) gives a rectangle starting at (-10, -20).
            if (ᜅ.tnb)
            {
                x = ᜇ;
                y = ᜈ;
            }
            else
            {
                RectangleF shapeBound = ᜅ.tnm();
                x = -shapeBound.X;
                shapeBound = ᜅ.tnm();
                y = -shapeBound.Y;
            }

            float width = ᜅ.ᜏ().Width;
            float height = ᜅ.ᜏ().Height;
            RectangleF rect = new RectangleF(x, y, width, height);
            // Saved here so anti-aliasing can be switched on for the line and the caller's mode
            // put back at the end.
            SmoothingMode smoothingMode = fgf.__n01485efd6a05ab365aec7ee8();
            fgf.ᜀ(SmoothingMode.AntiAlias);
            GraphicsPath path = new GraphicsPath();
            path.AddRectangle(rect);
            sv.ᜀ(ᜅ.ᜮ(), path);
            Pen pen = sv.ᜀ(ᜅ.ᜊ());
            GraphicsPath[] linePaths = geometry.ᜀ(rect.X, rect.Y, rect.Width, rect.Height);
            if (linePaths.Length == 0)
            {
                return;
            }

            for (int index = 0; index < linePaths.Length; index++)
            {
                // Checked again for each path. When ᜅ.ᜊ().ᜊ() is true, nothing is stroked, but
                // base.ᜁ() still runs.
                if (!ᜅ.ᜊ().ᜊ())
                {
                    fgf.ᜀ(pen, linePaths[index]);
                }
            }

            base.ᜁ();
            fgf.ᜀ(smoothingMode);
        }

        #endregion
    }
