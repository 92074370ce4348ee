/*
 * Builds text formatting settings from a paragraph's attribute list, starting from normal stage
 * and spacing defaults and then overriding them attribute by attribute. Angle and rotation are
 * parsed as integers and reduced modulo 360. Each of the three style flags is set by matching one
 * literal value, and stage and spacing attributes are parsed and passed to the inherited Apply.
 */
using System;

internal class FormatSettings2 : TextStyleBase
{
    /// <summary>
    /// 360 marks an angle that was never set. A parsed angle is reduced modulo 360, so it lies
    /// between -359 and 359 and is never 360.
    /// </summary>
    private int angle = 360;
    private int rotation;
    private float horizontalScale = 100f;
    private float verticalScale = 100f;
    private float tracking;
    private float spacing;
    private float offset;
    private bool bold;
    private bool italic;
    private bool underline;

    public float Spacing()
    {
        return spacing;
    }

    public void Spacing( float value )
    {
        spacing = value;
    }

    public float Offset()
    {
        return offset;
    }

    public void Offset( float value )
    {
        offset = value;
    }

    public int Rotation()
    {
        return rotation;
    }

    public void Rotation( int value )
    {
        rotation = value;
    }

    public int Angle()
    {
        return angle;
    }

    public void Angle( int value )
    {
        angle = value;
    }

    public bool Bold()
    {
        return bold;
    }

    public bool Italic()
    {
        return italic;
    }

    public bool Underline()
    {
        return underline;
    }

    public float HorizontalScale()
    {
        return horizontalScale;
    }

    public void HorizontalScale( float value )
    {
        horizontalScale = value;
    }

    public float VerticalScale()
    {
        return verticalScale;
    }

    public void VerticalScale( float value )
    {
        verticalScale = value;
    }

    public float Tracking()
    {
        return tracking;
    }

    public void Tracking( float value )
    {
        tracking = value;
    }

    public FormatSettings2( Paragraph2 paragraph )
    {
        angle = 360;
        // The defaults are applied before the loop so that stage and spacing attributes found
        // later can replace them.
        this.Apply( Stage.Normal );
        this.Apply( LayoutSpacing.Normal );
        foreach( AttributeValue current in paragraph.Attributes() )
        {
            switch( current.Kind() )
            {
            case AttributeKind.Angle:
                // Convert.ToInt16 throws on text that is not a whole number within short range.
                // For example, "450" gives 90, while "-30" stays -30.
                angle = Convert.ToInt16( current.Value() ) % 360;
                break;
            case AttributeKind.Rotation:
                rotation = Convert.ToInt16( current.Value() ) % 360;
                break;
            case AttributeKind.Underline:
                // When an attribute kind repeats, the last one wins, and any value other than the
                // one literal clears the flag.
                underline = ( current.Value() == "L" );
                break;
            case AttributeKind.Stage:
                this.Apply( ParseStage( current.Value() ) );
                break;
            case AttributeKind.Bold:
                bold = ( current.Value() == "B" );
                break;
            case AttributeKind.Italic:
                italic = ( current.Value() == "R" );
                break;
            case AttributeKind.Spacing:
                this.Apply( ParseSpacing( current.Value() ) );
                break;
            }
        }
    }
}
