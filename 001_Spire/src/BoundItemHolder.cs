/*
 * Holds at most one IValueSink and forwards events to it. A sink must be detached before another
 * can be attached.
 */
using Spire.Presentation.Collections;

internal class BoundItemHolder : ItemHolderBase
{
    private IValueSink syncObject;

    public void Attach(IValueSink syncObject)
    {
        if (this.syncObject != null) throw new System.ArgumentException("syncObject has already initialized.");

        this.syncObject = syncObject;
    }

    public void Detach(IValueSink syncObject)
    {
        // Compares by reference. Passing null while a sink is attached throws.
        if (syncObject != this.syncObject) throw new System.ArgumentException("syncObject is not a currently initialized object.");

        this.syncObject = null;
    }

    public void EventSync(object eventArgs)
    {
        // With no sink attached the event is dropped.
        if (syncObject != null)
            syncObject.EventSync(eventArgs);
    }
}
