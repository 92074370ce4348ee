using System;
using System.IO;
using Xunit;

namespace Enterprise.Tests.Part3
{
	public class ConversionReportsTests
	{
		[Fact]
		public void GenerateReport_writes_warnings_errors_and_project_rows_into_one_page()
		{
			string dir = Path.Combine(Path.GetTempPath(), "t003-report-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			Spire.TransKing.Report.ConversionReports reports = new Spire.TransKing.Report.ConversionReports();
			reports.GenerateDataSet();
			reports.AddProjectRow("Proj1", "Form1.frm", 120, "2", "1", "");
			reports.AddWarningRow("Form1.frm", 7, "", "a <warning>");
			reports.AddErrorRow("Form1.cs", "Error", "9", "CS0103", "name missing");

			reports.GenerateReport(Path.Combine(dir, "Report")); // as frmProgress does: <project>\Report

			string html = File.ReadAllText(Path.Combine(dir, "Report.html")); // where frmMain's Report button opens it
			Assert.Contains("Proj1", html);
			Assert.Contains("a &lt;warning&gt;", html);
			Assert.Contains("name missing", html);
			Assert.True(html.IndexOf("a &lt;warning&gt;") < html.IndexOf("Proj1"), "the warning and error sections stand before the project summary");
			Directory.Delete(dir, true);
		}
	}
}
