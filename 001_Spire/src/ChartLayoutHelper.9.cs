/*
 * Adds chart nodes to a sheet part's node collection and works out value-axis bounds from the
 * chart's series. WriteChartSeries makes one pass over the series and then one over an element
 * list. It adds a node for each entry that has no match in the existing collection, or whose match
 * returns false from its parameterless __n5feceb66ffc86f38d952786c. Element nodes go in through
 * InsertSorted, which keeps them ordered by a key. GetAxisBounds uses SplitIntoGroups to get
 * per-group ranges from ComputeAxisRange, merges them, and then lets the axis replace either
 * bound.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

internal partial class ChartLayoutHelper
{
    internal static void WriteChartSeries(ChartModel2 model)
    {
        ArrayList seriesList = model.cxl().atjl();
        ChartSheetPart sheetPart = model.cxk();
        EntryCollection2 existingNodes = sheetPart.amjx();
        EntryCollection2 nodes = sheetPart.amjw();
        // This stays true unless the first series returns true from __n4a44dc15364204a80fe80e90.
        // Its value then picks atjn or atjo as the element list.
        bool useFirstElementList = true;

        for (int i = 0; i < seriesList.Count; i++)
        {
            ChartSeries2 series = (ChartSeries2)seriesList[i];
            if (i == 0 && series.__n4a44dc15364204a80fe80e90())
            {
                useFirstElementList = false;
            }

            int seriesId = series.__n6b86b273ff34fce19d6b804e();
            // If no entry has this id, a fresh node is added. If an entry exists and its check
            // returns false, the new node also carries that entry's __n6b86b273ff34fce19d6b804e
            // value. In every other case nothing is added.
            ChartNode existing = existingNodes.FindSegmentById(seriesId);
            if (existing == null)
            {
                ChartNode node = new ChartNode(sheetPart, seriesId);
                node.__n5feceb66ffc86f38d952786c(series.__n19581e27de7ced00ff1ce50b());
                node.__n5feceb66ffc86f38d952786c(TwoWay.Series);
                node.__n5feceb66ffc86f38d952786c(series);
                nodes.__n5feceb66ffc86f38d952786c(node);
            }
            else if (!existing.__n5feceb66ffc86f38d952786c())
            {
                ChartNode node = new ChartNode(sheetPart, seriesId);
                node.__n5feceb66ffc86f38d952786c(series.__n19581e27de7ced00ff1ce50b());
                node.__n5feceb66ffc86f38d952786c(TwoWay.Series);
                node.__n5feceb66ffc86f38d952786c(series);
                node.__n5feceb66ffc86f38d952786c(existing.__n6b86b273ff34fce19d6b804e());
                nodes.__n5feceb66ffc86f38d952786c(node);
            }
        }

        ArrayList elements = useFirstElementList ? model.cxl().atjn() : model.cxl().atjo();
        // The index is captured once, after the series pass. Element insertion scans start from
        // the last node present at that point, so nodes before it are never displaced.
        int startIndex = nodes.Count > 0 ? nodes.Count - 1 : 0;

        for (int k = 0; k < elements.Count; k++)
        {
            ChartElement element = (ChartElement)elements[k];
            // Element ids are offset by the series count so they follow the series ids. For
            // example, with 3 series an element whose value is 2 gets id 5.
            int elementId = seriesList.Count + element.__n3fdba35f04dc8c462986c992();
            ChartNode existing = existingNodes.FindSegmentById(elementId);
            if (existing == null)
            {
                ChartNode node = new ChartNode(sheetPart, elementId);
                node.__n5feceb66ffc86f38d952786c(element.__n2c624232cdd221771294dfbb());
                node.__n5feceb66ffc86f38d952786c(TwoWay.Element);
                node.__n5feceb66ffc86f38d952786c(element.amjd().tfl());
                node.__n5feceb66ffc86f38d952786c(element);
                InsertSorted(node, nodes, startIndex);
            }
            else if (!existing.__n5feceb66ffc86f38d952786c())
            {
                ChartNode node = new ChartNode(sheetPart, elementId);
                node.__n5feceb66ffc86f38d952786c(element.__n2c624232cdd221771294dfbb());
                node.__n5feceb66ffc86f38d952786c(TwoWay.Element);
                node.__n5feceb66ffc86f38d952786c(element.amjd().tfl());
                node.__n5feceb66ffc86f38d952786c(element);
                node.__n5feceb66ffc86f38d952786c(existing.__n6b86b273ff34fce19d6b804e());
                InsertSorted(node, nodes, startIndex);
            }
        }
    }

    /// <summary>
    /// This is a linear scan that inserts before the first node whose __nd4735e3a265e16eee03f5971
    /// value is strictly larger. A node with an equal key lands after the existing ones. For
    /// example, keys [1,4,7] and a new key 4 put the node at index 2. If no larger key is found, or
    /// the collection is empty, the node is appended.
    /// </summary>
    private static void InsertSorted(ChartNode node, EntryCollection2 nodes, int startIndex)
    {
        if (nodes.Count == 0)
        {
            nodes.__n5feceb66ffc86f38d952786c(node);
            return;
        }

        bool inserted = false;
        for (int index = startIndex; index < nodes.Count; index++)
        {
            if (nodes.GetSegment(index).__nd4735e3a265e16eee03f5971() > node.__nd4735e3a265e16eee03f5971())
            {
                nodes.__n5feceb66ffc86f38d952786c(index, node);
                inserted = true;
                break;
            }
        }

        if (!inserted)
        {
            nodes.__n5feceb66ffc86f38d952786c(node);
        }
    }

    /// <summary>
    /// Sorting ascending and reading the last entry gives the largest axuv count. For example,
    /// counts 3, 5, 2 return 5, and an empty series list returns 0.
    /// </summary>
    internal static int MaxItemCount(IList seriesList)
    {
        ArrayList counts = new ArrayList();
        for (int i = 0; i < seriesList.Count; i++)
        {
            counts.Add(((ChartSeries2)seriesList[i]).axuv().Count);
        }
        counts.Sort();
        if (counts.Count != 0)
        {
            return (int)counts[counts.Count - 1];
        }
        return 0;
    }

    /// <summary>
    /// Bounds start at 0 and 0. Leading groups without data are skipped by advancing firstIndex,
    /// and the first group with data seeds both bounds. Later groups without data are ignored. If
    /// no group has data, 0 and 0 reach the axis step.
    /// </summary>
    internal static void GetAxisBounds(IList seriesList, out double minimum, out double maximum, ValueAxis axis)
    {
        ArrayList groups = SplitIntoGroups(seriesList);
        minimum = 0d;
        maximum = 0d;
        int firstIndex = 0;

        for (int index = 0; index < groups.Count; index++)
        {
            double groupMin;
            double groupMax;
            bool hasData = ComputeAxisRange((ArrayList)groups[index], out groupMin, out groupMax, axis);
            if (index == firstIndex && !hasData)
            {
                firstIndex++;
                continue;
            }

            if (index == firstIndex)
            {
                minimum = groupMin;
                maximum = groupMax;
            }
            else if (hasData)
            {
                if (groupMin < minimum)
                {
                    minimum = groupMin;
                }
                if (groupMax > maximum)
                {
                    maximum = groupMax;
                }
            }
        }

        // When this flag is false, the axis supplies the minimum, passed through MathUtil.avmt
        // when __ne7f6c011776e8db7cd330b54 is true. The maximum below follows the same rule.
        if (!axis.__n670671cd97404156226e5079())
        {
            minimum = axis.__ne7f6c011776e8db7cd330b54()
                ? MathUtil.avmt(axis.__nf5ca38f748a1d6eaf726b8a4())
                : axis.__nf5ca38f748a1d6eaf726b8a4();
        }

        if (!axis.__n59e19706d51d39f66711c265())
        {
            maximum = axis.__ne7f6c011776e8db7cd330b54()
                ? MathUtil.avmt(axis.__nb17ef6d19c7a5b1ee83b907c())
                : axis.__nb17ef6d19c7a5b1ee83b907c();
        }
    }

    /// <summary>
    /// This needs at least one series, because seriesList[0] is read first. It returns at most
    /// three groups: series matching the first series' chart type, series matching the type of the
    /// first leftover, and all remaining series together whatever their types. For example, types
    /// A,B,C,A,D give [A,A], [B], [C,D].
    /// </summary>
    private static ArrayList SplitIntoGroups(IList seriesList)
    {
        ChartSeries2 reference = (ChartSeries2)seriesList[0];
        ArrayList groups = new ArrayList();
        ArrayList rest = new ArrayList();
        ArrayList firstGroup = new ArrayList();

        foreach (ChartSeries2 series in seriesList)
        {
            if (series.axum(new Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart[] { reference.__n8527a891e224136950ff32ca() }))
            {
                firstGroup.Add(series);
            }
            else
            {
                rest.Add(series);
            }
        }

        if (firstGroup.Count > 0)
        {
            groups.Add(firstGroup);
        }

        ArrayList secondGroup = new ArrayList();
        if (rest.Count > 0)
        {
            reference = (ChartSeries2)rest[0];
            // The leftovers are copied before rest is cleared, so rest can collect what the second
            // pass does not match.
            ArrayList remaining = new ArrayList();
            remaining.AddRange(rest);
            rest.Clear();

            foreach (ChartSeries2 series in remaining)
            {
                if (series.axum(new Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart[] { reference.__n8527a891e224136950ff32ca() }))
                {
                    secondGroup.Add(series);
                }
                else
                {
                    rest.Add(series);
                }
            }
        }

        if (secondGroup.Count > 0)
        {
            groups.Add(secondGroup);
        }

        if (rest.Count > 0)
        {
            groups.Add(rest);
        }

        return groups;
    }
}
