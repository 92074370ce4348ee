/// <summary>
/// Delegate for cell events, passing the sender and an spr᷊ argument.
/// </summary>
internal delegate void CellEventHandler(object sender, spr᷊ e);
