using System.IO;

namespace Spire.TransKing.VBCS {
	/// <summary>
	/// PreupgradeCompiler performs the Preupgrade steps.	
	/// </summary>
	public class PreupgradeCompiler : VirtualCompiler {
		/// <summary>
		/// Constructor taking input and output file names.
		/// </summary>
		/// <param name="InputPathParam"></param>
		/// <param name="OutputPathParam"></param>
		/// <returns></returns>
		public PreupgradeCompiler(string InputPathParam, string OutputPathParam) : base(InputPathParam, OutputPathParam) {
			///<remarks>
			///Create a backup directory holding all original files, or restore the files from an existing one.
			///</remarks>
			string myDir = StringGlobals.EnsureCombining(Directory.GetParent(InputPath).FullName);
			string backupDir = StringGlobals.ConcatenateFolderAndFile(myDir, "BackupDir");
			if (Directory.Exists(backupDir)) {
				RestoreFiles(backupDir, myDir);
			} else {
				Directory.CreateDirectory(backupDir);
				foreach (string file in Directory.GetFiles(myDir, "*.*")) {
					File.Copy(file, StringGlobals.ConcatenateFolderAndFile(backupDir, new FileInfo(file).Name));
				}
			}
			VirtualCompiler.AddFiles(myDir, backupDir);
		}
		/// <summary>
		/// Overridden to handle vbp file
		/// Calls the VBPCompiler 
		/// </summary>
		/// <returns></returns>
		protected override void Scanner() {
			VBPFileCompiler VBPComp = new VBPFileCompiler(InputPath, OutputPath);
			VBPComp.Compile();
		}
	}
}
