/*
 * Copies the bytes of archive entries whose names start with a fixed prefix into the workbook's
 * stream cache, keyed by entry name. Export walks the archive's enumerator, skips names without
 * the prefix and reads each match fully through ReadBytes. Only non-empty results are added to the
 * cache.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;


using ComTypes = System.Runtime.InteropServices.ComTypes;

using System.Windows.Forms;

using System.Drawing.Imaging;

namespace MellaRio.Core.Spreadsheet.Collections
{
   /// <summary>
   /// Copies the archive entries with a given prefix into the workbook stream cache.
   /// </summary>
    internal class StreamCacheWriter
    {
        ZipArchiveReader m_archive;
        Workbook2 m_workbook;

        public StreamCacheWriter(ZipArchiveReader archive, Workbook2 workbook)
        {
            m_archive = archive;
            m_workbook = workbook;
        }

        public void Export()
        {
            string strPrefix = RecordTableEnumerator.GetString("", 10);
            IEnumerator enumerator = m_archive.GetEnumerator();
            while (enumerator.MoveNext())
            {
                ZipEntry entry = (ZipEntry)enumerator.Current;
                // string.StartsWith(string) compares using the current culture.
                if (!entry.GetName().StartsWith(strPrefix))
                {
                    continue;
                }
                Stream stream = m_archive.GetStream(entry);
                byte[] arrBytes = ReadBytes(stream);
                // Zero-length entries never reach the cache.
                if (arrBytes.Length > 0)
                {
                    m_workbook.GetStreamCache().Add(entry.GetName(), arrBytes);
                }
            }
        }

        /// <summary>
        /// Sizes the buffer from stream.Length, so the stream must report a length. The loop is
        /// needed because Read may return fewer bytes than asked: a length of 10 may arrive as 6
        /// and then 4. A zero return stops early and leaves the remaining bytes zero.
        /// </summary>
        private byte[] ReadBytes(Stream stream)
        {
            byte[] arrBytes = new byte[(int)stream.Length];
            int iOffset = 0;
            while (iOffset < arrBytes.Length)
            {
                int iRead = stream.Read(arrBytes, iOffset, arrBytes.Length - iOffset);
                if (iRead <= 0)
                {
                    break;
                }
                iOffset += iRead;
            }
            return arrBytes;
        }
    }
}
