using System;

internal class StateSerializer : SerializerBase
{
    internal StateSerializer()
    {
        hrg = 170;
    }

    internal void Serialize(PlayerState state)
    {
        // Layout is a flag byte, then doubles at offsets 1 and 9, for 17 bytes in total.
        hrf = new byte[17];

        byte flags = 0;
        if (state.hck())
        {
            flags |= 1;
        }
        if (state.hcm())
        {
            flags |= 2;
        }
        // Bit 4 shows whether bytes 9–16 hold a value; when the value is null they stay zero.
        if (state.hcl() != null)
        {
            flags |= 4;
        }

        hrf[0] = flags;
        // The byte order follows the host machine.
        Array.Copy(BitConverter.GetBytes((double)state.hcj()), 0, hrf, 1, 8);

        if (state.hcl() != null)
        {
            Array.Copy(BitConverter.GetBytes((double)state.hcl()), 0, hrf, 9, 8);
        }
    }
}
