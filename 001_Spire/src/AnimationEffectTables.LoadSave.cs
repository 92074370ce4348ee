/*
 * Converts a shape's animation geometry tables between several document sources and their XML
 * form. Three loaders reset every table and rebuild it from a point list, a time node or an effect
 * target's timeline, while CopyFromSource turns a table set that still reads from a Parent into
 * its own copies. WriteAnimation goes the other way and writes the current tables as a child
 * element of an effect target. Every path except the early returns sets the shape type to Custom,
 * and Paths is set to the shared DefaultPaths array by each loader.
 */
using System;
using System.Collections;
using System.Xml;

internal partial class AnimationEffectTables
{
    /// <summary>
    /// copy the tables of the parent and detach from it.
    /// </summary>
    internal void CopyFromSource()
    {
        // A default shape type means there is nothing to detach, so the tables and Parent are left
        // as they are.
        if (this.shapeType == default(Spire.Presentation.ShapeType))
        {
            return;
        }

        if (this.Parent == null)
        {
            return;
        }

        this.shapeType = Spire.Presentation.ShapeType.Custom;

        // Adjusts are not taken from the parent; the instance keeps its own list and only clears
        // IsExcluded, so WriteAnimation will write every adjust afterwards.
        if (this.Adjusts != null)
        {
            foreach (Spire.Presentation.ShapeAdjust adjust in this.Adjusts)
            {
                adjust.IsExcluded = false;
            }
        }

        // Each table is cleared first, so a table the parent lacks ends up null here instead of
        // keeping an old value. Every entry is rebuilt from its fields, giving new element objects
        // that do not share instances with the parent.
        this.Guides = null;
        if (this.Parent.Guides != null)
        {
            this.Guides = new AnimationEffectTables.AdjustRecord[this.Parent.Guides.Length];
            for (int i = 0; i < this.Parent.Guides.Length; i++)
            {
                this.Guides[i] = new AnimationEffectTables.AdjustRecord(this.Parent.Guides[i].Span.Start, this.Parent.Guides[i].Span.End, this.Parent.Guides[i].Count);
            }
        }

        this.Paths = null;
        if (this.Parent.Paths != null)
        {
            this.Paths = new AnimationEffectTables.BlockEntry[this.Parent.Paths.Length];
            for (int i = 0; i < this.Parent.Paths.Length; i++)
            {
                AnimationEffectTables.BlockEntry source = this.Parent.Paths[i];
                this.Paths[i] = new AnimationEffectTables.BlockEntry(source.IsEnabled, source.Width, source.Height, source.X, source.Y, source.Depth, source.Length, source.Range.Start, source.Range.End);
            }
        }

        this.Extras = null;
        if (this.Parent.Extras != null)
        {
            this.Extras = new FormulaTerm[this.Parent.Extras.Length];
            for (int i = 0; i < this.Parent.Extras.Length; i++)
            {
                FormulaTerm source = this.Parent.Extras[i];
                this.Extras[i] = new FormulaTerm(source.Label(), source.Kind, source.Origin, source.Extent, source.Stride, source.IsOptional);
            }
        }

        this.Subpaths = null;
        if (this.Parent.Subpaths != null)
        {
            this.Subpaths = new AnimationTrack[this.Parent.Subpaths.Length];
            for (int i = 0; i < this.Parent.Subpaths.Length; i++)
            {
                AnimationTrack source = this.Parent.Subpaths[i];
                this.Subpaths[i] = new AnimationTrack(source.PathText, source.Commands, source.Width, source.Height, source.Values, source.References, source.Results);
            }
        }

        if (this.Parent.LeftEdges == null)
        {
            this.LeftEdges = null;
        }
        else
        {
            this.LeftEdges = new AnimationEffectTables.AdjustGuide[this.Parent.LeftEdges.Length];
            for (int i = 0; i < this.Parent.LeftEdges.Length; i++)
            {
                this.LeftEdges[i] = new AnimationEffectTables.AdjustGuide(this.Parent.LeftEdges[i].Start, this.Parent.LeftEdges[i].End);
            }
        }

        if (this.Parent.ColumnRanges == null)
        {
            this.ColumnRanges = null;
        }
        else
        {
            this.ColumnRanges = new AnimationEffectTables.AdjustGuide[this.Parent.ColumnRanges.Length];
            for (int i = 0; i < this.Parent.ColumnRanges.Length; i++)
            {
                this.ColumnRanges[i] = new AnimationEffectTables.AdjustGuide(this.Parent.ColumnRanges[i].Start, this.Parent.ColumnRanges[i].End);
            }
        }

        // Parent is dropped only after all tables are copied, because every copy above reads
        // through it; a second call then returns at the null check.
        this.Parent = null;
    }

