/*
 * Keeps an ordered list of CollectionEntry objects and moves it between memory and markup. Reload
 * rebuilds the list from an element's children, ApplyTo writes one child element per entry, and
 * CreateEntry, AddEntry and Find let callers build and look up entries in between.
 */
using Spire.Presentation;
using System.Collections;
using System.Collections.Generic;

internal class EntryCollection : DrawingNodeBase, IEnumerable
{
  private ArrayList entries = new ArrayList();

  internal EntryCollection()
  {
    int num = 4;
    this.TagName = Spire.Presentation.Collections.GradientStopDataCollection.b("", num);
  }

  /// <summary>
  /// The entry gets its start and end keys resolved against this collection before it is appended,
  /// so Find and ApplyTo see it at once.
  /// </summary>
  internal CollectionEntry CreateEntry(CollectionOwner A_0, SortKey A_1, SortKey A_2, string A_3)
  {
    CollectionEntry entry = new CollectionEntry(A_0);
    entry.SetStartKey(A_1, this);
    entry.SetEndKey(A_2, this);
    entry.SetName(A_3);
    this.entries.Add((object) entry);
    return entry;
  }

  internal override void Reload(MarkupElement A_0)
  {
    int num = 1;
    MarkupElement[] children = A_0.GetChildren(Spire.Presentation.Collections.GradientStopDataCollection.b("", num), Spire.Presentation.Collections.GradientStopDataCollection.b("", num));
    // Clearing first makes a reload replace the list rather than merge into it, so an element with
    // no matching children leaves it empty.
    this.entries.Clear();
    if (children.Length == 0)
      return;
    foreach (MarkupElement child in children)
      this.entries.Add((object) new CollectionEntry(child));
  }

  internal override void ApplyTo(MarkupElement A_0)
  {
    int num = 0;
    if (this.GetCount() == 0)
      return;
    foreach (CollectionEntry entry in this)
    {
      MarkupElement element = A_0.AddChild(Spire.Presentation.Collections.GradientStopDataCollection.b("", num), Spire.Presentation.Collections.GradientStopDataCollection.b("", num));
      entry.WriteTo(element);
    }
  }

  /// <summary>
  /// A value of -1 in either index matches any index. For example, Find(n, -1, 3, o) returns the
  /// first entry named n, owned by o, whose EndIndex is 3, or null if there is none.
  /// </summary>
  internal CollectionEntry Find(string A_0, int A_1, int A_2, CollectionOwner A_3)
  {
    foreach (CollectionEntry entry in this)
    {
      if (A_0 != entry.Name)
        continue;
      if (entry.Owner != A_3)
        continue;
      if (A_1 != -1 && A_1 != entry.StartIndex)
        continue;
      if (A_2 != -1 && A_2 != entry.EndIndex)
        continue;
      return entry;
    }
    return (CollectionEntry) null;
  }

  public int GetCount()
  {
    return this.entries.Count;
  }

  public CollectionEntry this[int A_0]
  {
    get
    {
      return (CollectionEntry) this.entries[A_0];
    }
  }

  internal int AddEntry(CollectionEntry A_0)
  {
    return this.entries.Add((object) A_0);
  }

  public IEnumerator GetEnumerator()
  {
    return this.entries.GetEnumerator();
  }
}
