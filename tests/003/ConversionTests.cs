using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Spire.TransKing.VBCS;
using Xunit;

namespace Enterprise.Tests.Part3
{
	/// <summary>The conversion chain as the progress window runs it (ConverterComponent, VBProjFileCompiler, the parser, 004's writer), and the project gate.</summary>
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

		/// <summary>Runs a project as frmProgress runs it (CompileFileThread, its handlers); returns the failure or null.</summary>
		private Exception ConvertAsTheWindowDoes(VirtualCompiler.InputLanguage language, string project, string name, List<int> fileCounts, List<int> lineCounts, List<string> files)
		{
			Exception failure = new Exception("not run");
			using (ConverterComponent converter = new ConverterComponent())
			{
				converter.TranslationComplete += e => failure = e;
				converter.FileBegun += files.Add;
				converter.FileEnded += () => { };
				converter.UpdateFileProgress += n => { };
				converter.UpdateSolutionProcess += n => { };
				converter.FileCount += fileCounts.Add; // frmProgress divides 60 by it
				converter.VBLinesCount += lineCounts.Add; // "Total VB Lines" and the report's line column
				converter.OnVBCSMessage += (kind, file, line, message) => { };
				converter.CompileFileThread(language, project, name, Path.Combine(dir, "out", name));
			}
			return failure;
		}

		[Theory]
		[InlineData("WinExe")]
		[InlineData("Library")] // no ProjectReference table: Translator used to throw
		public void A_VB_NET_project_of_two_files_is_converted_as_the_window_converts_it(string outputType)
		{
			string project = Path.Combine(dir, "Calc.vbproj"), output = Path.Combine(dir, "out", "Calc");
			File.WriteAllText(project, "<VisualStudioProject><Project Name=\"Calc\" Type=\"Local\" /><Setting OutputType=\"" + outputType + "\" RootNamespace=\"Calc\" />" +
				"<Import RelPath=\"System\" Name=\"System\" HintPath=\"\" /><File RelPath=\"Module1.vb\" /><File RelPath=\"Shapes.vb\" /></VisualStudioProject>");
			string[] module = {
				"Imports System",
				"Module Module1",
				"    Private count As Integer = 2",
				"    Function Twice(ByVal n As Integer) As Integer",
				"        Return n * count",
				"    End Function",
				"    Sub Main()",
				"        Dim total As Integer = 0",
				"        For i As Integer = 1 To 10",
				"            If i Mod 2 = 0 Then",
				"                total += Twice(i)",
				"            Else",
				"                Console.WriteLine(\"odd \" & i)",
				"            End If",
				"        Next",
				"    End Sub",
				"End Module" };
			string[] shapes = {
				"Public Class Circle",
				"    Private r As Double",
				"    Public Property Radius() As Double",
				"        Get",
				"            Return r",
				"        End Get",
				"        Set(ByVal value As Double)",
				"            r = value",
				"        End Set",
				"    End Property",
				"End Class" };
			File.WriteAllText(Path.Combine(dir, "Module1.vb"), string.Join("\n", module));
			File.WriteAllText(Path.Combine(dir, "Shapes.vb"), string.Join("\n", shapes));
			List<int> fileCounts = new List<int>();
			List<int> lineCounts = new List<int>();
			List<string> files = new List<string>();

			Assert.Null(ConvertAsTheWindowDoes(VirtualCompiler.InputLanguage.VB7, project, "Calc", fileCounts, lineCounts, files));

			Assert.Equal(new[] { 2 }, fileCounts);
			Assert.Equal(new[] { module.Length, shapes.Length }, lineCounts);
			Assert.Equal(new[] { "Module1.vb", "Shapes.vb" }, files);
			Assert.True(File.Exists(Path.Combine(output, "Calc.csproj")));
			string cs = File.ReadAllText(Path.Combine(output, "Module1.cs"));
			Assert.Contains("using System;", cs);
			Assert.Contains("static class Module1", cs);
			Assert.Contains("static int Twice(int n)", cs);
			Assert.Contains("return n * count;", cs);
			Assert.Contains("for (int i = 1; i <= 10; i++)", cs);
			Assert.Contains("total += Twice(i);", cs);
			Assert.Contains("Console.WriteLine(\"odd \" + i);", cs);
			cs = File.ReadAllText(Path.Combine(output, "Shapes.cs"));
			Assert.Contains("public class Circle", cs);
			Assert.Contains("public double Radius", cs);
			Assert.Contains("r = value;", cs);
		}

		[Fact]
		public void A_VB6_project_is_refused_with_the_upgrade_engines_reason()
		{
			string project = Path.Combine(dir, "Old.vbp");
			File.WriteAllText(project, "Type=Exe\r\nForm=Form1.frm\r\nName=\"Old\"\r\n");
			File.WriteAllText(Path.Combine(dir, "Form1.frm"), "VERSION 5.00\r\nBegin VB.Form Form1\r\nEnd\r\nAttribute VB_Name = \"Form1\"\r\n");
			// MigrationStatus.UpgradeCancelled shows the reason in a message box: the user's OK
			new System.Threading.Thread(() =>
			{
				for (int i = 0; i < 600; i++)
				{
					System.Threading.Thread.Sleep(100);
					try
					{
						foreach (Form box in Application.OpenForms)
							if (box.Text == "The Reason" && box.IsHandleCreated)
							{
								box.BeginInvoke((Action)box.Close);
								return;
							}
					}
					catch (InvalidOperationException) { } // the list changed meanwhile
				}
			}) { IsBackground = true }.Start();

			Exception refused = ConvertAsTheWindowDoes(VirtualCompiler.InputLanguage.VB6, project, "Old", new List<int>(), new List<int>(), new List<string>());

			Assert.Equal("the Visual Basic 6 upgrade engine is not installed on this machine.", refused.Message);
		}

		[Theory]
		[InlineData(5, 1)]   // more than FILE_LIMIT (4) files
		[InlineData(1, 601)] // a file over 600 lines
		public void An_unregistered_user_cannot_convert_a_project_of_more_than_four_files_or_600_lines(int fileCount, int lineCount)
		{
			string project = Path.Combine(dir, "Big.vbproj");
			System.Text.StringBuilder xml = new System.Text.StringBuilder("<VisualStudioProject>");
			for (int i = 1; i <= fileCount; i++)
			{
				File.WriteAllText(Path.Combine(dir, "Module" + i + ".vb"), new string('\n', lineCount));
				xml.Append("<File><RelPath>Module" + i + ".vb</RelPath></File>");
			}
			File.WriteAllText(project, xml.Append("</VisualStudioProject>").ToString());
			ConversionReport report = new ConversionReport();
			ConversionReport.VBProjectRow row = report.VBProject.AddVBProjectRow(project, report.VSSolution.AddVSSolutionRow());
			VBProjFileCompiler compiler = new VBProjFileCompiler(project, Path.Combine(dir, "out"), report, row);

			Exception refused = Assert.ThrowsAny<Exception>(() => compiler.Compile());

			Assert.StartsWith("LACKLICENSE|", refused.Message);
			Assert.Equal(fileCount, report.Header.Rows.Count);
		}
	}
}
