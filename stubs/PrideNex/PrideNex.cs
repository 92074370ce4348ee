// Stand-in for the PrideNex desktop sign-in SDK (no registry serves it): nonces and tracing.
using System;
using System.Security.Cryptography;
using System.Text;

namespace PrideNex
{
    public static class NonceGenerator
    {
        private const string Chars = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";

        public static string Generate(int length)
        {
            var bytes = new byte[length];
            using (var rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(bytes);
            }
            var sb = new StringBuilder(length);
            foreach (var b in bytes)
            {
                sb.Append(Chars[b % Chars.Length]);
            }
            return sb.ToString();
        }
    }

    /// <summary>Hands on to System.Diagnostics.Trace.</summary>
    public static class Trace
    {
        public static void WriteLine(string message)
        {
            System.Diagnostics.Trace.WriteLine(message);
        }

        public static void WriteLine(string format, params object[] args)
        {
            System.Diagnostics.Trace.WriteLine(String.Format(format, args));
        }
    }
}
