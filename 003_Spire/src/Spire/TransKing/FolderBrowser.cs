// Written for this build: the folder chooser that frmMain opens for the output folder.
namespace Spire.TransKing
{
	using System.Windows.Forms;

	/// <summary>Lets the user pick a folder; the chosen one is in <see cref="DirectoryPath"/>.</summary>
	public class FolderBrowser : System.ComponentModel.Component
	{
		private readonly FolderBrowserDialog m_Dialog = new FolderBrowserDialog();

		public string DirectoryPath
		{
			get { return m_Dialog.SelectedPath; }
			set { m_Dialog.SelectedPath = value; }
		}

		public DialogResult ShowDialog(IWin32Window owner)
		{
			return m_Dialog.ShowDialog(owner);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				m_Dialog.Dispose();
			base.Dispose(disposing);
		}
	}
}
