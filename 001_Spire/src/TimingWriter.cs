/*
 * Writes the timing data of an animation effect node into a TimeNodeSerializer and its child
 * builders, converting raw attribute and behavior values into the serializer's enums, flags and
 * strings. WriteAnimation sets the order: time condition, timing attributes, enter and exit
 * children, behavior array, then optional parallel, sequence, set and property children. The Get
 * helpers each read one NodeAttributes entry and turn a missing entry into -1, None or null.
 * Several values arrive as uint bit patterns and are reinterpreted as floats with BitConverter,
 * and times are scaled by 1000 into integer strings.
 */
using System;
using System.Xml;
using Spire.Presentation.Collections;

internal class TimingWriter
{
	public static void WriteAnimation(TimeNodeSerializer serializer, ChildTimeNode.ChildEnterHandler enterHandler, ChildTimeNode.ChildEnterHandler exitHandler, EffectNode2 effect, BuildOptions options)
	{
		uint kind;
		// Only a null serializer is checked here; effect is dereferenced unguarded.
		if (serializer == null)
		{
			return;
		}
		WriteTimeCondition(serializer, effect.arxb(), options);
		// Timing attributes are read with a null ReaderContext.
		WriteTimingAttributes(serializer, effect.arxc(), null);
		ArrayProcessor.ProcessElements(enterHandler, effect.arxo(), options);
		ArrayProcessor.ProcessElements(exitHandler, effect.arxp(), options);
		WriteBehaviorArray(serializer, effect.arxr());
		if (effect.arxq() != null)
		{
			// The handler getter returns a delegate that is invoked at once to create the child.
			Animation2 animation = serializer.GetParallelStartHandler()();
			AnimationSerializer.awwu(animation, effect.arxq(), options);
		}
		if (effect.arxm() != null)
		{
			ElementBuilder builder = serializer.GetSequenceStartHandler()();
			kind = effect.arxm().gxm();
			// Kind 0 writes the reinterpreted float as a ×1000 integer string (0.5 gives "500"),
			// kind 1 writes the float unchanged, and any other kind adds no child but still gets
			// the additive kind and flag below.
			switch (kind)
			{
				case 0:
				{
					ColorEffect colorEffect = (ColorEffect)(object)builder.eux()(TextLineFormatCollection.b("", 5)).sof();
					colorEffect.__n4ec9599fc203d176a301536c(ToSecondsString(BitConverter.ToSingle(BitConverter.GetBytes(effect.arxm().gxh()), 0)));
					break;
				}
				case 1:
				{
					EffectSettings settings = (EffectSettings)(object)builder.eux()(TextLineFormatCollection.b("", 5)).sof();
					settings.__n4ec9599fc203d176a301536c(BitConverter.ToSingle(BitConverter.GetBytes(effect.arxm().gxh()), 0));
					break;
				}
			}
			builder.__n4ec9599fc203d176a301536c(ToAdditiveKind(effect.arxm().gxi()));
			// The flag is true only when gxk() is exactly 0.
			builder.__n4ec9599fc203d176a301536c(effect.arxm().gxk() == 0);
		}
		// Set and property children are created only for non-empty arrays, so null and empty are
		// treated alike.
		if (effect.arxt() != null && effect.arxt().Length > 0)
		{
			MotionBehavior setBehavior = serializer.GetSetStartHandler()();
			SubNodeWriter.aozo(setBehavior, effect.arxt(), options);
		}
		if (effect.arxs() != null && effect.arxs().Length > 0)
		{
			MotionBehavior propertyBehavior = serializer.GetPropertyStartHandler()();
			SubNodeWriter.aozo(propertyBehavior, effect.arxs(), options);
		}
	}

