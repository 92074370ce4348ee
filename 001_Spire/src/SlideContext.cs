/*
 * Groups the ShapeGroup3 given to the constructor with an empty untyped item list, an owning
 * behavior element and a replaceable active TextFrame2.
 */
using System.Xml.Serialization;
using Spire.Presentation.Packaging;
using Spire.Presentation.Drawing;
using Spire.Presentation.Collections;
using System.Collections;

internal class SlideContext
{
	internal System.Collections.ArrayList items;
	internal SlideContext(ShapeGroup3 A_0)
	{
		this.items = new System.Collections.ArrayList();
		this.shapeGroup = A_0;
	}
	internal AnimationBehaviorElement owner;
	internal TextFrame2 ActiveSlide
	{
		get
		{
			return this.activeSlide;
		}
		set
		{
			this.activeSlide = value;
		}
	}
	/// <summary>
	/// Starts as a TextFrame2 built with a null IActiveSlide, so reading ActiveSlide before any set
	/// returns this object rather than null.
	/// </summary>
	private TextFrame2 activeSlide = new TextFrame2((Spire.Presentation.IActiveSlide)null);
	private ShapeGroup3 shapeGroup;
}
