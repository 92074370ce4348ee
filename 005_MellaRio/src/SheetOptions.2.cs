internal partial class SheetOptions : BaseOptions
{
  /// <summary>
  /// Without an argument, the mode is ConnectionMode.Default.
  /// </summary>
  public SheetOptions() => this.kul = ConnectionMode.Default;

  public SheetOptions(ConnectionMode mode) => this.kul = mode;

  internal SheetOptions(ConnectionMode mode, BaseOptions options)
  {
    this.kul = mode;
    this.kux(options);
  }

  internal SheetOptions(BaseOptions options)
  {
    // The mode is taken from the source's kuw(), and kux then copies the remaining settings from
    // it.
    this.kul = options.kuw();
    this.kux(options);
  }

  public bool IsEnabled
  {
    get => this.kum;
    // IsEnabled only reads and writes the kum field.
    set => this.kum = value;
  }
}
