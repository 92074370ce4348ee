internal partial interface IItemCollection
{
  int Count { get; }
  ChartWriter2 this[int index] { get; }
  /// <summary>
  /// Adds a chart writer; Count and the indexer give items by position.
  /// </summary>
  void Add(ChartWriter2 item);
}
