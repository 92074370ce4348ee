/*
 * Chooses a substitute token for the reader's current token from properties of its current item.
 * WriteDocument reads the token from A_0.ᜰ(), resolves the item and dispatches to one helper per
 * token group. Each helper checks conditions on the item and, when they hold, calls A_0.ᜀ with the
 * chosen token; otherwise it makes no call. The helpers share no state. Only WriteNode receives
 * the item WriteDocument resolved; the others fetch A_0.ᜥ() again.
 */
#region Using Directives
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Resources;
using System.Xml.Serialization;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using Microsoft.Win32;
#endregion

partial class SheetRecordReader2
{
    /// <summary>
    /// Only seven tokens pass the first switch, and only when item.hzk is set; each then maps by
    /// border style to its own token. For ᜋ and Kind20, styles ᜁ and ᜂ share a result, as do ᜄ and
    /// ᜅ. For the other tokens only ᜁ, ᜃ and ᜄ lead to a call, and any other style returns without
    /// one.
    /// </summary>
    private void WriteLeadingTokens(sprỨ A_0)
	{
        ItemWrapper item = A_0.ᜥ();
        if (item == null)
        {
            return;
        }
        TokenKind3 token = A_0.ᜰ();
        switch (token)
        {
        case TokenKind3.ᜉ:
        case TokenKind3.ᜊ:
        case TokenKind3.ᜋ:
        case TokenKind3.ᜑ:
        case TokenKind3.Kind18:
        case TokenKind3.Kind19:
        case TokenKind3.Kind20:
            break;
        default:
            // Tokens such as ᜆ or ᜎ that WriteDocument routes here end at this return.
            return;
        }
        if (!item.hzk)
        {
            return;
        }
        BorderStyle4 style = item.ᜏ();
        switch (token)
        {
        case TokenKind3.ᜉ:
            switch (style)
            {
            case BorderStyle4.ᜁ:
                A_0.ᜀ(TokenKind3.Kind53);
                return;
            case BorderStyle4.ᜃ:
                A_0.ᜀ(TokenKind3.ᜟ);
                return;
            case BorderStyle4.ᜄ:
                A_0.ᜀ(TokenKind3.Kind24);
                return;
            }
            return;
        case TokenKind3.ᜊ:
            switch (style)
            {
            case BorderStyle4.ᜁ:
                A_0.ᜀ(TokenKind3.Kind54);
                return;
            case BorderStyle4.ᜃ:
                A_0.ᜀ(TokenKind3.ᜠ);
                return;
            case BorderStyle4.ᜄ:
                A_0.ᜀ(TokenKind3.Kind25);
                return;
            }
            return;
        case TokenKind3.ᜋ:
            switch (style)
            {
            case BorderStyle4.ᜁ:
            case BorderStyle4.ᜂ:
                A_0.ᜀ(TokenKind3.Kind55);
                return;
            case BorderStyle4.ᜃ:
                A_0.ᜀ(TokenKind3.ᜡ);
                return;
            case BorderStyle4.ᜄ:
            case BorderStyle4.ᜅ:
                A_0.ᜀ(TokenKind3.Kind26);
                return;
            }
            return;
        case TokenKind3.ᜑ:
            switch (style)
            {
            case BorderStyle4.ᜁ:
                A_0.ᜀ(TokenKind3.Kind56);
                return;
            case BorderStyle4.ᜃ:
                A_0.ᜀ(TokenKind3.ᜢ);
                return;
            case BorderStyle4.ᜄ:
                A_0.ᜀ(TokenKind3.Kind27);
                return;
            }
            return;
        case TokenKind3.Kind18:
            switch (style)
            {
            case BorderStyle4.ᜁ:
                A_0.ᜀ(TokenKind3.Kind50);
                return;
            case BorderStyle4.ᜃ:
                A_0.ᜀ(TokenKind3.Kind28);
                return;
            case BorderStyle4.ᜄ:
                A_0.ᜀ(TokenKind3.Kind21);
                return;
            }
            return;
        case TokenKind3.Kind19:
            switch (style)
            {
            case BorderStyle4.ᜁ:
                A_0.ᜀ(TokenKind3.Kind51);
                return;
            case BorderStyle4.ᜃ:
                A_0.ᜀ(TokenKind3.Kind29);
                return;
            case BorderStyle4.ᜄ:
                A_0.ᜀ(TokenKind3.Kind22);
                return;
            }
            return;
        case TokenKind3.Kind20:
            switch (style)
            {
            case BorderStyle4.ᜁ:
            case BorderStyle4.ᜂ:
                A_0.ᜀ(TokenKind3.Kind52);
                return;
            case BorderStyle4.ᜃ:
                A_0.ᜀ(TokenKind3.Kind30);
                return;
            case BorderStyle4.ᜄ:
            case BorderStyle4.ᜅ:
                A_0.ᜀ(TokenKind3.Kind23);
                return;
            }
            return;
        }
    }

    /// <summary>
    /// Requires hzq() to be non-null and hzp().ᜄ() to equal PatternType.ᜅ; then ᜨ, ᜩ and ᜪ map to
    /// ᜥ, ᜦ and ᜧ, and any other token gets no call.
    /// </summary>
    private void WriteStyleTokens(sprỨ A_0)
	{
	    var item = A_0.ᜥ();
		if (item != null && item.hzq() != null && item.hzp().ᜄ() == PatternType.ᜅ)
		{
			var token = A_0.ᜰ();
			switch (token)
			{
			case TokenKind3.ᜨ:
				A_0.ᜀ(TokenKind3.ᜥ);
				return;
			case TokenKind3.ᜩ:
				A_0.ᜀ(TokenKind3.ᜦ);
				return;
			case TokenKind3.ᜪ:
				A_0.ᜀ(TokenKind3.ᜧ);
				return;
			}
		}
	}

