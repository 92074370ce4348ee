/*
 * Get is 1 and set is 2; no member is 0, so the default value has no name.
 */
namespace Spire.CompoundFile.XLS.Native
{
	internal enum DATADIR
	{
        DATADIR_GET = 1,

        DATADIR_SET = 2
	}
}
