/*
 * An XML part whose elements are built through a static, namespace-keyed constructor registry,
 * with helpers that fill in its root node. The static constructor computes two strings: uvl serves
 * as the namespace for the registry, created elements and the root, and uvm serves as an attribute
 * value. It then maps several PresetShapeBinding.EffectNames entries to PresetShapeBinding. The
 * base XmlPart obtains that registry through the protected override. WriteDocument builds the
 * declaration and root, and SetValue writes one value per CellKind, reusing a cached element or
 * creating a child of the node returned by hs().
 */
using System;
using System.Xml;

#pragma warning disable CS1591

internal partial class CellTextPart : XmlPart
{
	public CellTextPart( PresentationPackage package): base( package)
	{
	}

	static CellTextPart()
	{
		int key = 3;
		CellTextPart.uvl = Spire.Presentation.Collections.AnimationEffectCollection.b( null, key);
		CellTextPart.uvm = Spire.Presentation.Collections.AnimationEffectCollection.b( null, key);
		// uvl must already be set here, since the registry is constructed with it.
		CellTextPart.uvk = new ElementConstructorRegistry( uvl);
		CellTextPart.uvk.RegisterDefault( PresetShapeBinding.EffectNames[ 0], typeof( PresetShapeBinding));
		CellTextPart.uvk.RegisterDefault( PresetShapeBinding.EffectNames[ 1], typeof( PresetShapeBinding));
		CellTextPart.uvk.RegisterDefault( PresetShapeBinding.EffectNames[ 2], typeof( PresetShapeBinding));
		CellTextPart.uvk.RegisterDefault( PresetShapeBinding.EffectNames[ 3], typeof( PresetShapeBinding));
		CellTextPart.uvk.RegisterDefault( PresetShapeBinding.EffectNames[ 4], typeof( PresetShapeBinding));
		CellTextPart.uvk.RegisterDefault( PresetShapeBinding.EffectNames[ 5], typeof( PresetShapeBinding));
		CellTextPart.uvk.RegisterDefault( PresetShapeBinding.EffectNames[ 6], typeof( PresetShapeBinding));
		// EffectNames index 7 is not registered here.
		CellTextPart.uvk.RegisterDefault( PresetShapeBinding.EffectNames[ 8], typeof( PresetShapeBinding));
	}

	override protected ElementConstructorRegistry __n5feceb66ffc86f38d952786c( )
	{
		return CellTextPart.uvk;
	}

	public void FillCells( )
	{
		int key = 9;
		ElementNode node = this.hs();
		string[] names = new string[ 10];
		names[ 0] = Spire.Presentation.Collections.AnimationEffectCollection.b( null, key);
		names[ 1] = Spire.Presentation.Collections.AnimationEffectCollection.b( null, key);
		names[ 2] = Spire.Presentation.Collections.AnimationEffectCollection.b( null, key);
		names[ 3] = Spire.Presentation.Collections.AnimationEffectCollection.b( null, key);
		names[ 4] = Spire.Presentation.Collections.AnimationEffectCollection.b( null, key);
		names[ 5] = Spire.Presentation.Collections.AnimationEffectCollection.b( null, key);
		names[ 6] = Spire.Presentation.Collections.AnimationEffectCollection.b( null, key);
		names[ 7] = Spire.Presentation.Collections.AnimationEffectCollection.b( null, key);
		names[ 8] = Spire.Presentation.Collections.AnimationEffectCollection.b( null, key);
		names[ 9] = Spire.Presentation.Collections.AnimationEffectCollection.b( null, key);
		// Hands ten names, together with the namespace uvl, to the root node's bbg.
		node.bbg( names, CellTextPart.uvl);
	}

