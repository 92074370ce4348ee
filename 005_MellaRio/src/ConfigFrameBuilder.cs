/*
 * Builds a fixed 12-byte record body. The constructor sizes the buffer, then WriteConfig fills set
 * bytes with constants, the id and an enabled flag, and leaves the other bytes zero.
 */
using System;

internal class ConfigFrameBuilder : BiffRecord3
    {
        internal ConfigFrameBuilder()
        {
            fwg(2134);
            fwc(12);
            buffer = new byte[12];
        }

        internal void WriteConfig(int id, bool enabled)
        {
            buffer[0] = 86;
            buffer[1] = 8;
            // The id is cast to ushort, so only its low 16 bits are kept: 65537 is stored as 1.
            Array.Copy(BitConverter.GetBytes((ushort)id), 0, buffer, 4, 2);
            buffer[6] = 2;
            if (enabled)
            {
                buffer[8] = 249;
            }
            else
            {
                buffer[8] = 248;
            }
            buffer[9] = 131;
        }
    }
