/*
 * Maps between several kind enums and file extension strings, and chooses which field object to
 * build for a given kind. Extensions are looked up case-insensitively in two static dictionaries
 * on LookupTables, which are built on first use. Their integer values are then switched onto
 * ArgumentKind2 or BlockKind3 values. CreateOperand and CreateResultToken sit at the end of this
 * path: CreateOperand may derive its kind from a file name through ParseFunctionId, and both fall
 * back to WrappedSaveOptions when no case matches. The remaining methods translate among
 * ArgumentKind2, BlockKind3 and TokenKind6, or into short name strings, and return a fallback
 * value or null for unmapped inputs.
 */
using System;
using System.IO;
using System.Collections.Generic;
internal partial class FormulaParser2
{
    /// <summary>
    /// Translates an ArgumentKind2 into a BlockKind3, mostly member for matching member. A_1 is
    /// returned for const_2, const_3, const_4 and any unlisted value, so the caller decides the
    /// result in those cases.
    /// </summary>
    internal static BlockKind3 ConvertKind(ArgumentKind2 A_0, BlockKind3 A_1)
    {
        switch (A_0)
        {
            // const_0 does not map to its own number but to const_6, the same result that const_6
            // gives.
            case ArgumentKind2.const_0:
                return BlockKind3.const_6;
            case ArgumentKind2.const_1:
                return BlockKind3.const_1;
            case ArgumentKind2.const_2:
            case ArgumentKind2.const_3:
            case ArgumentKind2.const_4:
                return A_1;
            case ArgumentKind2.const_5:
                return BlockKind3.const_5;
            case ArgumentKind2.const_6:
                return BlockKind3.const_6;
            case ArgumentKind2.const_7:
                return BlockKind3.const_7;
            case ArgumentKind2.const_9:
                return BlockKind3.const_9;
            case ArgumentKind2.const_14:
                return BlockKind3.const_14;
            case ArgumentKind2.const_15:
                return BlockKind3.const_15;
            case ArgumentKind2.const_8:
                return BlockKind3.const_8;
            case ArgumentKind2.const_11:
                return BlockKind3.const_11;
            case ArgumentKind2.const_13:
                return BlockKind3.const_13;
            case ArgumentKind2.const_16:
                return BlockKind3.const_16;
            case ArgumentKind2.const_17:
                return BlockKind3.const_17;
            default:
                return A_1;
        }
    }
    /// <summary>
    /// Picks and constructs the field object for a kind, wrapping A_2. A_0 is only consulted when
    /// the kind is const_0.
    /// </summary>
    internal static BaseField CreateOperand(string A_0, ArgumentKind2 A_1, BaseField A_2)
    {
        // Only const_0 triggers detection from the extension; an explicit kind ignores the file
        // name entirely.
        if (A_1 == ArgumentKind2.const_0)
        {
            string extension;
            // Path.GetExtension keeps the leading dot, so "photo.png" gives ".png".
            // ParseFunctionId maps that to const_16, and the switch below turns it into a
            // NumberToken. A null name, or one with no extension, leaves A_1 at const_0.
            if (A_0 != null && !string.IsNullOrEmpty(extension = Path.GetExtension(A_0)))
            {
                A_1 = ParseFunctionId(extension);
            }
            // Reached when the name gave no extension (still const_0) or an unknown one
            // (const_255); both cases fall back to the default WrappedSaveOptions.
            if (A_1 == ArgumentKind2.const_0 || A_1 == ArgumentKind2.const_255)
            {
                return new WrappedSaveOptions(A_2);
            }
        }
        switch (A_1)
        {
            case ArgumentKind2.const_1:
            case ArgumentKind2.const_11:
                return new DelimitedTextField(A_1, A_2);
            case ArgumentKind2.const_5:
                return new DefaultSessionState(A_2);
            case ArgumentKind2.const_6:
            case ArgumentKind2.const_7:
            case ArgumentKind2.const_8:
            case ArgumentKind2.const_9:
                // These four kinds share one class, and the kind is passed in so the instance
                // records which one it is.
                return new WrappedSaveOptions(A_1, A_2);
            case ArgumentKind2.const_14:
                return new DefaultSettings(A_2);
            case ArgumentKind2.const_15:
                return new TextToken(A_2);
            case ArgumentKind2.const_16:
                return new NumberToken(A_2);
            case ArgumentKind2.const_30:
                return new BooleanToken();
            default:
                return new WrappedSaveOptions(A_2);
        }
    }
    /// <summary>
    /// Maps a file extension, including its leading dot, to a BlockKind3. It returns A_1 unchanged
    /// for null or unknown extensions.
    /// </summary>
    internal static BlockKind3 ResolveKind(string A_0, BlockKind3 A_1)
    {
        if (A_0 != null)
        {
            // Lowercasing makes the lookup case-insensitive: ".JPG" becomes ".jpg", which is index
            // 6 and gives const_16.
            string key = A_0.ToLower();
            // The table is built on the first call and kept in a static field for every later
            // call.
            if (LookupTables.ResolveKindTable == null)
            {
                LookupTables.ResolveKindTable = new Dictionary<string, int>(18)
                {
        {
            ".bmp",
            0
        },
        {
            ".emf",
            1
        },
        {
            ".eps",
            2
        },
        {
            ".gif",
            3
        },
        {
            ".ico",
            4
        },
        {
            ".jpeg",
            5
        },
        {
            ".jpg",
            6
        },
        {
            ".pdf",
            7
        },
        {
            ".pic",
            8
        },
        {
            ".pict",
            9
        },
        {
            ".png",
            10
        },
        {
            ".wmf",
            11
        },
        {
            ".psd",
            12
        },
        {
            ".qpf",
            13
        },
        {
            ".svg",
            14
        },
        {
            ".tif",
            15
        },
        {
            ".tiff",
            16
        },
        {
            ".wdp",
            17
        }
                };
            }
            if (LookupTables.ResolveKindTable.TryGetValue(key, out var value))
            {
                // Some extensions share a result: ".bmp" and ".emf" give const_5, and ".pic" and
                // ".pict" give const_17. These case numbers must stay in step with the dictionary
                // indices above.
                switch (value)
                {
                    case 0:
                        return BlockKind3.const_5;
                    case 1:
                        return BlockKind3.const_5;
                    case 2:
                        return BlockKind3.const_6;
                    case 3:
                        return BlockKind3.const_7;
                    case 4:
                        return BlockKind3.const_15;
                    case 5:
                        return BlockKind3.const_8;
                    case 6:
                        return BlockKind3.const_16;
                    case 7:
                        return BlockKind3.const_9;
                    case 8:
                        return BlockKind3.const_17;
                    case 9:
                        return BlockKind3.const_17;
                    case 10:
                        return BlockKind3.const_11;
                    case 11:
                        return BlockKind3.const_1;
                    case 12:
                        return BlockKind3.const_13;
                    case 13:
                        return BlockKind3.const_14;
                    case 14:
                        return BlockKind3.const_20;
                    case 15:
                        return BlockKind3.const_21;
                    case 16:
                        return BlockKind3.const_28;
                    case 17:
                        return BlockKind3.const_30;
                }
            }
        }
        return A_1;
    }
    /// <summary>
    /// Works like ResolveKind, but against a separate 19-entry table and onto ArgumentKind2. It
    /// returns const_255 rather than a caller-supplied fallback. A_0 must be non-null and
    /// non-empty, because its first character is read directly.
    /// </summary>
    public static ArgumentKind2 ParseFunctionId(string A_0)
    {
        // A string without a leading dot gets "*" prepended. Every key begins with ".", so such
        // input never matches and the method returns const_255.
        if (A_0[0] != '.')
        {
            A_0 = "*" + A_0;
        }
        string key = A_0.ToLower();
        if (LookupTables.FunctionIdTable == null)
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>(19);
            dictionary.Add(".5c5", 0);
            dictionary.Add(".bmp", 1);
            dictionary.Add(".dib", 2);
            dictionary.Add(".gif", 3);
            dictionary.Add(".hqx", 4);
            dictionary.Add(".jpg", 5);
            dictionary.Add(".png", 6);
            dictionary.Add(".pic", 7);
            dictionary.Add(".pct", 8);
            dictionary.Add(".pct2", 9);
            dictionary.Add(".qd3d", 10);
            dictionary.Add(".qd3gp", 11);
            dictionary.Add(".pdf", 12);
            dictionary.Add(".qpf", 13);
            dictionary.Add(".svg", 14);
            dictionary.Add(".tga", 15);
            dictionary.Add(".tif", 16);
            dictionary.Add(".tiff", 17);
            dictionary.Add(".wdp", 18);
            LookupTables.FunctionIdTable = dictionary;
        }
        if (LookupTables.FunctionIdTable.TryGetValue(key, out var value))
        {
            // Some pairs share a result: ".pct" and ".pct2" give const_12, ".qd3d" and ".qd3gp"
            // give const_17, and ".tga" and ".tif" give const_14. No entry returns const_0, so
            // CreateOperand's const_0 check after this call is only hit when no extension was
            // found.
            switch (value)
            {
                case 0:
                    return ArgumentKind2.const_5;
                case 1:
                    return ArgumentKind2.const_5;
                case 2:
                    return ArgumentKind2.const_6;
                case 3:
                    return ArgumentKind2.const_7;
                case 4:
                    return ArgumentKind2.const_15;
                case 5:
                    return ArgumentKind2.const_8;
                case 6:
                    return ArgumentKind2.const_16;
                case 7:
                    return ArgumentKind2.const_9;
                case 8:
                    return ArgumentKind2.const_12;
                case 9:
                    return ArgumentKind2.const_12;
                case 10:
                    return ArgumentKind2.const_17;
                case 11:
                    return ArgumentKind2.const_17;
                case 12:
                    return ArgumentKind2.const_11;
                case 13:
                    return ArgumentKind2.const_1;
                case 14:
                    return ArgumentKind2.const_13;
                case 15:
                    return ArgumentKind2.const_14;
                case 16:
                    return ArgumentKind2.const_14;
                case 17:
                    return ArgumentKind2.const_20;
                case 18:
                    return ArgumentKind2.const_30;
            }
        }
        return ArgumentKind2.const_255;
    }
    /// <summary>
    /// Normalises the name the same way ParseFunctionId does: lowercase, with "*" prefixed when
    /// there is no leading dot. It then accepts the name only if it equals one of four fixed
    /// strings, so ".?" stays ".?" and returns true. Empty input throws on the first-character
    /// read.
    /// </summary>
    public static bool IsValidName(string A_0)
    {
        if (A_0[0] == '.')
        {
            A_0 = A_0.ToLower();
        }
        else
        {
            A_0 = "*" + A_0.ToLower();
        }
        if (A_0 == ".?" || A_0 == ".*" || A_0 == "[unreadable-3]" || A_0 == "[unreadable-4]")
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Returns an upper-case label for a TokenKind6, with const_5 and const_6 both giving "JPG".
    /// Unmapped kinds, including const_0 and const_255, give null, so callers must check the
    /// result.
    /// </summary>
    public static string GetTokenText(TokenKind6 A_0)
    {
        return A_0 switch
        {
            TokenKind6.const_1 => "EMF",
            TokenKind6.const_5 => "JPG",
            TokenKind6.const_6 => "JPG",
            TokenKind6.const_11 => "PICT",
            TokenKind6.const_14 => "QPF",
            TokenKind6.const_15 => "TGA",
            TokenKind6.const_16 => "TIFF",
            _ => null,
        };
    }
    /// <summary>
    /// Inverts ToTokenKind for its one-to-one members only. ToTokenKind collapses ArgumentKind2
    /// const_7, const_8 and const_9 into TokenKind6 const_6, so a round trip brings all three back
    /// as const_6.
    /// </summary>
    public static ArgumentKind2 ToFunctionId(TokenKind6 A_0)
    {
        return A_0 switch
        {
            TokenKind6.const_0 => ArgumentKind2.const_0,
            TokenKind6.const_1 => ArgumentKind2.const_1,
            TokenKind6.const_5 => ArgumentKind2.const_5,
            TokenKind6.const_6 => ArgumentKind2.const_6,
            TokenKind6.const_11 => ArgumentKind2.const_11,
            TokenKind6.const_14 => ArgumentKind2.const_14,
            TokenKind6.const_15 => ArgumentKind2.const_15,
            TokenKind6.const_16 => ArgumentKind2.const_16,
            _ => ArgumentKind2.const_255,
        };
    }
    /// <summary>
    /// Returns a lowercase extension name without its dot, or null when the kind has none. const_8
    /// and const_9 both give "jpg".
    /// </summary>
    public static string GetFunctionName(ArgumentKind2 A_0)
    {
        return A_0 switch
        {
            ArgumentKind2.const_1 => "wmf",
            ArgumentKind2.const_5 => "pict",
            ArgumentKind2.const_6 => "tga",
            ArgumentKind2.const_7 => "tif",
            ArgumentKind2.const_8 => "jpg",
            ArgumentKind2.const_9 => "jpg",
            ArgumentKind2.const_11 => "emf",
            ArgumentKind2.const_12 => "gif",
            ArgumentKind2.const_13 => "psd",
            ArgumentKind2.const_14 => "qpf",
            ArgumentKind2.const_15 => "svg",
            ArgumentKind2.const_16 => "jxr",
            _ => null,
        };
    }
    /// <summary>
    /// Every unlisted ArgumentKind2 becomes const_255, which ToFunctionId maps back to
    /// ArgumentKind2.const_255.
    /// </summary>
    public static TokenKind6 ToTokenKind(ArgumentKind2 A_0)
    {
        switch (A_0)
        {
            case ArgumentKind2.const_0:
                return TokenKind6.const_0;
            case ArgumentKind2.const_1:
                return TokenKind6.const_1;
            case ArgumentKind2.const_5:
                return TokenKind6.const_5;
            case ArgumentKind2.const_6:
            case ArgumentKind2.const_7:
            case ArgumentKind2.const_8:
            case ArgumentKind2.const_9:
                return TokenKind6.const_6;
            case ArgumentKind2.const_11:
                return TokenKind6.const_11;
            case ArgumentKind2.const_14:
                return TokenKind6.const_14;
            case ArgumentKind2.const_15:
                return TokenKind6.const_15;
            case ArgumentKind2.const_16:
                return TokenKind6.const_16;
            default:
                return TokenKind6.const_255;
        }
    }
    /// <summary>
    /// Builds the field for a BlockKind3, mirroring CreateOperand's switch. The default builds the
    /// same object as const_6, so unknown kinds are treated as const_6.
    /// </summary>
    internal static BaseField CreateResultToken(BlockKind3 A_0, BaseField A_1)
    {
        switch (A_0)
        {
            case BlockKind3.const_6:
                return new WrappedSaveOptions(ArgumentKind2.const_6, A_1);
            case BlockKind3.const_1:
                return new DelimitedTextField(ArgumentKind2.const_1, A_1);
            // const_10 and const_15 both produce a TextToken.
            case BlockKind3.const_10:
            case BlockKind3.const_15:
                return new TextToken(A_1);
            case BlockKind3.const_16:
                return new NumberToken(A_1);
            case BlockKind3.const_9:
                return new WrappedSaveOptions(ArgumentKind2.const_9, A_1);
            case BlockKind3.const_11:
                return new DelimitedTextField(ArgumentKind2.const_11, A_1);
            case BlockKind3.const_7:
                return new WrappedSaveOptions(ArgumentKind2.const_7, A_1);
            case BlockKind3.const_8:
                return new WrappedSaveOptions(ArgumentKind2.const_8, A_1);
            case BlockKind3.const_30:
                return new BooleanToken(A_1);
            // const_2 through const_5 all produce a DefaultSessionState.
            case BlockKind3.const_2:
            case BlockKind3.const_3:
            case BlockKind3.const_4:
            case BlockKind3.const_5:
                return new DefaultSessionState(A_1);
            default:
                return new WrappedSaveOptions(ArgumentKind2.const_6, A_1);
        }
    }
}
