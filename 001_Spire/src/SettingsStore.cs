/// <summary>
/// Keeps an int Timeout that starts at 150. LoadSetting and SaveSetting each first replace the
/// given element with the one returned by a call given ElementName ("colors") and that element's
/// namespace.
/// </summary>
internal class SettingsStore {
    internal static string ElementName;

    internal void LoadSetting(MarkupElement element) {
        element = element.ᜀ(ElementName, element.NamespaceURI);
        Timeout = element.ᜁ("w", "v", 150);
    }

    internal void SaveSetting(MarkupElement element) {
        element = element.ᜇ(ElementName, element.NamespaceURI);
        element.ᜀ("t", "v", Timeout, 150);
    }

    internal int Timeout = 150;

    public SettingsStore() {
    }
    static SettingsStore() {
        ElementName = "colors";
    }
}
