/*
 * Holds option state for one animated series item and keeps a keyed registry of animation effects.
 * AnimationSequence2 builds four helper objects from the layout it is given and stores plain
 * timing and flag values. Once a container with a series is attached, UpdateState adjusts marker
 * kind, line width, line state and index from the series kind. EffectRegistry2 files each Cell2 in
 * two levels of sorted lists: first by the letter prefix of its id, then by the rest of the id.
 * AddEffects fills the registry from a two-level node tree, the indexer builds ids from shape and
 * animation positions, and GetOrCreate reads an effect back or makes an unregistered one; MaxIndex
 * and MaxOrder scan every stored effect.
 */
using Spire.Presentation;
using System;

/// <summary>
/// Implements IAnimationOptions mostly as paired get and set methods over private fields; only
/// Value, Index, HasNegativeOffset, UpdateState and FindIndex add logic beyond a plain read or
/// write.
/// </summary>
class AnimationSequence2 : IAnimationOptions
{
    /// <summary>
    /// Null until Container(value) is called; UpdateState does nothing while it is null, and
    /// FindIndex needs it to be set.
    /// </summary>
    private DataPointCollection container;
    private PrintLayout presentation;
    private BrushFactory2 timeline;
    private LineFormat effects;
    private MarkerPainter sequencer;
    private SliceLabel2 trigger;
    /// <summary>
    /// Set by the three-argument constructor or by Duration(value); Value() falls back to it while
    /// value is null.
    /// </summary>
    private double duration;
    private object value;
    /// <summary>
    /// Set by the delay constructors or by Offset(value); HasNegativeOffset tests its sign.
    /// </summary>
    private double offset;
    private object payload;
    private double speed;
    private string label;
    private string title;
    private string tag;
    private bool isAnimated;
    private bool isVisible;
    private bool isLocked;
    private bool isReversed;
    private bool isExpanded;
    private bool isActive;
    private bool isEnabled;
    private bool isReadOnly;
    /// <summary>
    /// Zero unless set; UpdateState may write 25 here directly, which bypasses Index(value) and so
    /// does not clear isDefaultIndex.
    /// </summary>
    private int index;
    private bool isPending;
    /// <summary>
    /// Starts true and is cleared by every Index(value) call; IsDefaultIndex(value) can set it
    /// back.
    /// </summary>
    private bool isDefaultIndex = true;

    public bool IsEnabled()
    {
        return this.isEnabled;
    }

    public void IsEnabled(bool value)
    {
        this.isEnabled = value;
    }

    public bool IsActive()
    {
        return this.isActive;
    }

    public void IsActive(bool value)
    {
        this.isActive = value;
    }

    public bool IsReadOnly()
    {
        return this.isReadOnly;
    }

    public void IsReadOnly(bool value)
    {
        this.isReadOnly = value;
    }

    public bool IsReversed()
    {
        return this.isReversed;
    }

    public void IsReversed(bool value)
    {
        this.isReversed = value;
    }

    public bool IsExpanded()
    {
        return this.isExpanded;
    }

    public void IsExpanded(bool value)
    {
        this.isExpanded = value;
    }

    /// <summary>
    /// Initializes a new instance of the AnimationSequence2 class.
    /// </summary>
    /// <param name="doc">A reference to the main instance.</param>
    internal AnimationSequence2(PrintLayout doc)
    {
        // The layout is stored first and then passed to each helper; three of the four helpers
        // also receive this instance, but the line helper does not.
        this.presentation = doc;
        this.timeline = new BrushFactory2(doc, this, RenderStage.Fill);
        this.effects = new LineFormat(doc, EffectKind3.Line);
        this.sequencer = new MarkerPainter(doc, this);
        this.trigger = new SliceLabel2(doc, this, RenderStage.Label);
    }

