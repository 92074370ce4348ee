/*
 * Maps names to consecutive integers from a chosen base and back again: a hashtable answers name
 * to index, and the stored array answers index to name. With start 3 and names a and b, a maps to
 * 3, b maps to 4, and LastIndex returns 4.
 */
using System;
using System.Collections;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Security;
using System.Xml.Schema;
using System.Xml.Serialization;
using Spire.Presentation;
using LanvoDex;
using System.Windows.Forms;

internal partial class NamedIndexList {
    private int baseIndex;
    internal string[] names;
    private Hashtable lookup;
    public NamedIndexList(params string[] names) : this(0, names) {
    }
    public NamedIndexList(int start, params string[] names) : this(start, false, names) {
    }
    /// <summary>
    /// Duplicate names make Hashtable.Add throw, and when ignoreCase is set this includes names
    /// that differ only by case.
    /// </summary>
    public NamedIndexList(int start, bool ignoreCase, params string[] names) {
        this.baseIndex = start;
        // The caller's array reference is kept, so later edits to that array change what NameAt
        // returns but not the lookup table.
        this.names = names;
        Hashtable table;
        if (ignoreCase) {
            table = new Hashtable(names.Length, CaseInsensitiveHashCodeProvider.DefaultInvariant, CaseInsensitiveComparer.DefaultInvariant);
        } else {
            table = new Hashtable(names.Length);
        }
        this.lookup = table;
        for (int i = 0; i < names.Length; i++) {
            this.lookup.Add(names[i], i + start);
        }
    }
    public int IndexOf(string name) {
        // An unknown name yields null from the table, and unboxing null to int throws.
        return (int)this.lookup[name];
    }
    public string NameAt(int index) {
        return this.names[index - this.baseIndex];
    }
    public int BaseIndex() {
        return this.baseIndex;
    }
    public int LastIndex() {
        // For an empty list this returns start minus one.
        return this.baseIndex + this.names.Length - 1;
    }
    public bool HasName(string name) {
        return this.lookup.Contains(name);
    }
}
