// Written for this build: the Windows call VirtualCompiler.IsFarEast makes. Where user32 is absent (Mono on
// Linux), the same answer comes from SystemInformation.
using System.Runtime.InteropServices;

namespace Spire.TransKing.VBCS.Win32API
{
	internal static class Constants
	{
		internal const int SM_DBCSENABLED = 42;
	}

	internal static class Shell32
	{
		[DllImport("user32.dll", EntryPoint = "GetSystemMetrics")]
		private static extern int NativeGetSystemMetrics(int index);

		internal static int GetSystemMetrics(int index)
		{
			try
			{
				return NativeGetSystemMetrics(index);
			}
			catch (System.Exception e) when (e is System.DllNotFoundException || e is System.EntryPointNotFoundException)
			{
				return index == Constants.SM_DBCSENABLED && System.Windows.Forms.SystemInformation.DbcsEnabled ? 1 : 0;
			}
		}
	}
}
