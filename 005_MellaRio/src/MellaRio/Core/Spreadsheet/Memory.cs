using System;
using System.Runtime.InteropServices;

namespace MellaRio.Core.Spreadsheet
{
	/// <summary>
	/// Fills and copies blocks of unmanaged memory for the native buffers (the work of the Windows
	/// RtlZeroMemory and CopyMemory calls, done here through Marshal so that it runs anywhere).
	/// </summary>
	internal static class Memory
	{
		internal static void RtlZeroMemory(IntPtr destination, int length)
		{
			if (length > 0)
			{
				Marshal.Copy(new byte[length], 0, destination, length);
			}
		}

		internal static void CopyMemory(IntPtr destination, IntPtr source, int length)
		{
			if (length > 0)
			{
				byte[] bytes = new byte[length];
				Marshal.Copy(source, bytes, 0, length);
				Marshal.Copy(bytes, 0, destination, length);
			}
		}
	}
}
