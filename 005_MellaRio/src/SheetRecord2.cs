/*
 * Holds the settings of one record owned by a sink: an item collection, an enabled flag, an angle,
 * text or a seconds value, a capacity, a format and a descriptor. Items() builds the collection on
 * its first call and caches it. SetEnabled adds or clears an IndexedEntry on that collection.
 * CopyFrom takes another record's state into this one.
 */
using System;

internal class SheetRecord2 {
	private IRecordSink sink;

	private CellFormat9 items;

	private MarkerShape format;

	private int angle;

	private string text;

	private int seconds;

	private sprỢ descriptor;

	private int recordIndex = -1;

	private bool enabled = true;

	private bool isAngleDefault = true;

	private bool isAuto = true;

	private int capacity = 100;

	/// <summary>
	/// The enabled flag starts true and takes the owner's value only when that object is not null.
	/// </summary>
	internal SheetRecord2(IRecordSink owner) {
		sink = owner;
		if (owner.ᜍ().ᜯ() != null) {
			enabled = owner.ᜍ().ᜯ().jba();
		}
	}

	public CellFormat9 Items() {
		if (items == null) {
			items = new CellFormat9(sink.ᜍ().ᜫ(), (object)null, true);
			items.ᜄ(10);
			CellFormat9 linkedFormat = null;
			// When recordIndex is -1, the collection links to the owner's default format and gets
			// a new entry only while enabled. Otherwise it links to the format stored at that
			// index and gets a copy of that index's entry, if there is one.
			if (recordIndex == -1) {
				linkedFormat = sink.ᜍ().ᜯ().ᜉ();
				items.ᜀ(linkedFormat);
				if (Enabled()) {
					items.ᜀ((object)new IndexedEntry(sink.ᜍ(), items.lia(), true));
				}
			} else {
				linkedFormat = sink.ᜍ().ᜫ().ᜄ(recordIndex);
				items.ᜀ(linkedFormat);
				items.lhj.ᜀ(true);
				IndexedEntry entry = sink.ᜍ().ᜂ(recordIndex);
				if (entry != null) {
					IndexedEntry copy = new IndexedEntry(entry.ᜅ, 0, false);
					copy.ᜀ(entry);
					items.ᜀ((object)copy);
				}
			}
		}
		return items;
	}

	/// <summary>
	/// Unlike Items(), this neither builds nor caches anything. It returns null when no collection
	/// exists and recordIndex is -1.
	/// </summary>
	internal CellFormat9 EnsureItems() {
		if (items == null && recordIndex != -1) {
			return sink.ᜍ().ᜫ().ᜄ(recordIndex);
		}
		return items;
	}

	internal int RecordIndex() {
		return recordIndex;
	}

	internal void RecordIndex(int value) {
		recordIndex = value;
	}

	public bool Enabled() {
		return enabled;
	}

	public void SetEnabled(bool value) {
		if (enabled == value) {
			return;
		}
		// Switching on adds an entry only to a collection that is already built. Switching off
		// calls Items(), which can build the collection just to set null on it.
		if (value) {
			if (items != null) {
				items.ᜀ((object)new IndexedEntry(sink.ᜍ(), items.lia(), true));
			}
		} else {
			Items().ᜀ((object)null);
		}
		enabled = value;
	}

	internal void SetEnabledQuietly(bool value) {
		enabled = value;
	}

	public MarkerShape Format() {
		return format;
	}

	public void Format(MarkerShape value) {
		format = value;
	}

	public MarkerShape FormatOverride() {
		return format;
	}

	public void FormatOverride(MarkerShape value) {
		format = value;
	}

	public int Angle() {
		return angle;
	}

	public void Angle(int value) {
		// Accepts -90 to 90 or exactly 255, so 91 throws and 255 is stored.
		if ((value < -90 || value > 90) && value != 255) {
			throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("5u\u0016f", 14));
		}
		angle = value;
		isAngleDefault = false;
	}

	public int Inclination() {
		return angle;
	}

	public void Inclination(int value) {
		// Uses the same range as Angle but throws FormulaException.
		if ((value < -90 || value > 90) && value != 255) {
			throw new FormulaException(ErrorCode2.ᜀ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\n2*U", 17));
		}
		angle = value;
		isAngleDefault = false;
	}

	internal void SetAngleInternal(int value) {
		angle = value;
		isAngleDefault = false;
	}

	internal bool IsAngleDefault() {
		return isAngleDefault;
	}

	public string Text() {
		return text;
	}

	public void Text(string value) {
		// Setting text resets seconds to 0 and turns auto off.
		seconds = 0;
		text = value;
		isAuto = false;
	}

	public int GetSecondsByte() {
		// A value outside 0 to 58 reads as 0, so 59 gives 0 and 30 gives 30.
		if (seconds < 0 || seconds >= 59) {
			return 0;
		}
		return (byte)seconds;
	}

	public void Seconds(int value) {
		// Only an in-range value clears the text, but any value is stored and turns auto off.
		if (value >= 0 && value < 59) {
			text = null;
		}
		seconds = value;
		IsAuto(false);
	}

	internal int Seconds() {
		return seconds;
	}

	internal void SetSecondsInternal(int value) {
		seconds = value;
	}

	public bool IsAuto() {
		return isAuto;
	}

	public void IsAuto(bool value) {
		isAuto = value;
	}

	public int Capacity() {
		return capacity;
	}

	public void Capacity(int value) {
		// Accepts 0 to 1000 inclusive.
		if (value >= 0 && value <= 1000) {
			capacity = value;
			return;
		}
		throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("5u\u0016f", 15));
	}

	public sprỢ Descriptor() {
		return descriptor;
	}

	public void Descriptor(sprỢ value) {
		descriptor = value;
	}

	internal void CopyFrom(SheetRecord2 source) {
		enabled = source.enabled;
		// The copy always starts with recordIndex -1. Calling source.Items() may build and cache
		// the source's own collection.
		recordIndex = -1;
		if (source.items != null || source.recordIndex != -1) {
			items = new CellFormat9(sink.ᜍ().ᜫ(), (object)null, true);
			items.ᜀ(source.Items());
			if (source.Items().lhw() != null && source.enabled) {
				IndexedEntry entry = (IndexedEntry)source.Items().lhw();
				IndexedEntry copy = new IndexedEntry(sink.ᜍ(), 0, false);
				copy.ᜀ(entry);
				items.ᜀ((object)copy);
			}
		} else {
			items = null;
		}
		text = source.text;
		seconds = source.seconds;
		isAuto = source.isAuto;
		angle = source.angle;
		isAngleDefault = source.isAngleDefault;
		capacity = source.capacity;
		format = source.format;
	}
}
