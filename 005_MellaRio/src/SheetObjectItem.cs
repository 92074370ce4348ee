/// <summary>
/// Passes all four constructor arguments unchanged to SheetObjectBase.
/// </summary>
internal class SheetObjectItem : SheetObjectBase {
	internal SheetObjectItem(ParentContainer application, object parent, ShapeOptions options, int index) : base(application, parent, options, index) {
	}
}
