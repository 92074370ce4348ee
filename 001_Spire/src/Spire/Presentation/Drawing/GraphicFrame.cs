// GraphicFrame: written from its callers (this fragment holds no definition of it). The frame a shape is drawn in, in
// points: its left, top, width and height, its flips and its rotation in degrees.
using System.Drawing;

namespace Spire.Presentation.Drawing
{
    internal class GraphicFrame
    {
        public float Left;
        public float Top;
        public float Width;
        public float Height;
        public bool IsFlipX;
        public bool IsFlipY;
        public float Rotation;

        public GraphicFrame(double left, double top, double width, double height, bool flipX, bool flipY, float rotation)
        {
            Left = (float)left;
            Top = (float)top;
            Width = (float)width;
            Height = (float)height;
            IsFlipX = flipX;
            IsFlipY = flipY;
            Rotation = rotation;
        }

        public RectangleF Rectangle
        {
            get { return new RectangleF(Left, Top, Width, Height); }
        }

        public float CenterX
        {
            get { return Left + Width / 2f; }
        }

        public float CenterY
        {
            get { return Top + Height / 2f; }
        }
    }
}
