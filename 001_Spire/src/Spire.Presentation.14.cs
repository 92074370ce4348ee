/*
 * Converts one element to and from a small object: the constructor reads a nested options element
 * into Links, keeps one other recognised child as is, and reads an enumerated Mode and a float
 * Rotation. Save writes the same pieces back under a new element, passing None and NaN as
 * defaults, the same values the reader falls back to. ShapeAnchor holds a position, size and
 * angle.
 */
using System.Web;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Security;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

class SpreadsheetAttributes
{
	/// <summary>
	/// Stays NaN when the attribute is absent on read, and Save uses NaN as its default.
	/// </summary>
	internal float Rotation;

	/// <summary>
	/// None matches the default given to WriteEnumAttribute in Save.
	/// </summary>
	internal EffectKind4 Mode = EffectKind4.None;

	/// <summary>
	/// Found by FindOtherChild against AttributeNames; it is kept whole and re-appended by Save so
	/// it survives a round trip.
	/// </summary>
	internal ElementNode ChildElement;

	internal static readonly string[] AttributeNames;

	internal EffectOptions Links = new EffectOptions();

	internal static readonly NamedIndexList KnownAttributes;

	internal SpreadsheetAttributes()
	{
	}

	internal SpreadsheetAttributes(ElementNode node)
	{
		string name = "";
		this.Links.ReadElement(node.GetChildElement(name, node.NamespaceURI));
		this.ChildElement = node.FindOtherChild(SpreadsheetAttributes.AttributeNames, node.NamespaceURI);
		this.Mode = (EffectKind4)node.ReadEnumAttribute(SpreadsheetAttributes.KnownAttributes, name, "", (int)this.Mode);
		this.Rotation = AnimationTimingNode.ReadFloatAttribute(node, name, "", float.NaN);
	}

	/// <summary>
	/// Returns null when the parent has no such child, so callers must check before use.
	/// </summary>
	internal static SpreadsheetAttributes Load(ElementNode parent, string name, string namespaceUri)
	{
		ElementNode node = parent.GetChildElement(name, namespaceUri);
		if (node == null)
		{
			return null;
		}
		return new SpreadsheetAttributes(node);
	}

	internal void Save(ElementNode parent, string name, string namespaceUri)
	{
		ElementNode spr = parent.AppendElement(name, namespaceUri);
		// The kept child is appended ahead of the element that Links writes.
		if (this.ChildElement != null)
		{
			spr.AppendChild(this.ChildElement);
		}
		string a = "";
		this.Links.WriteElement(spr, a, namespaceUri);
		spr.WriteEnumAttribute(SpreadsheetAttributes.KnownAttributes, a, "", (int)this.Mode, (int)EffectKind4.None);
		AnimationTimingNode.WriteFloatAttribute(spr, a, "", this.Rotation, float.NaN);
	}

	/// <summary>
	/// KnownAttributes wraps eleven names used to turn Mode into an attribute value and back.
	/// </summary>
	static SpreadsheetAttributes()
	{
		string[] attributeNames = new string[2];
		attributeNames[0] = "";
		attributeNames[1] = "";
		SpreadsheetAttributes.AttributeNames = attributeNames;
		string[] knownNames = new string[11];
		knownNames[0] = "";
		knownNames[1] = "";
		knownNames[2] = "";
		knownNames[3] = "";
		knownNames[4] = "";
		knownNames[5] = "";
		knownNames[6] = "";
		knownNames[7] = "";
		knownNames[8] = "";
		knownNames[9] = "";
		knownNames[10] = "";
		SpreadsheetAttributes.KnownAttributes = new NamedIndexList(knownNames);
	}
}
/// <summary>
/// Immutable: all four fields are set only in the constructor and read through getter methods.
/// </summary>
sealed class ShapeAnchor
{
	private PointF origin;

	private float width;

	private float height;

	private float angle;

	public PointF Origin()
	{
		return this.origin;
	}

	public float Width()
	{
		return this.width;
	}

	public float Height()
	{
		return this.height;
	}

	public float Angle()
	{
		return this.angle;
	}

	public ShapeAnchor(float x, float y, float width, float height, float angle)
	{
		this.origin = new PointF(x, y);
		this.width = width;
		this.height = height;
		this.angle = angle;
	}
}
