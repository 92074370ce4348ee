using System;
using System.IO;
using System.Text.RegularExpressions;
using Spire.TransKing.VBCS;
using Xunit;

namespace Enterprise.Tests.Part3
{
	/// <summary>The VB front end (VBCS/VBParser.cs): each construct comes out as the C# that 004's writer writes for its node.</summary>
	public class VBFrontEndTests : IDisposable
	{
		private readonly string dir = Path.Combine(Path.GetTempPath(), "t003-front-" + Guid.NewGuid().ToString("N"));

		public VBFrontEndTests()
		{
			// as ConversionTests: skip the licence provider's one-time About box, not the check
			typeof(Spire.TransKing.License.FormDesignerLicenseProvider).GetField("IsAboutShowed", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, true);
			Directory.CreateDirectory(dir);
		}

		public void Dispose()
		{
			Directory.Delete(dir, true);
		}

		/// <summary>The file through VBSourceFileCompiler (parser, 004's writer), its lines without their indentation.</summary>
		private string ConvertSource(string vb)
		{
			string file = Path.Combine(dir, "Module1.vb");
			File.WriteAllText(file, vb);
			VBSourceFileCompiler compiler = new VBSourceFileCompiler(file, dir, Path.Combine(dir, "out"));
			compiler.Includes = new System.Collections.Specialized.StringCollection();
			Spire.TransKing.Project.Converter.CSharpLanguageConverter converter = new Spire.TransKing.Project.Converter.CSharpLanguageConverter();
			converter.bestCompileUnit = new System.Collections.Hashtable();
			compiler.LanguageConverter = converter;
			compiler.OnVBCSMessage += (kind, name, line, message) => { };
			return Regex.Replace(compiler.ConvertFile(file).Replace("\r\n", "\n"), "\n[ \t]+", "\n");
		}

		[Fact]
		public void Select_Case_New_Try_Catch_Not_Is_and_With_are_written_as_the_writer_writes_their_nodes()
		{
			string cs = ConvertSource(
				"Imports System\n" +
				"Module Module1\n" +
				"    Sub Main(ByVal n As Integer)\n" +
				"        Select Case n\n" +
				"            Case 1\n" +
				"                Console.WriteLine(\"one\")\n" +
				"            Case 2, 3\n" +
				"                Console.WriteLine(\"few\")\n" +
				"            Case Else\n" +
				"                Console.WriteLine(\"many\")\n" +
				"        End Select\n" +
				"        Dim list As New ArrayList()\n" +
				"        Dim i As Integer = 0\n" +
				"        Try\n" +
				"            Dim x As Integer = 1 \\ i\n" +
				"        Catch ex As Exception\n" +
				"            Console.WriteLine(ex.Message)\n" +
				"        Finally\n" +
				"            i = 2\n" +
				"        End Try\n" +
				"        If i = 2 AndAlso Not list Is Nothing Then Console.WriteLine(\"ok\")\n" +
				"        Dim sb As New System.Text.StringBuilder\n" +
				"        With sb\n" +
				"            .Append(\"x\")\n" +
				"        End With\n" +
				"    End Sub\n" +
				"End Module\n" +
				"Public Class Circle\n" +
				"    Private radius As Double\n" +
				"    Public Function Area() As Double\n" +
				"        Select Case radius\n" +
				"            Case 0\n" +
				"                Return 0\n" +
				"            Case Else\n" +
				"                Return 3.14 * radius * radius\n" +
				"        End Select\n" +
				"    End Function\n" +
				"End Class\n");

			// Select Case: the writer's if / else-if chain, Case Else its else
			Assert.Contains("if (n == 1) {\nConsole.WriteLine(\"one\");\n} else if (n == 2 || n == 3) {\nConsole.WriteLine(\"few\");\n} else {\nConsole.WriteLine(\"many\");\n}\n", cs);
			Assert.Contains("if (radius == 0) {\nreturn 0;\n} else {\nreturn 3.14 * radius * radius;\n}\n", cs);
			Assert.Contains("ArrayList list = new ArrayList();\n", cs);
			Assert.Contains("try {\nint x = 1 / i;\n} catch (Exception ex) {\nConsole.WriteLine(ex.Message);\n} finally {\ni = 2;\n}\n", cs);
			Assert.Contains("if (i == 2 && !(list == null)) {\nConsole.WriteLine(\"ok\");\n}\n", cs);
			Assert.Contains("System.Text.StringBuilder sb = new System.Text.StringBuilder();\nsb.Append(\"x\");\n", cs);
		}

		[Fact]
		public void A_statement_the_front_end_does_not_parse_is_marked_and_the_file_still_converts()
		{
			string cs = ConvertSource("Module Module1\n    Sub Main()\n        .Append(\"x\")\n        Console.WriteLine(\"after\")\n    End Sub\nEnd Module\n");

			Assert.Contains("//Require manual modifications :", cs);
			Assert.Contains("Console.WriteLine(\"after\");", cs);
		}
	}
}
