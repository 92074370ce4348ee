/*
 * Tracks which owner holds each 1024-index page, how many indices were recorded per page, each
 * owner's page count and first page, and a separate table of running totals. AddMapping is the
 * only method that claims pages and counts indices. FindFreeStart scans for a free run and claims
 * it through AddMapping. ClearMapping and RemoveEntry release pages but leave the counts and owner
 * ranges as they were.
 */
using System;
using System.Collections.Generic;
internal class PagedIndex
{
  public const int PageSize = 1024;
  private Dictionary<int, int> pageOwners = new Dictionary<int, int>();
  private Dictionary<int, int> pageCounts = new Dictionary<int, int>();
  private Dictionary<int, KeyValuePair<int, int>> ownerRanges = new Dictionary<int, KeyValuePair<int, int>>();
  private Dictionary<int, int> totals = new Dictionary<int, int>();
  private int maxIndex;
  public int MaxIndex()
  {
    return this.maxIndex;
  }
  /// <summary>
  /// Rounds down to the page start, e.g. 2500 gives 2048; since % keeps the sign, negative indices
  /// round toward zero.
  /// </summary>
  public static int PageBase(int index)
  {
    return index - index % PageSize;
  }
  public bool HasPage(int index)
  {
    int page = PagedIndex.PageBase(index);
    return this.pageOwners.ContainsKey(page);
  }
  /// <summary>
  /// Checks pageCount consecutive pages, starting at the page that holds index, and stops at the
  /// first page that already has an owner.
  /// </summary>
  public bool IsRangeUnused(int index, int pageCount)
  {
    int page = PagedIndex.PageBase(index);
    bool flag = true;
    int num = 0;
    while (num < pageCount && flag)
    {
      flag = !this.pageOwners.ContainsKey(page);
      ++num;
      page += PageSize;
    }
    return flag;
  }
  /// <summary>
  /// A missing page yields 0, so owner 0 cannot be told apart from no owner.
  /// </summary>
  public int GetPageOwner(int index)
  {
    int page = index - index % PageSize;
    int owner;
    this.pageOwners.TryGetValue(page, out owner);
    return owner;
  }
  /// <summary>
  /// Example: AddMapping(1500, 3000, 7) gives start 1024, lastPage 2048 and pageCount 2; pages 1024
  /// and 2048 go to owner 7, and their counts rise by 548 and 953.
  /// </summary>
  public bool AddMapping(int start, int end, int owner)
  {
    int first = start;
    start = PagedIndex.PageBase(start);
    this.maxIndex = Math.Max(this.maxIndex, end);
    int lastPage = PagedIndex.PageBase(end);
    int pageCount = (lastPage - start) / PageSize + 1;
    // If any page is taken, nothing is recorded, and the call succeeds only when every page in the
    // range already belongs to owner.
    if (!this.IsRangeUnused(start, pageCount))
      return this.IsOwnedRange(start, lastPage, owner);
    KeyValuePair<int, int> range;
    if (this.ownerRanges.TryGetValue(owner, out range))
    {
      // An owner seen before keeps its first recorded start and only gains pages in its count.
      int pages = range.Key + (int) Math.Ceiling((lastPage - start + 1) / 1024.0);
      this.ownerRanges[owner] = new KeyValuePair<int, int>(pages, range.Value);
    }
    else
      this.ownerRanges.Add(owner, new KeyValuePair<int, int>(pageCount, start));
    for (int page = start; page <= end; page += PageSize)
      this.pageOwners.Add(page, owner);
    // Counts start at the unaligned first index, so each page counts only the indices that fall
    // inside it.
    for (int index = first; index <= end; ++index)
      this.IncrementCount(index);
    return true;
  }
  private void IncrementCount(int index)
  {
    int page = PagedIndex.PageBase(index);
    int num;
    if (this.pageCounts.TryGetValue(page, out num))
      ++num;
    else
      num = 1;
    this.pageCounts[page] = num;
  }
  private bool IsOwnedRange(int start, int end, int owner)
  {
    bool flag = true;
    for (int page = start; flag && page <= end; page += PageSize)
      flag = this.GetPageOwner(page) == owner;
    return flag;
  }
  private void RemovePage(int index)
  {
    int page = PagedIndex.PageBase(index);
    this.pageOwners.Remove(page);
  }
  public void ClearMapping(int start, int owner)
  {
    // Stops at the first page that is unowned or held by another owner, so only a contiguous run
    // is released.
    while (this.GetPageOwner(start) == owner)
    {
      this.RemovePage(start);
      start += PageSize;
    }
  }
  public void RemoveEntry(int owner)
  {
    KeyValuePair<int, int> range;
    // Uses the start stored on the owner's first mapping; the ownerRanges entry itself stays.
    if (this.ownerRanges.TryGetValue(owner, out range))
      this.ClearMapping(range.Value, owner);
  }
  public int FindFreeStart(int length, int owner)
  {
    // The scan begins at 1024, so page 0 is never handed out; it throws when AddMapping refuses
    // the range.
    int start = PageSize;
    int pageCount = (int) Math.Ceiling(length / 1024.0);
    while (!this.IsRangeUnused(start, pageCount))
      start += PageSize;
    if (!this.AddMapping(start, start + length, owner))
      throw new InvalidOperationException();
    return start;
  }
  public int GetOwnedLength(int owner)
  {
    KeyValuePair<int, int> keyValuePair;
    if (!this.ownerRanges.TryGetValue(owner, out keyValuePair))
      return 0;
    return keyValuePair.Key * PageSize;
  }
  public int GetCount(int index)
  {
    index = PagedIndex.PageBase(index);
    int num;
    this.pageCounts.TryGetValue(index, out num);
    return num;
  }
  /// <summary>
  /// A missing key counts as 0; these totals are kept apart from the page maps.
  /// </summary>
  public void AddToTotal(int key, int amount)
  {
    int total;
    this.totals.TryGetValue(key, out total);
    this.totals[key] = total + amount;
  }
  public int GetTotal(int key)
  {
    int num;
    this.totals.TryGetValue(key, out num);
    return num;
  }
}
