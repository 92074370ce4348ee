using System.Drawing;

namespace MellaRio.Core.Spreadsheet.Shapes
{
	/// <summary>
	/// A picture shape: the colour pair of its recolouring (from, to) and the offsets its picture is cropped by
	/// on each side. Written from its callers (the drawing readers).
	/// </summary>
	public partial class XlsBitmapShape : XlsShape
	{
		internal Color ColorFrom { get; set; }

		internal Color ColorTo { get; set; }

		internal int CropLeftOffset { get; set; }

		internal int CropTopOffset { get; set; }

		internal int CropRightOffset { get; set; }

		internal int CropBottomOffset { get; set; }
	}
}
