internal partial class GeometryXmlWriter
{
    internal Spire.Presentation.ShapeElement[] BuildShapeElements(Spire.Presentation.Shape shape, float x, float y, float width, float height)
    {
        Spire.Presentation.ShapeElement[] retval;

        // The geometry chosen here (this instance for custom shapes, DefaultGeometry for every
        // other kind) must match the choice made in GetShapeBounds and ComputeGuideValues, because
        // the guide slots computed there are read by the paths of that same geometry.
        GeometryXmlWriter source = this;
        if (ShapeKind != Spire.Presentation.ShapeType.Custom)
            source = DefaultGeometry;
        // With no geometry to evaluate, a single element is returned whose path is the bounding
        // rectangle plus both diagonals, in the caller's unscaled coordinates.
        if (source == null)
        {
            // Unknown shape fallback: diagonal cross path
            System.Drawing.Drawing2D.GraphicsPath gp = new System.Drawing.Drawing2D.GraphicsPath();
            gp.AddRectangle(new System.Drawing.RectangleF(x, y, width, height));
            // Each StartFigure begins a new figure, so each diagonal is a separate open line that
            // is not joined to the rectangle or to the other diagonal.
            gp.StartFigure();
            gp.AddLine(x, y, x + width, y + height);
            gp.StartFigure();
            gp.AddLine(x, y + height, x + width, y);
            Spire.Presentation.ShapeElement[] temp = new Spire.Presentation.ShapeElement[1];
            temp[0] = new Spire.Presentation.ShapeElement(shape, gp, PathFlags.None, false, Spire.Presentation.ShapeElementFillSource.Shape, null, Spire.Presentation.ShapeElementStrokeSource.Shape, null);
            retval = temp;
            return retval;
        }
        // One ShapeElement is produced per geometry path, in the same order as the paths.
        GeometryPath[] elements = source.Pages;
        retval = new Spire.Presentation.ShapeElement[elements.Length];
        // Guide values are computed once from the size scaled by 12700 and shared by every path
        // below; the paths are evaluated in the same scaled space.
        this.ComputeGuideValues(width * 12700f, height * 12700f, out GuideFlags[] flags, out double[] values);
        for (int index = 0; index < elements.Length; index++)
        {
            bool flagRef_cnz;
            // Each path is built from the shared guide values and flags; the extra out value is
            // copied onto the element's cnz field once the element has been constructed.
            System.Drawing.Drawing2D.GraphicsPath gp2 = elements[index].atpd(this, values, flags, x * 12700f, y * 12700f, width * 12700f, height * 12700f, out flagRef_cnz);
            PathFlags pathFlags = PathFlags.None;
            // strokeFlag is 1 exactly when atpa is false, so the bool passed at construction is
            // the negation of atpa.
            int strokeFlag = elements[index].atpa ? 0 : 1;
            // The path's atoy value goes through EnumConverter.cyd and is then cast to the
            // fill-source enum.
            Spire.Presentation.ShapeElementFillSource fillSource = (Spire.Presentation.ShapeElementFillSource)EnumConverter.cyd(elements[index].atoy);
            FillStyleSource shadowInfo = null;
            Spire.Presentation.ShapeElementStrokeSource strokeSource = elements[index].atoz
                ? Spire.Presentation.ShapeElementStrokeSource.Shape
                : Spire.Presentation.ShapeElementStrokeSource.NoStroke;
            // In this loop the path flags are always None and no fill-style source is passed.
            retval[index] = new Spire.Presentation.ShapeElement(shape, gp2, pathFlags, strokeFlag > 0, fillSource, shadowInfo, strokeSource, null);
            retval[index].cnz = flagRef_cnz;
        }

        return retval;
    }