	public static void WriteTimingAttributes(TimeNodeSerializer serializer, NodeAttributes attributes, ReaderContext context)
	{
		serializer.SetPresetClass(GetPresetClass(attributes, context));
		// GetDelay adds 2^31 and this line subtracts it again, so a present value passes through
		// unchanged (500 gives 2147484148, then 500). A missing value stays -1 in GetDelay and
		// comes out here as -2147483649.
		serializer.SetDelayMs(GetDelay(attributes, context) + -2147483648L);
		serializer.SetDurationMs(GetDuration(attributes, context) + -2147483648L);
		serializer.SetBindingName(GetBindingName(attributes, context));
		serializer.SetBindingSource(GetBindingSource(attributes, context));
		serializer.SetAutoReverse(GetAutoReverse(attributes, context));
		// A missing value gives -1, which becomes 4294967295 when cast to uint in an unchecked
		// context.
		serializer.SetRepeatDuration((uint)GetIntValue(attributes, (AttributeId)19, context));
		serializer.SetFillHold(GetFillHold(attributes, context));
		serializer.SetColorMode(GetColorMode(attributes, context));
		serializer.SetAccumulate(GetAccumulate(attributes, context));
		serializer.SetEmphasis(GetEmphasis(attributes, context));
	}

	private static long GetDelay(NodeAttributes attributes, ReaderContext context)
	{
		long num = GetIntValue(attributes, (AttributeId)9, context);
		// -1 marks a missing attribute and is returned without the offset.
		return (num == -1L ? num : num - -2147483648L);
	}

	private static long GetDuration(NodeAttributes attributes, ReaderContext context)
	{
		long num = GetIntValue(attributes, (AttributeId)10, context);
		return (num == -1L ? num : num - -2147483648L);
	}

	private static string GetBindingName(NodeAttributes attributes, ReaderContext context)
	{
		ChildNode node = (attributes != null ? attributes.alrc((AttributeId)16) as ChildNode : null);
		return (node != null ? node.aozn() : null);
	}

	private static string GetBindingSource(NodeAttributes attributes, ReaderContext context)
	{
		ChildNode node = (attributes != null ? attributes.alrc((AttributeId)17) as ChildNode : null);
		return (node != null ? node.aozn() : null);
	}

	private static OnOffValue GetAccumulate(NodeAttributes attributes, ReaderContext context)
	{
		NullableFlag flag = (attributes != null ? attributes.alrc((AttributeId)21) as NullableFlag : null);
		if (flag == null)
		{
			return (OnOffValue)(-1);
		}
		// Missing gives -1, a set flag gives 1, and a cleared flag gives 0.
		return (flag.Flag ? (OnOffValue)1 : (OnOffValue)0);
	}

	private static OnOffValue GetFillHold(NodeAttributes attributes, ReaderContext context)
	{
		NullableFlag flag = (attributes != null ? attributes.alrc((AttributeId)13) as NullableFlag : null);
		if (flag == null)
		{
			return (OnOffValue)(-1);
		}
		return (flag.Flag ? (OnOffValue)1 : (OnOffValue)0);
	}

	private static OnOffValue GetAutoReverse(NodeAttributes attributes, ReaderContext context)
	{
		AttributeNode2 node = (attributes != null ? attributes.alrc((AttributeId)2) as AttributeNode2 : null);
		if (node == null)
		{
			return (OnOffValue)(-1);
		}
		// The mapping is inverted: a stored 0 gives 1 and any other stored value gives 0.
		return (node.qor() == 0 ? (OnOffValue)1 : (OnOffValue)0);
	}

	private static Spire.Presentation.Drawing.Animation.TimeNodePresetClassType GetPresetClass(NodeAttributes attributes, ReaderContext context)
	{
		// A missing attribute reads as -1 and so falls to None, like any code outside 1 to 6.
		int num = GetIntValue(attributes, (AttributeId)11, context);
		switch (num)
		{
			case 1:
			{
				return Spire.Presentation.Drawing.Animation.TimeNodePresetClassType.Entrance;
			}
			case 2:
			{
				return Spire.Presentation.Drawing.Animation.TimeNodePresetClassType.Exit;
			}
			case 3:
			{
				return Spire.Presentation.Drawing.Animation.TimeNodePresetClassType.Emphasis;
			}
			case 4:
			{
				return Spire.Presentation.Drawing.Animation.TimeNodePresetClassType.Path;
			}
			case 5:
			{
				return Spire.Presentation.Drawing.Animation.TimeNodePresetClassType.Verb;
			}
			case 6:
			{
				return Spire.Presentation.Drawing.Animation.TimeNodePresetClassType.MediaCall;
			}
			default:
			{
				return Spire.Presentation.Drawing.Animation.TimeNodePresetClassType.None;
			}
		}
	}

