// StatStorage is the COM storage statistics structure (STATSTG) that IComStream, IStorageContainer
// and IStreamEnumerator fill through Stat / GetStatistics / NextItems: the framework's own
// declaration under the name these files use (as StatStg in StatStg.cs).
global using StatStorage = System.Runtime.InteropServices.ComTypes.STATSTG;
