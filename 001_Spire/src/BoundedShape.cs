/// <summary>
/// Abstract cloneable base that stores a FloatColor bounds value; Clone returns the subclass's
/// CreateCopy result.
/// </summary>
internal abstract class BoundedShape : System.ICloneable
{
	public abstract BoundedShape CreateCopy();

		private FloatColor bounds = new FloatColor(0f, 0f, 0f, 0f);

		public FloatColor Bounds()
		{
			return bounds;
		}

		public void SetBounds(FloatColor value)
		{
			// Passing the stored instance does nothing; null throws, and any other value is stored
			// as value.Copy(), not the caller's reference.
			if (!ReferenceEquals(bounds, value))
			{
				if (value == null)
				{
					throw new System.ArgumentNullException("newDistances");
				}
				bounds = value.Copy();
			}
		}

		protected BoundedShape()
		{
		}

		protected BoundedShape(BoundedShape other)
		{
			SetBounds(other.bounds);
		}

		public object Clone()
		{
			return CreateCopy();
		}
}
