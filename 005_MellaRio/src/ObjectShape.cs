/// <summary>
/// Shape that only forwards its constructor arguments to ShapeBase and adds no members of its own.
/// </summary>
internal class ObjectShape : ShapeBase
	{
		internal ObjectShape(ContainerRecord book, object parent, ShapeOptions rtype, int iGrow)
			: base(book, parent, rtype, iGrow)
		{
		}
	}
