// The record readers and writers that name the byte-array data provider ArrayDataProvider or
// ByteArrayDataProvider create it over a record's bytes and hand it to the decryptor and the record
// parsers, as DataProvider (which reads and writes the array it is given) does: the same class under
// other names.
global using ArrayDataProvider = MellaRio.Core.Parser.Biff_Records.DataProvider;
global using ByteArrayDataProvider = MellaRio.Core.Parser.Biff_Records.DataProvider;
