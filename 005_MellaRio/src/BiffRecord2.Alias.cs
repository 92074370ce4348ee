// The record classes that derive from BiffRecord2 read and write their data through BiffRecordRaw's
// members (TypeCode, GetStoreSize, InfillInternalData, ParseStructure, Length): BiffRecord2 is
// BiffRecordRaw under another name.
global using BiffRecord2 = MellaRio.Core.Parser.Biff_Records.BiffRecordRaw;
