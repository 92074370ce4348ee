/*
 * Models a connector shape whose shape type must be one of ten line or connector types. It loads
 * from an XML element or from a legacy binary record. After all shapes exist, the start and end
 * shape ids it stores are resolved through an id-to-shape dictionary. Removal events clear those
 * links, and saving rebuilds the element, writing a connection only for an endpoint that still has
 * a shape.
 */
using System;
using System.Collections;
using Spire.Presentation;
using Spire.Presentation.Drawing;
using Spire.Presentation.Collections;

internal class ConnectorShape : AutoShapeEntry
{

	internal Spire.Presentation.Shape StartShape;

	internal Spire.Presentation.Shape EndShape;

	internal int StartSiteIndex;

	internal int EndSiteIndex;

	/// <summary>
	/// Built once in the static constructor from the ten types below; the ShapeType setter checks
	/// membership here.
	/// </summary>
	internal static readonly System.Collections.IDictionary ConnectorTypes;

	private Spire.Presentation.ConnectorLocking connectorLocking = new Spire.Presentation.ConnectorLocking();

	/// <summary>
	/// Three separate extension lists keep extension entries found under the locking, properties
	/// and shape elements so that each is written back at the same level.
	/// </summary>
	private Spire.Presentation.Drawing.ExtensionList lockingExtensions = new Spire.Presentation.Drawing.ExtensionList();

	private Spire.Presentation.Drawing.ExtensionList propertiesExtensions = new Spire.Presentation.Drawing.ExtensionList();

	private Spire.Presentation.Drawing.ExtensionList shapeExtensions = new Spire.Presentation.Drawing.ExtensionList();

	static ConnectorShape()
	{
		Spire.Presentation.ShapeType[] types = new Spire.Presentation.ShapeType[]
		{
			Spire.Presentation.ShapeType.Line,
			Spire.Presentation.ShapeType.StraightConnector1,
			Spire.Presentation.ShapeType.BentConnector2,
			Spire.Presentation.ShapeType.BentConnector3,
			Spire.Presentation.ShapeType.BentConnector4,
			Spire.Presentation.ShapeType.BentConnector5,
			Spire.Presentation.ShapeType.CurvedConnector2,
			Spire.Presentation.ShapeType.CurvedConnector3,
			Spire.Presentation.ShapeType.CurvedConnector4,
			Spire.Presentation.ShapeType.CurvedConnector5
		};
		ConnectorTypes = AutoShapeEntry.CreateLookup(types);
	}

	internal ConnectorShape(Spire.Presentation.ActiveSlide slide)
		: base(slide)
	{
	}

	public Spire.Presentation.ConnectorLocking GetConnectorLocking()
	{
		return connectorLocking;
	}

	public override Spire.Presentation.ShapeType ShapeType
	{
		get
		{
			return base.ShapeType;
		}
		set
		{
			int key = 9;
			// Any type not in ConnectorTypes raises DocumentEditException with the rejected value
			// appended, and the stored type stays unchanged.
			if (!ConnectorTypes.Contains(value))
			{
				throw new DocumentEditException(AnimationEffectCollection.b("蓎蕐蚒蒔虖蘘蒚萜蒀茺蒨薰", key) + value);
			}
			base.ShapeType = value;
		}
	}

