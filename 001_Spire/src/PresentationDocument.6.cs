internal sealed partial class PresentationDocument
{
    /// <summary>
    /// Finds the nearest ShapeGroup4 by starting at the container for key and following each
    /// container's ZOrder() as the next key. If none is found, it uses FirstRowEntry(). It returns
    /// the group's cached AttributeValue for [kind, level] when one exists. Otherwise it builds one
    /// from the group's stored run and entry list, fills remaining defaults through ApplyEncoding,
    /// and caches it. A cached result is handed out as the same instance each time, so a caller who
    /// changes it changes later results too.
    /// </summary>
    internal AttributeValue FindEncoding(uint key, ItemKind3 kind, int level, bool option)
    {
        ShapeGroup4 resultContainer = null;
        Slide2 container = FindByKey(key);
        // The walk ends when FindByKey returns null or when a container casts to ShapeGroup4.
        while (container != null)
        {
            resultContainer = (object)container as ShapeGroup4;
            if (resultContainer != null)
            {
                break;
            }
            container = FindByKey(container.ZOrder());
        }
        // With no ShapeGroup4 in the chain, FirstRowEntry() supplies the group that later steps
        // read.
        if (resultContainer == null)
        {
            resultContainer = FirstRowEntry();
        }

        // The cache is consulted only when kind and level fit inside both dimensions of the
        // matrix; otherwise the value is rebuilt on every call.
        AttributeValue[,] matrix = resultContainer.EncodingCache;
        if (matrix != null && (int)kind < matrix.GetLength(0) && level < matrix.GetLength(1))
        {
            AttributeValue cached = matrix[(int)kind, level];
            if (cached != null)
            {
                return cached;
            }
        }

        AttributeValue result = new AttributeValue();
        AttributeValue defaultMatrix = null;
        ChildRecord formatRuns = resultContainer.Records.GetChildRecord(kind);
        if (formatRuns != null)
        {
            // Clamps too-deep levels to the last stored run. With 3 items and level 5, level
            // becomes 2. Every later step uses the clamped level, including the cache write. So a
            // level-5 request fills slot 2, and the next level-5 request misses the cache and
            // rebuilds.
            if (formatRuns.Items.Count > 0 && formatRuns.Items.Count <= level)
            {
                level = formatRuns.Items.Count - 1;
            }
            if (level >= 0 && level < formatRuns.Items.Count)
            {
                defaultMatrix = (AttributeValue)formatRuns.Items[level];
            }
        }
        // Cloning keeps later edits to the result, including ApplyEncoding's in-place changes,
        // from altering the stored run item.
        if (defaultMatrix != null)
        {
            result.Settings = (ShapeSettings)defaultMatrix.Settings.Clone();
            result.Format = (ShapeFormat3)defaultMatrix.Format.Clone();
        }

        // Entry-list values override the cloned run's values. Each field is copied only when it
        // differs from its unset marker: -2 for Flags, -1 for the other three.
        EntryListRecord bullets = resultContainer.Records.GetEntryList(kind);
        if (bullets != null && level < bullets.Entries.Count)
        {
            BindingKey bp = (BindingKey)bullets.Entries[level];
            if (bp.Flags() != -2)
            {
                result.Format.TailIndex = bp.Flags();
            }
            if (bp.Rank() != -1)
            {
                result.Format.CornerIndex = bp.Rank();
            }
            if (bp.Weight() != -1)
            {
                result.Format.TextIndex = bp.Weight();
            }
            if (bp.Scale() != -1)
            {
                result.Format.GuideIndex = bp.Scale();
            }
        }

        // ApplyEncoding runs after the run and entry-list overrides, so it only fills fields those
        // steps left at their unset markers.
        ApplyEncoding(resultContainer, kind, level, result);

        if (matrix != null && (int)kind < matrix.GetLength(0) && level < matrix.GetLength(1))
        {
            matrix[(int)kind, level] = result;
        }
        return result;
    }

    /// <summary>
    /// Fills every field of currMatrix still holding an unset marker, in place. The marker is -1
    /// for all fields except TailIndex, which uses -2. Defaults are picked by kind and level.
    /// Colour references in Lines and Layer become colours from the group through ColorAt. Fields
    /// already set keep their values.
    /// </summary>
    internal static void ApplyEncoding(ShapeGroup4 group, ItemKind3 kind, int level, AttributeValue currMatrix)
    {
        // Body kinds take a smaller default as the level grows: level 0 gives 32, 1 gives 28, 2
        // gives 24, and any deeper level gives 20.
        if (currMatrix.Settings.Rotation == -1)
        {
            switch (kind)
            {
                case ItemKind3.Title:
                case ItemKind3.CenterTitle:
                {
                    currMatrix.Settings.Rotation = 44;
                    break;
                }
                case ItemKind3.Body:
                case ItemKind3.CenterBody:
                case ItemKind3.QuarterBody:
                {
                    switch (level)
                    {
                        case 0:
                        {
                            currMatrix.Settings.Rotation = 32;
                            break;
                        }
                        case 1:
                        {
                            currMatrix.Settings.Rotation = 28;
                            break;
                        }
                        case 2:
                        {
                            currMatrix.Settings.Rotation = 24;
                            break;
                        }
                        default:
                        {
                            currMatrix.Settings.Rotation = 20;
                            break;
                        }
                    }
                    break;
                }
                case ItemKind3.Notes:
                {
                    currMatrix.Settings.Rotation = 12;
                    break;
                }
                case ItemKind3.HalfBody:
                {
                    currMatrix.Settings.Rotation = 28;
                    break;
                }
                default:
                {
                    currMatrix.Settings.Rotation = 18;
                    break;
                }
            }
        }

        // Offset must be defaulted first, because Pivot, Anchor and Scale copy it when unset. For
        // example, Offset 5 with Pivot -1 gives Pivot 5. Offset -1 with Pivot -1 gives both 0.
        if (currMatrix.Settings.Offset == -1)
        {
            currMatrix.Settings.Offset = 0;
        }
        if (currMatrix.Settings.Pivot == -1)
        {
            currMatrix.Settings.Pivot = currMatrix.Settings.Offset;
        }
        if (currMatrix.Settings.Anchor == -1)
        {
            currMatrix.Settings.Anchor = currMatrix.Settings.Offset;
        }
        if (currMatrix.Settings.Scale == -1)
        {
            currMatrix.Settings.Scale = currMatrix.Settings.Offset;
        }
        // Anchored settings take colour index 1 for kinds ordered at or after CenterBody in the
        // enum, else index 3. Lines is set to -1 so the next block does not overwrite that colour.
        // Clearing the flag makes a second call do nothing here.
        if (currMatrix.Settings.IsAnchored)
        {
            currMatrix.Settings.BorderColor = ((ItemContainer3)group).ColorAt(kind >= ItemKind3.CenterBody ? 1 : 3);
            currMatrix.Settings.Lines = -1;
            currMatrix.Settings.IsAnchored = false;
        }
        // A non-negative Lines is a colour index into the group. It is reset to -1 once resolved,
        // so the colour is looked up only once.
        if (currMatrix.Settings.Lines >= 0)
        {
            currMatrix.Settings.BorderColor = ((ItemContainer3)group).ColorAt(currMatrix.Settings.Lines);
            currMatrix.Settings.Lines = -1;
        }

        // The LeftIndex default depends only on kind: 20 for the body kinds, 30 for Notes, and 0
        // for all others.
        if (currMatrix.Format.LeftIndex == -1)
        {
            switch (kind)
            {
                case ItemKind3.Body:
                case ItemKind3.CenterBody:
                case ItemKind3.HalfBody:
                case ItemKind3.QuarterBody:
                {
                    currMatrix.Format.LeftIndex = 20;
                    break;
                }
                case ItemKind3.Notes:
                {
                    currMatrix.Format.LeftIndex = 30;
                    break;
                }
                default:
                {
                    currMatrix.Format.LeftIndex = 0;
                    break;
                }
            }
        }

        // Only levels 0 to 4 have defaults for FirstIndex, BottomIndex and TopIndex. Any other
        // level leaves unset values at -1. From level 1 to 4, the BottomIndex default grows by 288
        // per level.
        switch (level)
        {
            case 0:
            {
                if (currMatrix.Format.FirstIndex == -1)
                {
                    currMatrix.Format.FirstIndex = 8226;
                }
                if (currMatrix.Format.BottomIndex == -1)
                {
                    currMatrix.Format.BottomIndex = 0;
                }
                // At level 0, the TopIndex default depends on bit 1 of Thickness: 216 when set, 0
                // when clear.
                if (currMatrix.Format.TopIndex == -1)
                {
                    if ((currMatrix.Format.Thickness & 1) > 0)
                    {
                        currMatrix.Format.TopIndex = 216;
                    }
                    else
                    {
                        currMatrix.Format.TopIndex = 0;
                    }
                }
                break;
            }
            case 1:
            {
                if (currMatrix.Format.FirstIndex == -1)
                {
                    currMatrix.Format.FirstIndex = 8211;
                }
                if (currMatrix.Format.BottomIndex == -1)
                {
                    currMatrix.Format.BottomIndex = 288;
                }
                if (currMatrix.Format.TopIndex == -1)
                {
                    currMatrix.Format.TopIndex = 468;
                }
                break;
            }
            case 2:
            {
                if (currMatrix.Format.FirstIndex == -1)
                {
                    currMatrix.Format.FirstIndex = 8226;
                }
                if (currMatrix.Format.BottomIndex == -1)
                {
                    currMatrix.Format.BottomIndex = 576;
                }
                if (currMatrix.Format.TopIndex == -1)
                {
                    currMatrix.Format.TopIndex = 720;
                }
                break;
            }
            case 3:
            {
                if (currMatrix.Format.FirstIndex == -1)
                {
                    currMatrix.Format.FirstIndex = 8211;
                }
                if (currMatrix.Format.BottomIndex == -1)
                {
                    currMatrix.Format.BottomIndex = 864;
                }
                if (currMatrix.Format.TopIndex == -1)
                {
                    currMatrix.Format.TopIndex = 1008;
                }
                break;
            }
            case 4:
            {
                if (currMatrix.Format.FirstIndex == -1)
                {
                    currMatrix.Format.FirstIndex = 187;
                }
                if (currMatrix.Format.BottomIndex == -1)
                {
                    currMatrix.Format.BottomIndex = 1152;
                }
                if (currMatrix.Format.TopIndex == -1)
                {
                    currMatrix.Format.TopIndex = 1296;
                }
                break;
            }
        }

        if (currMatrix.Format.SecondIndex == -1)
        {
            currMatrix.Format.SecondIndex = 0;
        }
        if (currMatrix.Format.ThirdIndex == -1)
        {
            currMatrix.Format.ThirdIndex = 100;
        }
        // When bit 4 of Thickness is set, an unset Layer takes Settings.Lines as that field stands
        // after the resolution above. IsLocked is also cleared, so the locked branch below is
        // skipped.
        if ((currMatrix.Format.Thickness & 4) > 0)
        {
            if (currMatrix.Format.Layer == -1)
            {
                currMatrix.Format.Layer = currMatrix.Settings.Lines;
            }
            currMatrix.Format.IsLocked = false;
        }
        // Works like the anchored case above, but for FillColor. It uses the same kind-based
        // choice of index 1 or 3, and clears Layer and the flag afterward.
        if (currMatrix.Format.IsLocked)
        {
            currMatrix.Format.FillColor = ((ItemContainer3)group).ColorAt(kind >= ItemKind3.CenterBody ? 1 : 3);
            currMatrix.Format.Layer = -1;
            currMatrix.Format.IsLocked = false;
        }
        // A non-negative Layer is a colour index into the group. It is reset to -1 after lookup,
        // so a repeated call leaves FillColor alone.
        if (currMatrix.Format.Layer >= 0)
        {
            currMatrix.Format.FillColor = ((ItemContainer3)group).ColorAt(currMatrix.Format.Layer);
            currMatrix.Format.Layer = -1;
        }
        if (currMatrix.Format.CornerIndex == -1)
        {
            currMatrix.Format.CornerIndex = 1;
        }
        if (currMatrix.Format.TextIndex == -1)
        {
            currMatrix.Format.TextIndex = 0;
        }
        if (currMatrix.Format.GuideIndex == -1)
        {
            currMatrix.Format.GuideIndex = 3;
        }
        // TailIndex uses -2 as its unset marker, matching the check in FindEncoding, and resolves
        // to -1.
        if (currMatrix.Format.TailIndex == -2)
        {
            currMatrix.Format.TailIndex = -1;
        }
        if (currMatrix.Format.StartIndex == -1)
        {
            currMatrix.Format.StartIndex = 0;
        }
        if (currMatrix.Format.EndIndex == -1)
        {
            currMatrix.Format.EndIndex = 100;
        }
        if (currMatrix.Format.RightIndex == -1)
        {
            currMatrix.Format.RightIndex = 0;
        }
        if (currMatrix.Format.HeadIndex == -1)
        {
            currMatrix.Format.HeadIndex = 0;
        }
    }
}
