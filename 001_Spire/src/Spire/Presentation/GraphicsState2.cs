/*
 * Holds one drawing state, made of a transform matrix, an integer offset and a clip region, so
 * that the state can be saved and restored. A new state starts with a new Matrix, a (0, 0) offset
 * and a new Region. Clone and CopyFrom duplicate the matrix and the region, so later changes to
 * one state's transform or clip do not reach the other.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Spire.Presentation {
    internal class GraphicsState2 {
        private Matrix transform;
        private Point offset;
        private Region clipRegion;

        internal Matrix GetTransform() {
            return transform;
        }

        internal void SetTransform(Matrix value) {
            transform = value;
        }

        public Point GetOffset() {
            return offset;
        }

        public void SetOffset(Point value) {
            offset = value;
        }

        public Region GetClipRegion() {
            return clipRegion;
        }

        public void SetClipRegion(Region value) {
            // Null is replaced by a new Region, so the clip region stays non-null.
            if (value == null) {
                clipRegion = new Region();
                return;
            }
            clipRegion = value;
        }

        internal GraphicsState2() {
            transform = new Matrix();
            offset = new Point(0, 0);
            clipRegion = new Region();
        }

        internal GraphicsState2 Clone() {
            GraphicsState2 copy = new GraphicsState2() {
                transform = transform.Clone(),
                offset = new Point(offset.X, offset.Y)
            };
            if (clipRegion != null) {
                copy.clipRegion = clipRegion.Clone();
            }
            return copy;
        }

        internal void CopyFrom(GraphicsState2 other) {
            transform = other.transform.Clone();
            offset = new Point(other.offset.X, other.offset.Y);
            // If the other state has no region, this state keeps its current one rather than
            // clearing it.
            if (other.clipRegion != null) {
                clipRegion = other.clipRegion.Clone();
            }
        }
    }
}
