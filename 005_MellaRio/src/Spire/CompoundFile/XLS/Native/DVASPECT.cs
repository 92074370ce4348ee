/*
 * The values are powers of two from 1 to 8, though the enum has no [Flags].
 */
namespace Spire.CompoundFile.XLS.Native
{
	internal enum DVASPECT
	{
        DVASPECT_CONTENT = 1,

        DVASPECT_THUMBNAIL = 2,

        DVASPECT_ICON = 4,

        DVASPECT_DOCPRINT = 8
	}
}
