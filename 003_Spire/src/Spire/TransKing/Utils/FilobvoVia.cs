/*
 * Opens an HTML report or a project file for viewing. It first lets the shell open the file by its
 * association and then falls back to a specific program. If both fail, it shows a message box with
 * the first error. For project files the fallback is the Visual Studio executable, located by
 * probing three registry keys in a fixed order.
 */
namespace Spire.TransKing.Utils
{
	using Microsoft.Win32;
	using System;
	using System.Diagnostics;
	using System.IO;
	using System.Windows.Forms;

	/// <summary>
	/// 查看文件的命令行调用
	/// </summary>
	public class FilobvoVia
	{
		public FilobvoVia()
		{
		}

		public static void ExcuteHtmlFileView(string htmlFile)
		{
			try
			{
				// Passing only a file path lets the shell pick the associated program.
				Process.Start(htmlFile);
			}
			catch (Exception ex)
			{
				try
				{
					// Quotes the path so a path with spaces reaches the browser as one argument.
					Process.Start("IExplore.exe", @"""" + htmlFile + @"""");
					// Returning here skips the message box when the fallback starts.
					return;
				}
				catch (Exception)
				{ }
				// Shows the message from the first attempt, not from the fallback.
				MessageBox.Show(@"不能显示 " + ex.Message, "警告", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}

		}
        /// <summary>
        /// 获取Dev-10安装路径
        /// </summary>
        public static string GetDevInstalledUrl()
        {
            RegistryKey myKey = null;
            string str=null;

            // Opened read-only; a missing key gives null and the next lookup is tried.
            myKey = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\App Paths\devenv.exe", false);
            if (myKey != null)
            {
                str = (string)myKey.GetValue(@"Path");
            }

            // Each later lookup runs only if the earlier ones produced no value.
            if (str == null) //没有找到，再找
            {
                myKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VisualStudio\9.0", false);
                if (myKey != null)
                {
                    str= (string)myKey.GetValue(@"InstallDir");
                }
            }
            
            if (str == null) //没有找到，再找
            {
                myKey = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\App Paths\DSEnv.exe", false);
                if (myKey != null)
                {
                    str = (string)myKey.GetValue(@"Path");
                }
            }

            // Returns an empty string when nothing is found; otherwise appends the executable
            // name, e.g. "X\IDE" becomes "X\IDE\DEVENV.EXE".
            if (str == null)
                return string.Empty;
            else
                return Path.Combine(str, @"DEVENV.EXE");
        }
		public static void ExcuteProjectFileView(string projectFile)
		{
			try
			{
				Process.Start(projectFile);
			}
			catch (Exception ex)
			{
				try
				{
					// When GetDevInstalledUrl returns an empty string, this Process.Start throws
					// and the message box below is shown.
					Process.Start(FilobvoVia.GetDevInstalledUrl(), @"""" + projectFile + @"""");
					return;
				}
				catch (Exception)
				{ }
                MessageBox.Show(@"不能显示 " + ex.Message, "警告", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		}
	}
}
