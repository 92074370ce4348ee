using System.Windows.Forms;
using System.Xml;
using System.Web.UI;
using System.Xml.Serialization;

/// <summary>
/// Shape element based on the auto fit element.
/// </summary>
internal class ShapeElementAdapter : AutoFitBase
{
    /// <summary>
    /// New instance of the ShapeElementAdapter class.
    /// </summary>
    public ShapeElementAdapter(XmlReader xmlReader)
        : base(xmlReader)
    {

    }

    /// <summary>
    /// New instance of the ShapeElementAdapter class.
    /// </summary>
    public ShapeElementAdapter()
        : base()
    {

    }

    /// <summary>
    /// Initializes the element; nothing to do.
    /// </summary>
    internal void Initialize()
    {
    }
}
