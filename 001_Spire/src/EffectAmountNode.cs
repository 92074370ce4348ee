/*
 * Wraps one float amount as an effect node; the constructor sets it once and GetAmount only reads
 * it.
 */
using System.Drawing.Drawing2D;
using Spire.Presentation.Drawing;

internal class EffectAmountNode : EffectNode
{
	private readonly float amount;

	internal EffectAmountNode(float amount)
	{
		this.amount = amount;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public float GetAmount()
	{
		return amount;
	}
}
