/*
 * Keeps a drawing record of unrecognised type as opaque bytes, so it can be written back
 * unchanged. The single-stream overload copies m_iLength bytes into fbp, and the four-argument
 * overload emits those same bytes.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Spire.License;
using MellaRio.Core.Parser;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoRecords;
using MellaRio.Core.Parser.Biff_Records.XclObjList;
using MellaRio.Core.Collections;
using MellaRio.Core.Parser.Biff_Records.Assistants;
using LanvoDex;

namespace MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoRecords
{
[ MsoUnknownAttribute( XlsMsoKnownTypes.msoUnknown ), CLSCompliant( false )]
    internal class RawPayloadRecord :RawRecordBase
    {
        #region Constructors

        public RawPayloadRecord(RawRecordBase parent)
            : base(parent)
        {
        }

        public RawPayloadRecord(RawRecordBase parent, Byte[] data, int offset)
            : base(parent, data, offset)
        {
        }

        #endregion

        #region Override methods

        public override void __n5feceb66ffc86f38d952786c(Stream stream)
        {
            // When m_iLength is zero or negative, nothing is read and fbp keeps its previous
            // value.
            if (this.m_iLength > 0)
            {
                fbp = new byte[m_iLength];
                stream.Read(fbp, 0, m_iLength);
            }
        }

        /// <summary>
        /// Writes the bytes exactly as they were captured. This relies on fbp already holding at
        /// least m_iLength bytes, as filled by the single-stream overload.
        /// </summary>
        public override void __n5feceb66ffc86f38d952786c(Stream stream, int offset, List<int> breaks, List<List<BiffRecordRaw>> records)
        {
            if (this.m_iLength > 0)
            {
                stream.Write(fbp, 0, m_iLength);
            }
        }

        #endregion

        #region Properties
        /// <summary>
        /// Always true, since this class stands for any record type the parser has no dedicated
        /// class for.
        /// </summary>
        public override bool IsUnknown
        {
            get { return true; }
        }
        #endregion
    }
}
