/// <summary>
/// State of a dialog-style element: a SettingsBlock, title, caption and help text, and the visible,
/// enabled and default flags, each exposed as a plain get/set pair.
/// </summary>
internal interface IDialogState
{
    // Methods
    SettingsBlock GetSettings();
    void SetSettings(SettingsBlock settings);
    string GetTitle();
    void SetTitle(string title);
    bool GetIsVisible();
    void SetIsVisible(bool visible);
    bool GetIsEnabled();
    void SetIsEnabled(bool enabled);
    bool GetIsDefault();
    void SetIsDefault(bool isDefault);
    string GetCaption();
    void SetCaption(string caption);
    string GetHelpText();
    void SetHelpText(string helpText);
}
