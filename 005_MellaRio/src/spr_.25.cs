/*
 * Evaluates a named operation node. Each of its first count children is evaluated into a string
 * argument, and the node's name is looked up in a name-to-index table that is built on first use.
 * The index then picks one axr call on those strings, and some cases also evaluate the second
 * child as a number. A bfh result from any child is returned at once in place of a value, and a
 * null or unknown name yields null.
 */
using System.Collections.Generic;

internal partial class sprᮧ
{
	private object ᜀ(wn node, abl context, int count)
	{
		string[] args = new string[count];
		for (int index = 0; index < count; index++)
		{
			// A null child value becomes an empty string, while a bfh value ends evaluation and is
			// passed back unchanged.
			object value = ឫ((wn)node.ᜃ()[index], context);
			if (value == null)
			{
				args[index] = "";
			}
			else if (value is bfh)
			{
				return value;
			}
			else
			{
				args[index] = value.ToString();
			}
		}
		string name = node.ᜀ();
		if (name == null)
		{
			return null;
		}
		// The table is built only when spr៝.ᡑ is null and is reused by later calls.
		if (spr៝.ᡑ == null)
		{
			Dictionary<string, int> table = new Dictionary<string, int>(18);
			table.Add("［\u202cEq\ufeff］", 0);
			table.Add("نEq", 1);
			table.Add("Ne", 2);
			table.Add("GE", 3);
			table.Add("GT", 4);
			table.Add("LE", 5);
			table.Add("LT", 6);
			table.Add("Eq", 7);
			table.Add("Add", 8);
			table.Add("Sub", 9);
			table.Add("Mul", 10);
			table.Add("Div", 11);
			table.Add("Pow", 12);
			table.Add("Neg", 13);
			table.Add("Paren", 14);
			table.Add("Concat", 15);
			table.Add("Not", 16);
			table.Add("\u061c", 17);
			spr៝.ᡑ = table;
		}
		int kind;
		if (!spr៝.ᡑ.TryGetValue(name, out kind))
		{
			return null;
		}
		switch (kind)
		{
		case 0:
		{
			// With one child the single-argument overload is used; otherwise the second child goes
			// through bbc.ᜁ and hp.ᜃ and is passed as an int, with null counting as 0.
			if (node.ᜃ().Count <= 1)
			{
				return axr.ᜂ(args[0]);
			}
			object digits = ឫ((wn)node.ᜃ()[1], context);
			if (digits == null)
			{
				digits = 0d;
			}
			else
			{
				digits = bbc.ᜁ(mpu, digits, false);
				if (digits is bfh)
				{
					return digits;
				}
			}
			return axr.ᜂ(args[0], (int)hp.ᜃ(digits));
		}
		case 1:
			return axr.ᜁ(args[0]);
		case 2:
		{
			if (node.ᜃ().Count <= 1)
			{
				return axr.ᜀ(args[0]);
			}
			object length = ឫ((wn)node.ᜃ()[1], context);
			if (length == null)
			{
				length = 0d;
			}
			else
			{
				length = bbc.ᜁ(mpu, length, false);
				if (length is bfh)
				{
					return length;
				}
			}
			return axr.ᜀ(args[0], (int)hp.ᜃ(length));
		}
		case 3:
			return axr.ᜌ(args[0]);
		case 4:
			return axr.ᜍ(args[0]);
		case 5:
			return axr.ᜄ(args[0]);
		case 6:
			return axr.ᜃ(args[0]);
		case 7:
			return axr.ᜆ(args[0]);
		case 8:
			// This case reads args[1], so count must be at least 2 here, as in case 17.
			return axr.ᜀ(args[0], args[1]);
		case 9:
			return axr.ᜅ(args[0]);
		case 10:
			return axr.ᜋ(args[0]);
		case 11:
			return axr.ᜉ(args[0]);
		case 12:
			return axr.ᜊ(args[0]);
		case 13:
		{
			// This case reads child 1 without checking the count, so the node needs at least two
			// children.
			object number = ឫ((wn)node.ᜃ()[1], context);
			if (number == null)
			{
				number = 0d;
			}
			else
			{
				number = bbc.ᜁ(mpu, number, false);
				if (number is bfh)
				{
					return number;
				}
			}
			return axr.ᜀ(args[0], (double)number);
		}
		case 14:
			return axr.ᜎ(args[0]);
		case 15:
			return axr.ᜇ(args[0]);
		case 16:
			return axr.ᜈ(args[0]);
		case 17:
			return axr.ᜁ(args[0], args[1]);
		default:
			return null;
		}
	}
}