	internal ConnectorShape(Spire.Presentation.ActiveSlide slide, TimingNodeWriter node)
		: base(slide)
	{
		int key = 9;
		string text = AnimationEffectCollection.b("蛎蚐蒒蘔虖蒘蓚蒜萀藺蒈蒰螨蘼蚾虺蚰螄蕺蒀蒺蓔蚺蚇蚕蓾虔蒬蒂蓊", key);
		string text2 = AnimationEffectCollection.b("蛎虐蒜蕔虖蒘蓚蒜萀蒺蚔蚬虲蓒蒀虈蚸蚰螄蕺蒀蒺蓔蚺蚇蚕蓾虔蒬蒂蓊", key);
		// The source element is kept so later saving can reuse and rewrite it.
		base.SourceElement = node;
		ExtensionElement properties = node.EffectChild();
		ElementNode child = properties.GetChild(AnimationEffectCollection.b("蛠蚘蒘虀虖藶蓞茾蓢", key), text2);
		// With no matching child the transform starts from defaults instead of failing.
		if (child == null)
		{
			base.Transform = new FillProperties();
		}
		else
		{
			base.Transform = new FillProperties(child);
		}
		base.Geometry = new AnimationEffectTables();
		base.Geometry.LoadParameters(properties);
		base.Fill = new Spire.Presentation.Drawing.FillFormat(this);
		base.Fill.Load(properties);
		child = properties.GetChild(AnimationEffectCollection.b("蛠蚘蒘虀虖藶蓞茾蓢", key), text2);
		// Outline is loaded only when its child exists; otherwise it keeps the state the base
		// class gave it.
		if (child != null)
		{
			base.Outline.Load(child);
		}
		base.Effects.Load(properties);
		base.ThreeDFormat.Load(properties);
		propertiesExtensions.Load(properties, text2);
		AnimationEffectWriter nonVisual = node.DurationChild();
		LoadNonVisualProperties(nonVisual);
		// Locking and its extensions are read under the non-visual properties, which
		// LoadNonVisualProperties has just processed.
		ElementNode locking = nonVisual.GetChild(AnimationEffectCollection.b("蛠蚘蒘虀虖藶蓞茾蓢", key), text);
		connectorLocking.Load(locking, AnimationEffectCollection.b("蛠蚘蒘虀虖藶蓞茾蓢", key), text2);
		Style = Spire.Presentation.ShapeStyle.Load(this, node, AnimationEffectCollection.b("蛠蚘蒘虀虖藶蓞茾蓢", key), text);
		lockingExtensions.Load(locking);
		shapeExtensions.Load(base.SourceElement);
	}

	internal ConnectorShape(Spire.Presentation.ShapeCollection shapes, SlideTiming record, Spire.Presentation.ActiveSlide.LegacyContext context)
		: base(shapes, record, context)
	{
		int key = 12;
		Geometry = new AnimationEffectTables();
		// The legacy shape code is mapped to a ShapeType, which sets up the geometry and its
		// adjust array before the loop below.
		Spire.Presentation.ShapeType shapeType = ShapeGeometryMaps.GetShapeType((int)record.GetTimeline().GetShapeCode());
		Geometry.SetShapeType(shapeType);
		Fill.LoadLegacy(record, context);
		Spire.Presentation.Drawing.GraphicFrame frame = Frame;
		// The last flag is true when exactly one of the horizontal and vertical flips is set,
		// because XOR cancels when both are flipped.
		Outline.LoadLegacy(record, context, true, LineJoinType.Miter, frame.IsFlipX ^ frame.IsFlipY);
		if (Geometry.Adjusts == null)
		{
			return;
		}
		for (int index = 0; index < Geometry.Adjusts.Length; index++)
		{
			// Adjust values come from slide properties at consecutive indices starting at 327, one
			// per adjust slot.
			FlagRecord adjustRecord = record.GetSlide().GetProperties()[index + 327] as FlagRecord;
			Spire.Presentation.ShapeAdjust shapeAdjust = Geometry.Adjusts[index];
			if (adjustRecord == null)
			{
				// With no record, an empty slot gets a generated name and a value of 0, and an
				// existing adjust is left as it was.
				if (shapeAdjust == null)
				{
					Geometry.Adjusts[index] = new Spire.Presentation.ShapeAdjust(AnimationEffectCollection.b("蕮蕲蕠蚡蕤蘮蕲蕮蕫蕫", key) + index, 0L);
				}
				continue;
			}
			string text;
			if (shapeAdjust != null)
			{
				text = shapeAdjust.Name;
			}
			else
			{
				text = AnimationEffectCollection.b("蕮蕲蕠蚡蕤蘮蕲蕮蕫蕫", key) + index;
			}
			// The flag value is rescaled and truncated to int; for example, 10800 gives 10800 /
			// 21600 × 100000 = 50000, and 5400 gives 25000.
			Geometry.Adjusts[index] = new Spire.Presentation.ShapeAdjust(text, (long)(int)((int)adjustRecord.Flags() / 21600.0 * 100000.0));
		}
	}

