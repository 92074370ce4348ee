internal class ContextHolder
{
	private BitFormat format;
	private object value;
}
