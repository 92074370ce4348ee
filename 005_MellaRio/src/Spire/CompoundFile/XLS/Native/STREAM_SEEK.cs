/*
 * Seek origins 0, 1 and 2 use the same numbers as .NET SeekOrigin Begin, Current and End.
 */
namespace Spire.CompoundFile.XLS.Native
{
	internal enum STREAM_SEEK
	{
        STREAM_SEEK_SET = 0,

		STREAM_SEEK_CUR = 1,

		STREAM_SEEK_END = 2
	}
}
