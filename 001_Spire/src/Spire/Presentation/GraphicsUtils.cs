/*
 * Static helpers used across the presentation code for NaN-aware float comparison, range clamping,
 * converting between Color and packed integers whose low byte is red, 16.16-style alpha scaling,
 * byte and int array filling and comparison, and percent-escaping of file paths. The only shared
 * state is the escapedChars table, which the static constructor fills once before any member runs
 * and which only EscapeUri reads. The debug and exception logging hooks have empty bodies or are
 * conditional, so nothing is recorded in normal builds.
 */
using System;
using System.Text;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Diagnostics;

namespace Spire.Presentation
{
    internal partial class GraphicsUtils
    {
        /// <summary>
        /// 128 flags indexed by ASCII code; true marks a character that EscapeUri writes as %XX.
        /// </summary>
        private static readonly Boolean[] escapedChars;

        /// <summary>
        /// Unlike ==, two NaNs count as equal; infinities match only when their signs agree, and
        /// finite values use exact equality with no tolerance.
        /// </summary>
        internal static Boolean AreFloatsEqual(Single first, Single second)
        {
            if (Single.IsNaN(first) != Single.IsNaN(second))
                return false;
            if (Single.IsNaN(first))
                return true;
            if (Single.IsInfinity(first) != Single.IsInfinity(second))
                return false;
            if (Single.IsInfinity(first))
            {
                return first < 0 == second < 0;
            }
            else
            {
                return first == second;
            }
        }

        /// <summary>
        /// Same rules as AreFloatsEqual at double precision.
        /// </summary>
        internal static Boolean AreDoublesEqual(Double first, Double second)
        {
            if (Double.IsNaN(first) != Double.IsNaN(second))
                return false;
            if (Double.IsNaN(first))
                return true;
            if (Double.IsInfinity(first) != Double.IsInfinity(second))
                return false;
            if (Double.IsInfinity(first))
            {
                return first < 0 == second < 0;
            }
            else
            {
                return first == second;
            }
        }

        /// <summary>
        /// min is tested first, so if min &gt; max a value below min returns min and anything else
        /// above max returns max (min 5, max 3: 4 gives 5, 10 gives 3).
        /// </summary>
        internal static Int32 ClampInt(Int32 value, Int32 min, Int32 max)
        {
            if (value < min)
            {
                value = min;
            }
            else if (value > max)
            {
                value = max;
            }
            return value;
        }

        internal static Single ClampFloat(Single value, Single min, Single max)
        {
            if (value < min)
            {
                value = min;
            }
            else if (value > max)
            {
                value = max;
            }
            return value;
        }

        internal static Double ClampDouble(Double value, Double min, Double max)
        {
            if (value < min)
            {
                value = min;
            }
            else if (value > max)
            {
                value = max;
            }
            return value;
        }

        /// <summary>
        /// The packed value is read as 0x00BBGGRR: the low byte is red, so 0x0000FF is pure red;
        /// bits above 24 are ignored and alpha is 255.
        /// </summary>
        internal static Color ColorFromRgb(UInt32 rgb)
        {
            return Color.FromArgb(
                (Int32)((rgb & 0xff)),
                (Int32)((rgb & 0xff00) >> 8),
                (Int32)((rgb & 0xff0000) >> 16));
        }

        internal static Color ColorFromArgb(
            Int32 alpha,
            UInt32 rgb)
        {
            return Color.FromArgb(
                alpha,
                (Int32)((rgb & 0xff)),
                (Int32)((rgb & 0xff00) >> 8),
                (Int32)((rgb & 0xff0000) >> 16));
        }

        /// <summary>
        /// Inverse of ColorFromRgb: red goes to the low byte and alpha is dropped.
        /// </summary>
        internal static UInt32 ColorToRgb(Color color)
        {
            return
                (UInt32)((color.B << 16)
                | (color.G << 8)
                | (color.R));
        }

        /// <summary>
        /// Scales alpha 0..255 onto 0..65536 with rounding: 255 gives 65536 and 128 gives 32897.
        /// </summary>
        internal static UInt32 ColorToAlphaValue(Color color)
        {
            return (UInt32)((color.A * 65536f) / 255 + 0.5);
        }

