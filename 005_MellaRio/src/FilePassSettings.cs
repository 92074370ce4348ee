/*
 * Holds two texts and two measures; construction sets only the texts, each from FilePassRecord.b
 * given an empty string and 4.
 */
using System;

internal class FilePassSettings
{
    internal String FirstText;
    /// <summary>
    /// The constructor never assigns the measures, so both start at 0.
    /// </summary>
    internal double FirstMeasure;
    internal double SecondMeasure;
    internal String UnusedText;
    internal String SecondText;
    public FilePassSettings()
    {
        int readCaptionLength = 4;
        FirstText = MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", readCaptionLength);
        SecondText = MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", readCaptionLength);
    }
}
