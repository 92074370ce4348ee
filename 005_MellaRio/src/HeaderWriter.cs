/*
 * Builds the six-byte payload of a kind-465 record from a session: bytes 0 to 3 hold the session's
 * layout code, byte 4 gains 0x02 when hidden and 0x04 when frozen.
 */
using System;
using System.Text;

internal class HeaderWriter : SerializableRecord
{
    #region Methods

    internal HeaderWriter()
    {
        base.Kind = 465;
    }

    internal void WriteHeader(ReportSession A_0)
    {
        base.Payload = new byte[6];

        var a = A_0.Layout();
        
        Array.Copy(
        BitConverter.GetBytes(NumericHelper.ToCode(a))
        ,0
        ,base.Payload
        ,0
        ,4
        );

        if (A_0.Visible() == false)
        {
            base.Payload[4] |= 0x02;
        }

        if (A_0.Frozen() == true)
        {
            base.Payload[4] |= 0x04;
        }
    }

    # endregion
}
