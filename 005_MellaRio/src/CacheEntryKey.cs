/*
 * A key record whose fields are set once by either constructor and afterwards only read. The
 * five-argument constructor gives the basic form, and the seven-argument one gives the extended
 * form with flags and revision. IsSameAs matches two keys only when their forms agree and every
 * field of that form is equal.
 */
using System;

internal class CacheEntryKey
{
	internal CacheEntryKey(bool A_0, string A_1, string A_2, int A_3, int A_4)
	{
		this.enabled = A_0;
		this.name = A_1;
		this.key = A_2;
		// Basic keys leave flags and revision at zero, and IsSameAs ignores those two fields for
		// them.
		this.isExtended = false;
		this.version = A_3;
		this.priority = A_4;
	}

	internal CacheEntryKey(bool A_0, string A_1, string A_2, int A_3, int A_4, int A_5, int A_6)
	{
		this.enabled = A_0;
		this.name = A_1;
		this.key = A_2;
		this.isExtended = true;
		this.version = A_3;
		this.priority = A_4;
		// The seventh argument becomes revision and the sixth becomes flags, the reverse of their
		// order among the fields.
		this.revision = A_6;
		this.flags = A_5;
	}

	public bool Enabled()
	{
		return this.enabled;
	}

	public string Name()
	{
		return this.name;
	}

	public string Key()
	{
		return this.key;
	}

	public bool IsExtended()
	{
		return this.isExtended;
	}

	public int Revision()
	{
		return this.revision;
	}

	public int Priority()
	{
		return this.priority;
	}

	public int Flags()
	{
		return this.flags;
	}

	public int Version()
	{
		return this.version;
	}

	internal bool IsSameAs(CacheEntryKey A_0)
	{
		if (this.isExtended != A_0.isExtended)
		{
			return false;
		}
		if (this.IsExtended())
		{
			return this.enabled == A_0.enabled
				&& this.name == A_0.name
				&& this.key == A_0.key
				&& this.version == A_0.version
				&& this.priority == A_0.priority
				&& this.revision == A_0.revision
				&& this.flags == A_0.flags;
		}
		return this.enabled == A_0.enabled
			&& this.name == A_0.name
			&& this.key == A_0.key
			&& this.version == A_0.version
			&& this.priority == A_0.priority;
	}

	private bool enabled;

	private string name;

	private string key;

	private bool isExtended;

	private int version;

	private int flags;

	private int priority;

	private int revision;
}
