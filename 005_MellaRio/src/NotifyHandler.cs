/// <summary>
/// Callback taking the sender and a NotificationArgs instance, returning nothing.
/// </summary>
internal delegate void NotifyHandler(object sender, NotificationArgs args);
