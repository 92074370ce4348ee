/*
 * Converts shape geometry between XML elements and arrays, storing each numeric field as a long
 * that holds either a literal number, an encoded reference to a named attribute, guide or
 * adjustment, or long.MaxValue for an empty value. ParseNumericValue encodes text using the
 * name-to-position map GuidPosList, and FormatNumericValue decodes values back to text using the
 * Attributes and Adjustments arrays. BuildShapeRecords seeds that map and the guide list that the
 * readers share. Each writer deletes its element when the array is null or empty; otherwise it
 * clears the element and rebuilds it.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Xml;
using System.Web.UI;
using System.Web.SessionState;
using Spire.Presentation;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;

internal partial class ShapeGeometry3
{
	internal void WriteStyleGroups(XmlElementNode setNode)
	{
		if (Edges == null)
			setNode.RemoveChildElement(DrawingNamespace, ListElementName);
		else
		{
			if( Edges.Length <= 0 )
			{
				setNode.RemoveChildElement(DrawingNamespace, ListElementName);
				return ;
			}
			// The element is cleared before children are appended, so entries from an earlier
			// write never remain.
			XmlElementNode style1 = setNode.GetOrAddChildElement(DrawingNamespace, ListElementName);
			style1.RemoveAll();
			AdjustEntry[] style2 = Edges;
			int style3 = 0;
			while( style3 < style2.Length )
			{
				AdjustEntry i = style2[ style3 ];
				XmlElementNode fillNode = style1.AppendChildElement( DrawingNamespace, ListElementName );
				// Every value goes through FormatNumericValue, so encoded references are written
				// back as names and long.MaxValue as an empty string.
				fillNode.SetAttributeValue( DrawingNamespace, NameAttributeName, FormatNumericValue( i.Left, Attributes, Adjustments ) );
				fillNode.SetAttributeValue( DrawingNamespace, NameAttributeName, FormatNumericValue( i.Bottom, Attributes, Adjustments ) );
				fillNode.SetAttributeValue( DrawingNamespace, NameAttributeName, FormatNumericValue( i.Top, Attributes, Adjustments ) );
				fillNode.SetAttributeValue( DrawingNamespace, NameAttributeName, FormatNumericValue( i.Start, Attributes, Adjustments ) );
				fillNode.SetAttributeValue( DrawingNamespace, NameAttributeName, FormatNumericValue( i.Right, Attributes, Adjustments ) );
				fillNode.SetAttributeValue( DrawingNamespace, NameAttributeName, FormatNumericValue( i.End, Attributes, Adjustments ) );
				XmlElementNode fillNode2 = fillNode.AppendChildElement( DrawingNamespace, ListElementName );
				fillNode2.SetAttributeValue( DrawingNamespace, NameAttributeName, FormatNumericValue( i.Extent.First, Attributes, Adjustments ) );
				fillNode2.SetAttributeValue( DrawingNamespace, NameAttributeName, FormatNumericValue( i.Extent.Second, Attributes, Adjustments ) );
				style3++;
			}
		}
	}
	internal static GuideDefinition[] ReadStyleNodes( XmlElementNode styleNode, IDictionary GuidPosList, ArrayList ppFillList)
	{
		// When no list element exists, the result is null rather than an empty array.
		if( (styleNode = styleNode.SelectChildElement( DrawingNamespace, ListElementName )) == null )
			return null;
		XmlElementNode[] srcCol = styleNode.SelectChildElements( DrawingNamespace, ListElementName );
		GuideDefinition[] res = new GuideDefinition[srcCol.Length];
		int cur = 0;
		foreach( XmlElementNode srcNode in srcCol )
		{
			XmlElementNode el = srcNode.SelectChildElement( DrawingNamespace, ListElementName );
			string nodeType = el.GetAttribute( DrawingNamespace, NameAttributeName );
			string nodeID = el.GetAttribute( DrawingNamespace, ValueAttributeName );
			string pos = srcNode.GetAttribute( DrawingNamespace, PositionAttributeName );
			// GuidPosList and ppFillList are passed on so that each definition can resolve names
			// through the shared map.
			res[ cur++ ] = new GuideDefinition( nodeType, nodeID, pos, GuidPosList, ppFillList );
		}
		return res;
	}
	internal void WriteStyleNodes(XmlElementNode setNode)
	{
		if (Guides == null)
			setNode.RemoveChildElement(DrawingNamespace, GroupElementName);
		else
		{
			if (Guides.Length <= 0)
			{
				setNode.RemoveChildElement(DrawingNamespace, GroupElementName);
				return;
			}
			XmlElementNode primNode = setNode.GetOrAddChildElement(DrawingNamespace, GroupElementName);
			primNode.RemoveAll();
			GuideDefinition[] resArr = Guides;
			foreach (GuideDefinition res in resArr)
			{
				XmlElementNode lnNode = primNode.AppendChildElement(DrawingNamespace, GroupElementName);
				XmlElementNode glnNode = lnNode.AppendChildElement(DrawingNamespace, GroupElementName);
				glnNode.SetAttributeValue(DrawingNamespace, NameAttributeName, FormatNumericValue(res.Range.First, Attributes, Adjustments));
				glnNode.SetAttributeValue(DrawingNamespace, NameAttributeName, FormatNumericValue(res.Range.Second, Attributes, Adjustments));
				lnNode.SetAttributeValue(DrawingNamespace, NameAttributeName, FormatNumericValue(res.Offset, Attributes, Adjustments));
			}
		}
	}
	/// <summary>
	/// Guides with IsGenerated set are left out. When ppFillList is null the count stays zero, so
	/// the element is removed and the second loop never runs.
	/// </summary>
	internal static void WriteShapeRecords(XmlElementNode setNode, GeometryGuide[] ppFillList, ShapeAdjust[] avLst)
	{
		int count = 0;
		int i;
		if( ppFillList != null )
		{
			for( i = 0; i < ppFillList.Length; i++ )
			{
				if( !ppFillList[ i ].IsGenerated )
					count++;
			}
		}
		if( count == 0 )
		{
			setNode.RemoveChildElement( DrawingNamespace, EntryElementName );
			return;
		}
		XmlElementNode lstNode = setNode.GetOrAddChildElement( DrawingNamespace, EntryElementName );
		lstNode.RemoveAll();
		for( i = 0; i < ppFillList.Length; i++ )
		{
			GeometryGuide res = ppFillList[ i ];
			if( res.IsGenerated )
				continue;
			XmlElementNode ahXYNode = lstNode.AppendChildElement( DrawingNamespace, EntryElementName );
			ahXYNode.SetAttributeValue( DrawingNamespace, NameAttributeName, res.GetName() );
			ahXYNode.SetAttributeValue( DrawingNamespace, FormulaAttributeName, res.GetFormula( ppFillList, avLst ) );
		}
	}
	internal static ArrayList BuildShapeRecords(XmlElementNode styleNode, IDictionary GuidPosList)
	{
		styleNode = styleNode.SelectChildElement( DrawingNamespace, ListElementName );
		int cur = 1;
		// Attribute names get positions -1, -2, … in order, which FormatNumericValue later decodes
		// as AttributeNames indexes.
		foreach( string name in AttributeNames )
		{
			GuidPosList[ name ] = -cur++;
		}
		if( styleNode == null )
			return new ArrayList();
		XmlElementNode[] srcCol = styleNode.SelectChildElements( DrawingNamespace, ListElementName );
		ArrayList res = new ArrayList( srcCol.Length );
		// The first pass registers every guide name before any GeometryGuide is built, so a
		// formula can name an entry that appears later in the list.
		foreach( XmlElementNode val in srcCol )
		{
			string nodeType = val.GetAttribute( DrawingNamespace, NameAttributeName );
			GuidPosList[ nodeType ] = -cur++;
			res.Add( null );
		}
		cur = 0;
		Hashtable usedNames = new Hashtable();
		foreach( XmlElementNode val in srcCol )
		{
			string ppFillID = val.GetAttribute( DrawingNamespace, NameAttributeName );
			GeometryGuide rlt = new GeometryGuide( ppFillID, val.GetAttributeOrDefault( DrawingNamespace, ValueAttributeName, DefaultFormula ), GuidPosList, res );
			res[ cur++ ] = rlt;
			// The final position for the entry at index k is -(k+12); for example, k = 0 gives
			// -12, which ParseNumericValue turns into -27273042329612 and FormatNumericValue maps
			// back to ppFillList[0].
			GuidPosList[ ppFillID ] = -( cur + 11 );
			if( usedNames.Contains( ppFillID ) )
			{
				int suffix = 0;
				string uniqueName = ppFillID;
				// Each retry formats the previous candidate again, so repeated collisions build on
				// the last generated name, not on the original.
				do
				{
					uniqueName = string.Format( UniqueNameFormat, uniqueName, suffix++ );
				}
				while( usedNames.Contains( uniqueName ) );
				rlt.Name = uniqueName;
			}
			usedNames[ rlt.Name ] = rlt.Name;
		}
		return res;
	}
	internal static long ParseNumericValue( string text, IDictionary GuidPosList, ArrayList ppFillList )
	{
		// An empty string maps to long.MaxValue, which FormatNumericValue writes back as "".
		if( text == "" )
			return long.MaxValue;
		int start = 0;
		int end = text.Length;
		while( start < end && text[ start ] == ' ' )
			start++;
		int sign = 1;
		if( text[ start ] == '-' )
		{
			start++;
			sign = -1;
			while( start < end && text[ start ] == ' ' )
				start++;
		}
		else if( text[ start ] == '+' )
		{
			start++;
			while( start < end && text[ start ] == ' ' )
				start++;
		}
		long number = 0;
		bool isNumber = true;
		while( start < end )
		{
			char ch = text[ start ];
			if( ch < '0' || ch > '9' )
			{
				isNumber = false;
				break;
			}
			number = number * 10 + ( ch - '0' );
			start++;
		}
		// Text made only of digits after an optional sign is a literal, e.g. " - 42" gives -42.
		if( isNumber )
			return sign * number;
		object position = GuidPosList[ text ];
		if( position == null )
		{
			// For text that is not a known name, a leading number becomes a multiplier (1 if
			// none), and trailing digits after a 'd' become a divisor. For example, "3wd4" yields
			// a generated guide for w times 3 divided by 4.
			if( number == 0 )
				number = 1;
			end--;
			long factor = 1;
			long divisor = 0;
			while( start < end && text[ end ] >= '0' && text[ end ] <= '9' )
			{
				divisor += ( text[ end-- ] - '0' ) * factor;
				factor *= 10;
			}
			// With no trailing digits, end is moved back to the string's end so that the whole
			// remainder is taken as the name.
			if( divisor == 0 )
			{
				end++;
				divisor = 1;
			}
			else if( end == start || text[ end ] != 'd' )
			{
				throw new DocumentReadException( string.Format( MalformedValueMessage, text ) );
			}
			string name = text.Substring( start, end - start );
			if( text == name )
				throw new DocumentReadException( string.Format( SelfReferenceMessage, text ) );
			// The slot is added and the text registered before the recursive parse, so the new
			// guide's position is fixed at -(Count+11).
			ppFillList.Add( null );
			object newPosition = -ppFillList.Count - 11;
			GuidPosList[ text ] = newPosition;
			position = newPosition;
			ppFillList[ ppFillList.Count - 1 ] = new GeometryGuide( text, EffectKind.MultiplyDivide, ParseNumericValue( name, GuidPosList, ppFillList ), sign * number, divisor, true );
		}
		// Non-negative positions encode above 27273042316900, and negative ones encode below
		// -27273042329600. Values between these bounds are plain numbers.
		int index = (int)position;
		if( index >= 0 )
			return 27273042316900L + index;
		return -27273042329600L + index;
	}
	internal static string FormatNumericValue( long value, GeometryGuide[] ppFillList, ShapeAdjust[] avLst )
	{
		if( value < -27273042329600L )
		{
			// Values from -27273042329601 down to -27273042329611 index AttributeNames from 0;
			// anything lower indexes ppFillList.
			if( value > -27273042329612L )
				return AttributeNames[ -27273042329601L - value ];
			return ppFillList[ -27273042329612L - value ].GetName();
		}
		if( value <= 27273042316900L )
			return XmlConvert.ToString( value );
		if( value == long.MaxValue )
			return "";
		// Values above the upper bound index avLst from one, so a position p reads avLst[p-1].
		return avLst[ value - 27273042316900L - 1L ].InternalName;
	}
	private static int ParseLeadingInt( string text )
	{
		int pos = 3;
		// The first three characters must match ValuePrefix exactly, with case counted.
		if( string.Compare( text, 0, ValuePrefix, 0, 3, false ) != 0 )
			throw new AppException( InvalidValueMessage );
		// Spaces and control characters after the prefix are skipped before the rest is parsed as
		// an Int32.
		while( pos < text.Length && text[ pos ] <= ' ' )
			pos++;
		return XmlConvert.ToInt32( text.Substring( pos, text.Length - pos ) );
	}
}
