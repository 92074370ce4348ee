/*
 * A BIFF record type registered under TBIFFRecord.HasBasic that holds no parsed content: its
 * constructors pass stream reading or a datablock length to BiffRecordRaw, ParseStructure reads
 * nothing, and InfillInternalData only resets the stored length to zero.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using System;
using System.IO;

[RecordType(TBIFFRecord.HasBasic)]
internal partial class BasicBiffRecord : BiffRecordRaw
{
   [System.Runtime.CompilerServices.SpecialName]
   public override int __n5feceb66ffc86f38d952786c ()
   {
       return 0;
   }
   public BasicBiffRecord ()
   {
   }
   public BasicBiffRecord (Stream iStream, out int iLength) :
          base(iStream, out iLength)
   {
   }
   public BasicBiffRecord (int iDatablockLength) :
          base(iDatablockLength)
   {
   }
   public override void ParseStructure (DataProvider iDataProvider, int iCurrentOffset, int iLength, ExcelVersion iVersion)
   {
   }
   public override void InfillInternalData (DataProvider iDataProvider, int iCurrentOffset, ExcelVersion iVersion)
   {
       m_iLength = 0;
   }
}
