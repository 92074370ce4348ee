/*
 * Holds one formula term, made of an operator kind plus up to three operand values, and turns it
 * to and from text. The operands are either given directly or parsed from a space-separated
 * formula. Parse reads the operator token and finds its index in OperatorNames. It then uses the
 * parallel ArgumentCounts table to decide how many operands ParseOperand pulls, handing each token
 * to AnimationEffectTables.ParseReference. Format and FormatWithNames reverse this through
 * AnimationEffectTables.FormatReference and EncodeKey. The EffectKind value doubles as the index
 * into both static tables, so it must stay within their 17 entries.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Spire.Presentation;
using Spire.Presentation.Collections;

internal sealed partial class FormulaTerm
{
	internal enum Operator : long
	{
		Sum = 1L,
		Difference = 2L,
		Product = 3L,
		Quotient = 4L,
		Power = 5L,
		Modulo = 6L,
		Negate = 7L,
		Absolute = 8L,
		Minimum = 9L,
		Maximum = 10L,
		Average = 11L
	}

	/// <summary>
	/// AnimationFactory2 passes operand values just below this constant and just above MaxSentinel.
	/// </summary>
	internal const long MinSentinel = -27273042329600L;

	internal const long MaxSentinel = 27273042316900L;

	internal EffectKind Kind;

	/// <summary>
	/// Origin, Extent and Stride hold the first, second and third operands; Parse sets any operand
	/// the operator does not take to 0.
	/// </summary>
	internal long Origin;

	internal long Extent;

	internal long Stride;

	internal string Name;

	internal bool IsOptional;

	private static readonly NamedIndexList OperatorNames;

	/// <summary>
	/// Operand count per operator, parallel to OperatorNames by index.
	/// </summary>
	private static readonly int[] ArgumentCounts;

	public string Label()
	{
		return Name;
	}

	internal FormulaTerm(string name, string formula, IDictionary guides, ArrayList entries)
	{
		Name = name;
		int argumentCount;
		// The operand count that Parse reports is discarded here; Kind and the three operands are
		// written straight into the fields.
		Parse(formula, guides, entries, out Kind, out argumentCount, out Origin, out Extent, out Stride);
	}

	internal FormulaTerm(string name, EffectKind kind, long origin, long extent, long stride)
	{
		Name = name;
		Kind = kind;
		Origin = origin;
		Extent = extent;
		Stride = stride;
	}

	// The preset tables (BlindsEffects, WipeEffects, ...) pass the last flag by the name fmla.
	internal FormulaTerm(string name, EffectKind kind, long origin, long extent, long stride, bool fmla)
		: this(name, kind, origin, extent, stride)
	{
		IsOptional = fmla;
	}

	internal static void Parse(string formula, IDictionary guides, ArrayList entries, out EffectKind kind, out int argumentCount, out long first, out long second, out long third)
	{
		int position = 0;
		int length = formula.Length;
		while (position < length && formula[position] != ' ')
		{
			position++;
		}
		// The operator token runs from the start of the string up to the first space or the end.
		// Position is left on that space, so ParseOperand continues from there.
		int index = OperatorNames.IndexOf(formula.Substring(0, position));
		kind = (EffectKind)index;
		// Example: an operator at index 5 has count 2, so two operands are read and third becomes
		// 0. An operator at index 4 has count 1, so second and third both become 0.
		argumentCount = ArgumentCounts[index];
		first = ParseOperand(formula, guides, entries, ref position);
		if (argumentCount <= 1)
		{
			third = (second = 0L);
			return;
		}
		second = ParseOperand(formula, guides, entries, ref position);
		if (argumentCount <= 2)
		{
			third = 0L;
			return;
		}
		third = ParseOperand(formula, guides, entries, ref position);
	}

	private static long ParseOperand(string formula, IDictionary guides, ArrayList entries, ref int position)
	{
		int length = formula.Length;
		// Leading spaces are skipped, so several spaces between tokens are tolerated. If the
		// string is already exhausted, the token handed on is empty.
		while (position < length && formula[position] == ' ')
		{
			position++;
		}
		int start = position;
		while (position < length && formula[position] != ' ')
		{
			position++;
		}
		// Position is passed by ref, so successive calls walk left to right through the formula.
		return AnimationEffectTables.ParseReference(formula.Substring(start, position - start), guides, entries);
	}

	internal string Format(FormulaTerm[] terms, ShapeAdjust[] adjusts)
	{
		int key = 12;
		StringBuilder stringBuilder = new StringBuilder(32);
		stringBuilder.Append(OperatorNames.NameAt((int)Kind));
		// Operands beyond the operator's count are not written, so a one-operand term formats only
		// Origin.
		int num = ArgumentCounts[(int)Kind];
		stringBuilder.AppendFormat(AnimationEffectCollection.b("࠳ࡈࡶ࡬ࡻ࡯ࡦࡦࡒ࡬ࡣ", key), AnimationEffectTables.FormatReference(Origin, terms, adjusts));
		if (num > 1)
		{
			stringBuilder.AppendFormat(AnimationEffectCollection.b("࠳ࡈࡶ࡬ࡻ࡯ࡦࡦࡒ࡬ࡣ", key), AnimationEffectTables.FormatReference(Extent, terms, adjusts));
		}
		if (num > 2)
		{
			stringBuilder.AppendFormat(AnimationEffectCollection.b("࠳ࡈࡶ࡬ࡻ࡯ࡦࡦࡒ࡬ࡣ", key), AnimationEffectTables.FormatReference(Stride, terms, adjusts));
		}
		return stringBuilder.ToString();
	}

	internal string FormatWithNames(FormulaTerm[] terms, ShapeAdjust[] adjusts, string[] names)
	{
		int key = 3;
		StringBuilder builder = new StringBuilder(32);
		string operatorName = OperatorNames.NameAt((int)Kind);
		// Unlike Format, this method does not append the operator name itself; the name only
		// selects how many operands EncodeKey encodes.
		if (operatorName != null)
		{
			// The lookup dictionary is created on first use and kept in the static
			// AttributeLookup.aatk field for later calls.
			if (AttributeLookup.aatk == null)
			{
				AttributeLookup.aatk = new Dictionary<string, int>(17)
				{
					{ AnimationEffectCollection.b("࠳ࡈࡶ࡬ࡻ࡯ࡦࡦ࠰ࡧ࠳ࠥࡑ", key), 0 },
					{ AnimationEffectCollection.b("ࠣࡈࡶ࡬ࡻ࡯ࡦࡦ࠰ࡧ࠳࠲࡬", key), 1 },
					{ AnimationEffectCollection.b("ࠣࡈࡶ࡬ࡻ࡯ࡦࡦ࠰ࡧ࠳࠲࡫", key), 2 },
					{ AnimationEffectCollection.b("࠳ࡈࡶ࡬ࡻ࡯ࡦࡦࡒࡧࡹࡇࡩࡹࡈ", key), 3 },
					{ AnimationEffectCollection.b("ࠣࡈࡶ࡬ࡻ࡯ࡦࡦ࠰ࡧ࠳࠲ࡦࡦ", key), 4 },
					{ AnimationEffectCollection.b("࠳ࡈࡶ࡬ࡻ࡯ࡦࡦࡒࡢࡩࡰࡇࡆ", key), 5 },
					{ AnimationEffectCollection.b("࠳ࡈࡶ࡬ࡻ࡯ࡦࡦࡒࡢࡩࡰࡇ࠺ࠬࡑ", key), 6 },
					{ AnimationEffectCollection.b("࠳ࡈࡶ࡬ࡻ࡯ࡦࡦࡒࡢࡩࡰࡇࡏࡑࠫࡑ", key), 7 },
					{ AnimationEffectCollection.b("࠳ࡈࡶ࡬ࡻ࡯ࡦࡦࡒ࡬ࡣࡈ࡬࡯ࡳࡼ", key), 8 },
					{ AnimationEffectCollection.b("࠳ࡈࡶ࡬ࡻ࡯ࡦࡦࡒ࡬ࡣࡈࡏ࡬ࡱࡵࡗࡏࡑ", key), 9 },
					{ AnimationEffectCollection.b("࠳ࡈࡶ࡬ࡻ࡯ࡦࡦࡒ࡬ࡣࡈࡏ࡬ࡱࡵࡗࡏ࡯ࡲࠫࡑ", key), 10 },
					{ AnimationEffectCollection.b("࠳ࡈࡶ࡬ࡻ࡯ࡦࡦࡒ࡬ࡣࡈࡏ࡬ࡱࡵࡦࡆ", key), 11 },
					{ AnimationEffectCollection.b("࠳ࡈࡶ࡬ࡻ࡯ࡦࡦࡒ࡬ࡣࡈࡏ࡬ࡱࡵࡗࡢࡰࡧࡪࡨࡼࡩࡧࡻ", key), 12 },
					{ AnimationEffectCollection.b("࠳ࡈࡶ࡬ࡻ࡯ࡦࡦࡒ࡬ࣹࡗࡩࡨࡧࡲࡴࡲࡁࡷࡩࡸࡩࢁࠩࡑ", key), 13 },
					{ AnimationEffectCollection.b("࠳ࡈࡶ࡬ࡻ࡯ࡦࡦࡒ࡬ࣿࡷࡣࡸࡩࡲࡊࡱࡺ", key), 14 },
					{ AnimationEffectCollection.b("࠳ࡈࡶ࡬ࡻ࡯ࡦࡦࡒ࡬ࣿࡷࡣࡸࡩࡲࡊࡱࡺࡑࡣࡸࡩࡲࡊࡱࡺࠫࡑ", key), 15 },
					{ AnimationEffectCollection.b("࠳ࡈࡶ࡬ࡻ࡯ࡦࡦࡒ࡬ࣿࡷࡣࡸࡩࡲࡊࡱࡺࡨࡱ࡫ࡇ࡫ࡻ", key), 16 }
				};
			}
			int index;
			if (AttributeLookup.aatk.TryGetValue(operatorName, out index))
			{
				// The three groups mirror ArgumentCounts at the same positions: 4, 14 and 16 take
				// one operand; 5, 7, 8, 9, 13 and 15 take two; the rest take three.
				switch (index)
				{
				case 4:
				case 14:
				case 16:
					builder.AppendFormat(AnimationEffectCollection.b("࠳ࡈࡶ࡬ࡻ࡯ࡦࡦࡒ࡬ࡣ", key), AnimationEffectTables.EncodeKey(Origin, terms, adjusts, names));
					return builder.ToString();
				case 5:
				case 7:
				case 8:
				case 9:
				case 13:
				case 15:
					builder.AppendFormat(AnimationEffectCollection.b("࠳ࡈࡶ࡬ࡻ࡯ࡦࡦࡒࡔࡦࡑࡸࡰ", key), AnimationEffectTables.EncodeKey(Origin, terms, adjusts, names), AnimationEffectTables.EncodeKey(Extent, terms, adjusts, names));
					return builder.ToString();
				case 0:
				case 1:
				case 2:
				case 3:
				case 6:
				case 10:
				case 11:
				case 12:
					builder.AppendFormat(AnimationEffectCollection.b("࠳ࡈࡶ࡬ࡻ࡯ࡦࡦࡒࡔࡦ࡫ࡳࠥ۸׾ࡑ", key), AnimationEffectTables.EncodeKey(Origin, terms, adjusts, names), AnimationEffectTables.EncodeKey(Extent, terms, adjusts, names), AnimationEffectTables.EncodeKey(Stride, terms, adjusts, names));
					return builder.ToString();
				}
			}
		}
		// Reached when the operator name is null or not in the dictionary.
		builder.Append(AnimationEffectCollection.b("", key));
		return builder.ToString();
	}

	static FormulaTerm()
	{
		int key = 5;
		OperatorNames = new NamedIndexList(new string[17]
		{
			AnimationEffectCollection.b("࠶࠰ࡰ࡬࡭ࡷࡶࡢࡦࡷࡨࡼࡴ࡬ࡦ", key),
			AnimationEffectCollection.b("ࠦ࠲࠭࡭ࡰࡱࡻࡺ࡟ࡣࡴ࡬ࡧࡴࡤ", key),
			AnimationEffectCollection.b("ࠦ࠲࠭࡭ࡰࡱࡻࡺ࡟ࡣࡴ࡬ࡧࡴࡤ࠯࠲ࡶࡧࡲࡱ", key),
			AnimationEffectCollection.b("࠶࠭࡭ࡰࡱࡻࡺ࡟ࡣࡴ࡬ࡧࡴࡤ࠷࠷ࡠ", key),
			AnimationEffectCollection.b("ࠦࡩࡺ࡭ࡹࡿࡩࡱࡨࡺࡪࡴࡴࠨࡧࠪ࠶ࡠ", key),
			AnimationEffectCollection.b("࠶࠭ࡩࡺ࡭ࡹࡿࡩࡱࡨࡺࡪࡴࡴ࠴࡫࠷ࡢ", key),
			AnimationEffectCollection.b("࠶࠭ࡩࡺ࡭ࡹࡿࡩࡱࡨࡺࡪࡴࡴ࠴࡫࠷࡮ࡢ", key),
			AnimationEffectCollection.b("࠰࠷ࡩࡺ࡭ࡹࡿࡩࡱࡨࡺࡪࡴࡴ࠰࡫࠸ࡣ", key),
			AnimationEffectCollection.b("ࠦ࡮ࡪࡰࡧࡸࡪࡩࡥ࡯ࡶ࠴࠴ࡤ", key),
			AnimationEffectCollection.b("࠶࠭ࡳࡽࡹ࡮࠴ࡤ", key),
			AnimationEffectCollection.b("࠶࠭࡬ࡼࡻ࡯࡮ࡪࡤ", key),
			AnimationEffectCollection.b("࠶࠭࡬ࡼࡻ࡯࡮ࡪ࠶ࡥ", key),
			AnimationEffectCollection.b("࠶࠭࡯ࡦࡨࡸࡷࡣࡧࡩࡹࡣ", key),
			AnimationEffectCollection.b("࠶࠭࡯ࡦࡨࡸࡷࡣࡧࡩࡹࡣ࠴࡯ࡱࡦࡸࡻࡧࡳࠪ࠳", key),
			AnimationEffectCollection.b("ࠦࡎ࡭ࡪࡹࡣࡤ࡭ࡷࡤࡴࡧࡧࡱࡸࠪ۸׳", key),
			AnimationEffectCollection.b("ࡱ䀃૦ଢଡ଼ࡑ", key),
			AnimationEffectCollection.b("", key)
		});
		// Entries must stay aligned with OperatorNames, because Parse and Format index both tables
		// with the same kind value.
		ArgumentCounts = new int[17]
		{
			3,
			3,
			3,
			3,
			1,
			2,
			3,
			2,
			2,
			2,
			3,
			3,
			3,
			2,
			1,
			2,
			1
		};
	}
}
