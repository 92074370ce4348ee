/*
 * Keeps DrawingShape objects in the CollectionBase inner list, either appending existing shapes or
 * creating new ones owned by this collection. ApplyToAll passes a RenderContext to every stored
 * shape in insertion order.
 */
using System.Collections;

internal class ShapeCollection : CollectionBase
{
    private object owner;

    internal ShapeCollection(object owner)
    {
        this.owner = owner;
    }

    public DrawingShape GetShape(int index)
    {
        return (DrawingShape)InnerList[index];
    }

    public int AddShape(DrawingShape shape)
    {
        return InnerList.Add(shape);
    }

    public DrawingShape CreateShape(ShapeInfo info)
    {
        // The new shape gets this collection as its owner before it is appended, and the caller
        // gets back the same instance.
        DrawingShape shape = new DrawingShape(this, info);
        InnerList.Add(shape);
        return shape;
    }

    public void ApplyToAll(RenderContext context)
    {
        foreach (DrawingShape shape in InnerList)
        {
            shape.Apply(context, false);
        }
    }
}
