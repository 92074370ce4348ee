/*
 * Converts between a binary blob and a list of EffectItem entries, each tagged ChangeKind.Internal
 * or ChangeKind.External and carrying a string. The EffectDocument constructor parses the
 * document's bytes into jna and stops quietly at the first record that would read past the buffer;
 * the parameterless constructor starts with an empty list. __n5feceb66ffc86f38d952786c walks the
 * list twice: first to size the buffer, then to write a 12-byte header and one record per item.
 * Items returns the live list, so callers change entries there before serialising.
 */
using System.Collections;
using System.IO;
using System.Text;

    internal class EffectListBinaryCodec : IByteSource
    {
        internal EffectListBinaryCodec()
        {
        }

        internal EffectListBinaryCodec(EffectDocument animationEffect)
        {
            // Parsing starts at offset 4; a null buffer, or one shorter than 12 bytes, leaves the
            // list empty.
            byte[] buf = animationEffect.__n5feceb66ffc86f38d952786c();
            int index = 4;
            if (!HasBytes(buf, index, 8))
            {
                return;
            }
            // The value at offset 4 is read and discarded; only the count at offset 8 drives the
            // loop.
            EndianBinaryCodec.ReadInt32At(buf, index);
            index += 4;
            int dataSize = EndianBinaryCodec.ReadInt32At(buf, index);
            index += 4;

            // The count drops by 6 per record, matching the jna.Count * 6 the encoder writes; a
            // count of 6 gives one record, 7 gives two, and zero or less gives none.
            for (; dataSize > 0; dataSize -= 6)
            {
                ChangeKind type;
                string data;
                // Each record opens with 36 bytes that are skipped unread: the encoder's eight
                // fixed integers plus the first 31 marker. A 4-byte length follows them.
                index += 36;
                if (!HasBytes(buf, index, 4))
                {
                    break;
                }
                int strLen = EndianBinaryCodec.ReadInt32At(buf, index);
                index += 4;

                // A length of 1 is the empty first string the encoder writes for Internal items;
                // the real text length comes after 8 more bytes, the zero word and the second
                // marker.
                if (strLen == 1)
                {
                    type = ChangeKind.Internal;
                    index += 8;
                    if (!HasBytes(buf, index, 4))
                    {
                        break;
                    }
                    strLen = EndianBinaryCodec.ReadInt32At(buf, index);
                    index += 4;
                    // Lengths count characters plus a terminator, so strLen characters take
                    // strLen*2 bytes but only strLen-1 are decoded; the long cast keeps the bounds
                    // check from overflowing on a huge length, and a length below 1 ends parsing.
                    if (strLen < 1 || !HasBytes(buf, index, ((long)strLen - 1) * 2))
                    {
                        break;
                    }
                    UnicodeEncoding utf16 = new UnicodeEncoding();
                    data = utf16.GetString(buf, index, (strLen - 1) * 2);
                    index += strLen * 2;
                    // An odd character count is padded by 2 bytes to keep records 4-byte aligned;
                    // strLen 3 takes 6 bytes plus 2 of padding, 8 in all.
                    if (strLen % 2 != 0)
                    {
                        index += 2;
                    }
                }
                else
                {
                    type = ChangeKind.External;

                    if (strLen < 1 || !HasBytes(buf, index, ((long)strLen - 1) * 2))
                    {
                        break;
                    }
                    UnicodeEncoding utf16x = new UnicodeEncoding();
                    data = utf16x.GetString(buf, index, (strLen - 1) * 2);
                    index += strLen * 2;
                    if (strLen % 2 != 0)
                    {
                        index += 2;
                    }

                    // Skips the second 31 marker ahead of the id length.
                    index += 4;
                    if (!HasBytes(buf, index, 4))
                    {
                        break;
                    }
                    int idLen = EndianBinaryCodec.ReadInt32At(buf, index);
                    index += 4;
                    // An id length of 1 means no id; the encoder then writes 1 followed by a zero
                    // 4-byte word, which the else branch skips.
                    if (idLen > 1)
                    {
                        if (!HasBytes(buf, index, ((long)idLen - 1) * 2))
                        {
                            break;
                        }
                        string id = utf16x.GetString(buf, index, (idLen - 1) * 2);
                        index += idLen * 2;
                        if (idLen % 2 != 0)
                        {
                            index += 2;
                        }
                        // The decoded id is joined to the first string with a separator string
                        // between them.
                        data = data + __nc3ca60d654712e46aad02be2() + id;
                    }
                    else
                    {
                        index += 4;
                    }
                }
                jna.Add(new EffectItem(type, data));
            }
        }

        public byte[] __n5feceb66ffc86f38d952786c()
        {
            byte[] buf = null;
            // Header: a 4-byte tag, a 4-byte size and a 4-byte count.
            int bufSize = 12;

            int pos = 0;

            int i;
            for (i = 0; i < jna.Count; ++i)
            {
                // Each item is sized as 32 bytes of fixed integers, 16 for the markers and the
                // empty-string placeholder, 4 for a length, and then the text at two bytes per
                // character plus terminator, padded to a multiple of 4. For an Internal item with
                // a 2-character string: 32+16+4+6+2 = 60.
                bufSize += 32;
                bufSize += 16;
                int strLen = ((EffectItem)jna[i]).jmz().Length + 1;
                bufSize += 4;
                bufSize += strLen * 2;
                if (strLen % 2 != 0)
                {
                    bufSize += 2;
                }
            }


            // An empty list goes out as three integer writes, 65, 4 and 0, with the size field
            // fixed at 4 rather than computed from bufSize.
            if (jna.Count <= 0)
            {
                MemoryStream memoryStream = new MemoryStream();
                EndianBinaryCodec.WriteInt32ToStream(memoryStream, 65);
                EndianBinaryCodec.WriteInt32ToStream(memoryStream, 4);
                EndianBinaryCodec.WriteInt32ToStream(memoryStream, 0);
                buf = memoryStream.ToArray();
            }
            else
            {
                buf = new byte[bufSize];
                // Non-empty output begins with 65 and 0 as two 16-bit values filling the first
                // four bytes.
                EndianBinaryCodec.WriteUInt16At(buf, pos, 65);
                EndianBinaryCodec.WriteUInt16At(buf, pos + 2, 0);
                pos += 4;
                // The size field leaves out the first 8 bytes, so it covers the count field and
                // all records.
                EndianBinaryCodec.WriteInt32At(buf, pos, bufSize - 8);
                pos += 4;
                // Six per item, the same step the parser subtracts per record.
                EndianBinaryCodec.WriteInt32At(buf, pos, jna.Count * 6);
                pos += 4;
                for (i = 0; i < jna.Count; ++i)
                {
                    // Eight fixed integers open every record; the parser skips these 32 bytes
                    // without checking them.
                    EndianBinaryCodec.WriteInt32At(buf, pos, 3);
                    pos += 4;
                    EndianBinaryCodec.WriteInt32At(buf, pos, 7);
                    pos += 4;
                    EndianBinaryCodec.WriteInt32At(buf, pos, 3);
                    pos += 4;
                    EndianBinaryCodec.WriteInt32At(buf, pos, 6);
                    pos += 4;
                    EndianBinaryCodec.WriteInt32At(buf, pos, 3);
                    pos += 4;
                    EndianBinaryCodec.WriteInt32At(buf, pos, 0);
                    pos += 4;
                    EndianBinaryCodec.WriteInt32At(buf, pos, 3);
                    pos += 4;
                    EndianBinaryCodec.WriteInt32At(buf, pos, 7);
                    pos += 4;
                    // Items other than Internal are split at the first '#': the text before it
                    // becomes the first string and the text after it becomes the id.
                    if (((EffectItem)jna[i]).jmy() != ChangeKind.Internal)
                    {
                        EndianBinaryCodec.WriteInt32At(buf, pos, 31);
                        pos += 4;
                        string data = ((EffectItem)jna[i]).jmz();
                        string id = "";
                        if (data.IndexOf('#') >= 0)
                        {
                            int valuePos = data.IndexOf('#');
                            id = data.Substring(valuePos + 1);
                            data = data.Substring(0, valuePos);
                        }
                        int strSize = data.Length + 1;
                        EndianBinaryCodec.WriteInt32At(buf, pos, strSize);
                        pos += 4;
                        UnicodeEncoding utf16 = new UnicodeEncoding();
                        // Only the characters are encoded; the terminator bytes stay zero because
                        // a new byte array is zero-filled.
                        utf16.GetBytes(data, 0, strSize - 1, buf, pos);
                        pos += strSize * 2;
                        if (strSize % 2 != 0)
                        {
                            pos += 2;
                        }
                        EndianBinaryCodec.WriteInt32At(buf, pos, 31);
                        pos += 4;
                        if (id.Length > 0)
                        {
                            int _strSize = id.Length + 1;
                            EndianBinaryCodec.WriteInt32At(buf, pos, _strSize);
                            pos += 4;
                            utf16.GetBytes(id, 0, _strSize - 1, buf, pos);
                            pos += _strSize * 2;
                            if (_strSize % 2 != 0)
                            {
                                pos += 2;
                            }
                        }
                        else
                        {
                            // A missing id is written as length 1 plus a zero word, the form the
                            // parser's idLen check skips.
                            EndianBinaryCodec.WriteInt32At(buf, pos, 1);
                            pos += 4;
                            EndianBinaryCodec.WriteInt32At(buf, pos, 0);
                            pos += 4;
                        }
                    }
                    else
                    {
                        // Internal items write an empty first string (length 1, zero word) and put
                        // their text in the second slot; the parser tells them apart by that
                        // leading length of 1.
                        EndianBinaryCodec.WriteInt32At(buf, pos, 31);
                        pos += 4;
                        EndianBinaryCodec.WriteInt32At(buf, pos, 1);
                        pos += 4;
                        EndianBinaryCodec.WriteInt32At(buf, pos, 0);
                        pos += 4;
                        EndianBinaryCodec.WriteInt32At(buf, pos, 31);
                        pos += 4;
                        int strSize = ((EffectItem)jna[i]).jmz().Length + 1;
                        EndianBinaryCodec.WriteInt32At(buf, pos, strSize);
                        pos += 4;
                        UnicodeEncoding utf16 = new UnicodeEncoding();
                        utf16.GetBytes(((EffectItem)jna[i]).jmz(), 0, strSize - 1, buf, pos);
                        pos += strSize * 2;
                        if (strSize % 2 != 0)
                        {
                            pos += 2;
                        }
                    }
                }
            }
            return buf;
        }

        /// <summary>
        /// Bounds test run before every read; count is a long, so index + count is computed in 64
        /// bits and cannot wrap.
        /// </summary>
        private static bool HasBytes(byte[] buf, int index, long count)
        {
            return buf != null && index >= 0 && count >= 0 && index + count <= buf.Length;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal ArrayList Items()
        {
            return jna;
        }
        /// <summary>
        /// Untyped list of EffectItem objects, so every read casts; it is filled by the parsing
        /// constructor or by callers through Items.
        /// </summary>
        private readonly ArrayList jna = new ArrayList();
    }