        /// <summary>
        /// Inverse of ColorToAlphaValue: 65536 gives 255 and 32897 gives 128, so 8-bit alphas
        /// round-trip.
        /// </summary>
        internal static Int32 AlphaFromFixed(Int64 value)
        {
            return (Int32)((value * 255f) / 65536 + 0.5);
        }

        /// <summary>
        /// Each byte is XORed with the low 8 bits of index squared (index 3 uses 9, index 16 uses
        /// 0), returning a new array; calling it on its own output restores the input.
        /// </summary>
        internal static Byte[] XorBytes(Byte[] data)
        {
            Byte[] subject = new Byte[data.Length];
            for (Int32 index = 0; index < data.Length; index++)
            {
                subject[index] = (Byte)(data[index] ^ (index * index));
            }
            return subject;
        }

        internal static void FillBytes(Byte[] data, Byte value)
        {
            for (Int32 index = 0; index < data.Length; index++)
            {
                data[index] = value;
            }
        }

        internal static void FillInts(Int32[] data, Int32 value)
        {
            for (Int32 index = 0; index < data.Length; index++)
            {
                data[index] = value;
            }
        }

        /// <summary>
        /// Relative or malformed input makes the Uri constructor throw, which is caught, passed to
        /// LogException, and answered by returning path unchanged.
        /// </summary>
        internal static String EscapeUri(String path)
        {
            Uri uri;
            String localPath;
            try
            {
                uri = new Uri(path);
                if (uri.IsFile)
                {
                    StringBuilder sb = new StringBuilder("");
                    localPath = uri.LocalPath;

                    // Only ASCII characters flagged in escapedChars are encoded, so a space
                    // becomes %20 while non-ASCII characters pass through as they are.
                    for (Int32 index = 0; index < localPath.Length; index++)
                    {
                        Char x = localPath[index];
                        if (x < 128 && escapedChars[x])
                        {
                            sb.AppendFormat("%{0:X2}", (UInt32)x);
                        }
                        else
                        {
                            sb.Append(x);
                        }
                    }
                    return sb.ToString();
                }
                // Non-file URIs are returned in the Uri class's own escaped absolute form.
                return uri.AbsoluteUri;
            }
            catch (Exception ex)
            {
                LogException(ex);
            }
            return path;
        }

        /// <summary>
        /// Each index must be below size or the assignment throws; repeated indices are harmless.
        /// </summary>
        private static Boolean[] CreateFlags(Int32 size, params Int32[] indices)
        {
            Boolean[] subject = new Boolean[size];

            for (Int32 index = 0; index < indices.Length; index++)
            {
                subject[indices[index]] = true;
            }

            return subject;
        }

        /// <summary>
        /// Each item is stored as both key and value, so duplicate items make Hashtable.Add throw
        /// and a null item is rejected as a key.
        /// </summary>
        internal static IDictionary CreateHashtable(params Object[] items)
        {
            Hashtable hashtable = new Hashtable();
            for (Int32 i = 0; i < items.Length; i++)
            {
                hashtable.Add(items[i], items[i]);
            }
            return hashtable;
        }

        /// <summary>
        /// Compares lengths first, then bytes in order, stopping at the first difference; either
        /// argument being null throws on Length.
        /// </summary>
        internal static Boolean BytesEqual(Byte[] first, Byte[] second)
        {
            if (first.Length != second.Length)
                return false;

            for (Int32 index = 0; index < first.Length; index++)
            {
                if (first[index] != second[index])
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Because of Conditional, calls and their argument evaluation are removed unless DEBUG is
        /// defined.
        /// </summary>
        [Conditional("DEBUG")]
        internal static void LogDebug(String message)
        {
        }

        /// <summary>
        /// Throws ApplicationException on a false condition, only in DEBUG builds.
        /// </summary>
        [Conditional("DEBUG")]
        internal static void AssertDebug(Boolean condition)
        {
            if (!condition)
            {
                throw new ApplicationException("");
            }
        }

        internal static void LogException(Exception exception)
        {
        }


        /// <summary>
        /// The character literals convert implicitly to the Int32 indices CreateFlags expects; the
        /// set covers space, # % &amp; [ ] ^ ` { } and DEL.
        /// </summary>
        static GraphicsUtils()
        {
            escapedChars = CreateFlags(128,
                    ' ',
                    '#',
                    '%',
                    '&',
                    '[',
                    ']',
                    '^',
                    '`',
                    '{',
                    '}',
                    '\x7f');
        }
    }
}
