internal partial class sprᮧ
{
	/// <summary>
	/// Evaluates every child of node, lets bbc.ᜀ gather the numbers into arrayList, then picks a
	/// routine by the name from node.ᜀ(). Null values are skipped, and a bfh value is returned at
	/// once without evaluating later children. An unknown or null name yields null.
	/// </summary>
	private object ᜀ(wn node, abl context, bool option1, bool option2, bool option3, bool option4)
	{
		object obj = null;
		double[] array = null;
		int[] array2 = null;
		string name = null;
		int value = 0;
		int num = 13;
		System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
		for (int j = 0; j < node.ᜃ().Count; j++)
		{
			obj = ឫ((wn)node.ᜃ()[j], context);
			obj = bbc.ᜀ(arrayList, obj, context, option1, option2, option3, option4, mpu.ᜧ().mdd(), false);
			if (obj == null)
			{
				continue;
			}
			if (obj is bfh)
			{
				return obj;
			}
		}
		// The list is copied into a double array, so each entry bbc.ᜀ added must be a boxed
		// double, or the cast throws InvalidCastException.
		array = new double[arrayList.Count];
		for (int k = 0; k < arrayList.Count; k++)
		{
			array[k] = (double)arrayList[k];
		}
		if ((name = node.ᜀ()) != null)
		{
			// The name-to-case table is built on first use and kept in the static field spr៝.ᡐ, so
			// later calls only do the lookup.
			if (spr៝.ᡐ == null)
			{
				System.Collections.Generic.Dictionary<string, int> dictionary2 = (spr៝.ᡐ = new System.Collections.Generic.Dictionary<string, int>(13)
				{
					{
						MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ↈ㉌", num),
						0
					},
					{
						MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("㉂䅼䭌", num),
						1
					},
					{
						MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("㍀幨", num),
						2
					},
					{
						MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("儐周㍀䍔崖䵘割劚㵜㡞入", num),
						3
					},
					{
						MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("怄ਆ䙈", num),
						4
					},
					{
						MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("怄ਆ", num),
						5
					},
					{
						MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ㅬা崮", num),
						6
					},
					{
						MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("㉂ਤ否", num),
						7
					},
					{
						MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("怄ਆ", num),
						8
					},
					{
						MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("伂圄楆匈噌ἐ᱒", num),
						9
					},
					{
						MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("儐互怔晖", num),
						10
					},
					{
						MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("伂圄楆᱔ᱦ", num),
						11
					},
					{
						MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("儐互怔", num),
						12
					}
				});
			}
			if (spr៝.ᡐ.TryGetValue(name, out value))
			{
				// Cases 9 and 10 share one routine, and so do cases 11 and 12.
				switch (value)
				{
				case 0:
					return sprᲡ.ᜂ(array);
				case 1:
					return sprᲡ.ᜁ(array);
				case 2:
					return sprᲡ.ᜀ(array);
				case 3:
					return sprᲡ.ᜄ(array);
				case 4:
					// Each double is truncated toward zero for the integer routine; for example,
					// 3.9 becomes 3 and -2.7 becomes -2.
					array2 = new int[array.Length];
					for (int i = 0; i < array2.Length; i++)
					{
						array2[i] = (int)array[i];
					}
					return spr᱇.ᜀ(array2);
				case 5:
					return sprᲡ.ᜃ(array);
				case 6:
					return sprᲡ.ᜉ(array);
				case 7:
					return sprᲡ.ᜇ(array);
				case 8:
					return spr᱇.ᜂ(array);
				case 9:
				case 10:
					return sprᲡ.ᜈ(array);
				case 11:
				case 12:
					return sprᲡ.ᜆ(array);
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Reads five numeric arguments, where a null value becomes 0.0. An optional sixth argument is
	/// evaluated through ដ and replaces the default 2.0. An optional seventh argument is converted
	/// to bool and defaults to false.
	/// </summary>
	private object msb(wn node, abl context)
	{
		object obj = null;
		object obj2 = null;
		double[] array = new double[5];
		double num = 2.0;
		bool value = false;
		object obj3 = null;
		int i;
		for (i = 0; i < 5; i++)
		{
			obj = ឫ((wn)node.ᜃ()[i], context);
			if (obj == null)
			{
				array[i] = 0.0;
				continue;
			}
			if (obj is bfh)
			{
				return obj;
			}
			// bbc.ᜁ converts the value to a number, and a bfh from that conversion is also passed
			// back.
			obj2 = bbc.ᜁ(mpu, obj, false);
			if (obj2 is bfh)
			{
				return obj2;
			}
			array[i] = (double)obj2;
		}
		if (node.ᜃ().Count > 5)
		{
			obj3 = ដ((wn)node.ᜃ()[5], context);
			if (obj3 is bfh)
			{
				return obj3;
			}
			num = (double)obj3;
		}
		if (node.ᜃ().Count <= 6)
		{
			value = false;
		}
		else
		{
			obj = ឫ((wn)node.ᜃ()[6], context);
			obj = bbc.ᜃ(obj, mpu.ᜧ().mdd());
			if (obj is bfh)
			{
				return obj;
			}
			value = (bool)obj;
		}
		return sprᦛ.ᜀ(array[0], array[1], array[2], array[3], array[4], num, value);
	}

	/// <summary>
	/// Only the fifth argument has a default, 12.0, and it applies both when the argument is
	/// omitted and when it evaluates to null; every other null becomes 0.0.
	/// </summary>
	private object msc(wn node, abl context)
	{
		object obj = null;
		object obj2 = null;
		double[] array = new double[node.ᜃ().Count];
		for (int i = 0; i < node.ᜃ().Count; i++)
		{
			obj = ឫ((wn)node.ᜃ()[i], context);
			if (obj == null)
			{
				array[i] = 0.0;
				if (i == 4)
				{
					array[i] = 12.0;
				}
				continue;
			}
			if (!(obj is bfh))
			{
				obj2 = bbc.ᜁ(mpu, obj, false);
				if (!(obj2 is bfh))
				{
					array[i] = (double)obj2;
					continue;
				}
				return obj2;
			}
			return obj;
		}
		double num = array[0];
		double num2 = array[1];
		double num3 = array[2];
		double num4 = array[3];
		double num5;
		if (array.Length <= 4)
		{
			num5 = 12.0;
		}
		else
		{
			num5 = array[4];
		}
		return sprᦛ.ᜁ(num, num2, num3, num4, num5);
	}

	/// <summary>
	/// The two leading numbers default to 0.0 when null. The third argument's text replaces the
	/// encoded default name only when present and non-null.
	/// </summary>
	private object msd(wn node, abl context)
	{
		double[] array = new double[2];
		object obj = null;
		object obj2 = null;
		object obj3 = null;
		string name = null;
		int i;
		for (i = 0; i < 2; i++)
		{
			obj = ឫ((wn)node.ᜃ()[i], context);
			if (obj == null)
			{
				array[i] = 0.0;
				continue;
			}
			if (obj is bfh)
			{
				return obj;
			}
			obj2 = bbc.ᜁ(mpu, obj, false);
			if (obj2 is bfh)
			{
				return obj2;
			}
			array[i] = (double)obj2;
		}
		name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("thisrow", 15);
		if (node.ᜃ().Count > 2)
		{
			obj3 = ឫ((wn)node.ᜃ()[2], context);
			if (obj3 != null)
			{
				if (obj3 is bfh)
				{
					return obj3;
				}
				name = obj3.ToString();
			}
		}
		return axr.ᜀ(array[0], array[1], name);
	}

	/// <summary>
	/// Needs all three children: the first is converted to a number, and the other two are used as
	/// text through ToString, so they must evaluate to non-null.
	/// </summary>
	private object ᜑ(wn node, abl context)
	{
		object obj = ឫ((wn)node.ᜃ()[0], context);
		obj = bbc.ᜁ(mpu, obj, false);
		if (obj is bfh)
		{
			return obj;
		}
		double num = (double)obj;
		obj = ឫ((wn)node.ᜃ()[1], context);
		if (obj is bfh)
		{
			return obj;
		}
		string text = obj.ToString();
		obj = ឫ((wn)node.ᜃ()[2], context);
		if (obj is bfh)
		{
			return obj;
		}
		string value = obj.ToString();
		return axr.ᜀ(num, text, value);
	}

	/// <summary>
	/// Null arguments become 0.0, except that the name decides one 1000.0 default: the fifth slot
	/// for one name and the fourth slot for the other. The number of values comes from the child
	/// count, so later index reads depend on how many arguments were given.
	/// </summary>
	private object ᜐ(wn node, abl context)
	{
		double[] array = new double[node.ᜃ().Count];
		string name;
		int i;
		for (i = 0; i < node.ᜃ().Count; i++)
		{
			object obj = ឫ((wn)node.ᜃ()[i], context);
			if (obj == null)
			{
				array[i] = 0.0;
				if ((name = node.ᜀ()) != null)
				{
					if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("怄ਆ䙈", 14))
					{
						if (i == 4)
						{
							array[i] = 1000.0;
						}
					}
					else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("怄ਆ", 14))
					{
						if (i == 3)
						{
							array[i] = 1000.0;
						}
					}
				}
				continue;
			}
			if (!(obj is bfh))
			{
				obj = bbc.ᜁ(mpu, obj, false);
				if (obj is bfh)
				{
					return obj;
				}
				array[i] = (double)obj;
				continue;
			}
			return obj;
		}
		name = node.ᜀ();
		if (name == null)
		{
			return null;
		}
		if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14))
		{
			// The first three values pass through bpk.ᜀ with the same setting from mpu before the
			// call. The sixth value is required and truncated to int, and an omitted seventh
			// becomes 0.
			return sprᦛ.ᜀ(bpk.ᜀ(array[0], mpu.ᜧ().mdd()), bpk.ᜀ(array[1], mpu.ᜧ().mdd()), bpk.ᜀ(array[2], mpu.ᜧ().mdd()), array[3], array[4], (int)array[5], (array.Length > 6) ? ((int)array[6]) : 0);
		}
		if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ㅬা崮", 14))
		{
			// An omitted fourth value defaults to 1000.0, and an omitted fifth value becomes 0
			// after truncation.
			return sprᦛ.ᜅ(bpk.ᜀ(array[0], mpu.ᜧ().mdd()), bpk.ᜀ(array[1], mpu.ᜧ().mdd()), array[2], (array.Length > 3) ? array[3] : 1000.0, (array.Length > 4) ? ((int)array[4]) : 0);
		}
		return null;
	}

