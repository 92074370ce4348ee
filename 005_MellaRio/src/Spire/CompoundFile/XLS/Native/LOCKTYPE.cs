/*
 * The lock kinds 1, 2 and 4 are powers of two, though the enum has no [Flags].
 */
namespace Spire.CompoundFile.XLS.Native
{
	internal enum LOCKTYPE
	{
        LOCK_WRITE = 1,

        LOCK_EXCLUSIVE = 2,

        LOCK_ONLYONCE = 4
	}
}
