/*
 * Builds a ten-byte record whose buffer InitializeHeader creates, so SetCount must follow it;
 * SetCount writes a little-endian ushort at bytes 6-7.
 */
using System;

using MellaRio;
using Spire.License;

internal class WindowRecord : PacketBase
{
    // Initializes a new instance.
    internal WindowRecord()
    {
        fye((short)4130);
    }

    internal void InitializeHeader()
    {
        fya(10);
        fxw = new byte[10];
        fxw[8] = 15;
    }

    internal void SetCount(int count)
    {
        System.Array.Copy(BitConverter.GetBytes((ushort)count), 0, fxw, 6, 2);
    }
}
