// The BIFF record classes that derive from RecordBase set their type, length and data under the same
// names as PacketBase's (SetRecordType, SetCode, SetLength, data, ...): RecordBase is PacketBase under
// another name.
global using RecordBase = PacketBase;
