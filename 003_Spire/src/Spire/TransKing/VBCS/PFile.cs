// Written for this build: the file helpers that the VBCS compilers call and no file held.
namespace Spire.TransKing.VBCS
{
	using System.IO;
	using System.Text;

	public class PFile
	{
		/// <summary>The whole text of a file, read in the system's default encoding (the encoding of VB6 sources).</summary>
		public static string ReadFileContent(string FileName)
		{
			return File.ReadAllText(FileName, Encoding.Default);
		}

		public static void CreateDirectoryIfNecessary(string DirectoryPath)
		{
			if (!Directory.Exists(DirectoryPath))
				Directory.CreateDirectory(DirectoryPath);
		}
	}

	public class PFuncs
	{
		/// <summary>Separates the values of a list kept in one text field (see PSystem.FromDbList).</summary>
		public const string LIST_SEPARATOR = ",";
	}
}
