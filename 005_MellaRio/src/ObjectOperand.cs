/// <summary>
/// Wraps an application object as an operand, passing both arguments to ObjectBase.
/// </summary>
internal class ObjectOperand : ObjectBase
	{
		internal ObjectOperand(ApplicationImpl A_0, object A_1) : base(A_0, A_1)
		{
		}
	}
