/*
 * Evaluates formula nodes for text joining, binary operators and the STANDARDIZE, SYD and
 * SERIESSUM functions, each taking a wu node whose ᜃ() children are its operands. Every method
 * first evaluates the child nodes against the same abp context. It then converts them and returns
 * early with any bfq value it meets, so a bfq coming from an operand passes through unchanged.
 * Null operands are mostly replaced with zero or empty text before conversion, and the numeric
 * conversions in the function methods all pass mrd.ᜧ().mem().
 */
using System;
using System.Security;
using Spire.License;
using LanvoDex;
using MellaRio.Base.Drawing;
using MellaRio.Converter;
using System.Security.Cryptography;
using MellaRio.Base;
using Microsoft.Win32;
using System.Xml.Serialization;
using System.Windows.Forms;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Base.Converter;

namespace MellaRio.Core {
internal partial class sprᮤ
	{

		/// <summary>
		/// Joins two operands as text. Arrays are joined element by element.
		/// </summary>
		private object Concatenate(wu token, abp context)
		{
			object firstValue = null, secondValue = null;
			wu firstToken = (wu)token.ᜃ()[0];
			wu secondToken = (wu)token.ᜃ()[1];
			// Only the three node kinds below are evaluated; any other kind leaves the value null,
			// which later becomes empty text.
			switch (firstToken.ᜄ())
			{
				case sprᫀ.ᜁ:
					firstValue = ធ(firstToken, context);
					break;
				case sprᫀ.ᜂ:
					firstValue = ឪ(firstToken, context);
					break;
				case sprᫀ.ᜃ:
					firstValue = ទ(firstToken, context);
					break;
			}

			switch (secondToken.ᜄ())
			{
				case sprᫀ.ᜁ:
					secondValue = ធ(secondToken, context);
					break;
				case sprᫀ.ᜂ:
					secondValue = ឪ(secondToken, context);
					break;
				case sprᫀ.ᜃ:
					secondValue = ទ(secondToken, context);
					break;
			}

			// Two arrays combine element by element. An array with a scalar is handled here only
			// when the first token's ᜁ()[0] is 123; otherwise the array falls through to scalar
			// conversion.
			if (firstValue is Array)
			{
				Array firstArray = (Array)firstValue;
				if (secondValue is Array)
					return sprᩚ.ᜁ(firstArray, (Array)secondValue);
				if (firstToken.ᜁ()[0] == 123)
					return sprᩚ.ᜀ(firstArray, secondValue);
			}

			// A null operand joins as empty text, so joining "a" with an empty operand gives "a".
			if (firstValue == null)
				firstValue = "";
			else
			{
				firstValue = bbj.ᜁ(firstValue);
				if (firstValue is bfq)
					return firstValue;
			}

			if (secondValue == null)
				secondValue = "";
			else
			{
				secondValue = bbj.ᜁ(secondValue);
				if (secondValue is bfq)
					return secondValue;
			}

			return firstValue.ToString() + secondValue.ToString();
		}

		/// <summary>
		/// Applies a binary operator to two operands; empty operands count as zero.
		/// </summary>
		private object EvaluateBinaryOperation(wu token, abp context)
		{
			wu firstToken = (wu)token.ᜃ()[0];
			wu secondToken = (wu)token.ᜃ()[1];
			object firstValue = ឫ(firstToken, context);
			object secondValue = ឫ(secondToken, context);
			if (firstValue == null)
				firstValue = 0d;
			if (secondValue == null)
				secondValue = 0d;
			// The first operand's bfq is checked first, so when both operands are bfq values the
			// first one is returned.
			if (firstValue is bfq)
				return firstValue;
			if (secondValue is bfq)
				return secondValue;
			// Only the first operand is tested for an array, so an array in the second position
			// alone goes to abi.ᜀ.
			if (firstValue is Array)
				return sprᩚ.ᜁ(mrd, firstValue, secondValue);
			return abi.ᜀ(mrd, firstValue, secondValue);
		}

