/*
 * Groups small value types nested in SpriteLayout: a frame header holding an id, an offset and a
 * layer, a pair of points built either from two positions or from an origin and a shift, and a
 * protected status enumeration stored as short. None of these types shares state with the others.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Web;
using System.Windows.Forms;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Xml.XPath;
#nullable enable

internal partial class SpriteLayout
{
    public struct FrameHeader
    {
        public ushort Id;
        public short OffsetX;
        public short OffsetY;
        public short Layer;
        
        public FrameHeader(ushort id, short offsetX, short offsetY, short layer)
        {
            this.Id = id;
            this.OffsetX = offsetX;
            this.OffsetY = offsetY;
            this.Layer = layer;
        }
    }

    /// <summary>
    /// Origin and target point.
    /// </summary>
    public struct PointPair
    {
        public System.Drawing.Point Origin;
        public System.Drawing.Point Target;
        
        /// <summary>
        /// Target is the origin moved by the deltas, so origin (10,5) with deltas (3,-2) gives
        /// target (13,3).
        /// </summary>
        public PointPair(System.Drawing.Point origin, int deltaX, int deltaY)
        {
            this.Origin = origin;
            this.Target = new System.Drawing.Point(origin.X + deltaX, origin.Y + deltaY);
        }

        public PointPair(System.Drawing.Point origin, System.Drawing.Point target)
        {
            this.Origin = origin;
            this.Target = target;
        }
        
        public PointPair(int originX, int originY, int targetX, int targetY)
        {
            this.Origin = new System.Drawing.Point(originX, originY);
            this.Target = new System.Drawing.Point(targetX, targetY);
        }
    }

    /// <summary>
    /// The values skip 324 to 326, so casting a short in that gap gives a StatusCode with no named
    /// member.
    /// </summary>
    protected enum StatusCode : short
    {
        Pending = 320,
        Running = 321,
        Paused = 322,
        Stopped = 323,
        Failed = 327,
        Retrying = 328,
        Waiting = 329,
        Queued = 330,
        Done = 331,
        Skipped = 332,
        Cancelled = 333,
        Expired = 334,
        Archived = 335,
        Restored = 336,
    }
}
