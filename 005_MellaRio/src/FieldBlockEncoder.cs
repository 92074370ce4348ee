/*
 * Packs five fields of an Item into a 10-byte buffer, two bytes each at offsets 0, 2, 4, 6 and 8,
 * in the machine's byte order.
 */
using System;

internal class FieldBlockEncoder : BiffRecord3
    {
        internal void SerializeSample(Item item)
        {
            Array.Copy(BitConverter.GetBytes(item.adcj), 0, buffer, 0, 2);
            Array.Copy(BitConverter.GetBytes(item.adck), 0, buffer, 2, 2);
            Array.Copy(BitConverter.GetBytes(item.adcn), 0, buffer, 4, 2);
            Array.Copy(BitConverter.GetBytes(item.adcl), 0, buffer, 6, 2);
            // adcm is cast to ushort first, so only its low 16 bits are written.
            Array.Copy(BitConverter.GetBytes((ushort)item.adcm), 0, buffer, 8, 2);
        }

        internal FieldBlockEncoder()
        {
            fwg(4192);
            fwc(10);
            buffer = new byte[10];
        }
    }