	internal override void PresentationLoaded(System.Collections.IDictionary shapesById)
	{
		int key = 2;
		string nsuRI = NonVisualPropElement.NamespaceURI;
		string text = AnimationEffectCollection.b("蟌蝤螨蛊螐蟟螜蛄", key);
		ElementNode spr = NonVisualPropElement.GetChild(AnimationEffectCollection.b("蟌蝤螨蛊螐蟟螜蛄", key), nsuRI);
		ElementNode spr2 = spr.GetChild(AnimationEffectCollection.b("蟌蝤螨蛊螐蟟螜蛄", key), text);
		if (spr2 != null)
		{
			// The id is cast to uint, and the dictionary lookup below uses that boxed uint as its
			// key, so the map must be keyed by uint values to find the shape.
			uint startId = (uint)spr2.GetLongAttribute(AnimationEffectCollection.b("蟌蝤螨蛊螐蟟螜蛄", key), "", 0L);
			StartShape = (Spire.Presentation.Shape)shapesById[startId];
			if (StartShape != null)
			{
				// Subscribing means removing the target shape clears this link, so a later save
				// writes no connection to a missing shape.
				StartShape.m_shapeRemoved += OnStartShapeRemoved;
				StartSiteIndex = spr2.GetIntAttribute(AnimationEffectCollection.b("蟌蝤螨蛊螐蟟螜蛄", key), "", 0);
			}
		}
		spr2 = spr.GetChild(AnimationEffectCollection.b("蟌蝤螨蛊螐蟟螜蛄", key), text);
		if (spr2 != null)
		{
			uint endId = (uint)spr2.GetLongAttribute(AnimationEffectCollection.b("蟌蝤螨蛊螐蟟螜蛄", key), "", 0L);
			EndShape = (Spire.Presentation.Shape)shapesById[endId];
			if (EndShape != null)
			{
				EndShape.m_shapeRemoved += OnEndShapeRemoved;
				EndSiteIndex = spr2.GetIntAttribute(AnimationEffectCollection.b("蟌蝤螨蛊螐蟟螜蛄", key), "", 0);
			}
		}
		base.PresentationLoaded(shapesById);
	}

	internal override void Ppt2003AfterLoad(Spire.Presentation.ActiveSlide.LegacyContext context, System.Collections.IDictionary shapesById)
	{
		base.Ppt2003AfterLoad(context, shapesById);
		// Connection data in the legacy format is kept in a separate solver container; without it
		// the connector keeps no endpoints.
		DefaultPreset solver = context.Drawing.GetContainer().FindChild(ElementCode.SolverContainer) as DefaultPreset;
		if (solver == null)
		{
			return;
		}
		foreach (RecordBase2 item in solver.GetItems())
		{
			BoundsRecord2 rule = item as BoundsRecord2;
			// Only the first record whose Height matches this connector's ShapeId is used; the
			// break below stops the search.
			if (rule == null || rule.Height() != (long)ShapeId)
			{
				continue;
			}
			// A negative Top leaves the start unconnected; otherwise Top is the start shape id and
			// Depth is its site index.
			if (rule.Top() >= 0)
			{
				StartShape = (Spire.Presentation.Shape)shapesById[(uint)rule.Top()];
				if (StartShape != null)
				{
					StartSiteIndex = rule.Depth();
				}
			}
			// Likewise, Width is the end shape id and Order is its site index.
			if (rule.Width() >= 0)
			{
				EndShape = (Spire.Presentation.Shape)shapesById[(uint)rule.Width()];
				if (EndShape != null)
				{
					EndSiteIndex = rule.Order();
				}
			}
			break;
		}
	}

	internal void OnStartShapeRemoved(Spire.Presentation.Shape shape)
	{
		StartShape = null;
		// Resetting the site index stops a stale index from being reused if a new start shape is
		// assigned later.
		StartSiteIndex = 0;
	}

