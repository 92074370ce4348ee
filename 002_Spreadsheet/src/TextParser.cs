/*
 * Character-level scanning base for tokenizers: Current and Next mirror the first two lookahead
 * positions of a LookaheadReader, and Advance copies Current into Buffer before stepping. The
 * Expect family checks Current, throws on a mismatch and otherwise advances, so the matched text
 * builds up in Buffer. LookupKeyword then maps the buffered text to a token code, and ClearBuffer
 * must run between tokens so earlier text does not leak into the next lookup. PanePlacement is an
 * unrelated holder of a view state and its rectangle.
 */
using System;
using System.IO;
using System.Collections;
using System.Drawing;
using System.Text;

internal abstract class TextParser
{
    #region Fields
    public const char NullChar = '\0';
    public const char EndOfInput = '\uffff';
    
    /// <summary>
    /// Kept in step with lookahead positions 1 and 2; any reader repositioning must refresh both,
    /// as Rewind does.
    /// </summary>
    protected char Current;
    protected char Next;
    protected StringBuilder Buffer;
    protected Hashtable Keywords;
    
    protected LabeledValue LastToken;

    private LookaheadReader _reader;
    #endregion
    
    #region Methods

    public TextParser (StringReader stringreader)
    {
        Buffer = new StringBuilder ();
        this._reader = new LookaheadReader (stringreader);
        this.Keywords = new Hashtable ();
        this.Next = this._reader.PeekChar (2);
        this.Current = this._reader.PeekChar (1);
    }

    /// <summary>
    /// The character is appended before it is replaced, so Buffer holds every character consumed
    /// since the last ClearBuffer.
    /// </summary>
    public void Advance ()
    {
        this.Buffer.Append (this.Current);
        this.Current = this._reader.ReadChar ();
        this.Next = this._reader.PeekChar (2);
    }

    /// <summary>
    /// Positions 1 and 2 come from the cached fields; every other position, including 0, is asked
    /// of the reader directly.
    /// </summary>
    public char Peek (int position)
    {
        switch (position)
        {
            case 0:
                return this._reader.PeekChar (position);
            case 1:
                return this.Current;
            case 2:
                return this.Next;
        }

        return this._reader.PeekChar (position);
    }

    protected LabeledValue CreateToken (int token)
    {
        return new LabeledValue (token);
    }

    public void ExpectChar (char c)
    {
        this.Expect (c);
    }

    public void Expect (int ctype)
    {
        if (this.Current != ctype)
        {
            throw new Exception ("E22" + "" + this.Current + "" + "E22" + "" + ctype);
        }

        this.Advance ();
    }

    /// <summary>
    /// Characters are matched and consumed one at a time, so on a mismatch the matched prefix is
    /// already consumed and sits in Buffer.
    /// </summary>
    public void ExpectWord (string strings)
    {
        for (int length = strings.Length, i = 0; i < length; i++)
        {
            if (this.Current != strings[i])
            {
                throw new Exception (string.Concat ("E22", this.Current, "E22", strings[i]));
            }

            this.Advance ();
        }
    }

    public void ExpectCharValue (char c)
    {
        this.ExpectCode ((int) c);
    }

    /// <summary>
    /// The test is inverted compared with Expect: any character except ctype is accepted and
    /// consumed.
    /// </summary>
    public void ExpectCode (int ctype)
    {
        if (this.Current == ctype)
        {
            throw new Exception ("E22" + "" + this.Current + "" + "E22" + "" + ctype);
        }

        this.Advance ();
    }

    public void ExpectSet (BitSet128 ctype)
    {
        if (!ctype.ContainsBit (this.Current))
        {
            throw new Exception (string.Concat ("E22", this.Current, "E22", ctype));
        }

        this.Advance ();
    }

    /// <summary>
    /// Both bounds are inclusive: ExpectRange('0','9') accepts '0' and '9'.
    /// </summary>
    public void ExpectRange (int s, int t)
    {
        if (this.Current < s || this.Current > t)
        {
            throw new Exception (string.Concat ("E22", this.Current, "E22", this.Next, "E22", s, "E22", t));
        }
        this.Advance ();
    }

    public void ExpectRange (char s, char t)
    {
        this.ExpectRange ((int) s, (int) t);
    }

    public void ClearBuffer ()
    {
        this.Buffer.Length = 0;
    }

    /// <summary>
    /// Current and Next are re-read after the reset, because they would otherwise still describe
    /// the old position.
    /// </summary>
    public void Rewind (int position)
    {
        this._reader.ResetToMark (position);
        this.Next = this._reader.PeekChar (2);
        this.Current = this._reader.PeekChar (1);
    }

    /// <summary>
    /// Matching ignores case because the buffer is upper-cased first, so Keywords keys must be
    /// upper case and map to boxed ints. An empty buffer or an unknown word returns ttype
    /// unchanged.
    /// </summary>
    public int LookupKeyword (int ttype)
    {
        string key;
        object value;

        if ((key = this.Buffer.ToString ().ToUpper ()) != string.Empty)
        {
            if (null != (value = this.Keywords[key]))
            {
                return (int) value;
            }
            else
            {
                return ttype;
            }
        }
        else
        {
            return ttype;
        }
    }

    public char ToLowerChar (int c)
    {
        return Char.ToLower (Convert.ToChar (c), System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The base returns null; a concrete parser overrides this to produce tokens.
    /// </summary>
    public virtual LabeledValue ReadToken ()
    {
        return null;
    }

    #endregion
}

internal class PanePlacement
{
    public ViewState Anchor;
    public Rectangle Bounds;
    public PanePlacement(ViewState el, System.Drawing.Rectangle b)
    {
        Anchor = el;
        Bounds = b;
    }
}
