/*
 * Implements IPageSetupTarget by returning names that FilePassRecord.b produces from fixed encoded
 * strings and integer keys, except ResolveNameNone, which returns null.
 */
using MellaRio.Core.Parser.Biff_Records;

internal class FilePassNames : IPageSetupTarget
{
    public string ResolveName1()
    {
        return FilePassRecord.b("灃攗捁挋娍猏救愓", 19);
    }

    public string ResolveName2()
    {
        return FilePassRecord.b("灃攗捁桅搇瑉救愓", 13);
    }

    public string ResolveName3()
    {
        return FilePassRecord.b("灃攗捁挋晉瑉救愓", 4);
    }

    public string ResolveName4()
    {
        return FilePassRecord.b("灃攗捁桅搇瑉救愓", 14);
    }

    public string ResolveName5()
    {
        // Passes the same string and key as ResolveName3.
        return FilePassRecord.b("灃攗捁挋晉瑉救愓", 4);
    }

    public string ResolveName6()
    {
        return FilePassRecord.b("灃攗捁挋娎猏救愓", 19);
    }

    public string ResolveName7()
    {
        return FilePassRecord.b("灃攗捁挋娍猏救愓", 18);
    }

    public string ResolveNameNone()
    {
        return null;
    }
}
