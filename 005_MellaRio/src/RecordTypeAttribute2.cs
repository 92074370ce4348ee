// The record classes name the attribute that gives their BIFF record type RecordTypeAttribute2 as well
// as RecordTypeAttribute (MellaRio.8.cs): one attribute under two names.
global using RecordTypeAttribute2 = RecordTypeAttribute;
