/// <summary>
/// Passes its context, parent, extern name record and index unchanged to the base constructor and
/// adds no state of its own.
/// </summary>
internal class ExternNameItem : spr3524 {
    internal ExternNameItem(TokenContext context, object parent, ExternNameRecord record, int index)
        : base(context, parent, record, index) {
    }
}
