using System.Windows.Forms;

namespace Spire.Spreadsheet.Forms
{
    public partial class Spreadsheet : UserControl
    {
    }
}
