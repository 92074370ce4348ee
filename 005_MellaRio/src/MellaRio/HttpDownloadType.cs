/*
 * Two choices, where Open is 0 and so is also the default value.
 */
namespace MellaRio
{
    internal enum HttpDownloadType
    {
        Open = 0,

        PromptDialog = 1
    }
}
