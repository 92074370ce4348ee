/// <summary>
/// Buffer that stores a token kind, optionally attaches an inner buffer and, if given no kind,
/// takes the inner buffer's kind; Enabled reads and writes a flag.
/// </summary>
internal class ChainedWriter : BufferBase
{
  public ChainedWriter() : this(TokenKind2.Default)
  {
  }

  public ChainedWriter(TokenKind2 kind)
  {
    this.kind = kind;
  }

  internal ChainedWriter(TokenKind2 kind, BufferBase inner) : this(kind)
  {
    this.Attach(inner);
  }

  internal ChainedWriter(BufferBase inner) : this(inner.GetKind())
  {
    this.Attach(inner);
  }

  public bool Enabled
  {
    get
    {
      return this.enabled;
    }

    set
    {
      this.enabled = value;
    }
  }
}
