/*
 * Keeps a flat set of string, int and bool settings, an optional ShapeStyle and an EffectList, and
 * moves them between the object and an ElementNode. WriteTo reads each field from the node, builds
 * Style only when a child node is found, fills Codec, then calls the base.
 * __n5feceb66ffc86f38d952786c passes the same fields back in the same order and writes Style only
 * when it is set. Clone copies the plain fields into a new instance.
 */
using System.Drawing.Imaging;

using Spire.Presentation.Collections;

internal class ShapeStyleSettings : EffectSerializerBase
{
	internal bool IsEnabled;
	internal bool IsVisible;
	internal bool IsLocked;
	internal bool IsDefault;
	internal bool IsRequired;
	/// <summary>
	/// Stays null until WriteTo finds the child node it is built from; the write side skips it
	/// while it is null.
	/// </summary>
	internal Spire.Presentation.ShapeStyle Style;

	/// <summary>
	/// String fields start empty, matching the empty fallback used on read and the empty value
	/// paired with them on write.
	/// </summary>
	internal string Name = "";
	internal string Title = "";
	internal string Description = "";
	/// <summary>
	/// Every int field starts at int.MaxValue, the same value used as the read fallback and as the
	/// paired value on write, so a fresh instance and an absent attribute agree.
	/// </summary>
	internal int MinimumValue = int.MaxValue;
	internal int MaximumValue = int.MaxValue;
	internal string Text = "";
	internal string Caption = "";
	internal string Prefix = "";
	internal string Suffix = "";
	internal string Format = "";
	internal string Pattern = "";
	internal string Reference = "";
	internal int Order = int.MaxValue;
	internal int Level = int.MaxValue;
	internal int Offset = int.MaxValue;
	internal int Start = int.MaxValue;
	internal int End = int.MaxValue;
	internal int Step = int.MaxValue;
	internal int Priority = int.MaxValue;
	internal int Rank = int.MaxValue;
	internal int Weight = int.MaxValue;
	internal int Scale = int.MaxValue;

	/// <summary>
	/// BuildEffects fills this list in WriteTo, and Populate passes it to a node on the write side.
	/// Each instance creates its own list, so a Clone never shares it.
	/// </summary>
	internal EffectList Codec = new EffectList();

	internal ShapeStyleSettings()
	{
	}

	internal override void WriteTo(ElementNode node)
	{
		int key = 18;

		// A null node leaves every field at its current value, and neither Codec nor the base
		// class is touched.
		if (node == null)
		{
			return;
		}

		// Each read passes the attribute name, an empty second argument and a fallback of the
		// field's type: an empty string, false or int.MaxValue.
		Name = node.__nd4735e3a265e16eee03f5971(AnimationEffectCollection.b("", key), "", "");
		Title = node.__nd4735e3a265e16eee03f5971(AnimationEffectCollection.b("", key), "", "");
		Description = node.__nd4735e3a265e16eee03f5971(AnimationEffectCollection.b("", key), "", "");
		MinimumValue = node.bbi(AnimationEffectCollection.b("", key), "", int.MaxValue);
		MaximumValue = node.bbi(AnimationEffectCollection.b("", key), "", int.MaxValue);
		Text = node.__nd4735e3a265e16eee03f5971(AnimationEffectCollection.b("", key), "", "");
		Caption = node.__nd4735e3a265e16eee03f5971(AnimationEffectCollection.b("", key), "", "");
		Prefix = node.__nd4735e3a265e16eee03f5971(AnimationEffectCollection.b("", key), "", "");
		Suffix = node.__nd4735e3a265e16eee03f5971(AnimationEffectCollection.b("", key), "", "");
		Format = node.__nd4735e3a265e16eee03f5971(AnimationEffectCollection.b("", key), "", "");
		Pattern = node.__nd4735e3a265e16eee03f5971(AnimationEffectCollection.b("", key), "", "");
		IsEnabled = node.__nd4735e3a265e16eee03f5971(AnimationEffectCollection.b("", key), "", false);
		Reference = node.__nd4735e3a265e16eee03f5971(AnimationEffectCollection.b("", key), "", "");
		IsVisible = node.__nd4735e3a265e16eee03f5971(AnimationEffectCollection.b("", key), "", false);
		Order = node.bbi(AnimationEffectCollection.b("", key), "", int.MaxValue);
		IsLocked = node.__nd4735e3a265e16eee03f5971(AnimationEffectCollection.b("", key), "", false);
		IsDefault = node.__nd4735e3a265e16eee03f5971(AnimationEffectCollection.b("", key), "", false);
		Level = node.bbi(AnimationEffectCollection.b("", key), "", int.MaxValue);
		Offset = node.bbi(AnimationEffectCollection.b("", key), "", int.MaxValue);
		Start = node.bbi(AnimationEffectCollection.b("", key), "", int.MaxValue);
		End = node.bbi(AnimationEffectCollection.b("", key), "", int.MaxValue);
		IsRequired = node.__nd4735e3a265e16eee03f5971(AnimationEffectCollection.b("", key), "", false);
		Step = node.bbi(AnimationEffectCollection.b("", key), "", int.MaxValue);
		Priority = node.bbi(AnimationEffectCollection.b("", key), "", int.MaxValue);
		Rank = node.bbi(AnimationEffectCollection.b("", key), "", int.MaxValue);
		Weight = node.bbi(AnimationEffectCollection.b("", key), "", int.MaxValue);
		Scale = node.bbi(AnimationEffectCollection.b("", key), "", int.MaxValue);

		// When this lookup yields null, Style keeps whatever value it had before.
		ElementNode reader = node.bbg(AnimationEffectCollection.b("", key), AnimationEffectCollection.b("", key));

		if (reader != null)
		{
			Spire.Presentation.IActiveSlide noSlide = null;
			Style = new Spire.Presentation.ShapeStyle(noSlide);
			Style.abwx(reader);
		}

		// base.WriteTo runs last, after every field, Style and Codec have been set.
		Codec.BuildEffects(node, AnimationEffectCollection.b("", key));

		base.WriteTo(node);
	}