	public void SetValue( CellTextPart.CellKind kind, object value)
	{
		int key = 10;
		ElementNode node = this.hs();
		// A kind with no case here changes nothing.
		switch (kind)
		{
		case CellTextPart.CellKind.Primary:
			// String kinds share one rule. An existing element is overwritten even with an empty
			// string, but a missing one is created only for a non-empty value, so empty input adds
			// no element. A non-string value throws InvalidCastException.
			if (uvc != null)
			{
				uvc.InnerText = (string)value;
			}
			else if ((string)value != "")
			{
				node.__n7902699be42c8a8e46fbbb45(Spire.Presentation.Collections.AnimationEffectCollection.b( null, key), uvl).InnerText = (string)value;
			}
			break;
		case CellTextPart.CellKind.Secondary:
			if (uvd != null)
			{
				uvd.InnerText = (string)value;
			}
			else if ((string)value != "")
			{
				node.__n7902699be42c8a8e46fbbb45(Spire.Presentation.Collections.AnimationEffectCollection.b( null, key), uvl).InnerText = (string)value;
			}
			break;
		case CellTextPart.CellKind.PermittedTimeYYYY:
			if (uve != null)
			{
				uve.InnerText = (string)value;
			}
			else if ((string)value != "")
			{
				node.__n7902699be42c8a8e46fbbb45(Spire.Presentation.Collections.AnimationEffectCollection.b( null, key), uvl).InnerText = (string)value;
			}
			break;
		case CellTextPart.CellKind.PermittedTimeMM:
			if (uvf != null)
			{
				uvf.InnerText = (string)value;
			}
			else if ((string)value != "")
			{
				node.__n7902699be42c8a8e46fbbb45(Spire.Presentation.Collections.AnimationEffectCollection.b( null, key), uvl).InnerText = (string)value;
			}
			break;
		case CellTextPart.CellKind.PermittedTimeDD:
			if (uvg != null)
			{
				// value must be a bool, which picks one of two strings. Unlike the string kinds, a
				// missing element is always created.
				uvg.InnerText = ((bool)value) ? Spire.Presentation.Collections.AnimationEffectCollection.b( null, key) : Spire.Presentation.Collections.AnimationEffectCollection.b( null, key);
			}
			else
			{
				node.__n7902699be42c8a8e46fbbb45(Spire.Presentation.Collections.AnimationEffectCollection.b( null, key), uvl).InnerText = ((bool)value) ? Spire.Presentation.Collections.AnimationEffectCollection.b( null, key) : Spire.Presentation.Collections.AnimationEffectCollection.b( null, key);
			}
			break;
		case CellTextPart.CellKind.PermittedTimeHH:
			if (uvh != null)
			{
				uvh.InnerText = (string)value;
			}
			else if ((string)value != "")
			{
				node.__n7902699be42c8a8e46fbbb45(Spire.Presentation.Collections.AnimationEffectCollection.b( null, key), uvl).InnerText = (string)value;
			}
			break;
		case CellTextPart.CellKind.PermittedTimeFlag:
			if (uvi != null)
			{
				// value must be a TimeSpan. An existing element gets TotalMinutes as a double, so
				// 90.5 minutes gives "90.5".
				System.TimeSpan span = (System.TimeSpan)value;
				uvi.InnerText = span.TotalMinutes.ToString();
			}
			else
			{
				System.TimeSpan span = (System.TimeSpan)value;
				// A new element gets whole minutes, with negatives raised to zero: 90.5 minutes
				// gives "90", and -5 minutes gives "0".
				int minutes = (int)span.TotalMinutes;
				node.__n7902699be42c8a8e46fbbb45(Spire.Presentation.Collections.AnimationEffectCollection.b( null, key), uvl).InnerText = (minutes >= 0 ? minutes : 0).ToString();
			}
			break;
		case CellTextPart.CellKind.AIType:
			if (uvj != null)
			{
				uvj.InnerText = (string)value;
			}
			else if ((string)value != "")
			{
				node.__n7902699be42c8a8e46fbbb45(Spire.Presentation.Collections.AnimationEffectCollection.b( null, key), uvl).InnerText = (string)value;
			}
			break;
		}
	}

	internal void WriteDocument( )
	{
		int key = 10;
		// InsertBefore with a null reference node appends, so the declaration is added first and
		// ends up ahead of the root added next.
		this.InsertBefore( this.CreateXmlDeclaration( Spire.Presentation.Collections.AnimationEffectCollection.b( null, key), Spire.Presentation.Collections.AnimationEffectCollection.b( null, key), Spire.Presentation.Collections.AnimationEffectCollection.b( null, key)), null);
		// The root has an empty prefix and sits in namespace uvl, the same namespace the registry
		// is keyed on.
		System.Xml.XmlElement root = this.hp().CreateElement( "", Spire.Presentation.Collections.AnimationEffectCollection.b( null, key), CellTextPart.uvl, this);
		this.InsertBefore( root, null);
		// The attribute value is uvm, the second string computed in the static constructor.
		root.SetAttribute( Spire.Presentation.Collections.AnimationEffectCollection.b( null, key), CellTextPart.uvm);
	}
}

#pragma warning restore CS1591
