/*
 * Wraps a text span's fill entry and resolves its index through the document's format table, first
 * with GetPart and, only if that returns null, with GetExternalPart. Each property then branches
 * on what was resolved: an ImagePart in the primary slot, any other primary part used as a
 * LinkPart, or the external part used as an ExternalLinkPart. Image-only members (Count,
 * ImageBytes) act only in the ImagePart case, and Content acts only in the two link cases.
 * Activity, visibility and lock settings are passed to whichever part is held.
 */
using System;
using Spire.Presentation.Collections;

internal sealed class DualTargetAccessor : FillWriter
{
    /// <summary>
    /// Fill index read from the span; the same value is the key for both format-table lookups.
    /// </summary>
    private int linkIndex;
    /// <summary>
    /// Set when GetPart finds the index; it may hold an ImagePart or a link part.
    /// </summary>
    private PartCatalog primaryPart;
    /// <summary>
    /// Looked up only when primaryPart is null, so the node constructor leaves at most one of the
    /// two parts set.
    /// </summary>
    private PartCatalog externalPart;

    /// <summary>
    /// Leaves both parts null, so every getter falls through to its default and every setter does
    /// nothing.
    /// </summary>
    internal DualTargetAccessor(Encoder2 encoder) : base(encoder)
    {
    }

    /// <summary>
    /// Requires a node whose span has a fill; if the format table is missing or neither lookup
    /// finds the index, construction fails with ValidationException.
    /// </summary>
    internal DualTargetAccessor(Encoder2 encoder, LeafNode node) : base(encoder, node)
    {
        bool found = false;
        if (node != null && node.GetSpan() != null && node.GetSpan().GetFill() != null)
        {
            ParagraphSpan span = node.GetSpan();
            if (span != null)
            {
                FillFormat2 fill = span.GetFill();
                if (fill != null)
                {
                    linkIndex = (int)node.GetSpan().GetFill().GetIndex();
                    FormatTable table = GetEncoder().GetDocument().GetPackage().GetResources().GetFormatTable();
                    if (table != null)
                    {
                        primaryPart = table.GetPart(linkIndex);
                        if (primaryPart != null)
                        {
                            found = true;
                        }
                        else
                        {
                            externalPart = table.GetExternalPart(linkIndex);
                            if (externalPart != null)
                            {
                                found = true;
                            }
                        }
                    }
                }
            }
        }
        if (!found)
        {
            throw new ValidationException(TextLineFormatCollection.b("", 19));
        }
    }

    public bool Active
    {
        get
        {
            // Reports only whether the primary part is an image; no stored flag is read here.
            return primaryPart is ImagePart;
        }
        set
        {
            // The setter instead writes the activity flag on whichever part is held, testing the
            // image case first so the LinkPart cast below only sees a non-image primary part.
            if (Active)
            {
                ((ImagePart)primaryPart).GetSettings().SetActive(value);
                return;
            }
            if (primaryPart != null)
            {
                ((LinkPart)primaryPart).GetSettings().SetActive(value);
                return;
            }
            if (externalPart != null)
            {
                ((ExternalLinkPart)externalPart).GetSettings().SetActive(value);
            }
        }
    }

    public string Content
    {
        get
        {
            // An image part has no target, so only the link cases read or write one.
            if (Active)
            {
                return "";
            }
            if (primaryPart != null)
            {
                return ((LinkPart)primaryPart).GetTarget();
            }
            if (externalPart != null)
            {
                return ((ExternalLinkPart)externalPart).GetTarget();
            }
            return "";
        }
        set
        {
            if (Active)
            {
                return;
            }
            if (primaryPart != null)
            {
                ((LinkPart)primaryPart).SetTarget(value);
                return;
            }
            if (externalPart != null)
            {
                ((ExternalLinkPart)externalPart).SetTarget(value);
            }
        }
    }

    public bool Visible
    {
        get
        {
            if (Active)
            {
                return ((ImagePart)primaryPart).GetSettings().IsVisible();
            }
            if (primaryPart != null)
            {
                return ((LinkPart)primaryPart).GetSettings().IsVisible();
            }
            if (externalPart != null)
            {
                return ((ExternalLinkPart)externalPart).GetSettings().IsVisible();
            }
            return false;
        }
    }

    public int Count
    {
        get
        {
            // Only image parts have a reference; for link parts the count is 0 and the setter is
            // ignored.
            if (Active)
            {
                return ((ImagePart)primaryPart).GetReference().GetCount();
            }
            return 0;
        }
        set
        {
            if (Active)
            {
                ((ImagePart)primaryPart).GetReference().Position(value);
            }
        }
    }

    public bool Locked
    {
        get
        {
            if (Active)
            {
                return ((ImagePart)primaryPart).GetSettings().IsLocked();
            }
            if (primaryPart != null)
            {
                return ((LinkPart)primaryPart).GetSettings().IsLocked();
            }
            if (externalPart != null)
            {
                return ((ExternalLinkPart)externalPart).GetSettings().IsLocked();
            }
            return false;
        }
        set
        {
            if (Active)
            {
                ((ImagePart)primaryPart).GetSettings().SetLocked(value);
                return;
            }
            if (primaryPart != null)
            {
                ((LinkPart)primaryPart).GetSettings().SetLocked(value);
                return;
            }
            if (externalPart != null)
            {
                ((ExternalLinkPart)externalPart).GetSettings().SetLocked(value);
            }
        }
    }

    public byte[] ImageBytes
    {
        get
        {
            if (!Active)
            {
                return null;
            }
            byte[] bytes;
            // Any failure while fetching the store entry or copying its data is logged and gives
            // null, the same result as a non-image part.
            try
            {
                ImageStore store = GetEncoder().GetDocument().GetPackage().GetResources().GetImageStore();
                // The image reference's Position() is the key into the document's image store.
                ImageEntry entry = store.GetEntry(((ImagePart)primaryPart).GetReference().Position());
                bytes = entry.GetData().ToArray();
            }
            catch (Exception ex)
            {
                ErrorLogger.Log(ex);
                bytes = null;
            }
            return bytes;
        }
    }
}
