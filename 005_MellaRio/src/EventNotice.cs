/// <summary>
/// An event-handler signature that takes the sender object and a ResultArgs instance and returns
/// nothing.
/// </summary>
internal delegate void EventNotice(object sender, ResultArgs args);
