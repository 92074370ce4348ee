using System;
using System.IO;
using Spire.TransKing.VBCS;
using Xunit;

namespace Enterprise.Tests.Part3
{
	/// <summary>The conversion chain: a VB source file through VBSourceFileCompiler (parser, 004's writer), and the project gate.</summary>
	public class ConversionTests : IDisposable
	{
		private readonly string dir = Path.Combine(Path.GetTempPath(), "t003-conv-" + Guid.NewGuid().ToString("N"));

		public ConversionTests()
		{
			// The licence provider's first refusal shows the modal About box (the user answers it at start): skip the reminder, not the check.
			typeof(Spire.TransKing.License.FormDesignerLicenseProvider).GetField("IsAboutShowed", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, true);
			Directory.CreateDirectory(dir);
		}

		public void Dispose()
		{
			Directory.Delete(dir, true);
		}

		private string ConvertSource(string vb)
		{
			string file = Path.Combine(dir, "Module1.vb");
			File.WriteAllText(file, vb);
			VBSourceFileCompiler compiler = new VBSourceFileCompiler(file, dir, Path.Combine(dir, "out"));
			compiler.Includes = new System.Collections.Specialized.StringCollection();
			// as VBProjFileCompiler hands it: the converter with the parsed files of the project
			Spire.TransKing.Project.Converter.CSharpLanguageConverter converter = new Spire.TransKing.Project.Converter.CSharpLanguageConverter();
			converter.bestCompileUnit = new System.Collections.Hashtable();
			compiler.LanguageConverter = converter;
			compiler.OnVBCSMessage += (kind, name, line, message) => { };
			return compiler.ConvertFile(file).Replace("\r\n", "\n");
		}

		[Fact]
		public void A_VB_module_is_written_as_a_CSharp_class()
		{
			string cs = ConvertSource(
				"Imports System\n" +
				"Module Module1\n" +
				"    Private count As Integer = 2\n" +
				"    Function Twice(ByVal n As Integer) As Integer\n" +
				"        Return n * count\n" +
				"    End Function\n" +
				"    Sub Main()\n" +
				"        Dim total As Integer = 0\n" +
				"        For i As Integer = 1 To 10\n" +
				"            If i Mod 2 = 0 Then\n" +
				"                total += Twice(i)\n" +
				"            Else\n" +
				"                Console.WriteLine(\"odd \" & i)\n" +
				"            End If\n" +
				"        Next\n" +
				"    End Sub\n" +
				"End Module\n");

			Assert.Contains("using System;", cs);
			Assert.Contains("class Module1", cs);
			Assert.Contains("Twice(int n)", cs);
			Assert.Contains("return n * count;", cs);
			Assert.Contains("for (", cs);
			Assert.Contains("total += Twice(i);", cs);
			Assert.Contains("Console.WriteLine(\"odd \" + i);", cs);
		}

		[Fact]
		public void A_VB_NET_project_is_converted_to_CSharp_files_as_the_progress_window_asks()
		{
			string project = Path.Combine(dir, "Small.vbproj"), output = Path.Combine(dir, "out", "Small");
			File.WriteAllText(project, "<VisualStudioProject><Project Name=\"Small\" Type=\"Local\" /><Setting OutputType=\"WinExe\" RootNamespace=\"Small\" />" +
				"<Import RelPath=\"System\" Name=\"System\" HintPath=\"\" /><File RelPath=\"Module1.vb\" /></VisualStudioProject>");
			File.WriteAllText(Path.Combine(dir, "Module1.vb"), "Module Module1\n    Private count As Integer\n    Sub Add()\n        count = count + 1\n    End Sub\nEnd Module\n");
			Exception failure = new Exception("not run");
			using (ConverterComponent converter = new ConverterComponent())
			{
				converter.TranslationComplete += e => failure = e;
				converter.FileBegun += f => { };
				converter.FileEnded += () => { };
				converter.FileCount += n => { };
				converter.VBLinesCount += n => { };
				converter.UpdateSolutionProcess += n => { };
				converter.OnVBCSMessage += (kind, name, line, message) => { };
				// frmProgress: a .vbproj is VB7, straight to VBProjFileCompiler (no upgrade engine)
				converter.CompileFile(VirtualCompiler.InputLanguage.VB7, project, "Small", output);
			}

			Assert.Null(failure);
			Assert.True(File.Exists(Path.Combine(output, "Small.csproj")));
			string cs = File.ReadAllText(Path.Combine(output, "Module1.cs"));
			Assert.Contains("private static int count;", cs);
			Assert.Contains("count = count + 1;", cs);
		}

		[Fact]
		public void An_unregistered_user_cannot_convert_a_project_of_more_than_four_forms()
		{
			string project = Path.Combine(dir, "Big.vbproj");
			System.Text.StringBuilder xml = new System.Text.StringBuilder("<VisualStudioProject>");
			for (int i = 1; i <= 5; i++)
			{
				File.WriteAllText(Path.Combine(dir, "Form" + i + ".frx"), "x\n");
				xml.Append("<File><RelPath>Form" + i + ".frx</RelPath></File>");
			}
			File.WriteAllText(project, xml.Append("</VisualStudioProject>").ToString());
			ConversionReport report = new ConversionReport();
			ConversionReport.VBProjectRow row = report.VBProject.AddVBProjectRow(project, report.VSSolution.AddVSSolutionRow());
			VBProjFileCompiler compiler = new VBProjFileCompiler(project, Path.Combine(dir, "out"), report, row);

			Exception refused = Assert.ThrowsAny<Exception>(() => compiler.Compile());

			Assert.StartsWith("LACKLICENSE|", refused.Message);
			Assert.Equal(5, report.Header.Rows.Count);
		}
	}
}