	internal override void __n5feceb66ffc86f38d952786c(ElementNode node)
	{
		int key = 17;

		// Each write pairs a field with the same fallback used when reading it. When adding a
		// field, keep both lists in the same order and with the same defaults.
		node.bbg(AnimationEffectCollection.b("", key), "", Name, "");
		node.bbg(AnimationEffectCollection.b("", key), "", Title, "");
		node.bbg(AnimationEffectCollection.b("", key), "", Description, "");
		node.bbg(AnimationEffectCollection.b("", key), "", MinimumValue, int.MaxValue);
		node.bbg(AnimationEffectCollection.b("", key), "", MaximumValue, int.MaxValue);
		node.bbg(AnimationEffectCollection.b("", key), "", Text, "");
		node.bbg(AnimationEffectCollection.b("", key), "", Caption, "");
		node.bbg(AnimationEffectCollection.b("", key), "", Prefix, "");
		node.bbg(AnimationEffectCollection.b("", key), "", Suffix, "");
		node.bbg(AnimationEffectCollection.b("", key), "", Format, "");
		node.bbg(AnimationEffectCollection.b("", key), "", Pattern, "");
		node.bbg(AnimationEffectCollection.b("", key), "", IsEnabled, false);
		// Reference goes through the three-argument bbi overload instead of bbg with an empty
		// default, the same way Kind is written in ExtensionEntry.
		node.bbi(AnimationEffectCollection.b("", key), "", Reference);
		node.bbg(AnimationEffectCollection.b("", key), "", IsVisible, false);
		node.bbg(AnimationEffectCollection.b("", key), "", Order, int.MaxValue);
		node.bbg(AnimationEffectCollection.b("", key), "", IsLocked, false);
		node.bbg(AnimationEffectCollection.b("", key), "", IsDefault, false);
		node.bbg(AnimationEffectCollection.b("", key), "", Level, int.MaxValue);
		node.bbg(AnimationEffectCollection.b("", key), "", Offset, int.MaxValue);
		node.bbg(AnimationEffectCollection.b("", key), "", Start, int.MaxValue);
		node.bbg(AnimationEffectCollection.b("", key), "", End, int.MaxValue);
		node.bbg(AnimationEffectCollection.b("", key), "", IsRequired, false);
		node.bbg(AnimationEffectCollection.b("", key), "", Step, int.MaxValue);
		node.bbg(AnimationEffectCollection.b("", key), "", Priority, int.MaxValue);
		node.bbg(AnimationEffectCollection.b("", key), "", Rank, int.MaxValue);
		node.bbg(AnimationEffectCollection.b("", key), "", Weight, int.MaxValue);
		node.bbg(AnimationEffectCollection.b("", key), "", Scale, int.MaxValue);

		if (Style != null)
		{
			// The style is passed through abww to the node that __n7902699be42c8a8e46fbbb45
			// returns for the two names.
			Style.abww(node.__n7902699be42c8a8e46fbbb45(AnimationEffectCollection.b("", key), AnimationEffectCollection.b("", key)));
		}

		// Codec is written after Style and before the base class, the same order WriteTo uses when
		// reading.
		Codec.Populate(node, AnimationEffectCollection.b("", key));

		base.__n5feceb66ffc86f38d952786c(node);
	}

	/// <summary>
	/// Copies the 27 string, int and bool fields one by one. The copy keeps a null Style and its
	/// own Codec created by the field initializer.
	/// </summary>
	internal ShapeStyleSettings Clone()
	{
		ShapeStyleSettings copiedShape = new ShapeStyleSettings();

		copiedShape.Name = Name;
		copiedShape.Title = Title;
		copiedShape.Description = Description;
		copiedShape.MinimumValue = MinimumValue;
		copiedShape.MaximumValue = MaximumValue;
		copiedShape.Text = Text;
		copiedShape.Caption = Caption;
		copiedShape.Prefix = Prefix;
		copiedShape.Suffix = Suffix;
		copiedShape.Format = Format;
		copiedShape.Pattern = Pattern;
		copiedShape.IsEnabled = IsEnabled;
		copiedShape.Reference = Reference;
		copiedShape.IsVisible = IsVisible;
		copiedShape.Order = Order;
		copiedShape.IsLocked = IsLocked;
		copiedShape.IsDefault = IsDefault;
		copiedShape.Level = Level;
		copiedShape.Offset = Offset;
		copiedShape.Start = Start;
		copiedShape.End = End;
		copiedShape.IsRequired = IsRequired;
		copiedShape.Step = Step;
		copiedShape.Priority = Priority;
		copiedShape.Rank = Rank;
		copiedShape.Weight = Weight;
		copiedShape.Scale = Scale;

		return copiedShape;
	}
}