    /// <summary>
    /// assign from a point list element.
    /// </summary>
    internal void LoadFromSlide(PointListElement element)
    {
        // Every table is reset before loading, so nothing from an earlier load or a Parent
        // survives.
        this.shapeType = Spire.Presentation.ShapeType.Custom;
        this.Adjusts = new Spire.Presentation.ShapeAdjust[0];
        this.Guides = null;
        // This assigns the same DefaultPaths array object, not a copy, so changing its entries
        // changes every instance that loaded it.
        this.Paths = AnimationEffectTables.DefaultPaths;
        this.Extras = new FormulaTerm[0];
        this.Subpaths = null;
        this.LeftEdges = null;
        this.ColumnRanges = null;

        ArrayList pathSizeList = new ArrayList();
        // Exactly one track is made, sized by the legend rectangle; Math.Abs keeps the size
        // positive when the edges are reversed, e.g. Left 100 and Right 40 give a width of 60.
        pathSizeList.Add(new AnimationTrack(element.GetPoints(), (long)Math.Abs(element.GetLegend().Right - element.GetLegend().Left), (long)Math.Abs(element.GetLegend().Bottom - element.GetLegend().Top)));
        this.Subpaths = (AnimationTrack[])pathSizeList.ToArray(typeof(AnimationTrack));
    }

    /// <summary>
    /// assign from a time node element.
    /// </summary>
    internal void LoadFromText(TimeNodeElement2 node)
    {
        this.shapeType = Spire.Presentation.ShapeType.Custom;
        this.Adjusts = new Spire.Presentation.ShapeAdjust[0];
        this.Guides = null;
        this.Paths = AnimationEffectTables.DefaultPaths;
        this.Extras = new FormulaTerm[0];
        this.Subpaths = null;
        this.LeftEdges = null;
        this.ColumnRanges = null;

        string unhandledPath = node.DisplayName().Trim();
        ArrayList coordsizePathInfoList = new ArrayList();
        // A name that is empty after trimming adds no track, leaving Subpaths as an empty array
        // instead of null.
        if (unhandledPath.Length > 0)
        {
            coordsizePathInfoList.Add(new AnimationTrack(unhandledPath.Trim(), (long)Math.Abs(node.Sound().Right - node.Sound().Left), (long)Math.Abs(node.Sound().Bottom - node.Sound().Top)));
        }
        this.Subpaths = (AnimationTrack[])coordsizePathInfoList.ToArray(typeof(AnimationTrack));
    }

