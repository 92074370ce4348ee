/// <summary>
/// Holds a payload with its ValueKind5 mode plus optional label, title and note strings; only code
/// in the same assembly can change them, while the getters are public.
/// </summary>
internal class SessionState2 {
	private object payload;
	private string label;
	private string title;
	private string note;
	private ValueKind5 mode;

	internal void Reset() {
		mode = ValueKind5.None;
		payload = null;
		label = null;
		title = null;
		note = null;
	}

	/// <summary>
	/// Changes only mode and payload; label, title and note keep their earlier values until Reset
	/// or their own setters replace them.
	/// </summary>
	internal void Assign(ValueKind5 mode, object payload) {
		this.mode = mode;
		this.payload = payload;
	}

	public object Payload {
		get {
			return payload;
		}
	}

	public ValueKind5 Mode {
		get {
			return mode;
		}
	}

	internal void SetLabel(string label) {
		this.label = label;
	}

	public string Label {
		get {
			return label;
		}
	}

	internal void SetTitle(string value) {
		title = value;
	}

	public string Title {
		get {
			return title;
		}
	}

	internal void SetNote(string note) {
		this.note = note;
	}

	public string Note {
		get {
			return note;
		}
	}
}
