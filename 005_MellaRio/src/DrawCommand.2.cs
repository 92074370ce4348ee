/*
 * Fills a 12-byte command buffer with colour, palette index and flag bytes taken from an attribute
 * node. Every method writes into the same buffer, so a later call overwrites bytes an earlier one
 * set.
 */
using System.Drawing;

internal class DrawCommand : PacketBase
{
    /// <summary>
    /// Looked up by Color first and then by R, G and B; -1 means neither lookup matched.
    /// </summary>
    private ColorPalette palette;
    /// <summary>
    /// Keeps the last node passed to a write method after that call returns.
    /// </summary>
    private AttributeNode currentNode;

    internal DrawCommand(Connection connection, ColorPalette palette)
    {
        this.palette = palette;
        fye((short)4103);
        fxv = connection;
        fya(12);
        fxw = new byte[12];
        // Bytes 6 and 7 hold 255 for as long as no node supplies a value from arfo().
        fxw[6] = 255;
        fxw[7] = 255;
        fxw[8] = 9;
        fxw[10] = 77;
    }

    internal void ApplyGrayFlags()
    {
        fxw[0] = 128;
        fxw[1] = 128;
        fxw[2] = 128;
        fxw[6] = (0x00);
        fxw[7] = (0x00);
        fxw[8] = (0x00);
        fxw[10] = (0x17);
    }

    internal void SetModeOneFlags()
    {
        fxw[6] = (0x00);
        fxw[7] = (0x00);
        fxw[8] = (0x01);
        fxw[10] = (0x4f);
    }

    internal void SetModeTwoFlags()
    {
        fxw[4] = (0x05);
        fxw[8] = (0x08);
        fxw[10] = (0x4d);
    }

    internal void ClearModeFlags()
    {
        fxw[8] = (0x00);
        fxw[10] = (0x4f);
    }

    internal void WriteIndexedPixel(AttributeNode node, int index)
    {
        currentNode = node;
        // When arfz() is false, the method writes fixed bytes and returns before any colour work,
        // so index is ignored.
        if (!currentNode.arfz())
        {
            fxw[4] = 5;
            fxw[6] = 255;
            fxw[7] = 255;
            fxw[8] = 8;
            fxw[10] = 77;
            return;
        }
        if (ColorUtil.afyy(currentNode.arfh()))
        {
            if (node.arga())
            {
                fxw[0] = 0;
                fxw[1] = 0;
                fxw[2] = 0;
                fxw[10] = 77;
                fxw[8] = 9;
            }
            else
            {
                // Index 30 gives 62 % 56 = 6, and index 0 gives 32, so any non-negative index
                // lands in 0..55.
                int colorIndex = (32 + index) % 56;
                fxw[10] = (byte)colorIndex;
                fxw[8] = 0;
            }
        }
        else
        {
            // If both lookups fail, the -1 is cast into byte 10 as 255.
            int paletteIndex = palette.rby(currentNode.arfh());
            if (paletteIndex == -1)
            {
                Color color = currentNode.arfh();
                paletteIndex = palette.rby((int)color.R, (int)color.G, (int)color.B);
            }
            Color current = currentNode.arfh();
            fxw[0] = current.R;
            fxw[1] = current.G;
            fxw[2] = current.B;
            fxw[10] = (byte)paletteIndex;
            fxw[8] = 0;
        }
        // Byte 4 is set here in both colour branches.
        fxw[4] = (byte)(int)currentNode.arfn();
        // Any value other than -1 fills only its low byte; -1 keeps the 255,255 pair.
        if ((int)currentNode.arfo() != -1)
        {
            fxw[6] = (byte)(int)currentNode.arfo();
            fxw[7] = 0;
        }
        else
        {
            fxw[6] = 255;
            fxw[7] = 255;
        }
        // Bit 0 of byte 8 follows arga() and the other bits stay as they were.
        if (currentNode.arga())
        {
            fxw[8] |= 1;
            return;
        }
        fxw[8] &= 254;
    }

    /// <summary>
    /// Unlike WriteIndexedPixel it does not return early when arfz() is false. When both palette
    /// lookups fail, the colour bytes and byte 10 keep their earlier values.
    /// </summary>
    internal void WriteFlaggedPixel(AttributeNode node, bool flag)
    {
        currentNode = node;
        if (ColorUtil.afyy(currentNode.arfh()))
        {
            fxw[0] = 0;
            fxw[1] = 0;
            fxw[2] = 0;
            fxw[10] = 77;
            fxw[8] = 9;
        }
        else
        {
            Color color = currentNode.arfh();
            int paletteIndex = palette.rby(color);
            if (paletteIndex == -1)
            {
                paletteIndex = palette.rby((int)color.R, (int)color.G, (int)color.B);
            }
            if (paletteIndex != -1)
            {
                Color current = currentNode.arfh();
                fxw[0] = current.R;
                fxw[1] = current.G;
                fxw[2] = current.B;
                fxw[10] = (byte)paletteIndex;
                // Keeps only bits 0 to 2, though a true flag replaces the whole byte with 4.
                fxw[8] &= 7;
                if (flag)
                {
                    fxw[8] = 4;
                }
            }
        }
        fxw[4] = (byte)(int)currentNode.arfn();
        if (!currentNode.arfz())
        {
            fxw[4] = 5;
            if (flag)
            {
                fxw[8] = 4;
            }
        }
        // Runs after byte 4 may have been forced to 5, so any nonzero byte 4 with a true flag sets
        // byte 8 to 4. Bit 0 is added afterwards, so when arga() is also true byte 8 ends as 5.
        if (fxw[4] != 0 && flag)
        {
            fxw[8] = 4;
        }
        if ((int)currentNode.arfo() != -1)
        {
            fxw[6] = (byte)(int)currentNode.arfo();
            fxw[7] = 0;
        }
        else
        {
            fxw[6] = 255;
            fxw[7] = 255;
        }
        if (currentNode.arga())
        {
            fxw[8] |= 1;
            return;
        }
        fxw[8] &= 254;
    }

    internal void ResetFlags8()
    {
        // Also clears bit 0, which the write methods set from arga().
        fxw[8] = (0x00);
    }
}
