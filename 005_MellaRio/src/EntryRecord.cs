/*
 * Holds three 16-bit fields and an entry list that is created on first use; one constructor stores
 * a single code, the other stores a value pair in the list.
 */
using System.Runtime.CompilerServices;
using System.Windows.Forms;

internal class EntryRecord
{
	internal ushort Kind;

	internal ushort Code;

	internal ushort Reference;

	private brh entries;

	internal EntryRecord()
	{
	}

	internal EntryRecord(int code)
	{
		this.Code = (ushort)code;
		this.Kind = 0;
		this.Reference = 65535;
	}

	internal EntryRecord(int first, int second)
	{
		this.Code = 65535;
		this.Reference = 65535;
		asf value = new asf();
		value.ᜀ = (ushort)first;
		value.ᜁ = (ushort)second;
		this.Entries.ᜀ(value);
	}

	/// <summary>
	/// Returns the list without creating it, so the result is null until Entries or the pair
	/// constructor has run.
	/// </summary>
	internal brh PeekEntries()
	{
		return this.entries;
	}

	internal brh Entries
	{
		get
		{
			if (this.entries == null)
			{
				this.entries = new brh();
			}
			return this.entries;
		}
	}
}
