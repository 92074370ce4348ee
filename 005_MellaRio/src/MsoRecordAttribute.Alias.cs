// The drawing records name their record type with MsoRecordAttribute (or MsoRecord as an attribute),
// taking the same MsoRecords value that MsoRecordTypeAttribute holds: the same attribute under
// another name.
global using MsoRecordAttribute = MsoRecordTypeAttribute;