    /// <summary>
    /// Sets some properties according to the kind of the series.
    /// </summary>
    internal void UpdateState()
    {
        SymbolSet kind = default(SymbolSet), seriesKind = default(SymbolSet);
        // With no container or no series there is no kind to act on, so all settings stay as they
        // are.
        if (this.container == null)
        {
            return;
        }
        if (this.container.Series() == null)
        {
            return;
        }
        kind = this.container.Series().Kind();
        // The kind is split at Kind48 by the enum's ordering, so each switch only needs to list
        // the kinds on its own side.
        if (kind > SymbolSet.Kind48)
        {
            switch (kind)
            {
                case SymbolSet.Kind57:
                case SymbolSet.Kind62:
                case SymbolSet.Kind64:
                    // Kinds 57, 62 and 64 are treated like 37, 38 and 39 in the other branch: the
                    // marker helper is set to Enlarge and the line width to 3.
                    this.Sequencer().SetKind(ActionKind.Enlarge);
                    this.Effects().Style().SetWidth(3d);
                    break;
                case SymbolSet.Kind60:
                    // Kind60 only changes the line helper's state; the field is used here, and it
                    // holds the same object Effects() returns.
                    this.effects.State(FrameKind.None);
                    break;
            }
        }
        else
        {
            switch (kind)
            {
                case SymbolSet.Kind37:
                case SymbolSet.Kind38:
                case SymbolSet.Kind39:
                    this.Sequencer().SetKind(ActionKind.Enlarge);
                    this.Effects().Style().SetWidth(3d);
                    break;
                case SymbolSet.Kind47:
                case SymbolSet.Kind48:
                    // Written to the field rather than through Index(value), so IsDefaultIndex
                    // still reports true afterwards if it was true before.
                    this.index = 25;
                    break;
            }
        }
        // A second pass over the same kind sets the line width to 3 for a larger set. For 37 to
        // 39, 57, 62 and 64 this repeats the width already set above; for 40 to 42, 58, 61 and 63
        // it is the only change.
        seriesKind = this.container.Series().Kind();
        switch (seriesKind)
        {
            case SymbolSet.Kind37:
            case SymbolSet.Kind38:
            case SymbolSet.Kind39:
            case SymbolSet.Kind40:
            case SymbolSet.Kind41:
            case SymbolSet.Kind42:
            case SymbolSet.Kind57:
            case SymbolSet.Kind58:
            case SymbolSet.Kind61:
            case SymbolSet.Kind62:
            case SymbolSet.Kind63:
            case SymbolSet.Kind64:
                this.Effects().Style().SetWidth(3d);
                break;
        }
    }

    /// <summary>
    /// Initializes a new instance of the AnimationSequence2 class.
    /// </summary>
    /// <param name="doc">A reference to the main instance.</param>
    /// <param name="delay">The value of animation delay time.</param>
    internal AnimationSequence2(PrintLayout doc, double delay)
        : this(doc)
    {
        // Runs after the one-argument constructor has built the helpers; only the delay is added,
        // and duration stays 0.
        this.offset = delay;
    }

    /// <summary>
    /// Initializes a new instance of the AnimationSequence2 class.
    /// </summary>
    /// <param name="doc">A reference to the main instance.</param>
    /// <param name="delay">The value of animation delay time.</param>
    /// <param name="effectTime">The total animation time of this animation.</param>
    internal AnimationSequence2(PrintLayout doc, double delay, double effectTime)
        : this(doc)
    {
        // Both timing values are stored after the shared constructor has run; all flags keep their
        // defaults.
        this.offset = delay;
        this.duration = effectTime;
    }

    internal DataPointCollection Container()
    {
        return container;
    }

    internal void Container(DataPointCollection value)
    {
        container = value;
    }

    internal PrintLayout Presentation()
    {
        return this.presentation;
    }

    internal BrushFactory2 Timeline()
    {
        return this.timeline;
    }

    /// <summary>
    /// Returns the same object as Timeline(), typed as a public type; the other Reference methods
    /// below do the same for their helpers.
    /// </summary>
    public BrushOwner TimelineReference()
    {
        return this.timeline;
    }

    internal LineFormat Effects()
    {
        return effects;
    }

    public ChartElement EffectsReference()
    {
        return this.effects;
    }

