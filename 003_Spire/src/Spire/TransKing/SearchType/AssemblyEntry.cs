// Written for this build: an assembly named in a VB project's imports, loaded by its partial name for the
// type searches (null where no such assembly can be found; the searches skip it).
namespace Spire.TransKing.SearchType
{
	public class AssemblyEntry
	{
		private readonly string name;

		public AssemblyEntry(string name)
		{
			this.name = name;
		}

		public System.Reflection.Assembly LoadWithPartial()
		{
			string partialName = name.EndsWith(".dll", System.StringComparison.OrdinalIgnoreCase) ? name.Substring(0, name.Length - 4) : name;
			try
			{
#pragma warning disable 618
				return System.Reflection.Assembly.LoadWithPartialName(partialName);
#pragma warning restore 618
			}
			catch (System.Exception)
			{
				return null;
			}
		}
	}
}
