/*
 * Keeps a single parent link: Attach refuses a second parent, Detach accepts only the current one,
 * and Notify forwards values upward only while a parent is attached.
 */
using System;

internal class ChildHolder2 : SerializerBase
{
    private ParentElement parent;

    public void Attach(ParentElement value)
    {
        if (parent != null)
        {
            throw new System.ArgumentException(Spire.Presentation.Collections.TextLineFormatCollection.b("", 1));
        }

        parent = value;
    }

    public void Detach(ParentElement value)
    {
        // Detach(null) with no parent attached passes this check and changes nothing.
        if (value != parent)
        {
            throw new System.ArgumentException(Spire.Presentation.Collections.TextLineFormatCollection.b("", 0));
        }

        parent = null;
    }

    public void Notify(object value)
    {
        if (parent != null)
        {
            parent.Notify(value);
        }
    }
}