    internal MarkerPainter Sequencer()
    {
        return sequencer;
    }

    public Hyperlink2 SequencerReference()
    {
        return this.sequencer;
    }

    internal SliceLabel2 Trigger()
    {
        return trigger;
    }

    public IEffectSettings TriggerReference()
    {
        return this.trigger;
    }

    public double Duration()
    {
        return this.duration;
    }

    public void Duration(double value)
    {
        this.duration = value;
    }

    public object Value()
    {
        // While no explicit value is set, the current duration is returned boxed as a double. For
        // example, duration 2.5 with value null gives 2.5, and setting value back to null restores
        // this fallback.
        if (this.value == null)
        {
            return this.Duration();
        }
        else
        {
            return this.value;
        }
    }

    public void Value(object value)
    {
        this.value = value;
    }

    public string Label()
    {
        return this.label;
    }

    public void Label(string value)
    {
        this.label = value;
    }

    public bool IsAnimated()
    {
        return this.isAnimated;
    }

    public void IsAnimated(bool value)
    {
        this.isAnimated = value;
    }

    public double Offset()
    {
        return this.offset;
    }

    public void Offset(double value)
    {
        this.offset = value;
    }

    public object Payload()
    {
        return this.payload;
    }

    public void Payload(object value)
    {
        this.payload = value;
    }

    public string Title()
    {
        return this.title;
    }

    public void Title(string value)
    {
        this.title = value;
    }

    public bool IsVisible()
    {
        return this.isVisible;
    }

    public void IsVisible(bool value)
    {
        this.isVisible = value;
    }

    public double Speed()
    {
        return this.speed;
    }

    public void Speed(double value)
    {
        this.speed = value;
    }

    public string Tag()
    {
        return this.tag;
    }

    public void Tag(string value)
    {
        this.tag = value;
    }

    public bool IsLocked()
    {
        return this.isLocked;
    }

    public void IsLocked(bool value)
    {
        this.isLocked = value;
    }

    /// <summary>
    /// Gets a value indicating whether the offset is negative.
    /// </summary>
    internal bool HasNegativeOffset()
    {
        // Zero counts as not negative: an offset of -0.5 gives true, and 0 gives false.
        if (this.Offset() < 0)
        {
            return true;
        }
        return false;
    }

    public int Index()
    {
        return this.index;
    }

    public void Index(int value)
    {
        this.index = value;
        // Any explicit set, even to 0, marks the index as no longer default.
        this.isDefaultIndex = false;
    }

    public bool IsDefaultIndex()
    {
        return this.isDefaultIndex;
    }

    public void IsDefaultIndex(bool value)
    {
        this.isDefaultIndex = value;
    }

    public bool IsPending()
    {
        return this.isPending;
    }

    public void IsPending(bool value)
    {
        this.isPending = value;
    }

    /// <summary>
    /// Gets the position of this instance in its container.
    /// </summary>
    internal int FindIndex()
    {
        // Finds the position with IndexOf over the container's items; Container() is dereferenced
        // without a check, so a container must be attached first.
        return Container().Items().IndexOf(this);
    }
}

/// <summary>
/// Two-level sorted store of Cell2 effects keyed by id; for example, id "AB3" is filed under
/// groups["AB"]["3"].
/// </summary>
sealed class EffectRegistry2 : System.Collections.ICollection
{
    private const string Letters = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
    /// <summary>
    /// A sorted list keyed by the letter part of the effect id; each value is
    /// a sorted list of effects keyed by the number part of the id.
    /// </summary>
    internal System.Collections.SortedList groups;
    /// <summary>
    /// Passed to every Cell2 this registry creates.
    /// </summary>
    private WorksheetPart worksheet;
    /// <summary>
    /// Initializes a new instance of the EffectRegistry2 class.
    /// </summary>
    internal EffectRegistry2(WorksheetPart doc)
    {
        this.groups = new System.Collections.SortedList();
        this.worksheet = doc;
    }

