// StatStg is the COM storage statistics structure (STATSTG) that IEnumStatStg, IStorageNative and
// IStreamNative pass by reference: the framework's own declaration under the name these files use.
global using StatStg = System.Runtime.InteropServices.ComTypes.STATSTG;