	private static EmphasisKind GetEmphasis(NodeAttributes attributes, ReaderContext context)
	{
		// Only 0 and 1 are recognised: 1 maps to 2, and everything else, missing included, maps to
		// -1.
		switch (GetIntValue(attributes, (AttributeId)5, context))
		{
			case 0:
			{
				return (EmphasisKind)0;
			}
			case 1:
			{
				return (EmphasisKind)2;
			}
			default:
			{
				return (EmphasisKind)(-1);
			}
		}
	}

	/// <summary>
	/// Returns -1 when attributes is null, the id is absent or the entry is not an AttributeNode2,
	/// so a stored -1 cannot be told apart from a missing one.
	/// </summary>
	private static int GetIntValue(NodeAttributes attributes, AttributeId id, ReaderContext context)
	{
		AttributeNode2 node = (attributes != null ? attributes.alrc(id) as AttributeNode2 : null);
		return (node != null ? node.qor() : -1);
	}

	private static SignedCode GetColorMode(NodeAttributes attributes, ReaderContext context)
	{
		int value = GetIntValue(attributes, (AttributeId)20, context);
		// Stored codes 1 to 9 shift down to 0 to 8 (3 gives 2), and anything else gives -1.
		if (value >= 1 && value <= 9)
		{
			return (SignedCode)(value - 1);
		}
		return (SignedCode)(-1);
	}

	/// <summary>
	/// Inverse of GetColorMode: 0 to 8 map back to 1 to 9, and any other code, including -1,
	/// throws.
	/// </summary>
	internal static int ToEffectCode(SignedCode code)
	{
		int value = (int)code;
		if (value < 0 || value > 8)
		{
			throw new ArgumentOutOfRangeException("code");
		}
		return value + 1;
	}

	public static void WriteTimeCondition(TimeNodeSerializer serializer, TimeNodeReader reader, BuildOptions options)
	{
		if (reader == null)
		{
			return;
		}
		// Each of the three values is written only when its presence check on the reader is true,
		// so absent values leave the serializer untouched.
		if (reader.tlc())
		{
			serializer.SetPresetId(ToSecondsString(ReadSeconds(reader)));
		}
		if (reader.tla())
		{
			serializer.SetTransitionFilter(GetStep(reader));
		}
		if (reader.tkz())
		{
			serializer.SetAccelerationType(GetAcceleration(reader));
		}
	}

	internal static float ReadSeconds(TimeNodeReader reader)
	{
		if (!reader.tlc())
		{
			return float.NaN;
		}
		// The reader's integer is treated as milliseconds: 2500 gives 2.5f, which ToSecondsString
		// turns back into "2500".
		return reader.tky() / 1000f;
	}

	internal static int ToMilliseconds(float value)
	{
		if (float.IsPositiveInfinity(value))
		{
			return -1;
		}
		// Convert.ToInt32 rounds half to even and throws OverflowException when the product falls
		// outside the Int32 range.
		return Convert.ToInt32(value * 1000f);
	}

	internal static string ToSecondsString(float value)
	{
		if (float.IsPositiveInfinity(value))
		{
			// Positive infinity gets a fixed string instead of a number.
			return TextLineFormatCollection.b("", 13);
		}
		// Despite the name, the output is milliseconds: 1.25f is written as "1250".
		return XmlConvert.ToString((long)Math.Round((double)(value * 1000f)));
	}

