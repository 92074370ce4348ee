/*
 * Loads and saves a layout node's attributes on an XML element, and the constructor loads at once.
 * Three float attributes share one text encoding: "f" stands for positive infinity and "h" for
 * NaN, which is also what a missing attribute yields. Any other text is parsed as a number. Save
 * writes the same encoding back. The enum fields go through static StringEnumMap name tables, with
 * -1 as the default in both directions, so a value that was read can be written back unchanged.
 */
using System;
using System.Xml;

internal class DiagramLayoutNode: ElementBase
{
	/// <summary>
	/// Built once by the static constructor and shared by every node; Load and Save must use the
	/// same table for a field, or names and values will not round-trip.
	/// </summary>
	private static readonly StringEnumMap ChildPreferenceNames;
	private static readonly StringEnumMap ConstraintNames;
	private static readonly StringEnumMap AxisNames;

	static DiagramLayoutNode()
	{
		ChildPreferenceNames = new StringEnumMap( "positionX", "positionY",
			"sizeX", "sizeY",
			"scaleX", "scaleY",
			"shiftX", "shiftY",
			"rotation", "lowerLeftRotation" );
		ConstraintNames = new StringEnumMap( "w", "h", "connDist", "dist",
			"wArH", "hArH", "wArV", "r", "t", "h", "w", "userA", "userB", "userC", "userD",
			"userE", "userF", "userG", "userH", "userJ", "userK", "userL", "userS", "secVal",
			"stemThick", "makeBranch", "addLedg", "addLedgChOrder", "bw2", "bw3", "bw4", "h2",
			"h3", "h4", "w2", "w3", "w4", "h ****Unofficial Constraints****", "sp", "lMarg",
			"rMarg", "tMarg", "bMarg", "pyraamid1secval", "diam", "begX", "begY", "endX", "endY",
			"len", "xOff", "yOff", "depMax", "ar", "l", "ss", "whp", "diamX", "diamY", "col", "colSp",
			"colDir", "inPos", "sibSp" );
		AxisNames = new StringEnumMap( "ptType", "elementType", "cxnType" );
	}


	/// <summary>
	/// NaN means "h" and positive infinity means "f". Otherwise it holds the parsed number.
	/// </summary>
	internal float VerticalValue;
	internal AxisType Axis;
	internal ChildPreferenceType ChildPreference;
	internal ConstraintType Constraint;

	internal DiagramLayoutNode( XmlElementNode element )
	{
		Load( element );
	}

	/// <summary>
	/// These start as NaN, the same value a missing attribute gives, but the constructor's Load
	/// call sets them anyway.
	/// </summary>
	internal float HorizontalValue = float.NaN;
	internal float BulletTopValue = float.NaN;
	internal string PictureId = "";

	internal override void Load( XmlElementNode element )
	{
		string Is;
		Is = element.ReadString( "vati", "", "h" );
		switch ( Is.ToLower() )
		{
			case "f": VerticalValue = float.PositiveInfinity; break;
			case "h": VerticalValue = float.NaN; break;
			default : VerticalValue = (float)XmlConvert.ToDouble( Is ); break;
		}

		Is = element.ReadString( "hvat", "", "h" );
		switch ( Is.ToLower() )
		{
			case "f": HorizontalValue = float.PositiveInfinity; break;
			case "h": HorizontalValue = float.NaN; break;
			default : HorizontalValue = (float)XmlConvert.ToDouble( Is ); break;
		}

		Is = element.ReadString( "bulZTop", "", "h" );
		switch ( Is.ToLower() )
		{
			case "f": BulletTopValue = float.PositiveInfinity; break;
			case "h": BulletTopValue = float.NaN; break;
			default : BulletTopValue = (float)XmlConvert.ToDouble( Is ); break;
		}

		// -1 is the value used when the attribute is absent, and Save passes the same -1 as its
		// default.
		Axis = (AxisType)element.ReadEnum( AxisNames, "axis", "", -1 );
		PictureId = element.ReadString( "r:pict", "", "" );
		ChildPreference = (ChildPreferenceType)element.ReadEnum( ChildPreferenceNames, "chPref", "", -1 );
		Constraint = (ConstraintType)element.ReadEnum( ConstraintNames, "constrLst", "", -1 );
	} // Load

	internal override void Save( XmlElementNode element )
	{
		// NaN is written as "h", so Save always sets this attribute, even when Load found none.
		// Positive infinity is written as "f", and any other value goes to WriteFloat.
		if ( !float.IsNaN( VerticalValue ) )
		{
			if ( float.IsPositiveInfinity( VerticalValue ) )
				element.SetAttribute( "vati", "f" );
			else
				element.WriteFloat( "vati", "", VerticalValue, float.NaN );
		}
		else
			element.SetAttribute( "vati", "h" );

		if ( !float.IsNaN( HorizontalValue ) )
		{
			if ( float.IsPositiveInfinity( HorizontalValue ) )
				element.SetAttribute( "hvat", "f" );
			else
				element.WriteFloat( "hvat", "", HorizontalValue, float.NaN );
		}
		else
			element.SetAttribute( "hvat", "h" );

		if ( !float.IsNaN( BulletTopValue ) )
		{
			if ( float.IsPositiveInfinity( BulletTopValue ) )
				element.SetAttribute( "bulZTop", "f" );
			else
				element.WriteFloat( "bulZTop", "", BulletTopValue, float.NaN );
		}
		else
			element.SetAttribute( "bulZTop", "h" );

		// These use the same tables and the same -1 defaults as Load.
		element.WriteEnum( AxisNames, "axis", "", (int)Axis, -1 );
		element.WriteString( "r:pict", "", PictureId, "" );
		element.WriteEnum( ChildPreferenceNames, "chPref", "", (int)ChildPreference, -1 );
		element.WriteEnum( ConstraintNames, "constrLst", "", (int)Constraint, -1 );
	}
}