    /// <summary>
    /// Starts from the full rectangle and replaces the top-left corner from the first Arcs entry
    /// and the bottom-right corner from the first Extras entry; each coordinate is resolved by sga,
    /// offset by the scaled origin, then divided by 12700. Example: x = 10 and a resolved value of
    /// 127000 give left = (127000 + 127000) / 12700 = 20.
    /// </summary>
    internal System.Drawing.RectangleF GetShapeBounds(Spire.Presentation.Shape shape, float x, float y, float width, float height)
    {
        GeometryXmlWriter source = this;
        if (ShapeKind != Spire.Presentation.ShapeType.Custom)
            source = DefaultGeometry;
        if (source == null)
            return new System.Drawing.RectangleF(x, y, width, height);

        // The guide values must exist before sga is called, since the corner references are
        // resolved against them.
        ComputeGuideValues(width * 12700f, height * 12700f, out GuideFlags[] flags, out double[] values);
        float left = x;
        float right = x + width;
        float top = y;
        float bottom = y + height;

        if (source.Arcs != null)
        {
            left = (source.sga(values, flags, source.Arcs[0].sgf) + x * 12700f) / 12700f;
            top = (source.sga(values, flags, source.Arcs[0].sgg) + y * 12700f) / 12700f;
        }

        if (source.Extras != null)
        {
            right = (source.sga(values, flags, source.Extras[0].sgf) + x * 12700f) / 12700f;
            bottom = (source.sga(values, flags, source.Extras[0].sgg) + y * 12700f) / 12700f;
        }

        // The corners are used as given, so width and height are simply right - left and bottom -
        // top.
        return new System.Drawing.RectangleF(left, top, right - left, bottom - top);
    }

