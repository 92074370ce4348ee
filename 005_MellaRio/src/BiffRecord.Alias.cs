// The record classes that derive from BiffRecord read and write their data through the same
// members as BiffRecordRaw's (ParseStructure, FillRecord, the size names, m_iLength): BiffRecord is
// BiffRecordRaw under another name.
global using BiffRecord = MellaRio.Core.Parser.Biff_Records.BiffRecordRaw;
