/*
 * Nested value types for LayoutTypes: CellSet carries a version and three coordinates, Bounds
 * stores a rectangle as two corner points, and StatusCode names short status values.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

internal partial class LayoutTypes
{
    public struct CellSet
    {
        private byte flags;

        private float scale;

        public UInt16 version;

        private int[] sizes;

        private byte mode;

        private Int64[] offsets;

        private byte[] payload;

        public Int16 X;
        public Int16 Y;
        public Int16 X2;

        /// <summary>
        /// The arguments are copied straight into the public fields, with no range checks.
        /// </summary>
        public CellSet(UInt16 _wVer, Int16 _x1, Int16 _y1, Int16 _x2)
        {
            version = _wVer;
            X = _x1;
            Y = _y1;
            X2 = _x2;
        }
    }
    public struct Bounds
    {
        public System.Drawing.Point TopLeft;

        string[] labels;
        public System.Drawing.Point BottomRight;

        /// <summary>
        /// BottomRight is TopLeft offset by the size: TopLeft (10,20) with cx 5, cy 8 gives
        /// (15,28). A negative size puts BottomRight above or left of TopLeft.
        /// </summary>
        public Bounds(System.Drawing.Point _pnt1, int _cx, int _cy)
        {
            TopLeft = _pnt1;
            BottomRight = new System.Drawing.Point(_pnt1.X + _cx, _pnt1.Y + _cy);
        }

        public Bounds(System.Drawing.Point _pnt1, System.Drawing.Point _pnt2)
        {
            TopLeft = _pnt1;
            BottomRight = _pnt2;
        }

        /// <summary>
        /// The corners are stored as given, so nothing keeps x1 ≤ x2 or y1 ≤ y2.
        /// </summary>
        public Bounds(int _x1, int _y1, int _x2, int _y2)
        {
            TopLeft = new System.Drawing.Point(_x1, _y1);
            BottomRight = new System.Drawing.Point(_x2, _y2);
        }
    }
    /// <summary>
    /// The values run from 0x140 to 0x150, but 0x144 to 0x146 have no name.
    /// </summary>
    protected enum StatusCode : short
    {
        Idle = 0x140,
        Running = 0x141,
        Paused = 0x142,
        Resumed = 0x143,
        Failed = 0x147,
        Retrying = 0x148,
        Timeout = 0x149,
        Cancelled = 0x14A,
        Pending = 0x14B,
        Queued = 0x14C,
        Skipped = 0x14D,
        Completed = 0x14E,
        Aborted = 0x14F,
        Closed = 0x150,
    }
}
