using System.Drawing;

namespace MellaRio.Core
{
	/// <summary>
	/// A chart element that holds text (title, legend, data labels, axis text): its font, its text, the text's
	/// rotation and the background drawn behind it. Written from the members its callers use and its
	/// implementations (XlsChartTitleArea, XlsChartLegendArea, XlsChartDataLabelArea, ChartTextArea) declare.
	/// The frame format is left out until IChartFrameFormat builds.
	/// </summary>
	public interface IChartTextArea : IFont
	{
		/// <summary>The area's text.</summary>
		string Text { get; set; }

		/// <summary>The text's rotation, in degrees.</summary>
		int TextRotationAngle { get; set; }

		/// <summary>How the background behind the text is drawn.</summary>
		ChartBackgroundMode BackgroundMode { get; set; }

		/// <summary>Whether the background is drawn automatically.</summary>
		bool IsAutoMode { get; }

		/// <summary>The area's font as a GDI+ font.</summary>
		Font GenerateNativeFont();
	}
}
