internal partial class SheetOptions
{
    private bool isVisible;

    private bool isLocked;
    
    private int order;

	private object tag;

	/// <summary>
	/// Copies all four fields. tag is copied by reference, so both instances share the same object.
	/// </summary>
	internal void CopyFrom(SheetOptions source)
	{

		this.isVisible = source.isVisible;
		this.isLocked = source.isLocked;
		this.order = source.order;
		this.tag = source.tag;
	}

	internal SheetOptions() { }

	/// <summary>
	/// tag is left null.
	/// </summary>
	internal SheetOptions(bool visible, bool locked, int position) {
		this.isVisible = visible;
		this.isLocked = locked;
		this.order = position;
	}

	public bool IsVisible
	{
		get {

			return this.isVisible;
		}
		set {
			this.isVisible = value;
		}
	}

	public bool IsLocked
	{
		get {

			return this.isLocked;
		}
		set {
			this.isLocked = value;
		}
	}

	public int Order
	{
		get {
			return this.order;
		}
		set {
			this.order = value;
		}
	}

	/// <summary>
	/// Leaves Tag unchanged.
	/// </summary>
	internal void Set(bool visible, bool locked, int position)
	{

		this.isVisible = visible;
		this.isLocked = locked;
		this.order = position;
	}

	public object Tag
	{
		get {

			return this.tag;
		}
		set {

			this.tag = value;
		}
	}

	/// <summary>
	/// Returns true for every cell, including null, without reading it.
	/// </summary>
	internal bool Accepts(Cell4 cell)
	{

		return true;
	}
}
