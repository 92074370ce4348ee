/// <summary>
/// Event callback that receives the sender and an argument object.
/// </summary>
internal delegate void StateChangedHandler(object sender, sprៃ args);
