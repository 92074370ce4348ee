/*
 * Keeps an anchor rectangle for a binary record created with 0xF010 and 0. It reads the rectangle
 * in one of two layouts and writes it back in the 16-bit layout only. Reading turns the four edges
 * into a Rectangle, and Left, Top, Width, Height and sprᭃ.ᜀ edit that Rectangle directly.
 */
using System;
using System.Drawing;

using System.IO;

internal class ClientAnchorRecord : sprⶑ, sprᭃ
{
    #region 字段

    private Rectangle bounds = new Rectangle(0, 0, 0, 0);
    #endregion

    #region 构造函数
    internal ClientAnchorRecord() : base(0xF010, 0) { }
    #endregion

    #region 方法
    protected override void ᜀ(BinaryReader reader)
    {
        Int32 left, top, right, bottom;

        // When ᜍ().ᜄ() is 16 the edges are 32-bit in left, top, right, bottom order; otherwise
        // they are 16-bit with top read before left.
        if (ᜍ().ᜄ() == 16)
        {
            left = reader.ReadInt32();
            top = reader.ReadInt32();
            right = reader.ReadInt32();
            bottom = reader.ReadInt32();
        }
        else
        {
            top = reader.ReadInt16();
            left = reader.ReadInt16();
            right = reader.ReadInt16();
            bottom = reader.ReadInt16();
        }

        // Reversed edges still give a positive size: left 100 and right 40 yield X 40 and Width
        // 60.
        bounds = new Rectangle(Math.Min(left, right),
            Math.Min(top, bottom),
            Math.Abs(right - left),
            Math.Abs(bottom - top));

    }

    protected override void ᜀ(BinaryWriter writer)
    {
        // Right and bottom are rebuilt as X + Width and Y + Height.
        writer.Write((Int16)bounds.Y);
        writer.Write((Int16)bounds.X);
        writer.Write((Int16)(bounds.X + bounds.Width));
        writer.Write((Int16)(bounds.Y + bounds.Height));
    }

    internal override int __n9ba8e90e2376b82eff7294a5()
    {
        return 16;
    }
    #endregion

    #region 属性

    public int Left
    {
        get
        {
            return bounds.X;
        }
        set
        {
            bounds.X = value;
        }
    }

    int sprᭃ.ᜀ
    {
        get { return this.Left; }
        set { this.Left = value; }
    }

    public int Top
    {
        get
        {
            return bounds.Y;
        }
        set
        {
            bounds.Y = value;
        }
    }

    public int Width
    {
        get
        {
            return bounds.Width;
        }
        set
        {
            bounds.Width = value;
        }
    }

    public int Height
    {
        get
        {
            return bounds.Height;
        }
        set
        {
            bounds.Height = value;
        }
    }
    #endregion
}