	private static SignedStep GetStep(TimeNodeReader reader)
	{
		if (!reader.tla())
		{
			return (SignedStep)(-1);
		}
		// Codes 0 and 3 share a result, and code 2 maps to 1.
		switch (reader.tkv())
		{
			case 0:
			case 3:
			{
				return (SignedStep)2;
			}
			case 1:
			{
				return (SignedStep)0;
			}
			case 2:
			{
				return (SignedStep)1;
			}
			default:
			{
				return (SignedStep)(-1);
			}
		}
	}

	private static AccelerationKind GetAcceleration(TimeNodeReader reader)
	{
		// There is no presence guard here, since the caller checks tkz() first. Code 2 falls
		// through to -1.
		switch (reader.tkw())
		{
			case 0:
			case 3:
			{
				return (AccelerationKind)2;
			}
			case 1:
			{
				return (AccelerationKind)0;
			}
			default:
			{
				return (AccelerationKind)(-1);
			}
		}
	}

	public static void WriteBehaviorArray(TimeNodeSerializer serializer, BehaviorAttribute[] behaviors)
	{
		// These defaults are written first so that any behavior type missing from the array keeps
		// them. A null array leaves only the defaults.
		serializer.SetPresetName(ToSecondsString(1f));
		serializer.SetTargetName(ToSecondsString(float.NaN));
		serializer.SetScaleX(100f);
		serializer.SetScaleY(0f);
		serializer.SetRotation(0f);
		serializer.SetReverse(false);
		if (behaviors == null)
		{
			return;
		}
		// Later entries of the same type overwrite earlier ones.
		foreach (BehaviorAttribute behavior in behaviors)
		{
			WriteBehavior(serializer, behavior);
		}
	}

	private static void WriteBehavior(TimeNodeSerializer serializer, BehaviorAttribute behavior)
	{
		// ajdl() selects the target setting, and ajdm() carries the raw value, usually
		// reinterpreted as float bits.
		switch (behavior.ajdl())
		{
			case 0:
			{
				// The raw value first passes through the fixed table in ToPresetValue, so a mapped
				// 2f is written as "2000".
				serializer.SetPresetName(ToSecondsString(ToPresetValue(behavior.ajdm())));
				return;
			}
			case 1:
			{
				serializer.SetTargetName(ToSecondsString(BitConverter.ToSingle(BitConverter.GetBytes(behavior.ajdm()), 0)));
				return;
			}
			case 2:
			{
				// ScaleX takes the float unchanged, while ScaleY and Rotation below are multiplied
				// by 100 (0.5 gives 50).
				serializer.SetScaleX(BitConverter.ToSingle(BitConverter.GetBytes(behavior.ajdm()), 0));
				return;
			}
			case 3:
			{
				serializer.SetScaleY(BitConverter.ToSingle(BitConverter.GetBytes(behavior.ajdm()), 0) * 100f);
				return;
			}
			case 4:
			{
				serializer.SetRotation(BitConverter.ToSingle(BitConverter.GetBytes(behavior.ajdm()), 0) * 100f);
				return;
			}
			case 5:
			{
				serializer.SetReverse(behavior.ajdm() != 0);
				return;
			}
			default:
			{
				return;
			}
		}
	}

	private static float ToPresetValue(uint bits)
	{
		// Only the listed raw values are recognised. Any other value falls back to 1f, the same as
		// the first case.
		switch (bits)
		{
			case 1065353216u:
			{
				return 1f;
			}
			case 1073741824u:
			{
				return 2f;
			}
			case 1077936128u:
			{
				return 3f;
			}
			case 1082130432u:
			{
				return 4f;
			}
			case 1084227584u:
			{
				return 5f;
			}
			case 1092616192u:
			{
				return 10f;
			}
			case 2139095039u:
			{
				return 0f;
			}
			default:
			{
				return 1f;
			}
		}
	}

	private static AdditiveKind ToAdditiveKind(uint value)
	{
		// Only 1 and 2 pass through, and every other value, including 0, becomes 0.
		switch (value)
		{
			case 1:
			{
				return (AdditiveKind)1;
			}
			case 2:
			{
				return (AdditiveKind)2;
			}
			default:
			{
				return (AdditiveKind)0;
			}
		}
	}
}
