using System;

using MellaRio;

using Spire.License;


internal class OffsetRecord : TaggedPayload
{
    // value: reference value whose kind selects the layout
    // name: source of the stored offsets
    internal OffsetRecord(PathValue value, DefinedName name)
    {
        typeCode = 586;
        payload = new byte[7];
        // Cell references store two 16-bit values in bytes 0 to 3; other kinds store one value and
        // set a flag in byte 6.
        if (value.Kind() == ReferenceKind3.Cell)
        {
            System.Array.Copy(System.BitConverter.GetBytes(name.axue()), 0, payload, 0, 2);
            System.Array.Copy(System.BitConverter.GetBytes(name.axub()), 0, payload, 2, 2);
            return;
        }
        System.Array.Copy(System.BitConverter.GetBytes(name.axue()), 0, payload, 0, 2);
        payload[6] = 1;
    }
}
