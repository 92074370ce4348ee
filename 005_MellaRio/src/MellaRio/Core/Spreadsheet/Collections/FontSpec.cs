/*
 * Holds a font's name, size and style together with an ArrayList of related items. The fields are
 * set directly, and Items starts empty rather than null.
 */
#pragma warning disable
using System.Collections;
using System.Drawing;
#pragma warning restore
namespace MellaRio.Core.Spreadsheet.Collections
{
	using MellaRio.Core.Spreadsheet.Shape;
	/// <summary>
	/// Summary description for Font.
	/// </summary>
	internal class FontSpec
	{
        public FontSpec()
		{
		}

		internal string Name;
		internal int Size;
		internal FontStyle Style;
		internal ArrayList Items = new ArrayList();
	    
	}
}