    /// <summary>
    /// Fills slots 0-10 with built-in values taken from the size, then evaluates formula i into
    /// slot 11 + i. Because a formula may refer to a later slot, evaluation runs in repeated passes
    /// until every slot is done or a pass makes no progress. Both outputs have Formulas.Length + 11
    /// entries.
    /// </summary>
    internal void ComputeGuideValues(float width, float height, out GuideFlags[] flags, out double[] values)
    {
        GeometryXmlWriter source = this;
        if (ShapeKind != Spire.Presentation.ShapeType.Custom)
            source = DefaultGeometry;

        PackedField[] formulas = source.Formulas;
        values = new double[formulas.Length + 11];
        flags = new GuideFlags[formulas.Length + 11];
        flags[7] = GuideFlags.Left;
        flags[8] = GuideFlags.Top;
        flags[9] = GuideFlags.Right;
        flags[10] = GuideFlags.Bottom;
        // All eleven built-in slots are marked evaluated before the first pass, so formulas can
        // read them at once.
        for (int index = 0; index < 11; index++)
        {
            flags[index] |= GuideFlags.Evaluated;
        }

        values[0] = 2.16e+07;
        values[1] = width;
        values[2] = height;
        // Slot 3 holds the shorter side and slot 4 the longer side. Example: width 200 and height
        // 100 give slot 3 = 100, slot 4 = 200, slot 5 = 100 and slot 6 = 50.
        values[3] = width > height ? height : width;
        values[4] = width > height ? width : height;
        values[5] = width / 2f;
        values[6] = height / 2f;
        values[7] = 0d;
        values[8] = 0d;
        values[9] = width;
        values[10] = height;

        // firstPending records the lowest slot that could not be resolved in a pass. resolvedCount
        // starts nonzero only so that the first pass runs. Looping stops when a pass resolves
        // nothing (a cycle or a reference to a slot that never resolves) or when nothing is left
        // pending.
        int firstPending = 0;
        int resolvedCount = 10;
        while (resolvedCount > 0 && firstPending < values.Length)
        {
            // Each later pass restarts at the lowest pending slot and never scans below slot 11.
            int start = System.Math.Max(firstPending, 11);
            firstPending = values.Length;
            resolvedCount = 0;
            for (int index = start; index < values.Length; index++)
            {
                // Slots finished in an earlier pass, or earlier in this pass, are skipped, so each
                // formula is computed at most once.
                if ((flags[index] & GuideFlags.Evaluated) == GuideFlags.Evaluated)
                    continue;

                PackedField formula = formulas[index - 11];
                GuideFlags firstFlags;
                GuideFlags secondFlags;
                GuideFlags thirdFlags;
                double first = ResolveGuideValue(values, flags, formula.StartOffset, out firstFlags);
                double second = ResolveGuideValue(values, flags, formula.EndOffset, out secondFlags);
                double third = ResolveGuideValue(values, flags, formula.ExtraOffset, out thirdFlags);
                // A NaN operand means it refers to a slot that is not evaluated yet. The slot is
                // left for a later pass, and if it never resolves its value stays 0 and its flags
                // never gain Evaluated.
                if (double.IsNaN(first) || double.IsNaN(second) || double.IsNaN(third))
                {
                    if (index < firstPending)
                        firstPending = index;
                    continue;
                }

                switch (formula.FieldKind)
                {
                    case ByteCode.MultiplyDivide:
                        values[index] = first * second / third;
                        break;
                    case ByteCode.AddSubtract:
                        values[index] = first + second - third;
                        break;
                    case ByteCode.AddDivide:
                        values[index] = (first + second) / third;
                        break;
                    case ByteCode.IfElse:
                        values[index] = first > 0d ? second : third;
                        break;
                    case ByteCode.Abs:
                        values[index] = System.Math.Abs(first);
                        break;
                    case ByteCode.ArcTan:
                        // Atan2 takes second as y and first as x. The result is divided by the
                        // same constant that Cos, Sin and Tan multiply their angle operand by, so
                        // angles are in one shared unit.
                        values[index] = System.Math.Atan2(second, first) / 2.9088820866572157e-07;
                        break;
                    case ByteCode.CosArcTan:
                        // Here third is the y and second the x of the angle, and first scales the
                        // cosine; SinArcTan below uses the same operand order.
                        values[index] = first * System.Math.Cos(System.Math.Atan2(third, second));
                        break;
                    case ByteCode.Cos:
                        values[index] = first * System.Math.Cos(second * 2.9088820866572157e-07);
                        break;
                    case ByteCode.Max:
                        values[index] = System.Math.Max(first, second);
                        break;
                    case ByteCode.Min:
                        values[index] = System.Math.Min(first, second);
                        break;
                    case ByteCode.Modulus:
                        // Modulus is the Euclidean length of all three operands: 3, 4 and 0 give
                        // 5.
                        values[index] = System.Math.Sqrt(first * first + second * second + third * third);
                        break;
                    case ByteCode.Pin:
                        // Traced as written: if first > second the result is first; otherwise it
                        // is third when second > third, else second. Example: 1, 3, 2 give 2; 5,
                        // 3, 10 give 5.
                        values[index] = first > second ? first : second > third ? third : second;
                        break;
                    case ByteCode.SinArcTan:
                        values[index] = first * System.Math.Sin(System.Math.Atan2(third, second));
                        break;
                    case ByteCode.Sin:
                        values[index] = first * System.Math.Sin(second * 2.9088820866572157e-07);
                        break;
                    case ByteCode.Sqrt:
                        values[index] = System.Math.Sqrt(first);
                        break;
                    case ByteCode.Tan:
                        values[index] = first * System.Math.Tan(second * 2.9088820866572157e-07);
                        break;
                    case ByteCode.Value:
                        values[index] = first;
                        break;
                }

                // The operands' flags are ORed in, so edge flags from slots 7-10 spread to every
                // guide computed from them.
                flags[index] = firstFlags | secondFlags | thirdFlags | GuideFlags.Evaluated;
                resolvedCount++;
            }
        }
    }