    /// <summary>
    /// Removes all elements from this collection.
    /// </summary>
    internal void Clear()
    {
        // Drops all groups and, with them, every stored effect; the worksheet reference is kept.
        this.groups.Clear();
        return;
    }


    /// <summary>
    /// Create and add animation effect object in this collection directly.
    /// </summary>
    internal void AddEffects(ElementNode effects, System.Collections.ArrayList groupAnimations)
    {
        Cell2 tempAnimationEffect;

        int i = 0, j = 0;
        // Each child of effects is read once for its flag and once for its own children, and those
        // children become the stored effects.
        ElementNode[] animations = effects.SelectChildren("ABCDEFGHIJKLMNOPQRSTUVWXYZ" + 100, EffectTypeRegistry.All);

        ElementNode[] tAnimations;

        for (i = 0; i < animations.Length; i++)
        {
            XmlNodeWrapper parentAnimation = (XmlNodeWrapper)animations[i];
            tAnimations = parentAnimation.SelectChildren("ABCDEFGHIJKLMNOPQRSTUVWXYZ" + 100, EffectTypeRegistry.All);

            for (j = 0; j < tAnimations.Length; j++)
            {
                PresentationNode effectMedia = (PresentationNode)tAnimations[j];
                // Each effect is registered before its grouping is set, since Add reads only its
                // Id. An id that is already present makes the inner SortedList.Add throw.
                tempAnimationEffect = new Cell2(worksheet, effectMedia);
                this.Add(tempAnimationEffect);
                // The parent's flag is only the starting value; the loop below can turn grouping
                // on but never off.
                tempAnimationEffect.Grouped(parentAnimation.GetFlag());
                foreach (Drawing2 animation in groupAnimations)
                {
                    // Index()+1 is checked against the inclusive FirstIndex..LastIndex range of
                    // each enabled group animation. For example, Index 4 falls in a range of 3 to
                    // 5, so the effect is grouped even if its parent flag was false.
                    if (tempAnimationEffect.Index() + 1 <= animation.LastIndex() && tempAnimationEffect.Index() + 1 >= animation.FirstIndex() && animation.IsEnabled())
                    {
                        tempAnimationEffect.Grouped(true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Get the animation effect item by shape index and animation index.
    /// </summary>
    public Cell2 this[int shapeIndex, int animationIndex]
    {
        get
        {
            double div;
            char c;
            // div counts whole alphabets, so an animation position becomes one or two letters. For
            // example, animationIndex 3 gives div 0 and "D"; animationIndex 27 gives div 1, first
            // letter A and second letter at 27 - 26 = 1, which is B, so "AB".
            div = System.Math.Floor((double)animationIndex / ("ABCDEFGHIJKLMNOPQRSTUVWXYZ").Length);
            string effectId;
            if (div <= 0)
            {
                c = ("ABCDEFGHIJKLMNOPQRSTUVWXYZ")[animationIndex];
                effectId = c.ToString();
            }
            else
            {
                // The first letter is taken at div - 1 so that 26 maps to "AA", directly after "Z"
                // at 25.
                c = ("ABCDEFGHIJKLMNOPQRSTUVWXYZ")[(int)div - 1];

                effectId = c.ToString() + ("ABCDEFGHIJKLMNOPQRSTUVWXYZ")[(int)(animationIndex - div * ("ABCDEFGHIJKLMNOPQRSTUVWXYZ").Length)];
            }
            // The shape position is appended one-based, so shapeIndex 2 with animationIndex 27
            // looks up "AB3".
            return this.GetOrCreate(effectId + (shapeIndex + 1).ToString());
        }
    }


    /// <summary>
    /// Gets a animation effect the specified effect id.
    /// </summary>
    /// <param name="effectID">Effect of group id.</param>
    /// <returns>Returns the stored effect, or a new one if there is none.</returns>
    public Cell2 GetOrCreate(string effectID)
    {
        Cell2 animationEffect;
        // find the number index
        int numIndex = effectID.IndexOfAny(new char[] { '1', '2', '3', '4', '5', '6', '7', '8', '9', '0' });
        string id = effectID.Substring(0, numIndex);
        string embededID = effectID.Substring(numIndex);
        System.Collections.SortedList temp = (System.Collections.SortedList)groups[id];

        // Either a missing prefix group or a missing number key falls through to a new Cell2,
        // which is returned without being added to the registry.
        if (temp != null)
        {
            animationEffect = (Cell2)temp[embededID];
            if (animationEffect != null)
            {
                return animationEffect;
            }
        }

        //There is no specified effect in this slide
        return new Cell2(worksheet, effectID);
    }


    /// <summary>
    /// Adds an animation effect to the sorted list in this collection.
    /// </summary>
    /// <param name="value">Animation effect to be added.</param>
    internal void Add(Cell2 value)
    {
        // Uses the same first-digit split as GetOrCreate, so both agree on the keys.
        int numIndex = value.Id().IndexOfAny(new char[] { '1', '2', '3', '4', '5', '6', '7', '8', '9', '0' });
        string id = value.Id().Substring(0, numIndex);
        string embededID = value.Id().Substring(numIndex);
        System.Collections.SortedList temp = (System.Collections.SortedList)groups[id];
        if (temp != null)
        {
            // SortedList.Add throws on a duplicate key, so adding the same id twice fails rather
            // than replacing the earlier effect.
            temp.Add(embededID, value);
            return;
        }
        else
        {
            // The first effect for a prefix creates that prefix's inner list.
            System.Collections.SortedList list = new System.Collections.SortedList();
            list.Add(embededID, value);
            groups.Add(id, list);
            return;
        }
    }
    
    /// <summary>
    /// Implements IEnumerable interface.
    /// </summary>
    public System.Collections.IEnumerator GetEnumerator()
    {
        // Enumerates the outer list: each item is a DictionaryEntry whose key is a letter prefix
        // and whose value is an inner SortedList, not a Cell2.
        return groups.GetEnumerator();
    }
    int System.Collections.ICollection.Count
    {
        get
        {
            // Counts prefix groups, not effects; "A1" and "A2" together count as 1.
            return this.groups.Count;
        }
    }

    /// <summary>
    /// Copies the contents to a compatible one-dimensional array, a given index.
    /// </summary>
    public void CopyTo(System.Array array, int index)
    {
        // Copies the outer group entries, the same items the enumerator yields.
        groups.CopyTo(array, index);
    }
    bool System.Collections.ICollection.IsSynchronized
    {
        get
        {
            return false;
        }
    }
    object System.Collections.ICollection.SyncRoot
    {
        get
        {
            return this;
        }
    }

    /// <summary>
    /// Gets the current maximum index value.
    /// </summary>
    /// <value>The current maximum index value.</value>
    public int MaxIndex()
    {
        // Starts at 0, so an empty registry, or one holding only non-positive indexes, returns 0.
        int key = 0;

        System.Collections.IDictionaryEnumerator enumerator = groups.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                System.Collections.SortedList group = (System.Collections.SortedList)enumerator.Value;
                foreach (Cell2 property in group.Values)
                {
                    if (property.Index() > key)
                    {
                        key = property.Index();
                    }
                }
            }
        }
        finally
        {
            // Disposes the enumerator only when it implements IDisposable.
            System.IDisposable disposable = enumerator as System.IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }

        return key;
    }

    /// <summary>
    /// Gets the maximum order value of this animation effects.
    /// </summary>
    /// <value>Maximum order value of this animation effects.</value>
    public int MaxOrder()
    {
        // Same scan as MaxIndex, but over Order() instead of Index(); 0 is the floor here as well.
        int key = 0;

        System.Collections.IDictionaryEnumerator enumerator = groups.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                System.Collections.SortedList group = (System.Collections.SortedList)enumerator.Value;
                foreach (Cell2 property in group.Values)
                {
                    if (property.Order() > key)
                    {
                        key = property.Order();
                    }
                }
            }
        }
        finally
        {
            System.IDisposable disposable = enumerator as System.IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }

        return key;
    }

}
