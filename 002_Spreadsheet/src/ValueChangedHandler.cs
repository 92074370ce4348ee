/// <summary>
/// Callback signature that takes the sender and a ChangeArgs payload and returns nothing.
/// </summary>
internal delegate void ValueChangedHandler(object sender,ChangeArgs args);
