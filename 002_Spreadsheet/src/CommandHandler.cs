/// <summary>
/// Callback signature that takes the sender and a CommandArgs payload and returns nothing.
/// </summary>
internal delegate void CommandHandler(object sender, CommandArgs args);
