/*
 * Groups a load flag and seven untyped hashtables; nothing here creates them, so each table stays
 * null and the flag false until assigned.
 */
using System;
using System.Collections;

internal class WorkbookCaches
{
	internal bool IsLoaded;

	public Hashtable Cache;

	internal Hashtable Lookup;

	internal Hashtable Index;

	internal Hashtable Buffer;

	public Hashtable Registry;

	public Hashtable Mappings;

	public Hashtable Handlers;
}
