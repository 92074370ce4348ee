// 008_XpsToPdf's example: does what the COM host does with XpsToPdf.VirtualUIXpsToPdf.
// usage: mono XpsToPdfExample.exe FILE.xps   (writes FILE.pdf beside it)
using System;

namespace XpsToPdfExample
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.WriteLine("usage: XpsToPdfExample FILE.xps");
                return 2;
            }
            var converter = new XpsToPdf.VirtualUIXpsToPdf();
            bool ok = converter.Convert(args[0]);
            Console.WriteLine("Convert: " + ok);
            Console.WriteLine("LastError: " + converter.LastError());
            return ok ? 0 : 1;
        }
    }
}
