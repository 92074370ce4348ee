/*
 * Builds a three-table DataSet for conversion statistics, code warnings and error statistics,
 * fills it one row at a time, and writes it out as a combined HTML report. GenerateDataSet must
 * run first because it creates dsReport, which every other method reads. Before that call, the row
 * methods, ClearDataSet and GenerateReport throw NullReferenceException. GenerateReport renders
 * the warning and error sections only when they hold rows and collects their HTML in a buffer. It
 * then hands that buffer to the always-present project-statistics report, which saves everything
 * to one file.
 */
namespace Spire.TransKing.Report
{
	using System;
	using System.Data;
	using System.Text;

	/// <summary>
	/// 生成HTML报告
	/// </summary>
	public class ConversionReports
	{
		/// <summary>
		/// Shared by all methods and null until GenerateDataSet runs; tables are read by position
		/// 0, 1, 2 in the row methods but by name in GenerateReport.
		/// </summary>
		DataSet dsReport=null;
        
		public ConversionReports()
		{
		}

		/// <summary>
		/// 增加一行到“项目转换统计”数据集
		/// </summary>
		/// <param name="ProjectName">工程名称</param>
		/// <param name="FileName">文件名称</param>
		/// <param name="VBLines">代码行数</param>
		/// <param name="Warning">警告数</param>
		/// <param name="Errors">错误数</param>
		/// <param name="Estimate">估算</param>
		public void AddProjectRow (string ProjectName,string FileName,int VBLines,string Warning,string Errors,string Estimate)
		{
			// Values are positional and must follow the column order set in GenerateDataSet.
			// Warning and Errors arrive as strings but their columns are Int32, so they are
			// converted on add; text such as "3" works, non-numeric text makes the add throw.
			dsReport.Tables[0].Rows.Add(new object[]{ProjectName,FileName,VBLines,Warning,Errors,Estimate});
		}
		/// <summary>
		/// 增加一行到“代码警告”数据集
		/// </summary>
		/// <param name="FileName">文件名称</param>
		/// <param name="LineNo">行号</param>
		/// <param name="LineText">文本行</param>
		/// <param name="WarningText">警告文本字符串</param>
		public void AddWarningRow(string FileName,int LineNo,string LineText,string WarningText)
		{
			// Positional order FileName, LineNo, LineText, WarningText matches the columns 文件名称,
			// 行号, 代码, 原因.
			dsReport.Tables[1].Rows.Add(new object[]{FileName,LineNo,LineText,WarningText});
		}
		/// <summary>
		/// 生成数据集结构
		/// </summary>
		public DataSet GenerateDataSet()
		{
			// Each call replaces the whole DataSet, so rows added before it are no longer
			// reachable through this object.
			dsReport = new DataSet();	
			//项目转换统计
			DataTable dtProReport = new DataTable("项目转换统计");
			// Column order here fixes the positional order that AddProjectRow relies on.
			dtProReport.Columns.Add("项目名称",Type.GetType("System.String"));
			dtProReport.Columns.Add("文件名称",Type.GetType("System.String"));
			dtProReport.Columns.Add("代码行数",Type.GetType("System.Int32"));
			dtProReport.Columns.Add("警告数",Type.GetType("System.Int32"));
			dtProReport.Columns.Add("错误数",Type.GetType("System.Int32"));
			dtProReport.Columns.Add("估算",Type.GetType("System.String"));
			dsReport.Tables.Add(dtProReport);
			//代码警告
			DataTable dtCodeWarning = new DataTable("代码警告");
			dtCodeWarning.Columns.Add("文件名称",Type.GetType("System.String"));
			dtCodeWarning.Columns.Add("行号"	,Type.GetType("System.Int32"));
			dtCodeWarning.Columns.Add("代码"	,Type.GetType("System.String"));
			dtCodeWarning.Columns.Add("原因"	,Type.GetType("System.String"));
			dsReport.Tables.Add(dtCodeWarning);
			//错误信息统计
			DataTable dtError = new DataTable("错误信息统计");
			// Every column in this table is a string, including 行号, which is why AddErrorRow takes
			// the line number as a string.
			dtError.Columns.Add("文件名称",Type.GetType("System.String"));
			dtError.Columns.Add("级别"	,Type.GetType("System.String"));
			dtError.Columns.Add("行号"	,Type.GetType("System.String"));
			dtError.Columns.Add("代码"	,Type.GetType("System.String"));
			dtError.Columns.Add("错误原因",Type.GetType("System.String"));
			dsReport.Tables.Add(dtError);
			return dsReport;
		}
		/// <summary>
		/// 增加一行到“错误信息统计”数据集
		/// </summary>
		/// <param name="FileName">文件名称</param>
		/// <param name="Level">级别</param>
		/// <param name="LineNo">行号</param>
		/// <param name="ErrorCode">出错代码</param>
		/// <param name="ErrorMessage">出错原因</param>
		public void AddErrorRow(string FileName,string Level,string LineNo,string ErrorCode,string ErrorMessage)
		{
			dsReport.Tables[2].Rows.Add(new object[]{FileName,Level,LineNo,ErrorCode,ErrorMessage});
		}
		/// <summary>
		/// 清空数据容器
		/// </summary>
		public void ClearDataSet()
		{
			// Removes rows but keeps the schema, so rows can be added again without calling
			// GenerateDataSet.
			dsReport.Tables[0].Clear();
			dsReport.Tables[1].Clear();
			dsReport.Tables[2].Clear();
		}
		/// <summary>
		/// 生成HTML报告
		/// </summary>
		/// <param name="FileName">输出文件名称</param>
		public void GenerateReport(string FileName)
		{
			DataSet oDd = dsReport;
			StringBuilder sb = new StringBuilder();

			Spire.TransKing.VBCS.HTMLReport htmlReport=new Spire.TransKing.VBCS.HTMLReport();
			//代码警告================================================
			if( oDd.Tables[1].Rows.Count>0)
			{
				htmlReport.ReportTitle ="代码警告";			
				// Looked up by table name, so these names must stay identical to those created in
				// GenerateDataSet.
				htmlReport.ReportSource=oDd.Tables["代码警告"];

				// Only three of the four warning columns are listed; 行号 is not rendered.
				htmlReport.ReportFields.Add(new Spire.TransKing.VBCS.Field("文件名称","文件名称",50));
				htmlReport.ReportFields.Add(new Spire.TransKing.VBCS.Field("代码"	,"代码"	    ,200));
				htmlReport.ReportFields.Add(new Spire.TransKing.VBCS.Field("原因"	,"原因"	,400));

				Spire.TransKing.VBCS.Section section1=new Spire.TransKing.VBCS.Section("CodeWarning","代码警告");
				section1.Level=3;
				htmlReport.Sections.Add(section1);
				// This section's HTML is only collected into sb here; it reaches the file through
				// SaveCombineReport at the end.
				sb.Append(htmlReport.GetReportSectionContext());
			}
			//错误信息统计============================================
			if( oDd.Tables[2].Rows.Count>0)
			{
				// Each section uses its own HTMLReport instance, so fields and sections do not
				// carry over between sections.
				Spire.TransKing.VBCS.HTMLReport htmlReport3=new Spire.TransKing.VBCS.HTMLReport();

				htmlReport3.ReportTitle ="错误信息统计";			
				htmlReport3.ReportSource=oDd.Tables["错误信息统计"];

				htmlReport3.ReportFields.Add(new Spire.TransKing.VBCS.Field("文件名称","文件名称",50));
				htmlReport3.ReportFields.Add(new Spire.TransKing.VBCS.Field("级别"	,"级别"	    ,50));
				htmlReport3.ReportFields.Add(new Spire.TransKing.VBCS.Field("行号"	,"行号"	    ,50));
				htmlReport3.ReportFields.Add(new Spire.TransKing.VBCS.Field("错误原因","错误原因",300));


				Spire.TransKing.VBCS.Section section3=new Spire.TransKing.VBCS.Section("ErrorReport","错误信息统计");
				section3.Level=3;
				htmlReport3.Sections.Add(section3);
				sb.Append(htmlReport3.GetReportSectionContext());

			}
			//项目转换统计============================================
			Spire.TransKing.VBCS.HTMLReport htmlReport2=new Spire.TransKing.VBCS.HTMLReport();


			htmlReport2.ReportTitle ="项目转换统计";			
			htmlReport2.ReportSource=oDd.Tables["项目转换统计"];

			// Only four of the six columns are listed; 错误数 and 估算 are not rendered.
			htmlReport2.ReportFields.Add(new Spire.TransKing.VBCS.Field("项目名称","项目名称",150));
			htmlReport2.ReportFields.Add(new Spire.TransKing.VBCS.Field("文件名称","文件名称",150));
			htmlReport2.ReportFields.Add(new Spire.TransKing.VBCS.Field("代码行数","代码行数",150));
			htmlReport2.ReportFields.Add(new Spire.TransKing.VBCS.Field("警告数","警告数",150));

			Spire.TransKing.VBCS.Section section2=new Spire.TransKing.VBCS.Section("ProReport","项目转换统计");
			section2.Level=3;
			htmlReport2.Sections.Add(section2);

			// Writes this section together with the buffered HTML, which holds warnings first and
			// then errors, whichever of them had rows.
			htmlReport2.SaveCombineReport(FileName,sb.ToString());

		}

		private void button2_Click(object sender, EventArgs e)
		{
			
		}
	}
}
