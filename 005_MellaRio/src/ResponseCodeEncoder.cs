/// <summary>
/// Sets the first byte of a two-byte buffer from a RecordKind2 value. Kinds 39 and 42 write 3, and
/// kinds 38 and 41 write 1. Kind 40, or any other kind, leaves the buffer unchanged.
/// </summary>
internal class ResponseCodeEncoder : BiffRecord3
    {
        internal ResponseCodeEncoder()
        {
            fwg(4120);
            fwc(2);
            buffer = new byte[2];
        }

        internal void EncodeResponseCode(RecordKind2 kind)
        {
            switch (kind)
            {
                case (RecordKind2)39:
                case (RecordKind2)42:
                    buffer[0] = 3;
                    return;
                case (RecordKind2)38:
                case (RecordKind2)41:
                    buffer[0] = 1;
                    return;
                case (RecordKind2)40:
                    break;
            }
        }
    }
