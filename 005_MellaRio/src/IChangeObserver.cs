/// <summary>
/// Contract for adding and removing a ChangeListener through a matched Subscribe and Unsubscribe
/// pair.
/// </summary>
internal interface IChangeObserver
{
    // Methods
    void Subscribe(ChangeListener listener);
    void Unsubscribe(ChangeListener listener);
}
