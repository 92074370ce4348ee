using System.IO;
using System.Drawing;

internal class ImageItem : LayoutItem2
{
    private MemoryStream imageData;

    private SizeF imageSize;

    public ImageItem(MemoryStream A_0, SizeF A_1)
    {
        base.PositionX = A_1.Height;
        base.PositionY = A_1.Width;
        imageData = A_0;
        // The stored size gives the block's dimensions and sets the Y shift in Render.
        imageSize = A_1;
    }

    public override void Render(ref Canvas3 A_0, PointF A_1)
    {
        // Render places the block one image height lower in Y than A_1. For example, A_1.Y = 100
        // with height 40 gives a location Y of 60.
        PointF location = new PointF(A_1.X, A_1.Y - imageSize.Height);
        ImageBlock imageBlock = ImageBlock.Create(location, imageSize, imageData);
        A_0.Add(imageBlock);
    }
}
