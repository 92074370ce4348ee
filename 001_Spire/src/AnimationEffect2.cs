/// <summary>
/// Holds the settings of one animation effect: its kind, preset id, class and name, a tag, an
/// enabled flag and an options object. Each is exposed through a plain getter and setter pair with
/// no validation, and the parameterless constructor passes the enum's default value to the kind
/// constructor.
/// </summary>
internal class AnimationEffect2
{
  private EffectKind2 effectType;
  /// <summary>
  /// The three preset strings start from the same helper call rather than null, while tag and
  /// settings start null and enabled starts false.
  /// </summary>
  private string presetId = Spire.Presentation.Collections.AnimationEffectCollection.b("", 12);
  private string presetClass = Spire.Presentation.Collections.AnimationEffectCollection.b("", 12);
  private string presetName = Spire.Presentation.Collections.AnimationEffectCollection.b("", 12);
  private string tag;
  private bool enabled = false;
  private EffectOptions2 settings;

  public AnimationEffect2()
    : this(default (EffectKind2))
  {
  }

  public AnimationEffect2(EffectKind2 param1) => this.effectType = param1;

  public EffectKind2 GetEffectType() => this.effectType;

  public void SetEffectType(EffectKind2 param1) => this.effectType = param1;

  public string GetPresetId() => this.presetId;

  public void SetPresetId(string param1) => this.presetId = param1;

  public string GetPresetClass() => this.presetClass;

  public void SetPresetClass(string param1) => this.presetClass = param1;

  public string GetPresetName() => this.presetName;

  public void SetPresetName(string param1) => this.presetName = param1;

  public string GetTag() => this.tag;

  public void SetTag(string param1) => this.tag = param1;

  public bool IsEnabled() => this.enabled;

  public void SetEnabled(bool param1) => this.enabled = param1;

  public EffectOptions2 GetSettings() => this.settings;

  public void SetSettings(EffectOptions2 param1) => this.settings = param1;
}
