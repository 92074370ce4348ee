/*
 * Holds one series' error-bar settings: kind, amount, direction, end cap, inversion, and optional
 * plus and minus reference buffers. NormalizeReference trims reference strings and removes one
 * leading '='. The result is then encoded against the series' workbook and sheet, and blank input
 * clears the reference. The effect format is created lazily from the series' chart. CopyFrom
 * rebuilds the effect format for this bar but assigns the source's reference buffers directly.
 */
using System;

internal class ErrorBar2 : FillFormat2
{
	private ErrorBarKind kind = ErrorBarKind.const_1;

	private double amount;

	private ErrorBarDirection direction = ErrorBarDirection.const_2;

	private IRecordBuffer plusReference;

	private IRecordBuffer minusReference;

	private bool inverted = true;

	private bool endCap = true;

	private EffectFormat effect;

	private ChartSeries4 series;

	internal void CopyFrom(ErrorBar2 source)
	{
		base.CopyFrom(source);
		kind = source.kind;
		amount = source.amount;
		direction = source.direction;
		// The buffers are assigned, not rebuilt, so both error bars refer to the same objects.
		minusReference = source.minusReference;
		plusReference = source.plusReference;
		endCap = source.endCap;
		inverted = source.inverted;
		if (source.effect != null)
		{
			// The effect is recreated for this bar and then receives the source's settings.
			effect = new EffectFormat(series.method_64().method_0().method_1(), this, EffectType.const_7);
			effect.method_11(source.effect);
		}
	}

	public ErrorBarKind ErrorBarType()
	{
		return kind;
	}

	public void ErrorBarType(ErrorBarKind value)
	{
		kind = value;
	}

	public ErrorBarDirection Direction()
	{
		return direction;
	}

	public void Direction(ErrorBarDirection value)
	{
		direction = value;
	}

	internal void SetDirectionInternal(ErrorBarDirection value)
	{
		direction = value;
	}

	public double Amount()
	{
		return amount;
	}

	public void Amount(double value)
	{
		// Zero is allowed and any negative value throws. SetAmountInternal skips this check.
		if (value < 0.0)
		{
			throw new ArgumentException("Invalid amount value of error bar: it must be greater than and equal to zero.");
		}
		amount = value;
	}

	internal void SetAmountInternal(double value)
	{
		amount = value;
	}

	internal bool IsInverted()
	{
		return inverted;
	}

	public bool HasEndCap()
	{
		return endCap;
	}

	public void HasEndCap(bool value)
	{
		endCap = value;
	}

	public string PlusReferenceText()
	{
		if (plusReference != null)
		{
			return plusReference.GetDescription();
		}
		return null;
	}

	public void SetPlusReference(string reference)
	{
		// For example, " =Sheet1!A1 " becomes "Sheet1!A1". Null, blank input or a lone "=" clears
		// the reference.
		string text = NormalizeReference(reference);
		if (text != null && text != "")
		{
			plusReference = CodecFactory.smethod_1(series.method_18(), series.method_19(), text);
		}
		else
		{
			plusReference = null;
		}
	}

	private string NormalizeReference(string reference)
	{
		if (reference == null)
		{
			return null;
		}
		reference = reference.Trim();
		if (reference != null && reference != "")
		{
			// Only one leading '=' is removed, so "==A1" becomes "=A1".
			if (reference[0] == '=')
			{
				reference = reference.Substring(1);
			}
			if (reference != null && reference != "")
			{
				return reference;
			}
			return null;
		}
		return null;
	}

	internal IRecordBuffer PlusReference()
	{
		return plusReference;
	}

	internal void PlusReference(IRecordBuffer value)
	{
		plusReference = value;
	}

	public string MinusReferenceText()
	{
		if (minusReference == null)
		{
			return null;
		}
		return minusReference.GetDescription();
	}

	public void SetMinusReference(string reference)
	{
		string text = NormalizeReference(reference);
		if (text != null && text != "")
		{
			minusReference = CodecFactory.smethod_1(series.method_18(), series.method_19(), text);
		}
		else
		{
			minusReference = null;
		}
	}

	internal IRecordBuffer MinusReference()
	{
		return minusReference;
	}

	internal void MinusReference(IRecordBuffer value)
	{
		minusReference = value;
	}

	internal ChartSeries4 Series()
	{
		return series;
	}

	internal EffectFormat FillSettings()
	{
		// Created on first access, so a bar that never requested it has no effect for CopyFrom to
		// copy.
		if (effect == null)
		{
			effect = new EffectFormat(series.method_64().method_0().method_1(), this, EffectType.const_7);
		}
		return effect;
	}

	internal ErrorBar2(ChartSeries4 owner, bool isInverted)
		: base(owner.method_17().method_25(), owner)
	{
		series = owner;
		// The field starts as true, but the constructor always replaces it with the caller's
		// value.
		inverted = isInverted;
	}
}
