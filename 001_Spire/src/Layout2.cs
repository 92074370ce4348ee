internal partial class Layout2 {
    /// <summary>
    /// Values run from 320 to 336, but 324 to 326 have no name, so casting one of those numbers to
    /// Step yields an unnamed value.
    /// </summary>
    protected enum Step : short {
        Start = 320,
        Pause = 321,
        Resume = 322,
        Stop = 323,
        Skip = 327,
        Reset = 328,
        Next = 329,
        Previous = 330,
        Flush = 331,
        Commit = 332,
        Rollback = 333,
        Retry = 334,
        Cancel = 335,
        Finish = 336,
    }
    
    /// <summary>
    /// Id is unsigned while Width, Height and Depth are signed 16-bit, so the dimensions can hold
    /// negative values.
    /// </summary>
    public struct Record {
        public System.UInt16 Id;
        public System.Int16 Width;
        public System.Int16 Height;
        public System.Int16 Depth;
        
        public Record(System.UInt16 id, System.Int16 width, System.Int16 height, System.Int16 depth) {
            this.Id = id;
            this.Width = width;
            this.Height = height;
            this.Depth = depth;
        }
    }
    
    /// <summary>
    /// Extent holds the far corner point, not a size.
    /// </summary>
    public struct Region2 {
        public System.Drawing.Point Origin;
        public System.Drawing.Point Extent;
        
        /// <summary>
        /// Origin (10,5) with width 4 and height 3 gives Extent (14,8).
        /// </summary>
        public Region2(System.Drawing.Point origin, System.Int32 width, System.Int32 height) {
            this.Origin = origin;
            this.Extent = new System.Drawing.Point(origin.X + width, origin.Y + height);
        }
        
        public Region2(System.Drawing.Point origin, System.Drawing.Point extent) {
            this.Origin = origin;
            this.Extent = extent;
        }
        
        /// <summary>
        /// Edges are stored as given, with no check that right is at least left or bottom at least
        /// top.
        /// </summary>
        public Region2(System.Int32 left, System.Int32 top, System.Int32 right, System.Int32 bottom) {
            this.Origin = new System.Drawing.Point(left, top);
            this.Extent = new System.Drawing.Point(right, bottom);
        }
    }
}
