/*
 * Adds no behaviour; construction passes both arguments to RecordTableBase.
 */
using MellaRio.Core;
internal class ObjectRecordTable : RecordTableBase {
	internal ObjectRecordTable(ApplicationObject format, object origin) : base(format, origin) {
	}
}
