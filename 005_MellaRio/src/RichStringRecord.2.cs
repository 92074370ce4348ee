/*
 * Reads and writes a record with two 16-bit counts, an options word, a string and a list of
 * formatting runs. ReadData and WriteData share one layout: counts at 0 and 2, options at 4, the
 * string from 6, then a run count and four bytes per run. Because the string's length varies,
 * every later field's position follows from where the string ends.
 */
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using System;
using System.IO;

[CLSCompliant(false), RecordType(TBIFFRecord.RString)]
internal partial class RichStringRecord : BiffRecordBase, IStringRecord, ITextRecord
{
   public int GetTotalCount()
   {
      return this.m_totalCount;
   }
   public void SetTotalCount(int value)
   {
      this.m_totalCount = value;
   }

   public int GetUniqueCount()
   {
      return this.m_uniqueCount;
   }
   public void SetUniqueCount(int value)
   {
      this.m_uniqueCount = value;
   }
   
   public ushort GetOptions()
   {
      return this.m_options;
   }
   public void SetOptions(ushort value)
   {
      this.m_options = value;
   }

   public string GetText()
   {
      return this.m_text;
   }
   public void SetText(string value)
   {
      this.m_text = value;
   }

   public RichStringRecord.FormatRun[] GetRuns()
   {
      return this.m_runs;
   }
   public void SetRuns(RichStringRecord.FormatRun[] value)
   {
      this.m_runs = value;
      // Keeps the run count in step with the array, so a null array gives 0 and WriteData writes
      // no runs.
      this.m_runCount = (ushort)((value == null) ? 0 : value.Length);
   }

   public override int GetFixedSize()
   {
      return 8;
   }

   public RichStringRecord()
   {
   }

   public RichStringRecord(Stream stream, out int length)
   : base(stream, out length)
   {
   }

   public RichStringRecord(int length)
   : base(length)
   {
   }

   public override void ReadData()
   {
      this.m_totalCount = this.ReadUInt16(0);
      this.m_uniqueCount = this.ReadUInt16(2);
      this.m_options = this.ReadUInt16(4);
      int offset = 6;
      // ReadString advances offset past the string, which places the run count right after it.
      this.m_text = this.ReadString(ref offset);
      this.m_runCount = this.ReadUInt16(offset);
      offset += 2;
      this.m_runs = new RichStringRecord.FormatRun[(int)this.m_runCount];
      for (int i = 0; i < (int)this.m_runCount; i++)
      {
         this.m_runs[i].FirstChar = this.ReadUInt16(offset);
         this.m_runs[i].FontIndex = this.ReadUInt16(offset + 2);
         // Each run takes four bytes, so two runs occupy eight bytes after the run count.
         offset += 4;
      }
   }

   public override void WriteData(ExcelVersion version)
   {
      base.AutoGrowData = true;
      // The counts are truncated to 16 bits by the cast, e.g. 70000 is written as 4464.
      this.SetUInt16(0, (ushort)this.m_totalCount);
      this.SetUInt16(2, (ushort)this.m_uniqueCount);
      this.SetUInt16(4, this.m_options);
      // m_iLength serves as the write cursor, and its final value is the record's data length.
      base.m_iLength = 6;
      this.SetString(ref base.m_iLength, this.m_text);
      this.SetUInt16(base.m_iLength, this.m_runCount);
      base.m_iLength += 2;
      // The loop uses m_runCount rather than m_runs.Length; the two agree when runs are set
      // through SetRuns or ReadData.
      for (int i = 0; i < (int)this.m_runCount; i++)
      {
         this.SetUInt16(base.m_iLength, this.m_runs[i].FirstChar);
         this.SetUInt16(base.m_iLength + 2, this.m_runs[i].FontIndex);
         base.m_iLength += 4;
      }
   }

   string ITextRecord.GetText()
   {
      return this.GetText();
   }

   private int m_totalCount;
   private int m_uniqueCount;
   private ushort m_options;
   private string m_text;
   private ushort m_runCount;
   private RichStringRecord.FormatRun[] m_runs;
}
