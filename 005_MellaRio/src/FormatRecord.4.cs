/*
 * Holds a record's descriptive text fields, two 16-bit flag words and a list of raw byte-array
 * continuations, tied to an owner. The constructor seeds fixed starting flag values, CopyFrom
 * copies another record's content into this one, and the Set/Has pairs flip and test single bits
 * in the flag words.
 */
#nullable disable
using System;
using System.Collections;

internal partial class FormatRecord
{
  internal short Kind;
  internal string Title;
  internal string Subtitle;
  internal string Description;
  internal short Level;
  internal ushort Options;
  internal ushort Attributes;
  internal string Author;
  internal string Comment;
  internal string Source;
  internal RecordOwner Owner;
  internal ArrayList Continuations;

  internal FormatRecord(RecordOwner owner)
  {
    // Owner is only set here; CopyFrom leaves it alone, so a copied record stays with its own
    // owner.
    this.Owner = owner;
    this.Options = 512;
    this.Attributes = 79;
    this.Kind = 0;
    this.Level = 0;
  }

  internal void CopyFrom(FormatRecord source)
  {
    this.Kind = source.Kind;
    this.Title = source.Title;
    this.Subtitle = source.Subtitle;
    this.Description = source.Description;
    this.Level = source.Level;
    this.Options = source.Options;
    this.Attributes = source.Attributes;
    this.Author = source.Author;
    this.Comment = source.Comment;
    this.Source = source.Source;
    // When the source has no continuations this returns early and leaves this record's existing
    // Continuations list as it was.
    if (source.Continuations == null || source.Continuations.Count <= 0)
      return;
    this.Continuations = new ArrayList();
    // Each byte array is duplicated, so later edits to one record's continuation bytes do not show
    // up in the other.
    foreach (byte[] data in source.Continuations)
    {
      byte[] copy = new byte[data.Length];
      Array.Copy(data, copy, copy.Length);
      this.Continuations.Add(copy);
    }
  }

  internal void SetOption(bool value, int mask)
  {
    // Clears the mask bits first, then sets them only when value is true; e.g. Options 512 with
    // mask 4 gives 516 for true and 512 for false.
    this.Options &= (ushort) ~mask;
    this.Options |= value ? (ushort) mask : (ushort) 0;
  }

  internal bool HasOption(int mask) => ((int) this.Options & mask) != 0;

  internal void SetAttribute(bool value, int mask)
  {
    this.Attributes &= (ushort) ~mask;
    this.Attributes |= value ? (ushort) mask : (ushort) 0;
  }

  internal bool HasAttribute(int mask) => ((int) this.Attributes & mask) != 0;
}
