/// <summary>
/// Holds plain settings for a shape, each property reading and writing its own private field. Title
/// and description start empty, the flags start false, and count starts at 9.
/// </summary>
internal class ShapeOptions {
	internal string Title {
		get { return title; }
		set { title = value; }
	}

	internal string Description {
		get { return description; }
		set { description = value; }
	}

	internal bool Enabled {
		get { return enabled; }
		set { enabled = value; }
	}

	internal bool Visible {
		get { return visible; }
		set { visible = value; }
	}

	internal bool Selected {
		get { return selected; }
		set { selected = value; }
	}

	internal int Count {
		get { return count; }
		set { count = value; }
	}

	internal ShapeOwner Owner {
		get { return owner; }
		set { owner = value; }
	}

	internal ShapeStyleKind Style {
		get { return style; }
		set { style = value; }
	}

	private string title = "", description = "";

	private bool enabled, visible, selected;

	private int count = 9;

	private ShapeOwner owner;

	private ShapeStyleKind style;
}
