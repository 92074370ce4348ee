internal partial class ClonedFont : BorderWriter
{
  public ClonedFont(BorderWriter source) : base((SpreadsheetApplication) source.AppImplementation, source.Parent)
  {
    source.__n4e07408562bedb8b60ce05c1(this);
    // rqa is filled from udq on the source's font before kfq, kgr and the final call that receives
    // source run.
    this.rqa = this.AppImplementation.udq(source.__n5feceb66ffc86f38d952786c());
    this.kfq(-1);
    this.kgr();
    this.__n4b227777d4dd1fc61c6f884f(source);
  }

  /// <summary>
  /// Returns the rqa set in the constructor.
  /// </summary>
  [System.Runtime.CompilerServices.SpecialName]
  public override MellaRio.Core.IFont __n5feceb66ffc86f38d952786c() => this.rqa;
}
