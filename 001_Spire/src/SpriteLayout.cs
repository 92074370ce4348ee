internal partial class SpriteLayout
{
    /// <summary>
    /// Packs one unsigned and three signed 16-bit values, so Left, Top and Extra can hold negative
    /// numbers.
    /// </summary>
    public struct FrameInfo
    {
        public ushort Kind;

        public short Left;

        public short Top;

        public short Extra;

        public FrameInfo(ushort kind, short left, short top, short extra)
        {
            Kind = kind;
            Left = left;
            Top = top;
            Extra = extra;
        }
    }

    public struct ClipRegion
    {
        public System.Drawing.Point TopLeft;

        public System.Drawing.Point BottomRight;

        /// <summary>
        /// Derives the opposite corner by adding the size: topLeft (10,20) with width 5 and height
        /// 3 gives BottomRight (15,23). The size is not checked, so a negative width puts
        /// BottomRight to the left of TopLeft.
        /// </summary>
        public ClipRegion(System.Drawing.Point topLeft, int width, int height)
        {
            TopLeft = topLeft;
            BottomRight = new System.Drawing.Point(topLeft.X + width, topLeft.Y + height);
        }

        /// <summary>
        /// Stores both corners as given, without reordering them.
        /// </summary>
        public ClipRegion(System.Drawing.Point topLeft, System.Drawing.Point bottomRight)
        {
            TopLeft = topLeft;
            BottomRight = bottomRight;
        }

        public ClipRegion(int left, int top, int right, int bottom)
        {
            TopLeft = new System.Drawing.Point(left, top);
            BottomRight = new System.Drawing.Point(right, bottom);
        }
    }

    /// <summary>
    /// The underlying type is short. The numbers 324 to 326 have no named member, so casting them
    /// gives an unnamed value.
    /// </summary>
    protected enum CommandKind : short
    {
        Command320 = 320,
        Command321 = 321,
        Command322 = 322,
        Command323 = 323,
        Command327 = 327,
        Command328 = 328,
        Command329 = 329,
        Command330 = 330,
        Command331 = 331,
        Command332 = 332,
        Command333 = 333,
        Command334 = 334,
        Command335 = 335,
        Command336 = 336,
    }
}
