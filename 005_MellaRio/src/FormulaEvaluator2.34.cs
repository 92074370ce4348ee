/*
 * Evaluates a named function call from a formula node by reducing every argument to a double and
 * then dispatching on the function name. Arguments are evaluated left to right through
 * EvaluateOptionalArgument, and the first ErrorValue produced is returned at once. The name is
 * mapped to a case index through a dictionary that is built on first use and kept in the static
 * field LookupTables2.bciv, so later calls reuse it. Each case passes the doubles to a helper in
 * EngineeringFunctions, StatisticsFunctions, ArrayFunctions or ArrayCompare, or computes the
 * result inline. Some values are first truncated to int or long, and some are passed through
 * DateConverter.avft with Context.afnp().zqe(). A null or unknown name yields null instead of an
 * error value.
 */
using System;
using System.Collections.Generic;
using ns58;
using MellaRio;

internal partial class FormulaEvaluator2
{
	/// <summary>
	/// Returns a boxed result, an ErrorValue, or null. A_1 is only passed on to argument
	/// evaluation, while A_0 supplies both the argument list through rat() and the function name
	/// through rau().
	/// </summary>
	private object EvaluateFunction2(FormulaNode A_0, CellValue8 A_1)
	{
		object obj = new object();
		// There is one slot per argument. Later cases index this array directly, so a call must
		// supply at least as many arguments as its case reads; only trailing positions guarded by
		// an array.Length check are optional.
		double[] array = new double[A_0.rat().Count];
		int num = 0;
		while (num < A_0.rat().Count)
		{
			// Each argument that is not an error is expected to be a boxed double, because the
			// unboxing cast below accepts no other type.
			obj = this.EvaluateOptionalArgument((FormulaNode)A_0.rat()[num], A_1);
			if (!(obj is ErrorValue))
			{
				array[num] = (double)obj;
				num++;
				continue;
			}
			// Stops at the first failing argument, so arguments after it are never evaluated and
			// the error is returned unchanged.
			return obj;
		}
		// The name is read only after all arguments succeed, so an argument error takes priority
		// over an unknown name.
		string text = A_0.rau();
		if (text == null)
		{
			return null;
		}
		// The table is built once and cached in a static field, and every later call goes straight
		// to the lookup. Keys must stay distinct, since the collection initializer calls Add and a
		// duplicate key throws during construction.
		if (LookupTables2.bciv == null)
		{
			// The capacity of 74 matches the number of entries. Each value is a case label in the
			// switch below, so an entry and its case must be changed together.
			Dictionary<string, int> dictionary = new Dictionary<string, int>(74)
			{
				{
					Operators.ASSIGN_SUBTRACTION[4],
					0
				},
				{
					"申",
					1
				},
				{
					Operators.ASSIGN_ADDITION[0],
					2
				},
				{
					Operators.ASSIGN_DIVISION[0],
					3
				},
				{
					Operators.ASSIGN_SUBTRACTION[1],
					4
				},
				{
					"反",
					5
				},
				{
					Operators.ASSIGN_DIVISION[1],
					6
				},
				{
					Operators.ASSIGN_SUBTRACTION[5],
					7
				},
				{
					Operators.ASSIGN_DIVISION[4],
					8
				},
				{
					Operators.ASSIGN_SUBTRACTION[0],
					9
				},
				{
					"余",
					10
				},
				{
					Operators.ASSIGN_SUBTRACTION[8],
					11
				},
				{
					Operators.ASSIGN_DIVISION[2],
					12
				},
				{
					Operators.ASSIGN_DIVISION[3],
					13
				},
				{
					"阶",
					14
				},
				{
					Operators.ASSIGN_ADDITION[1],
					15
				},
				{
					Operators.ASSIGN_ADDITION[2],
					16
				},
				{
					Operators.ASSIGN_SUBTRACTION[2],
					17
				},
				{
					Operators.ASSIGN_DIVISION[17],
					18
				},
				{
					Operators.ASSIGN_ADDITION[18],
					19
				},
				{
					Operators.ASSIGN_ADDITION[19],
					20
				},
				{
					"牌",
					21
				},
				{
					"也",
					22
				},
				{
					"续",
					23
				},
				{
					Operators.ASSIGN_DIVISION[18],
					24
				},
				{
					Operators.ASSIGN_DIVISION[19],
					25
				},
				{
					Operators.ASSIGN_ADDITION[20],
					26
				},
				{
					"心",
					27
				},
				{
					Operators.ASSIGN_ADDITION[21],
					28
				},
				{
					Operators.ASSIGN_SUBTRACTION[3],
					29
				},
				{
					"马",
					30
				},
				{
					"夫",
					31
				},
				{
					Operators.ASSIGN_SUBTRACTION[6],
					32
				},
				{
					Operators.ASSIGN_SUBTRACTION[9],
					33
				},
				{
					"必",
					34
				},
				{
					"历",
					35
				},
				{
					"次",
					36
				},
				{
					"代",
					37
				},
				{
					Operators.ASSIGN_SUBTRACTION[10],
					38
				},
				{
					Operators.ASSIGN_ADDITION[3],
					39
				},
				{
					Operators.ASSIGN_ADDITION[4],
					40
				},
				{
					Operators.ASSIGN_ADDITION[5],
					41
				},
				{
					Operators.ASSIGN_ADDITION[6],
					42
				},
				{
					Operators.ASSIGN_ADDITION[7],
					43
				},
				{
					Operators.ASSIGN_ADDITION[8],
					44
				},
				{
					"名",
					45
				},
				{
					"杯",
					46
				},
				{
					Operators.ASSIGN_ADDITION[9],
					47
				},
				{
					Operators.ASSIGN_DIVISION[5],
					48
				},
				{
					Operators.ASSIGN_DIVISION[6],
					49
				},
				{
					"当",
					50
				},
				{
					Operators.ASSIGN_ADDITION[10],
					51
				},
				{
					Operators.ASSIGN_DIVISION[7],
					52
				},
				{
					Operators.ASSIGN_DIVISION[8],
					53
				},
				{
					Operators.ASSIGN_ADDITION[11],
					54
				},
				{
					Operators.ASSIGN_ADDITION[12],
					55
				},
				{
					"个",
					56
				},
				{
					Operators.ASSIGN_DIVISION[9],
					57
				},
				{
					"班",
					58
				},
				{
					Operators.ASSIGN_ADDITION[13],
					59
				},
				{
					Operators.ASSIGN_DIVISION[10],
					60
				},
				{
					Operators.ASSIGN_SUBTRACTION[11],
					61
				},
				{
					Operators.ASSIGN_ADDITION[14],
					62
				},
				{
					Operators.ASSIGN_DIVISION[11],
					63
				},
				{
					Operators.ASSIGN_DIVISION[12],
					64
				},
				{
					Operators.ASSIGN_ADDITION[15],
					65
				},
				{
					Operators.ASSIGN_DIVISION[13],
					66
				},
				{
					Operators.ASSIGN_DIVISION[14],
					67
				},
				{
					"类",
					68
				},
				{
					Operators.ASSIGN_SUBTRACTION[12],
					69
				},
				{
					Operators.ASSIGN_DIVISION[15],
					70
				},
				{
					Operators.ASSIGN_DIVISION[16],
					71
				},
				{
					Operators.ASSIGN_ADDITION[17],
					72
				},
				{
					Operators.ASSIGN_SUBTRACTION[13],
					73
				}
			};
			LookupTables2.bciv = dictionary;
		}
		int num2;
		// A name that is not in the table returns null rather than an error value.
		if (!LookupTables2.bciv.TryGetValue(text, out num2))
		{
			return null;
		}
		// Trailing arguments written as (array.Length > n) ? (int)array[n] : 0 are optional and
		// default to 0 when omitted.
		switch (num2)
		{
		case 0:
			// Some arguments are passed through DateConverter.avft with the value from
			// Context.afnp().zqe() before the helper receives them; the others pass through as
			// plain doubles.
			return StatisticsFunctions.kcp(array[0], DateConverter.avft(array[1], Context.afnp().zqe()), DateConverter.avft(array[2], Context.afnp().zqe()), array[3], array[4], array[5], (array.Length > 6) ? ((int)array[6]) : 0);
		case 1:
			return StatisticsFunctions.kcn(array[0], DateConverter.avft(array[1], Context.afnp().zqe()), DateConverter.avft(array[2], Context.afnp().zqe()), array[3], array[4], array[5], (array.Length > 6) ? ((int)array[6]) : 0);
		case 2:
			// The int cast truncates the second argument toward zero, so 2.7 is passed as 2.
			return EngineeringFunctions.BesselI(array[0], (int)array[1]);
		case 3:
			return EngineeringFunctions.BesselJ(array[0], (int)array[1]);
		case 4:
			return EngineeringFunctions.BesselK(array[0], (int)array[1]);
		case 5:
			return EngineeringFunctions.BesselY(array[0], (int)array[1]);
		case 6:
			// Casting to long drops any fraction before conversion, so 101.9 is handled as 101.
			return EngineeringFunctions.BinaryToDecimal((long)array[0]);
		case 7:
			// With only one argument, the overload without a places count is used, and a second
			// argument selects the Places variant. The same pattern recurs for the other base
			// conversions.
			if (array.Length <= 1)
			{
				return EngineeringFunctions.BinaryToHex((long)array[0]);
			}
			return EngineeringFunctions.BinaryToHexPlaces((long)array[0], (int)array[1]);
		case 8:
			if (array.Length <= 1)
			{
				return EngineeringFunctions.BinaryToOctal((long)array[0]);
			}
			return EngineeringFunctions.BinaryToOctalPlaces((long)array[0], (int)array[1]);
		case 9:
			if (array.Length <= 1)
			{
				return EngineeringFunctions.DecimalToBinary((long)array[0]);
			}
			return EngineeringFunctions.DecimalToBinaryPlaces((long)array[0], (int)array[1]);
		case 10:
			if (array.Length <= 1)
			{
				return EngineeringFunctions.DecimalToHex((long)array[0]);
			}
			return EngineeringFunctions.DecimalToHexPlaces((long)array[0], (int)array[1]);
		case 11:
			if (array.Length <= 1)
			{
				return EngineeringFunctions.DecimalToOctal((long)array[0]);
			}
			return EngineeringFunctions.DecimalToOctalPlaces((long)array[0], (int)array[1]);
		case 12:
			return ArrayCompare.Binomial(array[0], array[1]);
		case 13:
			return ArrayFunctions.aozs(array[0], array[1], (int)array[2]);
		case 14:
			return StatisticsFunctions.kcm(DateConverter.avft(array[0], Context.afnp().zqe()), DateConverter.avft(array[1], Context.afnp().zqe()), (int)array[2], (array.Length > 3) ? ((int)array[3]) : 0);
		case 15:
			return StatisticsFunctions.kco(DateConverter.avft(array[0], Context.afnp().zqe()), DateConverter.avft(array[1], Context.afnp().zqe()), (int)array[2], (array.Length > 3) ? ((int)array[3]) : 0);
		case 16:
			return StatisticsFunctions.kcq(DateConverter.avft(array[0], Context.afnp().zqe()), DateConverter.avft(array[1], Context.afnp().zqe()), (int)array[2], (array.Length > 3) ? ((int)array[3]) : 0);
		case 17:
			return StatisticsFunctions.kcp(DateConverter.avft(array[0], Context.afnp().zqe()), DateConverter.avft(array[1], Context.afnp().zqe()), (int)array[2], (array.Length > 3) ? ((int)array[3]) : 0);
		case 18:
			return StatisticsFunctions.kcn(DateConverter.avft(array[0], Context.afnp().zqe()), DateConverter.avft(array[1], Context.afnp().zqe()), (int)array[2], (array.Length > 3) ? ((int)array[3]) : 0);
		case 19:
			return StatisticsFunctions.kcj(DateConverter.avft(array[0], Context.afnp().zqe()), DateConverter.avft(array[1], Context.afnp().zqe()), (int)array[2], (array.Length > 3) ? ((int)array[3]) : 0);
		case 20:
			// The first three arguments must all be above zero, the fourth at least 1, and the
			// fifth at least 1 and not smaller than the fourth. For example, a fourth argument of
			// 3 with a fifth of 2 falls through to the Num error.
			if (!(array[0] <= 0.0) && !(array[1] <= 0.0) && !(array[2] <= 0.0))
			{
				// A fourth argument below 1 is reported before the fifth is examined.
				if (array[3] < 1.0)
				{
					return (object)ErrorValue.Num;
				}
				if (array[4] >= 1.0 && !(array[3] > array[4]))
				{
					return (object)StatisticsFunctions.kcp(array[0], array[1], array[2], array[3], array[4], array[5]);
				}
			}
			return (object)ErrorValue.Num;
		case 21:
			return (object)StatisticsFunctions.kcn(array[0], array[1], array[2], array[3], array[4], array[5]);
		case 22:
			return ArrayFunctions.aozs((int)array[0], array[1], array[2]);
		case 23:
			// Multiplies by 180 over pi, turning radians into degrees, so an input of pi gives
			// 180.
			return (object)(array[0] * 180.0 / 3.1415926535897931);
		case 24:
			if (array.Length <= 1)
			{
				return EngineeringFunctions.DeltaZero(array[0]);
			}
			// With one argument the value is compared against zero through DeltaZero; with two
			// arguments the pair is compared.
			return EngineeringFunctions.Delta(array[0], array[1]);
		case 25:
			return StatisticsFunctions.kcj(DateConverter.avft(array[0], Context.afnp().zqe()), DateConverter.avft(array[1], Context.afnp().zqe()), array[2], array[3], (array.Length > 4) ? ((int)array[4]) : 0);
		case 26:
			return StatisticsFunctions.kcp(array[0], array[1]);
		case 27:
			return StatisticsFunctions.kcn(array[0], array[1]);
		case 28:
			return StatisticsFunctions.kcp(DateConverter.avft(array[0], Context.afnp().zqe()), DateConverter.avft(array[1], Context.afnp().zqe()), array[2], array[3], (int)array[4], (array.Length > 5) ? ((int)array[5]) : 0);
		case 29:
			return (object)ArrayCompare.Gamma(array[0]);
		case 30:
			return StatisticsFunctions.kcp(array[0], (int)array[1]);
		case 31:
			if (array.Length <= 1)
			{
				return EngineeringFunctions.Erf(array[0]);
			}
			return EngineeringFunctions.ErfRange(array[0], array[1]);
		case 32:
			return EngineeringFunctions.Erfc(array[0]);
		case 33:
			// Negative input is rejected before the int cast, because the cast alone would turn
			// -0.5 into 0. A value such as 5.9 is truncated to 5.
			if (array[0] < 0.0)
			{
				return (object)ErrorValue.Num;
			}
			return (object)ArrayCompare.Factorial((int)array[0]);
		case 34:
			// Uses the same negative check and truncation as the case above.
			if (array[0] < 0.0)
			{
				return (object)ErrorValue.Num;
			}
			return (object)ArrayCompare.DoubleFactorial((int)array[0]);
		case 35:
			return ArrayFunctions.aozv(array[0]);
		case 36:
			return ArrayFunctions.aozu(array[0]);
		case 37:
			return ArrayFunctions.aozs(array[0]);
		case 38:
			if (array.Length <= 1)
			{
				return EngineeringFunctions.GestepZero(array[0]);
			}
			return EngineeringFunctions.Gestep(array[0], array[1]);
		case 39:
			return ArrayFunctions.aozs(array[0], array[1], array[2], array[3]);
		case 40:
			return StatisticsFunctions.kcp(DateConverter.avft(array[0], Context.afnp().zqe()), DateConverter.avft(array[1], Context.afnp().zqe()), array[2], array[3], (array.Length > 4) ? ((int)array[4]) : 0);
		case 41:
			return (object)StatisticsFunctions.kcn(array[0], array[1], array[2], array[3]);
		case 42:
			// A negative number or a negative explicit base gives Num. With one argument the base
			// defaults to 10, so 100 returns 2.
			if (array[0] < 0.0 || (array.Length >= 2 && array[1] < 0.0))
			{
				return (object)ErrorValue.Num;
			}
			if (array.Length < 2)
			{
				return (object)Math.Log(array[0], 10.0);
			}
			return (object)Math.Log(array[0], array[1]);
		case 43:
			return ArrayFunctions.aozv(array[0], array[1], array[2]);
		case 44:
			return ArrayFunctions.aozu(array[0], array[1], array[2]);
		case 45:
			return StatisticsFunctions.kcn(DateConverter.avft(array[0], Context.afnp().zqe()), DateConverter.avft(array[1], Context.afnp().zqe()), array[2], array[3], (int)array[4], (array.Length > 5) ? ((int)array[5]) : 0);
		case 46:
			return ArrayFunctions.aozs(array[0], array[1], array[2]);
		case 47:
			return StatisticsFunctions.kcn(array[0], (int)array[1]);
		case 48:
			if (array.Length <= 1)
			{
				return EngineeringFunctions.OctalToBinary((long)array[0]);
			}
			return EngineeringFunctions.OctalToBinaryPlaces((long)array[0], (int)array[1]);
		case 49:
			return EngineeringFunctions.OctalToDecimal((long)array[0]);
		case 50:
			if (array.Length <= 1)
			{
				return EngineeringFunctions.OctalToHex((long)array[0]);
			}
			return EngineeringFunctions.OctalToHexPlaces((long)array[0], (int)array[1]);
		case 51:
			return (object)ArrayCompare.GammaReflected(array[0]);
		case 52:
			// The first eight positions are required, and the first four go through
			// DateConverter.avft; a ninth is optional and defaults to 0.
			return StatisticsFunctions.kcn(DateConverter.avft(array[0], Context.afnp().zqe()), DateConverter.avft(array[1], Context.afnp().zqe()), DateConverter.avft(array[2], Context.afnp().zqe()), DateConverter.avft(array[3], Context.afnp().zqe()), array[4], array[5], (int)array[6], (int)array[7], (array.Length > 8) ? ((int)array[8]) : 0);
		case 53:
			return StatisticsFunctions.kcp(DateConverter.avft(array[0], Context.afnp().zqe()), DateConverter.avft(array[1], Context.afnp().zqe()), DateConverter.avft(array[2], Context.afnp().zqe()), DateConverter.avft(array[3], Context.afnp().zqe()), array[4], array[5], (int)array[6], (int)array[7], (array.Length > 8) ? ((int)array[8]) : 0);
		case 54:
			return StatisticsFunctions.kcp(DateConverter.avft(array[0], Context.afnp().zqe()), DateConverter.avft(array[1], Context.afnp().zqe()), DateConverter.avft(array[2], Context.afnp().zqe()), array[3], array[4], (int)array[5], (int)array[6], (array.Length > 7) ? ((int)array[7]) : 0);
		case 55:
			return StatisticsFunctions.kcn(DateConverter.avft(array[0], Context.afnp().zqe()), DateConverter.avft(array[1], Context.afnp().zqe()), DateConverter.avft(array[2], Context.afnp().zqe()), array[3], array[4], (int)array[5], (int)array[6], (array.Length > 7) ? ((int)array[7]) : 0);
		case 56:
			return ArrayFunctions.aozs(array[0], array[1]);
		case 57:
			return StatisticsFunctions.kcn(DateConverter.avft(array[0], Context.afnp().zqe()), DateConverter.avft(array[1], Context.afnp().zqe()), array[2], array[3], (int)array[4], (int)array[5], (array.Length > 6) ? ((int)array[6]) : 0);
		case 58:
			return StatisticsFunctions.kco(DateConverter.avft(array[0], Context.afnp().zqe()), DateConverter.avft(array[1], Context.afnp().zqe()), array[2], array[3], (array.Length > 4) ? ((int)array[4]) : 0);
		case 59:
			return StatisticsFunctions.kcp(DateConverter.avft(array[0], Context.afnp().zqe()), DateConverter.avft(array[1], Context.afnp().zqe()), DateConverter.avft(array[2], Context.afnp().zqe()), array[3], array[4], (array.Length > 5) ? ((int)array[5]) : 0);
		case 60:
			// The int cast truncates the double quotient toward zero, so 7 and 2 give 3, and -7
			// and 2 give -3.
			return (object)(int)(array[0] / array[1]);
		case 61:
			return (object)(array[0] * 3.1415926535897931 / 180.0);
		case 62:
		{
			Random random = new Random();
			// The bounds are checked before Random.Next, which throws when its minimum exceeds its
			// maximum. Next returns a value at least the first bound and below the second, both
			// truncated to int. So 1 and 10 give 1 through 9, and equal bounds give that bound.
			if (array[0] > array[1])
			{
				return (object)ErrorValue.Num;
			}
			return (object)(double)random.Next((int)array[0], (int)array[1]);
		}
		case 63:
			return StatisticsFunctions.kcn(DateConverter.avft(array[0], Context.afnp().zqe()), DateConverter.avft(array[1], Context.afnp().zqe()), array[2], array[3], (array.Length > 4) ? ((int)array[4]) : 0);
		case 64:
		{
			// The value is truncated to int and must lie within 0 to 3999, otherwise Value is
			// returned. The optional second argument defaults to 0. For example, 4000 gives Value,
			// and 12.8 is converted as 12.
			int num3 = (int)array[0];
			int num4 = 0;
			if (array.Length > 1)
			{
				num4 = (int)array[1];
			}
			if (num3 >= 0 && num3 <= 3999)
			{
				return ArrayCompare.ToRomanNumeral(num3, num4);
			}
			return (object)ErrorValue.Value;
		}
		case 65:
			// Negative input returns Value; otherwise the result is the square root of the input
			// times pi, so 4 gives about 3.545.
			if (array[0] < 0.0)
			{
				return (object)ErrorValue.Value;
			}
			return (object)Math.Sqrt(array[0] * 3.1415926535897931);
		case 66:
			return ArrayFunctions.aozt(array[0], array[1], array[2]);
		case 67:
			return StatisticsFunctions.kcj(DateConverter.avft(array[0], Context.afnp().zqe()), DateConverter.avft(array[1], Context.afnp().zqe()), array[2]);
		case 68:
			return StatisticsFunctions.kcp(DateConverter.avft(array[0], Context.afnp().zqe()), DateConverter.avft(array[1], Context.afnp().zqe()), array[2]);
		case 69:
			return StatisticsFunctions.kcn(DateConverter.avft(array[0], Context.afnp().zqe()), DateConverter.avft(array[1], Context.afnp().zqe()), array[2]);
		case 70:
			// The fourth argument becomes a flag that is true for any nonzero value, including
			// negatives.
			return ArrayFunctions.aozs(array[0], array[1], array[2], array[3] != 0.0);
		case 71:
			return StatisticsFunctions.kcn(DateConverter.avft(array[0], Context.afnp().zqe()), DateConverter.avft(array[1], Context.afnp().zqe()), array[2], array[3], array[4], (int)array[5], (array.Length > 6) ? ((int)array[6]) : 0);
		case 72:
			return StatisticsFunctions.kcq(DateConverter.avft(array[0], Context.afnp().zqe()), DateConverter.avft(array[1], Context.afnp().zqe()), array[2], array[3], (array.Length > 4) ? ((int)array[4]) : 0);
		case 73:
			return StatisticsFunctions.kcn(DateConverter.avft(array[0], Context.afnp().zqe()), DateConverter.avft(array[1], Context.afnp().zqe()), DateConverter.avft(array[2], Context.afnp().zqe()), array[3], array[4], (array.Length > 5) ? ((int)array[5]) : 0);
		}
		// This is reached only if the table maps a name to a value without a case label; every
		// value in the table, 0 to 73, has one.
		return null;
	}
}
