/// <summary>
/// Passes the buffer source and parent unchanged to NamedRangeCollection, adding nothing.
/// </summary>
class NamedRangeCollectionImpl : NamedRangeCollection
{
  internal NamedRangeCollectionImpl(BufferSource source, object parent)
   : base(source, parent)
  {
  }
}
