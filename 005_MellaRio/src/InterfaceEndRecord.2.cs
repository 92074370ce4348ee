/*
 * A record that carries no body of its own: SheetIndex and GetRecordType both report 0, Finish
 * parses raw data only if that has not happened yet, and Save sets the length to 0, so version
 * makes no difference.
 */
using System;
using System.IO;

using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

    [BiffRecordAttribute(TBIFFRecord.InterfaceEnd)]
    [CLSCompliant(false)]
    internal class InterfaceEndRecord : BiffRecord
    {
        public override int SheetIndex
        {
            get
            {
                return 0;
            }
        }

        public override int GetRecordType
        {
            get
            {
                return 0;
            }
        }

        public InterfaceEndRecord()
        {
        }

        public InterfaceEndRecord(Stream iStream, out int iStreamPos) : base(iStream, out iStreamPos)
        {
        }

        public InterfaceEndRecord(int iDefaultRowHeight) : base(iDefaultRowHeight)
        {
        }

        public override void Finish()
        {
            ParseRawDataIfNeed();
        }

        public override void Save(ExcelVersion version)
        {
            base.m_iLength = 0;
        }
    }
