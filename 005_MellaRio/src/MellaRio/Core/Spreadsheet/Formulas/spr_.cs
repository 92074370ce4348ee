/*
 * Holds formula functions for the partial class sprᮤ, each taking a wu whose ᜃ() list supplies the
 * argument items and an abp passed along to ឫ. Each method first checks the argument count and
 * throws xm with bsi.ᜅ on a mismatch. It then evaluates the arguments left to right through ឫ and
 * converts each result with bbj.ᜁ using this.mrd.ᜧ().mem(). In most methods the first result that
 * is not a double is returned unchanged, and the later arguments are never evaluated. The
 * collected numbers go to static helpers on spr⃑ or sprᦙ, with absent trailing arguments given
 * defaults and flag arguments turned into bools. ឆ does its own arithmetic instead of calling a
 * helper.
 */
namespace MellaRio.Core.Spreadsheet.Formulas
{
	internal partial class sprᮤ
	{
		/// <summary>
		/// Rounds the first argument toward zero to a multiple of the second: 7.5 and 2 give
		/// (int)3.75 = 3, times 2 = 6, and -7.5 and -2 give 3 times -2 = -6.
		/// </summary>
		private object ឆ(wu A_0, abp A_1)
		{
			// Exactly two arguments are accepted; any other count throws xm instead of returning a
			// value.
			if (A_0.ᜃ().Count != 2)
			{
				throw new xm(bsi.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) + A_1.kdx().owl().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) + A_1.ᝀ());
			}
			wu numberArgument = (wu)A_0.ᜃ()[0];
			object number = this.ឫ(numberArgument, A_1);
			// A null first result counts as zero, and the second argument is then never evaluated.
			if (number == null)
			{
				return 0.0;
			}
			number = bbj.ᜁ(number, this.mrd.ᜧ().mem());
			// A bfq produced by the conversion is returned as the result.
			if (number is bfq)
			{
				return number;
			}
			// Zero rounds to zero for any multiple, so the second argument is skipped here too.
			if ((double)number == 0.0)
			{
				return number;
			}
			wu multipleArgument = (wu)A_0.ᜃ()[1];
			object multiple = this.ឫ(multipleArgument, A_1);
			// A null multiple yields bfq.ᜀ, while a null number yields zero.
			if (multiple == null)
			{
				return bfq.ᜀ;
			}
			multiple = bbj.ᜁ(multiple, this.mrd.ᜧ().mem());
			if (multiple is bfq)
			{
				return multiple;
			}
			double numberValue = (double)number;
			double multipleValue = (double)multiple;
			// Guards the division below.
			if (multipleValue == 0.0)
			{
				return bfq.ᜀ;
			}
			// Opposite signs, such as 5 and -2 (product -10), give bfq.ᜅ. A zero product cannot
			// reach this point because both values are non-zero here.
			if (numberValue * multipleValue < 0.0)
			{
				return bfq.ᜅ;
			}
			// The int cast truncates the quotient toward zero, so 7 and 3 give 2 * 3 = 6, never 9.
			return (int)(numberValue / multipleValue) * multipleValue;
		}

		/// <summary>
		/// Collects numbers in argument order for sprᦙ.ᜅ. The fourth value defaults to 0.0 when
		/// absent, and so does the fifth.
		/// </summary>
		private object ច(wu A_0, abp A_1)
		{
			int count = A_0.ᜃ().Count;
			if (A_0.ᜃ() == null || count < 2 || count > 5)
			{
				throw new xm(bsi.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2) + A_1.kdx().owl().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2) + A_1.ᝀ());
			}
			// A non-double result, such as a bfq, is returned at once, and the remaining arguments
			// are left unevaluated.
			object first = bbj.ᜁ(this.ឫ((wu)A_0.ᜃ()[0], A_1), this.mrd.ᜧ().mem());
			if (!(first is double))
			{
				return first;
			}
			double firstValue = (double)first;
			object second = bbj.ᜁ(this.ឫ((wu)A_0.ᜃ()[1], A_1), this.mrd.ᜧ().mem());
			if (!(second is double))
			{
				return second;
			}
			double secondValue = (double)second;
			double thirdValue = 0.0;
			object third = bbj.ᜁ(this.ឫ((wu)A_0.ᜃ()[2], A_1), this.mrd.ᜧ().mem());
			if (!(third is double))
			{
				return third;
			}
			thirdValue = (double)third;
			double fourthValue = 0.0;
			if (count > 3)
			{
				object fourth = bbj.ᜁ(this.ឫ((wu)A_0.ᜃ()[3], A_1), this.mrd.ᜧ().mem());
				if (!(fourth is double))
				{
					return fourth;
				}
				fourthValue = (double)fourth;
			}
			double fifthValue = 0.0;
			if (count > 4)
			{
				object fifth = bbj.ᜁ(this.ឫ((wu)A_0.ᜃ()[4], A_1), this.mrd.ᜧ().mem());
				if (!(fifth is double))
				{
					return fifth;
				}
				fifthValue = (double)fifth;
				// The fifth value becomes a 0/1 flag, so 2.5 and -1 both turn into 1.0 before the
				// call.
				if (fifthValue != 0.0)
				{
					fifthValue = 1.0;
				}
			}
			return sprᦙ.ᜅ(firstValue, secondValue, thirdValue, fourthValue, fifthValue);
		}

		/// <summary>
		/// Takes three numbers plus an optional fourth that becomes the bool for spr⃑.ᜀ. The flag
		/// stays false when only three arguments are given.
		/// </summary>
		private object ង(wu A_0, abp A_1)
		{
			int count = A_0.ᜃ().Count;
			if (A_0.ᜃ() == null || count < 3 || count > 4)
			{
				throw new xm(bsi.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0) + A_1.kdx().owl().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0) + A_1.ᝀ());
			}
			object first = bbj.ᜁ(this.ឫ((wu)A_0.ᜃ()[0], A_1), this.mrd.ᜧ().mem());
			if (!(first is double))
			{
				return first;
			}
			double firstValue = (double)first;
			object second = bbj.ᜁ(this.ឫ((wu)A_0.ᜃ()[1], A_1), this.mrd.ᜧ().mem());
			if (!(second is double))
			{
				return second;
			}
			double secondValue = (double)second;
			double thirdValue = 0.0;
			object third = bbj.ᜁ(this.ឫ((wu)A_0.ᜃ()[2], A_1), this.mrd.ᜧ().mem());
			if (!(third is double))
			{
				return third;
			}
			thirdValue = (double)third;
			bool flag = false;
			if (count > 3)
			{
				object fourth = bbj.ᜁ(this.ឫ((wu)A_0.ᜃ()[3], A_1), this.mrd.ᜧ().mem());
				if (!(fourth is double))
				{
					return fourth;
				}
				// Any non-zero fourth value, such as 0.5, sets the flag; only exactly 0.0 clears
				// it.
				flag = !((double)fourth == 0.0);
			}
			return spr⃑.ᜀ(firstValue, secondValue, thirdValue, flag);
		}

		/// <summary>
		/// Needs exactly three numeric arguments, which are forwarded unchanged and in order to
		/// spr⃑.ᜂ.
		/// </summary>
		private object ឃ(wu A_0, abp A_1)
		{
			if (A_0.ᜃ() == null || A_0.ᜃ().Count != 3)
			{
				throw new xm(bsi.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10) + A_1.kdx().owl().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10) + A_1.ᝀ());
			}
			object first = bbj.ᜁ(this.ឫ((wu)A_0.ᜃ()[0], A_1), this.mrd.ᜧ().mem());
			if (!(first is double))
			{
				return first;
			}
			double firstValue = (double)first;
			object second = bbj.ᜁ(this.ឫ((wu)A_0.ᜃ()[1], A_1), this.mrd.ᜧ().mem());
			if (!(second is double))
			{
				return second;
			}
			double secondValue = (double)second;
			double thirdValue = 0.0;
			object third = bbj.ᜁ(this.ឫ((wu)A_0.ᜃ()[2], A_1), this.mrd.ᜧ().mem());
			if (!(third is double))
			{
				return third;
			}
			thirdValue = (double)third;
			return spr⃑.ᜂ(firstValue, secondValue, thirdValue);
		}

		/// <summary>
		/// The null list and the wrong count are checked separately but throw the same xm. Exactly
		/// four arguments are accepted.
		/// </summary>
		private object គ(wu A_0, abp A_1)
		{
			if (A_0.ᜃ() == null)
			{
				throw new xm(bsi.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5) + A_1.kdx().owl().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5) + A_1.ᝀ());
			}
			int count = A_0.ᜃ().Count;
			if (count != 4)
			{
				throw new xm(bsi.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5) + A_1.kdx().owl().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5) + A_1.ᝀ());
			}
			double[] array = new double[count];
			// Converts each argument in turn and stops at the first non-double, returning it
			// unchanged.
			for (int index = 0; index < count; index++)
			{
				object value = bbj.ᜁ(this.ឫ((wu)A_0.ᜃ()[index], A_1), this.mrd.ᜧ().mem());
				if (!(value is double))
				{
					return value;
				}
				array[index] = (double)value;
			}
			// The first two values are truncated toward zero to int, so 3.9 becomes 3 and -3.9
			// becomes -3. The fourth value becomes true when non-zero.
			return spr⃑.ᜀ((int)array[0], (int)array[1], array[2], !(array[3] == 0.0));
		}

		/// <summary>
		/// Follows the same loop pattern as the four-argument method above, but with exactly three
		/// arguments: two numbers and a flag. The flag is true unless the third value is exactly
		/// 0.0.
		/// </summary>
		private object ខ(wu A_0, abp A_1)
		{
			if (A_0.ᜃ() == null)
			{
				throw new xm(bsi.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8) + A_1.kdx().owl().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8) + A_1.ᝀ());
			}
			int count = A_0.ᜃ().Count;
			if (count != 3)
			{
				throw new xm(bsi.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8) + A_1.kdx().owl().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8) + A_1.ᝀ());
			}
			double[] array = new double[count];
			for (int index = 0; index < count; index++)
			{
				object value = bbj.ᜁ(this.ឫ((wu)A_0.ᜃ()[index], A_1), this.mrd.ᜧ().mem());
				if (!(value is double))
				{
					return value;
				}
				array[index] = (double)value;
			}
			return spr⃑.ᜀ(array[0], array[1], !(array[2] == 0.0));
		}

		/// <summary>
		/// Accepts three to five arguments for spr⃑.ᜁ. An absent fourth defaults to 0.0 and an
		/// absent fifth to 1.0, unlike the sprᦙ.ᜅ caller above, which defaults its fifth to 0.0.
		/// </summary>
		private object ក(wu A_0, abp A_1)
		{
			int count = A_0.ᜃ().Count;
			if (A_0.ᜃ() == null || count < 3 || count > 5)
			{
				throw new xm(bsi.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8) + A_1.kdx().owl().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8) + A_1.ᝀ());
			}
			object first = bbj.ᜁ(this.ឫ((wu)A_0.ᜃ()[0], A_1), this.mrd.ᜧ().mem());
			if (!(first is double))
			{
				return first;
			}
			double firstValue = (double)first;
			object second = bbj.ᜁ(this.ឫ((wu)A_0.ᜃ()[1], A_1), this.mrd.ᜧ().mem());
			if (!(second is double))
			{
				return second;
			}
			double secondValue = (double)second;
			double thirdValue = 0.0;
			object third = bbj.ᜁ(this.ឫ((wu)A_0.ᜃ()[2], A_1), this.mrd.ᜧ().mem());
			if (!(third is double))
			{
				return third;
			}
			thirdValue = (double)third;
			double fourthValue = 0.0;
			if (count > 3)
			{
				object fourth = bbj.ᜁ(this.ឫ((wu)A_0.ᜃ()[3], A_1), this.mrd.ᜧ().mem());
				if (!(fourth is double))
				{
					return fourth;
				}
				fourthValue = (double)fourth;
			}
			// The 1.0 default is passed as is, and a supplied fifth value is not reduced to 0 or
			// 1.
			double fifthValue = 1.0;
			if (count > 4)
			{
				object fifth = bbj.ᜁ(this.ឫ((wu)A_0.ᜃ()[4], A_1), this.mrd.ᜧ().mem());
				if (!(fifth is double))
				{
					return fifth;
				}
				fifthValue = (double)fifth;
			}
			return spr⃑.ᜁ(firstValue, secondValue, thirdValue, fourthValue, fifthValue);
		}

		/// <summary>
		/// Uses the same argument handling and defaults as ក, but sends the five numbers to the
		/// five-double spr⃑.ᜀ overload.
		/// </summary>
		private object mri(wu A_0, abp A_1)
		{
			int count = A_0.ᜃ().Count;
			if (A_0.ᜃ() == null || count < 3 || count > 5)
			{
				throw new xm(bsi.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4) + A_1.kdx().owl().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4) + A_1.ᝀ());
			}
			object first = bbj.ᜁ(this.ឫ((wu)A_0.ᜃ()[0], A_1), this.mrd.ᜧ().mem());
			if (!(first is double))
			{
				return first;
			}
			double firstValue = (double)first;
			object second = bbj.ᜁ(this.ឫ((wu)A_0.ᜃ()[1], A_1), this.mrd.ᜧ().mem());
			if (!(second is double))
			{
				return second;
			}
			double secondValue = (double)second;
			double thirdValue = 0.0;
			object third = bbj.ᜁ(this.ឫ((wu)A_0.ᜃ()[2], A_1), this.mrd.ᜧ().mem());
			if (!(third is double))
			{
				return third;
			}
			thirdValue = (double)third;
			double fourthValue = 0.0;
			if (count > 3)
			{
				object fourth = bbj.ᜁ(this.ឫ((wu)A_0.ᜃ()[3], A_1), this.mrd.ᜧ().mem());
				if (!(fourth is double))
				{
					return fourth;
				}
				fourthValue = (double)fourth;
			}
			double fifthValue = 1.0;
			if (count > 4)
			{
				object fifth = bbj.ᜁ(this.ឫ((wu)A_0.ᜃ()[4], A_1), this.mrd.ᜧ().mem());
				if (!(fifth is double))
				{
					return fifth;
				}
				fifthValue = (double)fifth;
			}
			return spr⃑.ᜀ(firstValue, secondValue, thirdValue, fourthValue, fifthValue);
		}

		/// <summary>
		/// Takes exactly three arguments, and the third is truncated toward zero to int before
		/// spr⃑.ᜀ, so 4.7 is passed as 4.
		/// </summary>
		private object mrj(wu A_0, abp A_1)
		{
			int count = A_0.ᜃ().Count;
			if (A_0.ᜃ() == null || count != 3)
			{
				throw new xm(bsi.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3) + A_1.kdx().owl().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3) + A_1.ᝀ());
			}
			object first = bbj.ᜁ(this.ឫ((wu)A_0.ᜃ()[0], A_1), this.mrd.ᜧ().mem());
			if (!(first is double))
			{
				return first;
			}
			double firstValue = (double)first;
			double secondValue = 0.0;
			object second = bbj.ᜁ(this.ឫ((wu)A_0.ᜃ()[1], A_1), this.mrd.ᜧ().mem());
			if (!(second is double))
			{
				return second;
			}
			secondValue = (double)second;
			double thirdValue = 0.0;
			object third = bbj.ᜁ(this.ឫ((wu)A_0.ᜃ()[2], A_1), this.mrd.ᜧ().mem());
			if (!(third is double))
			{
				return third;
			}
			thirdValue = (double)third;
			return spr⃑.ᜀ(firstValue, secondValue, (int)thirdValue);
		}
	}
}
