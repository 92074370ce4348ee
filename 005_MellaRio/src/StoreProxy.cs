/*
 * Wraps an IDataStore behind the CfbStorage interface, passing every call except Dispose unchanged
 * to the wrapped store and returning its result as is.
 */
#pragma warning disable 1591

using System;

internal class StoreProxy : CfbStorage
{
	private IDataStore store;

	public StoreProxy(IDataStore A_0)
	{
		// The store is kept as given, with no null check.
		this.store = A_0;
	}

	public void Dispose()
	{
		// Dispose only drops the reference and does not dispose the wrapped store; a second call
		// does nothing.
		if (this.store != null)
		{
			this.store = null;
			GC.SuppressFinalize(this);
		}
	}

	public PackageStream FindItem(string A_0)
	{
		return this.store.FindItem(A_0);
	}

	public PackageStream CreateItem(string A_0)
	{
		return this.store.CreateItem(A_0);
	}

	public void Remove(string A_0)
	{
		this.store.Remove(A_0);
	}

	public bool Contains(string A_0)
	{
		return this.store.Contains(A_0);
	}

	public CfbStorage GetView(string A_0)
	{
		return this.store.GetView(A_0);
	}

	public CfbStorage CreateView(string A_0)
	{
		return this.store.CreateView(A_0);
	}

	public void Discard(string A_0)
	{
		this.store.Discard(A_0);
	}

	public bool HasKey(string A_0)
	{
		return this.store.HasKey(A_0);
	}

	public void Flush()
	{
		this.store.Flush();
	}

	public string[] Keys
	{
		get
		{
			return this.store.Keys;
		}
	}

	public string[] Names
	{
		get
		{
			return this.store.Names;
		}
	}

	public string Name
	{
		get
		{
			return this.store.Name;
		}
	}

	/// <summary>
	/// The compiler picks this overload or the next one from the argument's static type.
	/// </summary>
	public void Insert(CfbStorage A_0)
	{
		this.store.Insert(A_0);
	}

	public void Insert(PackageStream A_0)
	{
		this.store.Insert(A_0);
	}
}