    /// <summary>
    /// Decodes a reference by range. Values above 27273042316900 select Adjustments[reference -
    /// 27273042316900 - 1], so 27273042316901 selects entry 0. Values from -27273042329600 up to
    /// 27273042316900 inclusive are literals returned as they are. Lower values select guide slot
    /// -27273042329600 - reference - 1, so -27273042329601 selects slot 0. Only guide-slot
    /// references return flags other than None.
    /// </summary>
    private double ResolveGuideValue(double[] values, GuideFlags[] flags, long reference, out GuideFlags referenceFlags)
    {
        referenceFlags = GuideFlags.None;
        if (reference > 27273042316900L)
            return Adjustments[reference - 27273042316900L - 1L].RawValue;
        if (reference >= -27273042329600L)
            return reference;

        int index = (int)(-27273042329600L - reference - 1L);
        // NaN tells ComputeGuideValues that the referenced slot is still pending.
        if ((flags[index] & GuideFlags.Evaluated) != GuideFlags.Evaluated)
            return double.NaN;

        referenceFlags = flags[index];
        return values[index];
    }

    /// <summary>
    /// Copies each entry through the ShapeAdjust copy constructor into a new array of the same
    /// length; an empty input gives an empty array.
    /// </summary>
    internal static Spire.Presentation.ShapeAdjust[] CloneAdjusts(Spire.Presentation.ShapeAdjust[] adjusts)
    {
        Spire.Presentation.ShapeAdjust[] retval = new Spire.Presentation.ShapeAdjust[adjusts.Length];
        for (int index = 0; index < adjusts.Length; index++)
        {
            retval[index] = new Spire.Presentation.ShapeAdjust(adjusts[index]);
        }
        return retval;
    }

    /// <summary>
    /// Builds the adjust array and a map from each name to its 1-based position. Entries passed in
    /// keep their positions, names that appear only in the XML are appended, and XML entries
    /// replace the values at the positions of matching names. Example: input adj1, adj2 and XML
    /// adj2, adj3 give length 3, with adj2 replaced and adj3 added.
    /// </summary>
    internal static Spire.Presentation.ShapeAdjust[] ReadAdjusts(ElementNode node, Spire.Presentation.ShapeAdjust[] adjusts, out System.Collections.IDictionary indexByName)
    {
        Spire.Presentation.ShapeAdjust[] retval;
        int stringId = 5;
        string ns = Spire.Presentation.Collections.TextLineFormatCollection.b("", stringId);
        ElementNode list = node.dcg(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringId), ns);
        indexByName = new System.Collections.Hashtable();
        // When the list element is absent, an empty array and an empty map are returned, even if
        // adjusts were passed in.
        if (list == null)
            return new Spire.Presentation.ShapeAdjust[0];

