using System;
using System.Collections.Specialized;

using Spire.Spreadsheet;

using System.Xml.Serialization;

namespace Spire.Spreadsheet.Forms.Utility
{
	/// <summary>
	/// A font that records which of its properties have been set.
	/// </summary>
	[Serializable]
	public class Font
	{
		#region Fields
		private System.Drawing.Color color;
		private bool isBold;
		private bool isItalic;
		private bool isStrikeout;
		private bool isUnderline;
		private int[] urlPositions;
		private string name;
		private float size;

		private ThemeColor themeColor;
		private float[] additionalColors;
		private string[] colorsString;
		private bool isSubscript;
		private bool isSuperscript;

		private byte[] cachedObjRef;
		private static readonly int NameFlag = 1;
		private static readonly int SizeFlag = 2;
		private static readonly int BoldFlag = 4;
		private static readonly int ItalicFlag = 8;
		private static readonly int StrikeoutFlag = 16;
		private static readonly int UnderlineFlag = 32;

		private BitVector32 modifiedProperties = new BitVector32(0);
		private bool reservedFlag = false;
		private byte[] reservedData;
		private static readonly int ColorFlag = 64;
		private static readonly int SubscriptFlag = 128;
		private static readonly int SuperscriptFlag = 256;
		private static readonly int ThemeColorFlag = 512;
		#endregion

		#region Font
		/// <summary>
		/// Initializes a new instance of the <see cref="Spire.Spreadsheet.Forms.Utility.Font"/> class.
		/// </summary>
		public Font() {
		}
		#endregion

		#region Methods
		#region Color
		/// <summary>
		/// Gets or sets font's color.
		/// </summary>
		/// <value>The color.</value>
		public System.Drawing.Color Color{
			get{ return color;}
			set{ color = value; modifiedProperties[ColorFlag] = true;  }
		}
		#endregion 

		#region IsBold
		/// <summary>
		/// Gets or sets if this font is bold.
		/// </summary>
		/// <value><c>true</c> if this instance is bold; otherwise, <c>false</c>.</value>
		public bool IsBold	{
			get{ return isBold;}
			set{ isBold = value;modifiedProperties[BoldFlag] = true;}
		}
		#endregion

		#region IsItalic
		/// <summary>
		/// Gets or sets if this font is italic.
		/// </summary>
		/// <value><c>true</c> if this instance is italic; otherwise, <c>false</c>.</value>
		public bool IsItalic{
			get{ return isItalic;}
			set{ isItalic = value;modifiedProperties[ItalicFlag] = true;}
		}
		#endregion

		#region IsStrikeout
		/// <summary>
		/// Gets or sets if Font is strickout.
		/// </summary>
		/// <value><c>true</c> if this instance is strikeout; otherwise, <c>false</c>.</value>
		public bool IsStrikeout{
			get{ return isStrikeout;}
			set{ isStrikeout = value;modifiedProperties[StrikeoutFlag] = true;}
		}
		#endregion

		#region IsSubscript
		/// <summary>
		/// Gets or sets whether the subscript style is applied to the text.
		/// </summary>
		public bool IsSubscript{
			get{ return isSubscript;}
			set{ isSubscript = value;modifiedProperties[SubscriptFlag] = true;}
		}
		#endregion

		#region IsSuperscript
		/// <summary>
		/// Gets or sets whether the superscript style is applied to the text.
		/// </summary>
		public bool IsSuperscript{
			get{ return isSuperscript;}
			set{ isSuperscript = value;modifiedProperties[SuperscriptFlag] = true;}
		}
		#endregion

		#region Name
		/// <summary>
		/// Gets or sets Font's name.
		/// </summary>
		/// <value>The name.</value>
		public string Name{
			get{ return name;}
			set{ name = value;modifiedProperties[NameFlag] = true;}
		}
		#endregion

		#region Size
		/// <summary>
		/// Gets or sets the size of the font.
		/// </summary>
		/// <value>The size.</value>
		public float Size{
			get{ return size;}
			set{ size = value;modifiedProperties[SizeFlag] = true;}
		}
		#endregion

		#region ThemeColor
		/// <summary>
		/// Gets or sets theme color for this font.
		/// </summary>
		/// <value>The color of the theme.</value>
		public ThemeColor ThemeColor{
			get{ return themeColor;}
			set{ themeColor = value;modifiedProperties[ThemeColorFlag] = true;}
		}
		#endregion

		#region IsUnderline
		/// <summary>
		/// Gets or sets if font is underline.
		/// </summary>
		/// <value><c>true</c> if this instance is underline; otherwise, <c>false</c>.</value>
		public bool IsUnderline{
			get{ return isUnderline;}
			set{ isUnderline = value;modifiedProperties[UnderlineFlag] = true;}
		}
		#endregion

		#region IsPropertySet
		internal bool IsPropertySet( FontProperty property) {
			return modifiedProperties[1 << (int) property];
		}
		#endregion

		#endregion

	} // end Font
}
