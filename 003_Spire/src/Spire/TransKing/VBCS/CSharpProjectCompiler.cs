// Written for this build: compiles the C# files of a converted project (the folder of its .csproj) so that
// frmProgress can list the compiler's errors in the conversion report.
using System.CodeDom.Compiler;
using System.IO;

namespace Spire.TransKing.VBCS
{
	public class CSharpProjectCompiler
	{
		private static readonly string[] DefaultReferences = { "System.dll", "System.Data.dll", "System.Drawing.dll", "System.Windows.Forms.dll", "System.Xml.dll" };

		private class Result : ICompilerResult
		{
			public CompilerResults CompilerResults { get; set; }
			public string CompilerOutput { get; set; }
		}

		/// <summary>Compiles every .cs file under the project's folder into a library in memory.</summary>
		public ICompilerResult CompileCSharpProject(string projectFile)
		{
			string folder = Path.GetDirectoryName(Path.GetFullPath(projectFile));
			string[] sources = Directory.Exists(folder) ? Directory.GetFiles(folder, "*.cs", SearchOption.AllDirectories) : new string[0];
			CompilerParameters parameters = new CompilerParameters(DefaultReferences);
			parameters.GenerateInMemory = true;
			parameters.GenerateExecutable = false;
			CompilerResults results;
			using (CodeDomProvider provider = CodeDomProvider.CreateProvider("CSharp"))
			{
				results = sources.Length == 0 ? new CompilerResults(parameters.TempFiles) : provider.CompileAssemblyFromFile(parameters, sources);
			}
			System.Text.StringBuilder output = new System.Text.StringBuilder();
			foreach (string line in results.Output)
				output.AppendLine(line);
			return new Result { CompilerResults = results, CompilerOutput = output.ToString() };
		}
	}
}
