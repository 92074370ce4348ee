/*
 * Passive data holder: mutable fields with no logic or initialization.
 */
using System;


internal class StateSlot
{
	internal FormulaNode Handle;

	internal int Index;

	internal object Payload;

	internal bool IsDirty;

	internal int Count;

	internal EvaluationContext Source;
}
