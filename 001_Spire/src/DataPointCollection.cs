/*
 * Stores the data points of one series as AnimationSequence2 items. Add and AppendValues wrap each
 * double in a new item on the shared layout and send it through AddItem. SetValues and
 * SetSecondValues overwrite existing items by position. SortedCopy returns a separate list ordered
 * by Duration.
 */
using System.Collections;
using System.Reflection;

[DefaultMember("Item")]
internal class DataPointCollection : CollectionBase, IItemList2
{
  private ChartSeries2 series;
  private PrintLayout layout;

  internal DataPointCollection(PrintLayout layout, ChartSeries2 series)
  {
    this.layout = layout;
    this.series = series;
  }

  internal ChartSeries2 Series() => this.series;

  public IAnimationOptions GetItem(int index)
  {
    // An index below zero, or at Count or above, returns null rather than throwing.
    return index < 0 || index > this.Count - 1 ? null : (IAnimationOptions) this.List[index];
  }

  public AnimationSequence2 GetEntry(int index)
  {
    return index < 0 || index > this.Count - 1 ? null : (AnimationSequence2) this.List[index];
  }

  internal PrintLayout Layout() => this.layout;

  private int AddItem(AnimationSequence2 item)
  {
    // The item receives this collection before UpdateState runs, and the returned position is the
    // new item's index.
    int position = this.InnerList.Add(item);
    item.__n5feceb66ffc86f38d952786c(this);
    item.UpdateState();
    return position;
  }

  public void AppendValues(params double[] values)
  {
    for (int index = 0; index < values.Length; ++index)
    {
      AnimationSequence2 item = new AnimationSequence2(this.layout, values[index]);
      this.AddItem(item);
    }
  }

  public int Add(double value)
  {
    AnimationSequence2 item = new AnimationSequence2(this.layout, value);
    return this.AddItem(item);
  }

  public void SetValues(params double[] values)
  {
    for (int index = 0; index < values.Length; ++index)
    {
      // Extra values are dropped: with 3 items and 5 values, only items 0 to 2 change, and no
      // items are added.
      if (this.List.Count < index + 1)
        break;
      this.GetItem(index).__n5feceb66ffc86f38d952786c(values[index]);
    }
  }

  public void SetSecondValues(params double[] values)
  {
    for (int index = 0; index < values.Length; ++index)
    {
      if (this.List.Count < index + 1)
        break;
      this.GetItem(index).__nd4735e3a265e16eee03f5971(values[index]);
    }
  }

  internal IList Items() => this.List;

  internal ArrayList SortedCopy()
  {
    ArrayList sorted = new ArrayList();
    for (int index = 0; index < this.List.Count; ++index)
    {
      AnimationSequence2 item = this.GetEntry(index);
      if (index == 0)
      {
        sorted.Add(item);
      }
      else
      {
        bool inserted = false;
        for (int position = 0; position < sorted.Count; ++position)
        {
          AnimationSequence2 current = (AnimationSequence2) sorted[position];
          // This is an insertion sort: each item goes before the first entry with a strictly
          // greater Duration, so ties keep their list order; durations 3, 1, 3 give 1, 3, 3, with
          // the first 3 ahead.
          if (current.Duration() > item.Duration())
          {
            sorted.Insert(position, item);
            inserted = true;
            break;
          }
        }
        if (!inserted)
          sorted.Add(item);
      }
    }
    return sorted;
  }
}
