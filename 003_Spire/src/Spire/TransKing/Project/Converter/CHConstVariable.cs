// Written for this build: the constants CSharpLanguageConverter reads and no file held.
namespace Spire.TransKing.Project.Converter
{
	public class CHConstVariable
	{
		/// <summary>Joins the parts of a member access in the C# that is written.</summary>
		public const string strConverterDotChar = ".";
	}
}
