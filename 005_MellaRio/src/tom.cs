/*
 * RelativePath turns scaled movement deltas into segments that also record the running absolute
 * position. BitmapDecoder reads shorts and packed integers from a ByteSource. In RelativePath the
 * position fields are shared state, so the order of Add calls fixes the absolute coordinates of
 * every later segment.
 */
using System;
using System.Collections;

internal class RelativePath
{
    private int currentX;

    private int currentY;

    private readonly ArrayList segments;

    private readonly float scale;

    public PathSegment3 this[int index]
    {
        get
        {
            // Out-of-range indexes return null instead of throwing.
            if (index < 0 || index >= segments.Count)
            {
                return null;
            }
            return (PathSegment3)segments[index];
        }
    }

    public RelativePath(float scale)
    {
        segments = new ArrayList();
        this.scale = scale;
    }

    public void Add(int deltaX, int deltaY, bool firstFlag, bool secondFlag)
    {
        // Each delta is multiplied by the scale and passed through MathUtil.axqi before it is
        // added. The stored position is therefore the sum of the converted deltas, starting from
        // 0,0.
        int num = MathUtil.axqi(deltaX * scale);
        int num4 = MathUtil.axqi(deltaY * scale);
        currentX += num;
        currentY += num4;
        PathSegment3 value = new PathSegment3(num, num4, currentX, currentY, firstFlag, secondFlag);
        segments.Add(value);
    }

    public int Count
    {
        get
        {
            return segments.Count;
        }
    }
}
internal class BitmapDecoder
{
    private readonly ByteSource source;

    internal BitmapDecoder(ByteSource source)
    {
        this.source = source;
    }

    internal short ReadShort()
    {
        short result = source.akmn();
        return result;
    }

    internal ushort ReadUShort()
    {
        return source.akmm();
    }

    internal short ReadShortValue()
    {
        short result = source.akmn();
        return result;
    }

    internal int[] DecodeBitmap(short bytesPerValue, int count)
    {
        int[] array = new int[count];
        // Reads bytesPerValue times count bytes in one call; a count of 0 gives an empty array.
        byte[] array2 = source.akml(bytesPerValue * count);
        for (int num = 0; num < count; num++)
        {
            for (int num3 = 0; num3 < bytesPerValue; num3++)
            {
                // Bytes are combined most significant first: with bytesPerValue 2 and bytes 0x01,
                // 0x02 the value is (0x01 << 8) | 0x02 = 258. The shift is skipped after the last
                // byte.
                array[num] |= array2[num * bytesPerValue + num3];
                if (bytesPerValue - num3 - 1 > 0)
                {
                    array[num] = array[num] << 8;
                }
            }
        }
        return array;
    }

    internal ByteSource Reader
    {
        get
        {
            return source;
        }
    }

    internal BitmapCursor CreateCursor()
    {
        // Each call creates a new cursor bound to this decoder.
        BitmapCursor result = new BitmapCursor(this);
        return result;
    }
}
