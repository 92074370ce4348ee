/*
 * Fills m_data with a flag byte, the link index and two strings for one link; Serialize must run
 * before m_data is used.
 */
using System;
using System.Data;

using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core;
using System.Linq;

 internal class StringRecord6 : PacketBase
   {
        internal StringRecord6()
        {
            m_sid = 156;
        }

        internal void Serialize( WorkbookContext3 Link )
        {
            string Formula = RecordTableEnumerator.b("",9) + Link.Index;
            int nLength = 8;
            // Each string is sized as four bytes plus two per character, so a 3-character string
            // adds 10 bytes.
            nLength = nLength + 4 + Formula.Length * 2;//Formula String
            nLength = nLength + 4 + Link.Reference.GetName().Length * 2;//XLWideString

            m_data = new byte[nLength];

            // Byte 0 stays 0 for local references, becomes 1 otherwise, and 2 when also absolute.
            if(!Link.Reference.IsLocal())
            {
                m_data[0] = 0x01;
                if(Link.Reference.IsAbsolute())
                    m_data[0] = 0x02;
            }
            Array.Copy(BitConverter.GetBytes(Link.Index), 0, m_data, 4, 4);

            // Strings start after the eight-byte header.
            int index = 8;
            
            ByteWriter.WriteString(m_data, ref index, Formula);
            ByteWriter.WriteString(m_data, ref index, Link.Reference.GetName());
        }
    }
