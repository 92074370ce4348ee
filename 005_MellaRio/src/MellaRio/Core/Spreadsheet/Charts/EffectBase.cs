/*
 * Base type for DrawingML effect elements, with two factories that choose the concrete effect
 * class. ReadEffect looks at a binary block's length and type byte, rewinds to the block start and
 * lets the chosen effect's ReadBinary parse the whole block. CreateFromXml picks a class by the
 * node's local name and loads it with LoadFromXml. Both return null for content they do not
 * recognize, and the virtual WriteOpenXml and ConvertElement do nothing unless a subclass
 * overrides them.
 */
global using EffectBase = MellaRio.Core.Spreadsheet.Charts.EffectBase;
using System.Xml;

namespace MellaRio.Core.Spreadsheet.Charts
{
	internal abstract class EffectBase : ChartElement
	{
		/// <summary>
		/// The default writes nothing, so an effect that does not override it is absent from
		/// XmlWriter output.
		/// </summary>
		internal virtual void WriteOpenXml(ref XmlWriter writer)
		{
		}

		internal virtual void ConvertElement(ref PacketBuffer source, ref PacketBuffer target, XmlElement element)
		{
		}

		internal EffectBase()
		{
		}

		internal EffectBase(string tagName) : base(tagName)
		{
		}

		/// <summary>
		/// A zero length returns null after consuming only the 4-byte length; otherwise the type
		/// byte is read and the reader moved back to start, so ReadBinary and SkipPrefixedBlock
		/// both see the block from its length field.
		/// </summary>
		internal static EffectBase ReadEffect(ref PacketBuffer reader)
		{
			long start = reader.GetReadPosition();
			long length = reader.ReadUInt32();
			bool isEmpty = length == 0L;
			EffectBase result;
			if (isEmpty)
			{
				result = null;
			}
			else
			{
				byte type = reader.ReadByte();
				EffectBase effect = null;
				reader.SeekRead(start);
				// Tag names carry the "a:" prefix; FillOverlay maps to SoftEdgeEffect2 and
				// OuterShadow to OuterShadowEffect2, the same classes CreateFromXml picks for
				// fillOverlay and outerShdw.
				switch ((EffectType2)type)
				{
				case EffectType2.OuterShadow:
					effect = new OuterShadowEffect2("a:outerShdw");
					break;
				case EffectType2.Glow:
					effect = new GlowEffect("a:glow");
					break;
				// The Duotone type is read into OuterShadowEffect under the "a:duotone" tag, and
				// CreateFromXml pairs "duotone" with the same class.
				case EffectType2.Duotone:
					effect = new OuterShadowEffect("a:duotone");
					break;
				case EffectType2.Transform:
					effect = new TransformEffect("a:xfrm");
					break;
				case EffectType2.Blur:
					effect = new BlurEffect("a:blur");
					break;
				case EffectType2.PresetShadow:
					effect = new PresetShadowEffect("a:prstShdw");
					break;
				case EffectType2.InnerShadow:
					effect = new InnerShadowEffect("a:innerShdw");
					break;
				case EffectType2.Reflection:
					effect = new ReflectionEffect("a:reflection");
					break;
				case EffectType2.SoftEdge:
					effect = new SoftEdgeEffect("a:softEdge");
					break;
				case EffectType2.FillOverlay:
					effect = new SoftEdgeEffect2("a:fillOverlay");
					break;
				case EffectType2.AlphaCeiling:
					effect = new AlphaCeilingEffect("a:alphaCeiling");
					break;
				case EffectType2.AlphaFloor:
					effect = new AlphaFloorEffect("a:alphaFloor");
					break;
				case EffectType2.Tint:
					effect = new TintEffect("a:tint");
					break;
				case EffectType2.RelativeOffset:
					effect = new RelativeOffsetEffect("a:relOff");
					break;
				case EffectType2.Luminance:
					effect = new LuminanceEffect("a:lum");
					break;
				case EffectType2.Hsl:
					effect = new HslEffect("a:hsl");
					break;
				case EffectType2.Grayscale:
					effect = new GrayscaleEffect("a:grayscl");
					break;
				case EffectType2.AlphaReplace:
					effect = new AlphaReplaceEffect("a:alphaRepl");
					break;
				case EffectType2.AlphaOutset:
					effect = new AlphaOutsetEffect("a:alphaOutset");
					break;
				case EffectType2.AlphaModFix:
					effect = new AlphaModFixEffect("a:alphaModFix");
					break;
				case EffectType2.AlphaBiLevel:
					effect = new AlphaBiLevelEffect("a:alphaBiLevel");
					break;
				case EffectType2.BiLevel:
					effect = new BiLevelEffect("a:biLevel");
					break;
				case EffectType2.Fill:
					effect = new FillEffect("a:fill");
					break;
				case EffectType2.ColorReplace:
					effect = new ColorReplaceEffect("a:clrRepl");
					break;
				case EffectType2.AlphaInverse:
					effect = new AlphaInverseEffect("a:alphaInv");
					break;
				case EffectType2.AlphaModulate:
					effect = new AlphaModulateEffect("a:alphaMod");
					break;
				case EffectType2.Blend:
					effect = new BlendEffect("a:blend");
					break;
				// An unknown type skips the whole prefixed block from its start, so the caller's
				// next read lands after it.
				default:
					reader.SkipPrefixedBlock();
					return null;
				}
				if (effect != null)
				{
					effect.ReadBinary(reader);
				}
				result = effect;
			}
			return result;
		}

