// Written for this build: the IIS look-ups VB6ToVB7Compiler makes for a web class project, through the
// directory services path it names (IIS://...). Where no such provider answers (no IIS), IIS is not running
// and it holds no virtual directories.
using System.Collections;
using System.DirectoryServices;

namespace Spire.TransKing.VBCS
{
	public class IISClass
	{
		/// <summary>Whether the IIS web site at the path answers.</summary>
		public static bool IISRunning(string path)
		{
			try
			{
				using (DirectoryEntry site = new DirectoryEntry(path))
				{
					site.RefreshCache();
					return true;
				}
			}
			catch (System.Exception)
			{
				return false;
			}
		}

		/// <summary>The upper-case names of the virtual directories under the path.</summary>
		public static ArrayList GetVirtualDirList(string path)
		{
			ArrayList names = new ArrayList();
			try
			{
				using (DirectoryEntry root = new DirectoryEntry(path))
				{
					foreach (DirectoryEntry child in root.Children)
					{
						if (child.SchemaClassName == "IIsWebVirtualDir")
							names.Add(child.Name.ToUpper(System.Globalization.CultureInfo.InvariantCulture));
					}
				}
			}
			catch (System.Exception)
			{
			}
			return names;
		}
	}
}
