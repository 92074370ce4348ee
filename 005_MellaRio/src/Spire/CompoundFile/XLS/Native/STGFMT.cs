/*
 * The values are 0, 3, 4 and 5, leaving 1 and 2 without names.
 */
namespace Spire.CompoundFile.XLS.Native
{
	internal enum STGFMT
	{
        STGFMT_STORAGE = 0x0,

        STGFMT_FILE = 0x3,

        STGFMT_ANY = 0x4,

        STGFMT_DOCFILE = 0x5
	}
}
