/*
 * Two project kinds whose Description text matches the member name exactly.
 */
using System.ComponentModel;

internal enum ProjectTemplate
{
    [Description("ConsoleApplication")]
    ConsoleApplication = 0,

    [Description("WinFormsApplication")]
    WinFormsApplication = 1
}
