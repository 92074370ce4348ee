/*
 * Holds the display and selection state of one pivot item as plain get/set properties, with no
 * logic between them. Every flag starts false except IsIncluded, which starts true. Caption starts
 * null, and ItemType starts at the enum's default value.
 */
using MellaRio;

internal class PivotItemInfo
{
    private bool isHidden;

    private bool isCalculated;

    private bool isMissing;

    private bool hasChildItems;

    private bool isSelected;

    private bool isExpanded;

    private string caption;

    private bool showDetails;

    /// <summary>
    /// Items are included unless a caller clears this flag, unlike every other flag here.
    /// </summary>
    private bool isIncluded = true;

    /// <summary>
    /// Left unassigned, this holds the enum's zero value.
    /// </summary>
    private PivotItemType itemType;

    public bool IsHidden
    {
        get { return isHidden; }
        set { isHidden = value; }
    }

    public bool IsCalculated
    {
        get { return isCalculated; }
        set { isCalculated = value; }
    }

    public bool IsMissing
    {
        get { return isMissing; }
        set { isMissing = value; }
    }

    public bool HasChildItems
    {
        get { return hasChildItems; }
        set { hasChildItems = value; }
    }

    public bool IsSelected
    {
        get { return isSelected; }
        set { isSelected = value; }
    }

    public bool IsExpanded
    {
        get { return isExpanded; }
        set { isExpanded = value; }
    }

    public string Caption
    {
        get { return caption; }
        set { caption = value; }
    }

    public bool ShowDetails
    {
        get { return showDetails; }
        set { showDetails = value; }
    }

    public bool IsIncluded
    {
        get { return isIncluded; }
        set { isIncluded = value; }
    }

    public PivotItemType ItemType
    {
        get { return itemType; }
        set { itemType = value; }
    }
}
