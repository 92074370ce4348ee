/*
 * Holds one of two fill descriptions read from an XML element: a FillFormat, or a ColorFormat with
 * a numeric offset, with Mode recording which one is active. LoadFromNode resets the state and
 * fills one member. SaveToNode writes back whichever member Mode selects. ResolveFill returns the
 * fill directly, or asks the theme to build one from the colour and SignedOffset.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;

internal class FillSettings
{
	internal FillKind3 Mode;
	internal FillFormat Fill;
	internal ColorFormat Color;
	/// <summary>
	/// Stored unsigned as read from the attribute; SignedOffset turns it into the value used when
	/// resolving the colour.
	/// </summary>
	internal uint RawOffset;
	private static readonly string[] NodeNames;

	static FillSettings()
	{
		NodeNames = new string[] { TextLineFormatCollection.b( "", 5 ), TextLineFormatCollection.b( "", 5 ) };
	}

	internal FillSettings( IActiveSlide slide )
	{
		Fill = new FillFormat( slide );
		Color = new ColorFormat( slide );
	}

	/// <summary>
	/// Values up to 1000 pass through unchanged, while larger values become the negative of their
	/// remainder, so 1250 gives -250 and 2000 gives 0.
	/// </summary>
	internal short SignedOffset
	{
		get
		{
			if ( RawOffset > 1000u )
				return (short)( -(long)( RawOffset % 1000u ) );
			return (short)RawOffset;
		}
	}

	internal void LoadFromNode( XmlElementNode node )
	{
		XmlElementNode elem = node.ᜂ( NodeNames, TextLineFormatCollection.b( "", 18 ) );
		// Reset first, so a node without a matching child leaves Mode at None and the offset at 0,
		// and SaveToNode then writes nothing.
		RawOffset = 0;
		Mode = FillKind3.None;

		if ( elem == null )
			return;

		if ( elem.LocalName == TextLineFormatCollection.b( "", 18 ) )
		{
			Mode = FillKind3.Fill;
			Fill.ᜁ( elem );
			return;
		}

		if ( elem.LocalName == TextLineFormatCollection.b( "", 18 ) )
		{
			Mode = FillKind3.Color;
			Color.ᜀ( elem, false );
			RawOffset = (uint)elem.ᜀ( TextLineFormatCollection.b( "", 18 ), "", 0L );
		}
	}

	internal void SaveToNode( XmlElementNode node )
	{
		// Mode None matches neither case, so no child element is created.
		switch ( Mode )
		{
			case FillKind3.Fill:
				Fill.ᜂ( node.ᜇ( TextLineFormatCollection.b( "", 9 ), TextLineFormatCollection.b( "", 9 ) ) );
				break;

			case FillKind3.Color:
				XmlElementNode elem = node.ᜇ( TextLineFormatCollection.b( "", 9 ), TextLineFormatCollection.b( "", 9 ) );
				Color.ᜀ( elem, (string)null, false );
				elem.ᜁ( TextLineFormatCollection.b( "", 9 ), "", (long)RawOffset );
				break;
		}
	}

	internal BindingBase ResolveFill( ActiveSlide slide, Theme theme )
	{
		switch ( Mode )
		{
			case FillKind3.Fill:
				return Fill;
			case FillKind3.Color:
				return theme.ᜁ( slide, SignedOffset, Color );
			default:
				return null;
		}
	}
}
