/*
 * Wraps a ShapeStyle with a fill colour, an optional StyleOptions object and an active flag,
 * exposed as properties. HasStyle reports whether a StyleOptions was assigned, and IsActive uses
 * that together with the fill colour.
 */
using System.CodeDom.Compiler;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Security.Cryptography;
using System.Web;
using System.Windows.Forms;
using System.Xml.Serialization;

internal partial class ShapeStyle2
{
    private ShapeStyle shapeStyle;

    private bool isActive;

    private StyleOptions styleOptions;

    /// <summary>
    /// Stays Color.Empty until FillColor is set, and IsActive passes this value to
    /// ColorHelper.afzt.
    /// </summary>
    private System.Drawing.Color fillColor = System.Drawing.Color.Empty;

    internal ShapeStyle2(ShapeStyle A_0)
    {
        this.shapeStyle = A_0;
    }

    public bool IsActive
    {
        get
        {
            // Reports active whenever the colour check passes and no Style was assigned;
            // otherwise isActive decides.
            if (ColorHelper.afzt(this.fillColor) && !this.HasStyle)
            {
                return true;
            }
            return this.isActive;
        }
        set
        {
            this.isActive = value;
        }
    }

    public System.Drawing.Color FillColor
    {
        get
        {
            return this.fillColor;
        }
        set
        {
            this.fillColor = value;
        }
    }

    public StyleOptions Style
    {
        get
        {
            if (this.styleOptions == null)
            {
                // Each read without an assigned object returns a new StyleOptions that is not
                // stored, so edits to it are lost and HasStyle stays false.
                return new StyleOptions();
            }
            return this.styleOptions;
        }
        set
        {
            this.styleOptions = value;
        }
    }

    public bool HasStyle
    {
        get
        {
            if (this.styleOptions == null)
            {
                return false;
            }
            return true;
        }
    }
}
