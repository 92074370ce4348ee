/// <summary>
/// Reads and writes the format color on the wrapped inner value, which must be a
/// ColorConditionValue2; otherwise the cast yields null. Each write is wrapped in BeginUpdate and
/// EndUpdate.
/// </summary>
internal class ColorConditionValue : ConditionValueBase, MellaRio.Core.IColorConditionValue
{
	System.Drawing.Color MellaRio.Core.IColorConditionValue.FormatColor
	{
		get
		{
			return GetColorValue().GetFormatColor();
		}
		set
		{
			BeginUpdate();
			GetColorValue().SetFormatColor(value);
			EndUpdate();
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	private ColorConditionValue2 GetColorValue()
	{
		return GetInnerValue() as ColorConditionValue2;
	}

	public ColorConditionValue(MellaRio.IConditionValue conditionValue, MellaRio.Core.Interfaces.IOptimizedUpdate optimizedUpdate)
		: base(conditionValue, optimizedUpdate)
	{
	}
}
