using System;

namespace Spire.Spreadsheet.Forms.Utility
{
	/// <summary>
	/// The theme color object.
	/// </summary>
	public class ThemeColor
	{
		#region Fields
		private byte themeIndex;
		private string[] colors;
		private ThemeColorType themeColorType;
		private float[] additionalColors;
		private bool bKeepLocation;
		private long lWideLocation;
		private long lShortLocation;
		private double fTint;
		#endregion

		#region ThemeColor
		/// <summary>
		/// Initializes a new instance of the <see cref="Spire.Spreadsheet.Forms.Utility.ThemeColor"/> class.
		/// </summary>
		/// <param name="type">Type.</param>
		/// <param name="tint">Tint.</param>
		public ThemeColor(ThemeColorType type, double tint) {
			themeColorType = type;
			fTint = tint;
		}
		#endregion

		#region ColorType
		/// <summary>
		/// Gets or sets the color object's theme color type.
		/// </summary>
		/// <value>The color type.</value>
		public ThemeColorType ColorType{
			get{ return themeColorType;}
			set{ themeColorType = value;}
		}
		#endregion 

		#region Tint
		/// <summary>
		/// Gets or sets the amount of tinting for this color object.
		/// </summary>
		/// <value>The tint.</value>
		public double Tint	{
			get{ return fTint;}
			set{ fTint = value;}
		}
		#endregion

	} // 	class ThemeColor
}