    /// <summary>
    /// Needs hzo() to be non-null and a nonzero value from item.ᜐ().ᜀ(); then ᜣ, ᜬ and ᜭ map to ᜤ,
    /// ᜯ and ᜰ respectively.
    /// </summary>
    private void WriteSizeTokens(sprỨ A_0)
	{
        var item = A_0.ᜥ();
        if (item == null)
        {
            return;
        }
        if (item.hzo() != null)
        {
            var option = item.ᜐ();
            if (option.ᜀ() == 0)
            {
                return;
            }
            var token = A_0.ᜰ();
            if (token == TokenKind3.ᜣ)
            {
                A_0.ᜀ(TokenKind3.ᜤ);
                return;
            }
            switch (token)
            {
            case TokenKind3.ᜬ:
                A_0.ᜀ(TokenKind3.ᜯ);
                return;
            case TokenKind3.ᜭ:
                A_0.ᜀ(TokenKind3.ᜰ);
                break;
            }
        }
    }

    /// <summary>
    /// Calls A_0.ᜀ with ᜍ only when item.ᜌ() is true; a null item or a false result makes no call.
    /// </summary>
    private void WriteFlagTokens(sprỨ A_0)
	{
		var item = A_0.ᜥ();
		if (item == null)
		{
			return;
		}
		if (item.ᜌ())
		{
			A_0.ᜀ(TokenKind3.ᜍ);
		}
	}

    /// <summary>
    /// Uses the same pattern test as WriteStyleTokens and, when it holds, calls A_0.ᜀ with Kind57
    /// whatever the current token is.
    /// </summary>
    private void WriteVisibilityTokens(sprỨ A_0)
	{
        var item = A_0.ᜥ();
        if (item != null)
        {
            var matches = item.hzq() != null && item.hzp().ᜄ() == PatternType.ᜅ;
            if (matches)
            {
                A_0.ᜀ(TokenKind3.Kind57);
            }
        }
    }

    /// <summary>
    /// The ᜎ/tkc check takes priority: when ᜎ() is non-null and tkc() is false, the result is
    /// Kind60 whatever the pattern. Otherwise hzr() and the pattern test pick one of four tokens.
    /// For example, no matching pattern with hzr() false gives Kind63, the same token WriteDocument
    /// dispatched on.
    /// </summary>
    private void WriteNode(sprỨ A_0, ItemWrapper A_1)
	{
        // True when hzq() is null or the pattern type is anything but ᜅ.
        var otherPattern = A_1.hzq() == null || A_1.hzp().ᜄ() != PatternType.ᜅ;
        var flag = A_1.ᜎ() == null || A_1.ᜃ().tkc();
        var flag2 = A_1.hzr();
        if (!flag)
        {
            A_0.ᜀ(TokenKind3.Kind60);
        }
        else if (otherPattern)
        {
            if (flag2)
            {
                A_0.ᜀ(TokenKind3.Kind61);
            }
            else
            {
                A_0.ᜀ(TokenKind3.Kind63);
            }
        }
        else
        {
            if (flag2)
            {
                A_0.ᜀ(TokenKind3.Kind62);
            }
            else
            {
                A_0.ᜀ(TokenKind3.ᝀ);
            }
        }
    }

    private void WriteDocument(sprỨ A_0)
    {
        var item = A_0.ᜥ();
        // When the reader has no item and the context list holds exactly one entry, that entry's
        // item is used; with zero or several entries the method returns.
        if (item == null && Context.jeq().Count == 1)
        {
            item = Context.jeq().ᜀ(0).ᜭ();
        }
        if (item == null)
        {
            return;
        }
        var token = A_0.ᜰ();
        // This test relies on the enum's declared order: any token whose value exceeds ᜭ skips the
        // switch, and of those only Kind58 and Kind63 lead to a call.
        if (token > TokenKind3.ᜭ)
        {
            if (token == TokenKind3.Kind58)
            {
                WriteVisibilityTokens(A_0);
            }
            else if (token == TokenKind3.Kind63)
            {
                WriteNode(A_0, item);
            }
            return;
        }
        // Each token group goes to one helper; tokens not listed fall out of the switch with no
        // call.
        switch (token)
        {
        case TokenKind3.ᜆ:
        case TokenKind3.ᜇ:
        case TokenKind3.ᜈ:
        case TokenKind3.ᜉ:
        case TokenKind3.ᜊ:
        case TokenKind3.ᜋ:
        case TokenKind3.ᜎ:
        case TokenKind3.ᜏ:
        case TokenKind3.ᜐ:
        case TokenKind3.ᜑ:
        case TokenKind3.Kind18:
        case TokenKind3.Kind19:
        case TokenKind3.Kind20:
            WriteLeadingTokens(A_0);
            return;
        case TokenKind3.ᜌ:
            WriteFlagTokens(A_0);
            return;
        case TokenKind3.ᜣ:
        case TokenKind3.ᜬ:
        case TokenKind3.ᜭ:
            WriteSizeTokens(A_0);
            return;
        case TokenKind3.ᜨ:
        case TokenKind3.ᜩ:
        case TokenKind3.ᜪ:
            WriteStyleTokens(A_0);
            return;
        }
    }
}