	/// <summary>
	/// Evaluates at most maxCount children; with maxCount 3 and five children, only the first three
	/// are read. Null values are dropped rather than kept as placeholders, so later values shift
	/// left. bbc.ᜁ adds the values to arrayList, and each entry must be a string for the copy
	/// below.
	/// </summary>
	private object ᜁ(wn node, abl context, int maxCount)
	{
		System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
		object obj = null;
		string name;
		for (int i = 0; i < maxCount && i < node.ᜃ().Count; i++)
		{
			obj = ឫ((wn)node.ᜃ()[i], context);
			if (obj == null)
			{
				continue;
			}
			if (!(obj is bfh))
			{
				bbc.ᜁ(arrayList, obj);
				continue;
			}
			return obj;
		}
		string[] array = new string[arrayList.Count];
		for (int i = 0; i < array.Length; i++)
		{
			array[i] = (string)arrayList[i];
		}
		if ((name = node.ᜀ()) != null)
		{
			if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("怦儘喎儔", 14))
			{
				return axr.ᜀ(array);
			}
			if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ↈ㉌", 14))
			{
				return axr.ᜁ(array);
			}
		}
		return null;
	}

	/// <summary>
	/// A string result is passed through unchanged, and a bfh is returned as is. Null and every
	/// other type become an empty string.
	/// </summary>
	private object ᜏ(wn node, abl context)
	{
		object value = ឫ((wn)node.ᜃ()[0], context);
		if (value == null)
		{
			return "";
		}
		if (!(value is bfh))
		{
			if (value is string)
			{
				return value;
			}
			return "";
		}
		return value;
	}
}
