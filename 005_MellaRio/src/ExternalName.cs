/*
 * Wraps one external-name record together with its index and the external workbook found among its
 * ancestors. The constructor stores the record and index, then looks up the workbook and throws if
 * there is none. Changing the index through SetNameIndex raises a change event carrying the old
 * and new values. Handlers are added and removed without locks, using compare-exchange retry
 * loops. AttachTo adds the stored record to a record list, and Clone copies the object and
 * re-resolves the workbook under a new parent.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;

internal partial class ExternalName : XlsObject, IExternName, ICloneParent
{
	/// <summary>
	/// The base constructor sets the parent first, because FindExternWorkbook searches upward from
	/// that parent.
	/// </summary>
	internal ExternalName(ParentContainer application, object parent, ExternNameOptions record, int index)
		: base(application, parent)
	{
		wka = record;
		wkb = index;
		FindExternWorkbook();
	}

	private void FindExternWorkbook()
	{
		// GetExternIndex reads the index of this workbook, so construction and cloning both fail
		// here rather than leaving the field null.
		wkc = FindParent(typeof(XlsExternWorkbook)) as XlsExternWorkbook;
		if (wkc == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("", 18));
		}
	}

	[SpecialName]
	public int GetNameIndex()
	{
		return wkb;
	}

	[SpecialName]
	public void SetNameIndex(int value)
	{
		// Setting the current value again raises no event; changing 3 to 5 raises one event with
		// old 3 and new 5.
		if (value != wkb)
		{
			int nameOldIndex = wkb;
			wkb = value;
			NameIndexChangedEventArgs args = new NameIndexChangedEventArgs(nameOldIndex, wkb);
			OnNameIndexChanged(args);
		}
	}

	[SpecialName]
	public string GetName()
	{
		return wka.ahxg();
	}

	[SpecialName]
	public int GetExternIndex()
	{
		return wkc.Index;
	}

	[SpecialName]
	internal ExternNameOptions GetStorage()
	{
		return wka;
	}

	private void OnNameIndexChanged(NameIndexChangedEventArgs args)
	{
		// With no subscribers, an index change only updates the field.
		if (this.wkd != null)
		{
			this.wkd(this, args);
		}
	}

	internal void AttachTo(RecordArrayList records)
	{
		// A null list throws before any record is added.
		if (records == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("", 13));
		}
		records.com(wka);
	}

	public object Clone(object parent)
	{
		ExternalName obj = (ExternalName)MemberwiseClone();
		// The new parent must be set before the workbook search, so the copy resolves against its
		// own ancestor chain and throws if that chain has no external workbook.
		obj.SetParent(parent);
		obj.FindExternWorkbook();
		wka = (ExternNameOptions)ArrayCopier.ezz(wka);
		return obj;
	}

	[SpecialName]
	public void AddNameIndexChanged(XlsName.NameIndexChangedEventHandler handler)
	{
		XlsName.NameIndexChangedEventHandler nameIndexChangedEventHandler = wkd;
		XlsName.NameIndexChangedEventHandler nameIndexChangedEventHandler2;
		do
		{
			nameIndexChangedEventHandler2 = nameIndexChangedEventHandler;
			XlsName.NameIndexChangedEventHandler value = (XlsName.NameIndexChangedEventHandler)Delegate.Combine(nameIndexChangedEventHandler2, handler);
			// If another thread replaced the handler list between the read and the exchange, the
			// loop retries against the newer list.
			nameIndexChangedEventHandler = Interlocked.CompareExchange(ref wkd, value, nameIndexChangedEventHandler2);
		}
		while (nameIndexChangedEventHandler != nameIndexChangedEventHandler2);
	}

	[SpecialName]
	public void RemoveNameIndexChanged(XlsName.NameIndexChangedEventHandler handler)
	{
		XlsName.NameIndexChangedEventHandler nameIndexChangedEventHandler = wkd;
		XlsName.NameIndexChangedEventHandler nameIndexChangedEventHandler2;
		do
		{
			nameIndexChangedEventHandler2 = nameIndexChangedEventHandler;
			// Removing a handler that is not subscribed leaves the list unchanged, since
			// Delegate.Remove returns the source.
			XlsName.NameIndexChangedEventHandler value = (XlsName.NameIndexChangedEventHandler)Delegate.Remove(nameIndexChangedEventHandler2, handler);
			nameIndexChangedEventHandler = Interlocked.CompareExchange(ref wkd, value, nameIndexChangedEventHandler2);
		}
		while (nameIndexChangedEventHandler != nameIndexChangedEventHandler2);
	}
}