	internal void OnEndShapeRemoved(Spire.Presentation.Shape shape)
	{
		EndShape = null;
		EndSiteIndex = 0;
	}

	internal override void PptxPrepareForSaving(PropertyBag context)
	{
		int key = 19;
		// A connector created in code has no element yet, so one is created here along with its
		// non-visual properties before the common rebuild.
		if (base.SourceElement == null)
		{
			base.SourceElement = Container.Owner.SourceElement.AddChild(AnimationEffectCollection.b("穒穔穊稔瘀瘐瘔瘂瘈竜竰", key), AnimationEffectCollection.b("穒穔穊稔瘀瘐瘔瘂瘈竜竰", key));
			CreateNonVisualProperties(AnimationEffectCollection.b("穒穔穊稔瘀瘐瘔瘂瘈竜竰", key), AnimationEffectCollection.b("穒穔穊稔瘀瘐瘔瘂瘈竜竰", key));
		}
		string nsuRI = NonVisualPropElement.NamespaceURI;
		string text = AnimationEffectCollection.b("穒穔穊稔瘀瘐瘔瘂瘈竜竰", key);
		ExtensionElement spr = ((TimingNodeWriter)base.SourceElement).EffectChild();
		// The properties element is cleared and then rewritten in a set order: transform,
		// geometry, fill, outline, effects, 3D, extensions.
		spr.RemoveAll();
		Transform.Save(spr, AnimationEffectCollection.b("穒穔穊稔瘀瘐瘔瘂瘈竜竰", key));
		Geometry.SaveGeometry(spr);
		Fill.Save(spr);
		Outline.Save(spr, AnimationEffectCollection.b("穒穔穊稔瘀瘐瘔瘂瘈竜竰", key));
		Effects.Save(spr);
		ThreeDFormat.Save(spr, true);
		propertiesExtensions.Save(spr);
		// The shape element is emptied and then refilled, with the non-visual properties first,
		// the properties next, then style, then extensions.
		base.SourceElement.RemoveAll();
		base.SourceElement.AppendChild(NonVisualPropElement);
		ElementNode spr2 = NonVisualPropElement.GetChild(AnimationEffectCollection.b("穒穔穊稔瘀瘐瘔瘂瘈竜竰", key), nsuRI);
		spr2.RemoveAll();
		connectorLocking.Save(spr2, AnimationEffectCollection.b("穒穔穊稔瘀瘐瘔瘂瘈竜竰", key), text);
		// An endpoint is written only while its shape is set, with the shape id and the site
		// index; removed or unresolved endpoints produce no child.
		if (StartShape != null)
		{
			ElementNode spr3 = spr2.AddChild(AnimationEffectCollection.b("穒穔穊稔瘀瘐瘔瘂瘈竜竰", key), text);
			spr3.SetLongAttribute(AnimationEffectCollection.b("穒穔穊稔瘀瘐瘔瘂瘈竜竰", key), "", (long)StartShape.ShapeId);
			spr3.SetIntAttribute(AnimationEffectCollection.b("穒穔穊稔瘀瘐瘔瘂瘈竜竰", key), "", StartSiteIndex);
		}
		if (EndShape != null)
		{
			ElementNode spr4 = spr2.AddChild(AnimationEffectCollection.b("穒穔穊稔瘀瘐瘔瘂瘈竜竰", key), text);
			spr4.SetLongAttribute(AnimationEffectCollection.b("穒穔穊稔瘀瘐瘔瘂瘈竜竰", key), "", (long)EndShape.ShapeId);
			spr4.SetIntAttribute(AnimationEffectCollection.b("穒穔穊稔瘀瘐瘔瘂瘈竜竰", key), "", EndSiteIndex);
		}
		lockingExtensions.Save(spr2);
		base.SourceElement.AppendChild(spr);
		if (Style != null)
		{
			Style.Save(base.SourceElement, AnimationEffectCollection.b("穒穔穊稔瘀瘐瘔瘂瘈竜竰", key), nsuRI);
		}
		shapeExtensions.Save(base.SourceElement);
		// The base class is called last, after this element's children are in their final order.
		base.PptxPrepareForSaving(context);
	}
}
