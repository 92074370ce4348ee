/*
 * Evaluates text concatenation, addition and three numeric formulas for the partial FormulaParser
 * class. Each method reads its operands from node.ᜃ() by position and evaluates them with the
 * shared context. Null operands become "" or 0.0, or cause bfg.ᜀ to be returned. The first operand
 * that is a bfg value is returned unchanged, checked left to right.
 */
using System;

namespace MellaRio.Core.Spreadsheet.Formulas
{
	/// <summary>
	/// Represents an internal Formula Parser/Evaluator.
	/// </summary>
	internal partial class FormulaParser
	{
		/// <summary>
		/// eval the text concatenation operator
		/// </summary>
		private object EvaluateConcat(wt node, abs context)
		{
			// The children are indexed directly, so the node must have at least two.
			wt a = (wt)node.ᜃ()[0];
			wt b = (wt)node.ᜃ()[1];

			object o = null;
			// A kind that matches none of the three cases leaves o null, and null is treated as ""
			// below.
			switch (a.ᜄ())
			{
				case sprᫀ.ᜁ:
					o = ធ(a, context);
					break;
				case sprᫀ.ᜂ:
					o = ឪ(a, context);
					break;
				case sprᫀ.ᜃ:
					o = ទ(a, context);
					break;
			}

			object n = null;
			switch (b.ᜄ())
			{
				case sprᫀ.ᜁ:
					n = ធ(b, context);
					break;
				case sprᫀ.ᜂ:
					n = ឪ(b, context);
					break;
				case sprᫀ.ᜃ:
					n = ទ(b, context);
					break;
			}

			// Two arrays are combined by sprᩚ.ᜁ. An array and a scalar go to sprᩚ.ᜀ only when
			// a.ᜁ()[0] is 123; otherwise the array falls through to the string steps.
			if (o is Array)
			{
				Array left = (Array)o;
				if (n is Array)
					return sprᩚ.ᜁ(left, (Array)n);
				if (a.ᜁ()[0] == 123)
					return sprᩚ.ᜀ(left, n);
			}

			// The left side is converted first, so a bfg on the left wins over one on the right. A
			// null side adds nothing: null and "x" give "x".
			if (o == null)
				o = "";
			else
			{
				o = bbc.ᜁ(o);
				if (o is bfg)
					return o;
			}

			if (n == null)
				n = "";
			else
			{
				n = bbc.ᜁ(n);
				if (n is bfg)
					return n;
			}

			return o.ToString() + n.ToString();
		}

		/// <summary>
		/// exec an addition with error checking
		/// </summary>
		private object EvaluateAdd(wt node, abs context)
		{
			wt a = (wt)node.ᜃ()[0], b = (wt)node.ᜃ()[1];
			object o = ឫ(a, context); object n = ឫ(b, context);

			if (o == null)
				o = 0.0;
			if (n == null)
				n = 0.0;

			if (o is bfg)
				return o;

			if (n is bfg)
				return n;

			// Only the left operand is tested, so a scalar plus an array goes to abl.ᜀ.
			if (o is Array)
				return sprᩚ.ᜁ(mpo, o, n);

			return abl.ᜀ(mpo, o, n);
		}

		private object EvaluateStandardize(wt node, abs context)
		{
			object o, n, n1;

			o = ឫ((wt)node.ᜃ()[0], context); n = ឫ((wt)node.ᜃ()[1], context); n1 = ឫ((wt)node.ᜃ()[2], context);
			if (o == null)
				o = 0.0;
			if (n == null)
				n = 0.0;
			// Unlike the first two arguments, a null third argument is not replaced by 0.0.
			if (n1 == null)
				return bfg.ᜀ;

			o = bbc.ᜁ(o, mpo.ᜧ().mcx());
			if (o is bfg)
				return o;

			n = bbc.ᜁ(n, mpo.ᜧ().mcx());
			if (n is bfg)
				return n;

			n1 = bbc.ᜁ(n1, mpo.ᜧ().mcx());
			if (n1 is bfg)
				return n1;

			double o1 = (Double)o,
				   n11 = (Double)n,
				   n2 = (Double)n1;

			if (n2 == 0)
				return bfg.ᜀ;

			// Example: 10, 4 and 2 give (10 - 4) / 2 = 3.
			return (o1 - n11) / n2;
		}

		private object EvaluateSyd(wt node, abs context)
		{
			object o, n, n1, n2;
			o = ឫ((wt)node.ᜃ()[0], context); n = ឫ((wt)node.ᜃ()[1], context);
			n1 = ឫ((wt)node.ᜃ()[2], context); n2 = ឫ((wt)node.ᜃ()[3], context);

			if (o == null)
				o = 0.0;
			if (n == null)
				n = 0.0;
			if (n1 == null)
				return bfg.ᜀ;

			o = bbc.ᜁ(o, mpo.ᜧ().mcx());
			if (o is bfg)
				return o;

			n = bbc.ᜁ(n, mpo.ᜧ().mcx());
			if (n is bfg)
				return n;

			n1 = bbc.ᜁ(n1, mpo.ᜧ().mcx());
			if (n1 is bfg)
				return n1;

			n2 = bbc.ᜁ(n2, mpo.ᜧ().mcx());
			if (n2 is bfg)
				return n2;

			double o1 = (Double)o,
				   n11 = (Double)n,
				   n21 = (Double)n1,
				   n22 = (Double)n2;

			if (n21 == 0)
				return bfg.ᜀ;

			// Example: 1000, 100, 5 and 1 give 900 * 5 * 2 / 30 = 300. Any n22 of 6 or more
			// returns bfg.ᜅ.
			if (n22 >= n21 + 1)
				return bfg.ᜅ;

			return (o1 - n11) * (n21 - n22 + 1) * 2 / (n21 * (n21 + 1));
		}

		private object EvaluateSeriesSum(wt node, abs context)
		{
			object o = ដ((wt)node.ᜃ()[0], context);
			if (o is bfg)
				return o;
			double x = (double)o;

			o = ដ((wt)node.ᜃ()[1], context);
			if (o is bfg)
				return o;
			double p1 = (double)o;

			o = ដ((wt)node.ᜃ()[2], context);
			if (o is bfg)
				return o;
			double q1 = (double)o;

			// The fourth argument goes through ឫ and then bbc.ᜀ rather than ដ. Any result that is
			// not bfg is cast to double[].
			object coefficients = ឫ((wt)node.ᜃ()[3], context);
			coefficients = bbc.ᜀ(coefficients, context, mpo.ᜧ().mcx(), true);
			if (coefficients is bfg)
				return coefficients;

			double[] cashFlow = (double[])coefficients;
			return bnz.ᜀ(x, p1, q1, cashFlow);
		}
	}
}