		/// <summary>
		/// Instances made here use the parameterless constructors, without the "a:" tag names
		/// ReadEffect passes. clrChange, effect and cont have classes here but no case in
		/// ReadEffect, so they only come from XML; an unknown name returns null without loading
		/// anything.
		/// </summary>
		internal static EffectBase CreateFromXml(XmlNode node)
		{
			EffectBase result = null;
			switch (node.LocalName)
			{
			case "softEdge":
				result = new SoftEdgeEffect();
				break;
			case "blend":
				result = new BlendEffect();
				break;
			case "duotone":
				result = new OuterShadowEffect();
				break;
			case "grayscl":
				result = new GrayscaleEffect();
				break;
			case "alphaMod":
				result = new AlphaModulateEffect();
				break;
			case "lum":
				result = new LuminanceEffect();
				break;
			case "alphaRepl":
				result = new AlphaReplaceEffect();
				break;
			case "alphaFloor":
				result = new AlphaFloorEffect();
				break;
			case "tint":
				result = new TintEffect();
				break;
			case "clrChange":
				result = new ColorChangeEffect();
				break;
			case "glow":
				result = new GlowEffect();
				break;
			case "effect":
				result = new EffectReference();
				break;
			case "blur":
				result = new BlurEffect();
				break;
			case "alphaModFix":
				result = new AlphaModFixEffect();
				break;
			case "prstShdw":
				result = new PresetShadowEffect();
				break;
			case "alphaInv":
				result = new AlphaInverseEffect();
				break;
			case "alphaOutset":
				result = new AlphaOutsetEffect();
				break;
			case "relOff":
				result = new RelativeOffsetEffect();
				break;
			case "alphaCeiling":
				result = new AlphaCeilingEffect();
				break;
			case "reflection":
				result = new ReflectionEffect();
				break;
			case "innerShdw":
				result = new InnerShadowEffect();
				break;
			case "fill":
				result = new FillEffect();
				break;
			case "biLevel":
				result = new BiLevelEffect();
				break;
			case "clrRepl":
				result = new ColorReplaceEffect();
				break;
			case "xfrm":
				result = new TransformEffect();
				break;
			case "hsl":
				result = new HslEffect();
				break;
			case "fillOverlay":
				result = new SoftEdgeEffect2();
				break;
			case "alphaBiLevel":
				result = new AlphaBiLevelEffect();
				break;
			case "cont":
				result = new NamedTypedElement();
				break;
			case "outerShdw":
				result = new OuterShadowEffect2();
				break;
			}
			if (result != null)
			{
				result.LoadFromXml(node);
			}
			return result;
		}
	}
}