		/// <summary>
		/// Gets the normalized value of x.
		/// Syntax: STANDARDIZE ( x, mean, standard_dev )
		/// </summary>
		private object Standardize(wu token, abp context)
		{
			wu xToken = (wu)token.ᜃ()[0];
			wu meanToken = (wu)token.ᜃ()[1];
			wu deviationToken = (wu)token.ᜃ()[2];
			object x = ឫ(xToken, context);
			object mean = ឫ(meanToken, context);
			object standard_dev = ឫ(deviationToken, context);
			if (x == null)
				x = 0d;
			if (mean == null)
				mean = 0d;
			// This check runs before any conversion, so a null standard_dev returns bfq.ᜀ even
			// when x or mean would yield their own bfq.
			if (standard_dev == null)
				return bfq.ᜀ;

			x = bbj.ᜁ(x, mrd.ᜧ().mem());
			if (x is bfq)
				return x;
			mean = bbj.ᜁ(mean, mrd.ᜧ().mem());
			if (mean is bfq)
				return mean;
			standard_dev = bbj.ᜁ(standard_dev, mrd.ᜧ().mem());
			if (standard_dev is bfq)
				return standard_dev;

			double xValue = (double)x;
			double meanValue = (double)mean;
			double deviationValue = (double)standard_dev;
			if (deviationValue == 0d)
				return bfq.ᜀ;
			// For example, x = 5, mean = 3 and standard_dev = 2 give (5 - 3) / 2 = 1.
			return (xValue - meanValue) / deviationValue;
		}

		/// <summary>
		/// Gets the sum-of-years' digits depreciation for a period.
		/// Syntax: SYD ( cost, salvage, life, per )
		/// </summary>
		private object Syd(wu token, abp context)
		{
			wu costToken = (wu)token.ᜃ()[0];
			wu salvageToken = (wu)token.ᜃ()[1];
			wu lifeToken = (wu)token.ᜃ()[2];
			wu periodToken = (wu)token.ᜃ()[3];
			object cost = ឫ(costToken, context);
			object salvage = ឫ(salvageToken, context);
			object life = ឫ(lifeToken, context);
			object period = ឫ(periodToken, context);
			if (cost == null)
				cost = 0d;
			if (salvage == null)
				salvage = 0d;
			if (life == null)
				return bfq.ᜀ;

			cost = bbj.ᜁ(cost, mrd.ᜧ().mem());
			if (cost is bfq)
				return cost;
			salvage = bbj.ᜁ(salvage, mrd.ᜧ().mem());
			if (salvage is bfq)
				return salvage;
			life = bbj.ᜁ(life, mrd.ᜧ().mem());
			if (life is bfq)
				return life;
			period = bbj.ᜁ(period, mrd.ᜧ().mem());
			if (period is bfq)
				return period;

			double costValue = (double)cost;
			double salvageValue = (double)salvage;
			double lifeValue = (double)life;
			double periodValue = (double)period;
			if (lifeValue == 0d)
				return bfq.ᜀ;
			// The bound is life + 1, so with life 4 a period of 5 returns bfq.ᜅ, while a period of
			// 4.5 is still computed.
			if (periodValue >= lifeValue + 1d)
				return bfq.ᜅ;
			// For example, cost 1000, salvage 100, life 4 and period 1 give 900 * 4 * 2 / (4 * 5)
			// = 360.
			return (costValue - salvageValue) * (lifeValue - periodValue + 1d) * 2d / (lifeValue * (lifeValue + 1d));
		}

		/// <summary>
		/// Gets the sum of a power series.
		/// Syntax: SERIESSUM ( x, n, m, coefficients )
		/// </summary>
		private object SeriesSum(wu token, abp context)
		{
			// ដ hands back either a bfq value or a value that is cast straight to double.
			object value = ដ((wu)token.ᜃ()[0], context);
			if (value is bfq)
				return value;
			double x = (double)value;

			value = ដ((wu)token.ᜃ()[1], context);
			if (value is bfq)
				return value;
			double n = (double)value;

			value = ដ((wu)token.ᜃ()[2], context);
			if (value is bfq)
				return value;
			double m = (double)value;

			object coefficients = ឫ((wu)token.ᜃ()[3], context);
			// The whole coefficients operand is converted at once with the context and a true
			// flag, and the result is cast to double[] for spr᱆.ᜀ.
			coefficients = bbj.ᜀ(coefficients, context, mrd.ᜧ().mem(), true);
			if (coefficients is bfq)
				return coefficients;
			return spr᱆.ᜀ(x, n, m, (double[])coefficients);
		}
	}
}
