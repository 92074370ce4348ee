/*
 * Element kinds are numbered 1 to 4, so 0 has no name.
 */
namespace Spire.CompoundFile.XLS.Native
{
	internal enum STGTY
	{
        STGTY_STORAGE = 0x1,

        STGTY_STREAM = 0x2,

        STGTY_LOCKBYTES = 0x3,

        STGTY_PROPERTY = 0x4
	}
}