        ElementNode[] nodes = list.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringId), ns);
        int count = 0;
        if (adjusts != null)
        {
            for (count = 0; count < adjusts.Length; count++)
            {
                // Positions are stored 1-based (count + 1), so after this loop count equals
                // adjusts.Length and is ready for appending.
                indexByName[adjusts[count].bzr] = count + 1;
            }

            for (int index = 0; index < nodes.Length; index++)
            {
                ElementNode av = nodes[index];
                string name = av.GetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringId), "");
                // A name that already has a position keeps it, so it is not appended a second
                // time.
                if (indexByName.Contains(name))
                    continue;

                indexByName[name] = ++count;
            }

            retval = new Spire.Presentation.ShapeAdjust[count];
            for (int index = 0; index < adjusts.Length; index++)
            {
                // Entries passed in are copied, so the returned array does not share ShapeAdjust
                // instances with the input; slots past adjusts.Length are filled by the loop
                // below.
                retval[index] = new Spire.Presentation.ShapeAdjust(adjusts[index]);
            }
        }
        else
        {
            // Without a base array, every node gets the next position. A repeated name keeps its
            // later position and leaves its earlier slot null.
            retval = new Spire.Presentation.ShapeAdjust[nodes.Length];
            for (int index = 0; index < nodes.Length; index++)
            {
                ElementNode av = nodes[index];
                string name = av.GetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringId), "");
                indexByName[name] = ++count;
            }
        }

        // A second pass fills each slot from its node; when names repeat, the last node with that
        // name wins.
        for (int index = 0; index < nodes.Length; index++)
        {
            ElementNode av = nodes[index];
            string name = av.GetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringId), "");
            retval[(int)indexByName[name] - 1] = new Spire.Presentation.ShapeAdjust(name, av.dcg(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringId), "", Spire.Presentation.Collections.TextLineFormatCollection.b("", stringId)));
        }
        return retval;
    }

    /// <summary>
    /// When there are no adjusts, the call below runs with the same name and namespace and the
    /// method returns without writing items. Otherwise the list element is obtained, emptied and
    /// rewritten. Entries with bzx set are skipped. Each value is written after a prefix in
    /// XmlConvert's culture-invariant form.
    /// </summary>
    internal static void WriteAdjusts(ElementNode node, Spire.Presentation.ShapeAdjust[] adjusts)
    {
        int stringId = 10;
        string ns = Spire.Presentation.Collections.TextLineFormatCollection.b("", stringId);
        if (adjusts == null || adjusts.Length == 0)
        {
            node.__nd4735e3a265e16eee03f5971(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringId), ns);
            return;
        }

        ElementNode list = node.__nef2d127de37b942baad06145(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringId), ns);
        list.RemoveAll();
        for (int index = 0; index < adjusts.Length; index++)
        {
            Spire.Presentation.ShapeAdjust av = adjusts[index];
            if (av.bzx)
                continue;

            ElementNode item = list.dch(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringId), ns);
            item.dch(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringId), "", av.bzr);
            item.dch(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringId), "", Spire.Presentation.Collections.TextLineFormatCollection.b("", stringId) + System.Xml.XmlConvert.ToString(av.RawValue));
        }
    }

    /// <summary>
    /// Returns null when the container element is absent; otherwise returns one CellItem per child
    /// element, in document order. Which branch reads the attributes depends on the child's
    /// LocalName, and flag is true for the branch whose name does not match.
    /// </summary>
    internal static CellItem[] ReadGuides(ElementNode node, System.Collections.IDictionary names, System.Collections.ArrayList list)
    {
        string ns = Spire.Presentation.Collections.TextLineFormatCollection.b("", 4);
        ElementNode container = node.dcg(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), ns);
        if (container == null)
            return null;

        ElementNode[] guideList = container.dch(ElementNames, ns);
        CellItem[] cells = new CellItem[guideList.Length];
        for (int i = 0; i < guideList.Length; i++)
        {
            ElementNode geometry = guideList[i];
            ElementNode position = geometry.dcg(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), ns);
            string positionX = position.GetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), "");
            string positionY = position.GetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), "");
            bool flag;
            string first;
            string second;
            string third;
            string fourth;
            string fifth;
            string sixth;
            if (geometry.LocalName != Spire.Presentation.Collections.TextLineFormatCollection.b("", 4))
            {
                flag = true;
                first = geometry.GetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), "");
                second = geometry.GetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), "");
                third = geometry.GetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), "");
                fourth = geometry.GetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), "");
                fifth = geometry.GetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), "");
                sixth = geometry.GetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), "");
            }
            else
            {
                flag = false;
                first = geometry.GetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), "");
                second = geometry.GetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), "");
                third = geometry.GetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), "");
                fourth = geometry.GetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), "");
                fifth = geometry.GetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), "");
                sixth = geometry.GetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), "");
            }

            // The values are passed to CellItem in the order first, third, fifth, second, fourth,
            // sixth, not in the order they were read, so keep this order if the attribute reads
            // change.
            cells[i] = new CellItem(flag, first, third, fifth, second, fourth, sixth, positionX, positionY, names, list);
        }

        return cells;
    }
}
