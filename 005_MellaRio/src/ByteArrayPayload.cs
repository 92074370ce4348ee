/*
 * Copies the bytes returned by source.ᜇ() into a fresh flp buffer, or uses an empty buffer when
 * that returns null.
 */
using System;

internal class ByteArrayPayload : PayloadBase
{
  internal ByteArrayPayload(ByteSource source)
  {
    this.ᜁ = 585;
    if (source.ᜇ() != null)
    {
      int length = source.ᜇ().Length;
      this.flp = new byte[length];
      Array.Copy(source.ᜇ(), 0, (Array) this.flp, 0, length);
    }
    else
      this.flp = new byte[0];
  }
}
