// Written for this build: the HTML report writer that Report/ConversionReports.cs uses and no file held.
namespace Spire.TransKing.VBCS
{
	using System.Collections;
	using System.Data;
	using System.IO;
	using System.Net;
	using System.Text;

	/// <summary>A column of an <see cref="HTMLReport"/>: the source column, its heading and its width in pixels.</summary>
	public class Field
	{
		public string FieldName;
		public string Caption;
		public int Width;

		public Field(string FieldName, string Caption, int Width)
		{
			this.FieldName = FieldName;
			this.Caption = Caption;
			this.Width = Width;
		}
	}

	/// <summary>A titled part of an <see cref="HTMLReport"/>; Level is the heading level of its title.</summary>
	public class Section
	{
		public string Name;
		public string Title;
		public int Level = 2;

		public Section(string Name, string Title)
		{
			this.Name = Name;
			this.Title = Title;
		}
	}

	/// <summary>
	/// Writes the rows of ReportSource as HTML tables, one per section, with the columns of ReportFields.
	/// </summary>
	public class HTMLReport
	{
		public string ReportTitle = string.Empty;
		public DataTable ReportSource;
		public ArrayList ReportFields = new ArrayList();
		public ArrayList Sections = new ArrayList();

		/// <summary>The sections of this report as an HTML fragment.</summary>
		public string GetReportSectionContext()
		{
			StringBuilder sb = new StringBuilder();
			foreach (Section section in Sections)
			{
				sb.AppendFormat("<h{0} id=\"{1}\">{2}</h{0}>\r\n", section.Level, Encode(section.Name), Encode(section.Title));
				sb.Append("<table border=\"1\" cellspacing=\"0\" cellpadding=\"3\">\r\n<tr>");
				foreach (Field field in ReportFields)
					sb.AppendFormat("<th width=\"{0}\">{1}</th>", field.Width, Encode(field.Caption));
				sb.Append("</tr>\r\n");
				if (ReportSource != null)
				{
					foreach (DataRow row in ReportSource.Rows)
					{
						sb.Append("<tr>");
						foreach (Field field in ReportFields)
							sb.AppendFormat("<td>{0}</td>", Encode(System.Convert.ToString(row[field.FieldName])));
						sb.Append("</tr>\r\n");
					}
				}
				sb.Append("</table>\r\n");
			}
			return sb.ToString();
		}

		/// <summary>
		/// Writes one HTML page: the fragment of the other reports, then this report's sections. A FileName
		/// without extension gets ".html" (frmProgress hands it &lt;project&gt;\Report, frmMain opens &lt;project&gt;\Report.html).
		/// </summary>
		public void SaveCombineReport(string FileName, string OtherSections)
		{
			if (Path.GetExtension(FileName).Length == 0)
				FileName = FileName + ".html";
			string folder = Path.GetDirectoryName(FileName);
			if (folder.Length > 0 && !Directory.Exists(folder))
				Directory.CreateDirectory(folder);
			StringBuilder sb = new StringBuilder();
			sb.Append("<html>\r\n<head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\"><title>");
			sb.Append(Encode(ReportTitle)).Append("</title></head>\r\n<body>\r\n");
			sb.Append(OtherSections).Append(GetReportSectionContext());
			sb.Append("</body>\r\n</html>\r\n");
			File.WriteAllText(FileName, sb.ToString(), Encoding.UTF8);
		}

		private static string Encode(string text)
		{
			return WebUtility.HtmlEncode(text);
		}
	}
}
