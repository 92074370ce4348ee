/*
 * Builds a named layout whose page list holds one numbered entry per coordinate from zero to the
 * bottom edge of its bounds. The constructor stores the index, the name (used as both label and
 * name) and the rectangle, then calls BuildPages at once, so pages exist as soon as the object
 * does. Pages and BuildPages share the same list field.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Spire.Presentation.Collections;

class PageLayout
{
    private int index;
    private string label;
    private string name;
    private Rectangle bounds;
    internal bool IsModified;
    internal int Priority;
    internal bool IsLocked;
    internal bool IsHidden;
    internal bool IsVisible;
    internal bool IsEnabled = true;
    private List<PageEntry> pages;

    internal PageLayout(int index, string name, Rectangle bounds)
    {
        this.index = index;
        // Label and Name start equal but are separate fields, so later setting one leaves the
        // other unchanged.
        this.label = this.name = name;
        this.bounds = bounds;
        this.BuildPages();
    }

    internal int Index
    {
        get
        {
            return this.index;
        }
        set
        {
            this.index = value;
        }
    }

    internal string Label
    {
        get
        {
            return this.label;
        }
        set
        {
            this.label = value;
        }
    }

    internal string Name
    {
        get
        {
            return this.name;
        }
        set
        {
            this.name = value;
        }
    }

    internal Rectangle Bounds
    {
        get
        {
            return this.bounds;
        }
        set
        {
            this.bounds = value;
        }
    }

    /// <summary>
    /// Lazily creates an empty list so callers never receive null, even if BuildPages was skipped.
    /// </summary>
    internal List<PageEntry> Pages
    {
        get
        {
            if (this.pages == null)
            {
                this.pages = new List<PageEntry>();
            }
            return this.pages;
        }
    }

    /// <summary>
    /// Appends to any existing entries rather than replacing them, so a second call duplicates the
    /// numbering.
    /// </summary>
    internal void BuildPages()
    {
        if (this.pages == null)
        {
            this.pages = new List<PageEntry>();
        }
        int i = 0;
        int len = 11;
        // The comparison is inclusive and Bottom is Y plus Height: for Y = 0 and Height = 2 this
        // adds three entries numbered 1, 2 and 3, with text suffixes 0, 1 and 2. A negative Bottom
        // adds nothing.
        while (i <= this.bounds.Bottom)
        {
            // Numbers are one-based while the text suffix is the zero-based i, appended in decimal
            // after the string returned from the b call.
            PageEntry item = new PageEntry(i + 1, TextLineFormatCollection.b("", len) + i);
            this.pages.Add(item);
            i++;
        }
    }
}

class PageEntry
{
    private int number;
    private string text;

    internal PageEntry(int number, string text)
    {
        this.number = number;
        this.text = text;
    }

    internal int Number
    {
        get
        {
            return this.number;
        }
        set
        {
            this.number = value;
        }
    }

    internal string Text
    {
        get
        {
            return this.text;
        }
        set
        {
            this.text = value;
        }
    }
}
