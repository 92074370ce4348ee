/*
 * Exposes bool and string properties as get/set method pairs, backed by ShapeEffectParameters
 * records kept in two child lists: one on an animation effect and one on a container node. Getters
 * read the animation's sequence record when it exists and otherwise the container's record. When
 * neither exists they return false, an empty string or Alignment3.None. Most setters first call
 * SyncLists, which creates any missing record in either list, and then write only to the
 * animation's record. Printable does not use these records and works on the container's settings
 * instead.
 */
using System;
using System.Drawing.Imaging;
using System.Drawing.Text;

internal class ListSyncer
{
    private ContainerNode2 container = null;
    private AnimationEffect3 animation = null;
    internal ListSyncer(ContainerNode2 container, AnimationEffect3 animation)
    {
        this.container = container;
        this.animation = animation;
    }
    /// <summary>
    /// Each list gets a new parameters record only when its Find method returns null, so repeated
    /// calls from the setters add nothing after the first call.
    /// </summary>
    internal void SyncLists()
    {
        if (this.animation.FindSequence() == null)
        {
            // A new record carries suffix 0 here (3 for the container list), the container's
            // owner, the continued flag and one StyleFlagsRecord child.
            ShapeEffectParameters sequenceParameters = new ShapeEffectParameters();
            sequenceParameters.set_Suffix(0);
            sequenceParameters.Owner = this.container.Owner;
            sequenceParameters.set_IsContinued(true);
            StyleFlagsRecord sequenceFlags = new StyleFlagsRecord();
            sequenceParameters.Children.Add(sequenceFlags);
            // Places the record right after the Fill element, so Fill at index 2 gives an insert
            // at index 3. When Fill is not in the list, IndexOf gives -1 and the record goes to
            // position 1 instead.
            int sequenceIndex = this.animation.Children.IndexOf(this.animation.Fill());
            if (sequenceIndex < 0)
            {
                sequenceIndex = 1;
            }
            else
            {
                sequenceIndex++;
            }
            this.animation.Children.Insert(sequenceIndex, sequenceParameters);
        }
        // Returning here skips only the container step; the animation record above has already
        // been ensured.
        if (this.container.FindParameters() != null)
        {
            return;
        }
        ShapeEffectParameters containerParameters = new ShapeEffectParameters();
        containerParameters.set_Suffix(3);
        containerParameters.Owner = this.container.Owner;
        containerParameters.set_IsContinued(true);
        StyleFlagsRecord containerFlags = new StyleFlagsRecord();
        containerParameters.Children.Add(containerFlags);
        // Uses the same placement rule as above, but relative to the container's anchor, with
        // position 5 when the anchor is absent.
        int containerIndex = this.container.Children.IndexOf(this.container.FindAnchor());
        if (containerIndex < 0)
        {
            containerIndex = 5;
        }
        else
        {
            containerIndex++;
        }
        this.container.Children.Insert(containerIndex, containerParameters);
    }
    /// <summary>
    /// Prefers the animation's record so that reads see what the setters write. No setter here
    /// writes to the container's record, which serves only as a fallback for reads.
    /// </summary>
    private ShapeEffectParameters FindCurrentParameters()
    {
        ShapeEffectParameters parameters = this.animation.FindSequence();
        if (parameters == null)
        {
            parameters = this.container.FindParameters();
        }
        return parameters;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public bool Locked()
    {
        ShapeEffectParameters parameters = this.FindCurrentParameters();
        if (parameters == null)
        {
            return false;
        }
        // Reports the element's HasOutline flag, while the setter below writes through SetLocked.
        return parameters.Element().HasOutline();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Locked(bool value)
    {
        this.SyncLists();
        // Fetched after SyncLists, so a record created by that call is the one written.
        ShapeEffectParameters parameters = this.animation.FindSequence();
        if (parameters != null)
        {
            parameters.Element().SetLocked(value);
        }
    }
    [System.Runtime.CompilerServices.SpecialName]
    public string Title()
    {
        ShapeEffectParameters parameters = this.FindCurrentParameters();
        if (parameters == null)
        {
            return "";
        }
        return parameters.GetCaption();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Title(string value)
    {
        this.SyncLists();
        ShapeEffectParameters parameters = this.animation.FindSequence();
        if (parameters != null)
        {
            parameters.SetCaption(value);
        }
    }
    [System.Runtime.CompilerServices.SpecialName]
    public bool Flagged()
    {
        ShapeEffectParameters parameters = this.FindCurrentParameters();
        if (parameters == null)
        {
            return false;
        }
        // Reads HasShadow, the flag that the Hidden setter writes.
        return parameters.Element().HasShadow();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Hidden(bool value)
    {
        this.SyncLists();
        ShapeEffectParameters parameters = this.animation.FindSequence();
        if (parameters != null)
        {
            // Writes HasShadow, which the Flagged getter reads; the Hidden getter reads IsDefault
            // instead.
            parameters.Element().HasShadow(value);
        }
    }
    [System.Runtime.CompilerServices.SpecialName]
    public string Caption()
    {
        ShapeEffectParameters parameters = this.FindCurrentParameters();
        if (parameters == null)
        {
            return "";
        }
        // Reads the description. The Caption setter stores an alias and the Name setter stores a
        // name, while Title reads and writes the caption.
        return parameters.GetDescription();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Name(string value)
    {
        this.SyncLists();
        ShapeEffectParameters parameters = this.animation.FindSequence();
        if (parameters != null)
        {
            parameters.SetName(value);
        }
    }
    [System.Runtime.CompilerServices.SpecialName]
    public bool Hidden()
    {
        ShapeEffectParameters parameters = this.FindCurrentParameters();
        if (parameters == null)
        {
            return false;
        }
        return parameters.Element().IsDefault();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Enabled(bool value)
    {
        this.SyncLists();
        ShapeEffectParameters parameters = this.animation.FindSequence();
        if (parameters != null)
        {
            parameters.Element().SetEnabled(value);
        }
    }
    [System.Runtime.CompilerServices.SpecialName]
    public bool Enabled()
    {
        ShapeEffectParameters parameters = this.FindCurrentParameters();
        if (parameters == null)
        {
            return false;
        }
        // Reads HasBorder, which the Flagged setter writes. DateText also uses this flag to choose
        // between the stored alias and a generated date.
        return parameters.Element().HasBorder();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Flagged(bool value)
    {
        this.SyncLists();
        ShapeEffectParameters parameters = this.animation.FindSequence();
        if (parameters != null)
        {
            parameters.Element().HasBorder(value);
        }
    }
    [System.Runtime.CompilerServices.SpecialName]
    public string DateText()
    {
        ShapeEffectParameters parameters = this.FindCurrentParameters();
        if (parameters == null)
        {
            return "";
        }
        // When the border flag is set, the alias stored by the Caption setter is returned as it
        // is; otherwise the text is built from today's date.
        if (parameters.Element().HasBorder())
        {
            return parameters.GetAlias();
        }
        string empty = string.Empty;
        Alignment3 alignment = this.Alignment();
        // Format0 to Format13 all yield a two-digit day and month and a four-digit year, separated
        // by dots except in Format11 and Format12, which use other patterns. None or any other
        // value yields an empty string.
        switch (alignment)
        {
            case Alignment3.Format0:
                // No format provider is passed, so the current culture supplies the calendar and
                // the digits.
                empty = DateTime.Today.ToString("dd.MM.yyyy");
                break;
            case Alignment3.Format1:
                empty = DateTime.Today.ToString("dd.MM.yyyy");
                break;
            case Alignment3.Format2:
                empty = DateTime.Today.ToString("dd.MM.yyyy");
                break;
            case Alignment3.Format3:
                empty = DateTime.Today.ToString("dd.MM.yyyy");
                break;
            case Alignment3.Format4:
                empty = DateTime.Today.ToString("dd.MM.yyyy");
                break;
            case Alignment3.Format5:
                empty = DateTime.Today.ToString("dd.MM.yyyy");
                break;
            case Alignment3.Format6:
                empty = DateTime.Today.ToString("dd.MM.yyyy");
                break;
            case Alignment3.Format7:
                empty = DateTime.Today.ToString("dd.MM.yyyy");
                break;
            case Alignment3.Format8:
                empty = DateTime.Today.ToString("dd.MM.yyyy");
                break;
            case Alignment3.Format9:
                empty = DateTime.Today.ToString("dd.MM.yyyy");
                break;
            case Alignment3.Format10:
                empty = DateTime.Today.ToString("dd.MM.yyyy");
                break;
            case Alignment3.Format11:
                empty = DateTime.Today.ToString("dd.MM.M.yyyy");
                break;
            case Alignment3.Format12:
                // In a custom format string, '/' stands for the culture's date separator, so this
                // output can differ between cultures.
                empty = DateTime.Today.ToString("dd/MM.yyyy");
                break;
            case Alignment3.Format13:
                empty = DateTime.Today.ToString("dd.MM.yyyy");
                break;
            default:
                empty = "";
                break;
        }
        return empty;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Caption(string value)
    {
        this.SyncLists();
        ShapeEffectParameters parameters = this.animation.FindSequence();
        if (parameters != null)
        {
            parameters.SetAlias(value);
        }
    }
    [System.Runtime.CompilerServices.SpecialName]
    public Alignment3 Alignment()
    {
        ShapeEffectParameters parameters = this.FindCurrentParameters();
        if (parameters == null)
        {
            return Alignment3.None;
        }
        // Only codes 0 to 13 are cast directly to Alignment3; for example, code 7 becomes
        // (Alignment3)7, while -1 or 14 gives None.
        int code = parameters.Element().StyleCode();
        if (code < 0 || code > 13)
        {
            return Alignment3.None;
        }
        return (Alignment3)code;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Alignment(Alignment3 value)
    {
        // Unlike the other setters, this one does not call SyncLists, so it has an effect only
        // when the animation's record already exists. The value is narrowed to short.
        ShapeEffectParameters parameters = this.animation.FindSequence();
        if (parameters != null)
        {
            parameters.Element().SetStyleCode((short)value);
        }
    }
    [System.Runtime.CompilerServices.SpecialName]
    public bool Visible()
    {
        ShapeEffectParameters parameters = this.FindCurrentParameters();
        if (parameters == null)
        {
            return false;
        }
        return parameters.Element().IsCentered();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Visible(bool value)
    {
        this.SyncLists();
        ShapeEffectParameters parameters = this.animation.FindSequence();
        if (parameters != null)
        {
            parameters.Element().IsCentered(value);
        }
    }
    [System.Runtime.CompilerServices.SpecialName]
    public bool Printable()
    {
        // Returns the inverse of the container settings' hidden flag, and neither touches a
        // parameters record nor calls SyncLists.
        return !this.container.GetSettings().IsHidden();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Printable(bool value)
    {
        this.container.GetSettings().SetHidden(!value);
    }
}