    /// <summary>
    /// Assign from the timeline of an effect target.
    /// </summary>
    internal void LoadFromAnimation(EffectTargetElement target)
    {
        ArrayList temp;

        this.shapeType = Spire.Presentation.ShapeType.Custom;

        // With no timeline only the shape type changes; every other table keeps whatever it held
        // before the call.
        if (target.Timeline() == null)
        {
            return;
        }

        this.Adjusts = null;
        this.Guides = null;
        this.Paths = AnimationEffectTables.DefaultPaths;
        this.Extras = null;
        this.Subpaths = null;
        this.LeftEdges = null;
        this.ColumnRanges = null;

        #region AdjList

        // Adjusts follow the constant map's enumeration order, one ShapeAdjust per key and value
        // pair.
        this.Adjusts = new Spire.Presentation.ShapeAdjust[target.Timeline().ReadConstantMap().Count];
        int index = 0;
        foreach (DictionaryEntry entry in target.Timeline().ReadConstantMap())
        {
            this.Adjusts[index] = new Spire.Presentation.ShapeAdjust((string)entry.Key, (string)entry.Value);
            index++;
        }
        #endregion

        #region PathInfoList

        temp = new ArrayList(target.Timeline().ReadFormulaMap().Count);
        // The loop follows the order list, not the formula map, and looks up each name's formula
        // in the map. The list being filled is passed to each constructor, so when term i is built
        // it holds terms 0 to i-1 and a null placeholder at i.
        for (int i = 0 ; i < target.Timeline().ReadOrderList().Count ; i++)
        {
            temp.Add(null);
            temp[i] = new FormulaTerm((string)target.Timeline().ReadOrderList()[i], (string)target.Timeline().ReadFormulaMap()[target.Timeline().ReadOrderList()[i]],
                (IDictionary)target.Timeline().IndexMap, temp);
        }
        this.Extras = (FormulaTerm[])temp.ToArray(typeof(FormulaTerm));
        #endregion

        #region CoordsizePathInfoList

        string unhandledPath = target.Timeline().BuildFormulaText().Trim();
        ArrayList coordsizePathInfoList = new ArrayList();
        // The formula text is cut at each 'N'. For example "M0 0L5 5NM1 1N" gives "M0 0L5 5", "M1
        // 1" and "", and the empty last part is skipped. Parts that hold only spaces are kept,
        // since only the length is tested.
        string[] sp = unhandledPath.Split('N');
        for (int i=0; i<sp.Length; i++)
        {
            if (sp[i].Length>0)
            {
                // Every track gets the same width and height from the error state rectangle, plus
                // the index map, the extras list and the result map, so its text can refer to
                // adjusts and formulas by name.
                coordsizePathInfoList.Add(new AnimationTrack(sp[i],
                    (long)Math.Abs(target.Timeline().ReadErrorState().Right - target.Timeline().ReadErrorState().Left),
                    (long)Math.Abs(target.Timeline().ReadErrorState().Bottom - target.Timeline().ReadErrorState().Top),
                    (IDictionary)target.Timeline().IndexMap, temp, target.Timeline().ReadResultMap()));
            }
        }
        this.Subpaths = (AnimationTrack[])coordsizePathInfoList.ToArray(typeof(AnimationTrack));
        #endregion

        #region AdjHandleList
        
        // Each of the two tables holds exactly one guide, built from the same pair of fixed
        // strings, whatever the timeline contains.
        this.LeftEdges = new AnimationEffectTables.AdjustGuide[1];
        this.ColumnRanges = new AnimationEffectTables.AdjustGuide[1];

        this.LeftEdges[0] = new AnimationEffectTables.AdjustGuide(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19),
            Spire.Presentation.Collections.AnimationEffectCollection.b("", 19),
            (IDictionary)target.Timeline().IndexMap, temp);
        this.ColumnRanges[0] = new AnimationEffectTables.AdjustGuide(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19),
            Spire.Presentation.Collections.AnimationEffectCollection.b("", 19),
            (IDictionary)target.Timeline().IndexMap, temp);
        #endregion
    }

    /// <summary>
    /// Write the tables as a child element of the effect target.
    /// </summary>
    internal void WriteAnimation(EffectTargetElement target)
    {
        // The tables go into one new child element of the target, and every attribute and
        // sub-element below is added to it.
        FormulaXmlElement element = (FormulaXmlElement)target.AppendChildElement(Spire.Presentation.Collections.AnimationEffectCollection.b("", 8), AnimationElementFactory.NamespaceUri);
        // Names collects the names of non-excluded adjusts at positions 0 to count-1. Slots for
        // excluded adjusts stay null at the end. It stays empty when Adjusts is null.
        string[] names = new string[0];

        if (this.Adjusts != null)
        {
            names = new string[this.Adjusts.Length];
            int count = 0;

            foreach(Spire.Presentation.ShapeAdjust sa in this.Adjusts)
            {
                if (!sa.IsExcluded)
                {
                    element.SetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 8), Spire.Presentation.Collections.AnimationEffectCollection.b("", 8), XmlConvert.ToString(sa.RawValue));
                    names[count++] = sa.Name;
                }
            }
        }

        if (this.Subpaths != null)
        {
            string text = "";
            foreach(AnimationTrack path in this.Subpaths)
            {
                // Each track's description is built with the extras, the adjusts and the collected
                // names, and a separator is added after every track, including the last.
                text = text + path.Description(this.Extras, this.Adjusts, names) + Spire.Presentation.Collections.AnimationEffectCollection.b("", 8);
            }
            element.SetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 8), Spire.Presentation.Collections.AnimationEffectCollection.b("", 8), text);

            // Only the first track's width and height are written, so the tracks are treated as
            // sharing one coordinate size. No size attribute is written when Subpaths is empty.
            if (this.Subpaths.Length > 0)
            {
                element.SetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 8), Spire.Presentation.Collections.AnimationEffectCollection.b("", 8),
                    Spire.Presentation.Collections.AnimationEffectCollection.b("", 8) + this.Subpaths[0].Width.ToString() + Spire.Presentation.Collections.AnimationEffectCollection.b("", 8) + this.Subpaths[0].Height.ToString());
            }
        }

        if (this.Extras != null)
        {
            foreach (FormulaTerm formula in this.Extras)
            {
                // Optional terms are left out. Each other term becomes its own child element
                // holding its label and its formula text, written with the same adjusts and names
                // as the paths.
                if (!formula.IsOptional)
                {
                    AttributeElement child = (AttributeElement)element.AppendChildElement(Spire.Presentation.Collections.AnimationEffectCollection.b("", 8), AnimationElementFactory.NamespaceUri);
                    child.SetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 8), formula.Label());
                    child.SetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 8), formula.FormatWithNames(this.Extras, this.Adjusts, names));
                }
            }
        }
    }
}
