/// <summary>
/// Static registry keyed "videoFile" maps dhg's ᜀ key to dhg; FindItem looks up "media" under that
/// key and casts to dhg.
/// </summary>
internal class VideoFilePart
: ColorsPart
{
    internal static TypeMap SharedRegistry;

    internal static readonly string RegistryKey;

    static VideoFilePart()
    {
        RegistryKey = "videoFile";
        VideoFilePart.SharedRegistry = new TypeMap(VideoFilePart.RegistryKey, typeof(XmlElementNode));
        VideoFilePart.SharedRegistry.ᜀ(dhg.ᜀ, typeof(dhg));
    }

    /// <summary>
    /// Every instance returns the one shared static registry.
    /// </summary>
    protected override TypeMap Registry()
    {
        return VideoFilePart.SharedRegistry;
    }

    public VideoFilePart()
    : base(null)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal dhg FindItem()
    {
        return (dhg)(object)this.ᜀ("media", VideoFilePart.RegistryKey);
    }
}
