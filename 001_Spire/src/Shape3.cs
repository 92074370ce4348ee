/*
 * Holds per-axis numbers for a shape and drives its layout through repeated fitting passes; the
 * recursion runs over the shapes returned by ᜧ(). Refresh clears layout state across the subtree
 * and simulates every descendant before its ancestors. It then runs Simulate on this shape, which
 * repeats AdjustToFit, a chain of checks on the attached sprὺ engine where each failed check is
 * followed by an engine step and a subtree refresh. Numbers live in dictionaries: limits caps
 * magnitudes, baseValues and values hold stored numbers, and pending stages scaled numbers from
 * AnimateProperty until ClearPending commits them through SetTarget. ComputeValue resolves an axis
 * through dependency relations on other shapes, then this shape's values, then values inherited
 * through Clone(), then State() fallbacks. ResetValues must run before baseValues, limits or
 * pending are read, because the constructor leaves them null.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Collections;

internal class Shape3 : Node2
    {
        #region Constructors
        /// <summary>
        /// Registers the new shape in the list returned by presentation.ᜄ(). The constructor
        /// creates values, children and dependencies, but baseValues, limits and pending stay null
        /// until ResetValues runs.
        /// </summary>
        public Shape3(Shape3 parent, PresentationDocument presentationContainer, Node2 shape) : base(parent, presentationContainer.ᜀ(shape))
        {
            parentShape = shape;
            presentation = presentationContainer;
            state = new ShapeState(this);
            this.presentation.ᜄ().Add(this);
            values = new Dictionary<Axis, double>();
            children = new List<Shape3>();
            dependencies = new Dictionary<Axis, List<sprẓ>>();
        }
        #endregion
        #region Methods
        /// <summary>
        /// Replaces every per-axis dictionary except dependencies, so dependency relations survive
        /// a reset. It also restarts the shared pass counter used by Simulate and recurses through
        /// ᜧ(), which resets the whole subtree.
        /// </summary>
        public void ResetValues()
        {
            iterationCount = 0;
            baseValues = new Dictionary<Axis, double>();
            values = new Dictionary<Axis, double>();
            pending = new Dictionary<Axis, double>();
            limits = new Dictionary<Axis, double>();
            State().ᜏ();

            foreach (Shape3 shape in this.ᜧ())
            {
                shape.ResetValues();
            }
        }
        #endregion
        #region Fields
        /// <summary>
        /// Returns base.ᜀ() cast to Shape3. Root and ComputeValue treat a non-null result as the
        /// next shape upward, and the cast throws if that result is a Node2 that is not a Shape3.
        /// </summary>
        public Shape3 Clone()
        {
            return (Shape3)base.ᜀ();
        }
        /// <summary>
        /// Returns the shape argument given to the constructor, not the Shape3 parent argument.
        /// </summary>
        public Node2 Parent()
        {
            return parentShape;
        }
        public bpj Layout()
        {
            // Creates the bpj on first use, so callers never see null here.
            return layout ?? (layout = new bpj());
        }
        private bpj layout;

        private Node2 parentShape;
        public PresentationDocument Presentation()
        {
            return presentation;
        }
        private PresentationDocument presentation;
        public ShapeState State()
        {
            return state;
        }
        private ShapeState state;

        /// <summary>
        /// Gets the topmost shape of the tree that contains this shape.
        /// </summary>
        public Shape3 Root()
        {
            // Follows Clone() until it yields null and returns the last non-null shape. A shape
            // whose Clone() is null is its own root.
            Shape3 result = this;
            while (result.Clone() != null)
            {
                result = result.Clone();
            }

            return result;
        }

        /// <summary>
        /// AddDependency appends shapes to this list on the owner of a relation. The list starts
        /// empty.
        /// </summary>
        public List<Shape3> Children()
        {
            return children;
        }
        private List<Shape3> children;
        public sprὺ LayoutEngine()
        {
            return layoutEngine;
        }
        public void SetLayoutEngine(sprὺ value)
        {
            layoutEngine = value;
        }
        private sprὺ layoutEngine;
        public ShapeStyle Style()
        {
            return style;
        }
        public void SetStyle(ShapeStyle value)
        {
            style = value;
        }
        private ShapeStyle style;

        public ShapeGeometry Geometry()
        {
            return geometry;
        }
        public void SetGeometry(ShapeGeometry value)
        {
            geometry = value;
        }
        private ShapeGeometry geometry;
        /// <summary>
        /// Holds numbers set through StoreLargerValue, each clamped by limits. ComputeProperty and
        /// ComputeValue check this dictionary first.
        /// </summary>
        private Dictionary<Axis, double> values;

        /// <summary>
        /// Holds numbers set through SetBaseValue, also clamped by limits. ComputeProperty reads
        /// them when values has no entry.
        /// </summary>
        private Dictionary<Axis, double> baseValues;

        /// <summary>
        /// Holds per-axis caps. The first number stored for an axis becomes its cap, and later
        /// numbers replace the cap only when their magnitude is smaller, unless StoreValue forces
        /// the replacement.
        /// </summary>
        private Dictionary<Axis, double> limits;

        /// <summary>
        /// Stages scaled numbers from AnimateProperty. ClearPending later commits them through
        /// SetTarget.
        /// </summary>
        private Dictionary<Axis, double> pending;

        /// <summary>
        /// Holds the relations through which ComputeValue derives an axis from another shape.
        /// </summary>
        private Dictionary<Axis, List<sprẓ>> dependencies;

        /// <summary>
        /// Counts Simulate passes. ResetValues is the only place it is zeroed, so the cap of 50 is
        /// shared across every Simulate call until the next reset.
        /// </summary>
        private double iterationCount;

        #endregion
        #region Update shape position/size

        /// <summary>
        /// Repeats the fitting of this shape until it succeeds or the pass limit is reached.
        /// </summary>
        public void Simulate()
        {
            bool done = AdjustToFit();
            // Keeps retrying, with a subtree refresh before each retry, until AdjustToFit reports
            // success or the shared counter reaches 50.
            while (!done && iterationCount < 50)
            {
                RefreshDescendants();
                done = AdjustToFit();
                iterationCount++;
            }
        }

        /// <summary>
        /// Moves child shapes by the offsets of the layout engine, keeping them inside the slide.
        /// </summary>
        public void ApplyLayout()
        {
            // Moves every direct shape before recursing, so each child has its final offset before
            // its own shapes are processed.
            foreach (Shape3 childShape in this.ᜧ())
            {
                Point2D offset = layoutEngine.ᜄ(childShape);
                // A zero offset skips both the clamp and the state update.
                if (offset.ᜂ() != 0 || offset.ᜃ() != 0)
                {
                    // The clamped offset is written to two State() entries, ᜂ and ᜁ, with the same
                    // x and y.
                    offset = childShape.ClampOffset(offset);
                    childShape.State().ᜂ(offset.ᜂ(), offset.ᜃ());
                    childShape.State().ᜁ(offset.ᜂ(), offset.ᜃ());
                }
            }

            foreach (Shape3 childShape in this.ᜧ())
            {
                childShape.ApplyLayout();
            }
        }

        public void Arrange()
        {
            // For each style selection whose ᜄ() is Axis.ᜈ, every selected shape is given the
            // smallest ᜅ value among the selected TextShape shapes. For example, readings of 12,
            // NaN and 10 give 10 to all selected shapes, including those that are not text.
            if (Style() != null)
            {
                foreach (Selection2 selection in Style().ᜂ())
                {
                    if (selection.ᜄ() != Axis.ᜈ)
                        continue;

                    List<Shape3> shapes = selection.ᜀ(this);
                    double minValue = double.NaN;
                    foreach (Shape3 shape in shapes)
                    {
                        TextShape textShape = shape.LayoutEngine() as TextShape;
                        if (textShape == null)
                            continue;
                        double value = textShape.ᜅ(shape);
                        if (double.IsNaN(value))
                            continue;
                        if (double.IsNaN(minValue) || minValue > value)
                        {
                            minValue = value;
                        }
                    }

                    if (double.IsNaN(minValue))
                        continue;

                    foreach (Shape3 shape in shapes)
                    {
                        shape.SetTarget(Axis.ᜈ, minValue);
                    }
                }
            }

            // The engine pass runs only after this shape's selection targets are set, and before
            // any shape below it is arranged.
            layoutEngine.ᜆ(this);
            foreach (Shape3 childShape in this.ᜧ())
            {
                childShape.Arrange();
            }
        }

        public void ClearLayouts()
        {
            // Pre-order: this shape's state is cleared before the state of any shape below it.
            State().ᜆ();
            foreach (Shape3 childShape in this.ᜧ())
            {
                childShape.ClearLayouts();
            }
        }

        /// <summary>
        /// Recursively updating bounds of shape.
        /// </summary>
        public void Refresh()
        {
            // Descendants are fitted first, so Simulate on this shape starts from their updated
            // sizes.
            RefreshDescendants();
            Simulate();
        }
        /// <summary>
        /// Update bounds of shape
        /// </summary>
        private void RefreshDescendants()
        {
            // Clears the layout state of the whole subtree, including this shape. This shape
            // itself is not simulated here.
            ClearLayouts();
            Stack<Shape3> todoStack = new Stack<Shape3>();
            // The stack is filled in pre-order. Popping reverses that order, so each shape runs
            // Simulate before its ancestors. For a tree A → (B → D, C), the push order is B, D, C
            // and the pops simulate C, D, B.
            this.CollectDepthFirst(todoStack);

            while (todoStack.Count > 0)
            {
                todoStack.Pop().Simulate();
            }
        }

        private bool AdjustToFit()
        {
            // Each failed check below is followed by an engine step and a refresh of the subtree,
            // so later checks see updated descendant sizes.
            layoutEngine.ᜍ(this);

            if (!layoutEngine.ᜏ(this))
            {
                layoutEngine.ᜈ(this);
                this.RefreshDescendants();
            }

            // Unlike the single retries around it, this check repeats with no pass limit until the
            // engine reports success.
            while (!layoutEngine.ᜎ(this))
            {
                layoutEngine.ᜈ(this);
                this.RefreshDescendants();
            }

            if (!layoutEngine.ᜌ(this))
            {
                layoutEngine.ᜈ(this);
                this.RefreshDescendants();
            }

            // Rescales image shapes. A shape whose State().ᜑ() is false has State().ᜃ(false) set
            // and is skipped.
            foreach (Shape3 shape in this.ᜧ())
            {
                ImageShape imageShape = shape.LayoutEngine() as ImageShape;
                if (imageShape == null)
                    continue;

                if (!shape.State().ᜑ())
                {
                    shape.State().ᜃ(false);
                    continue;
                }

                double imageSize = imageShape.ᜃ(shape);
                Point2D size = shape.kvb();
                // Ratio of the image measure to the shape's kvb().ᜃ(). For example, 300 / 200
                // gives 1.5.
                double scaleFactor = imageSize / size.ᜃ();
                if (shape.State().wyg())
                {
                    // The stored factor is clamped by the ᜐ limit, then read back through
                    // ComputeProperty, which prefers values, so the state receives the clamped
                    // number.
                    shape.StoreLargerValue(Axis.ᜐ, scaleFactor);
                    shape.State().ᜆ(shape.ComputeProperty(Axis.ᜐ));
                }
            }

            if (!layoutEngine.ᜏ(this))
            {
                layoutEngine.ᜈ(this);
                this.RefreshDescendants();
            }

            // ᜈ serves here both as a step and as a check, so a false result refreshes the subtree
            // without a further step.
            if (!layoutEngine.ᜈ(this))
            {
                this.RefreshDescendants();
            }

            bool fitted = layoutEngine.ᜀ(this);
            // The compound &= evaluates ᜈ even when ᜀ has already failed. ᜇ decides the result
            // only when both of them succeed.
            fitted &= layoutEngine.ᜈ(this);
            if (!fitted)
            {
                return fitted;
            }

            fitted = layoutEngine.ᜇ(this);
            return fitted;
        }

        public override void ApplyName(string source)
        {
        }
        public override void Accept(EntryCollection canvas)
        {
            // Records an entry from each layout item to this shape, then an entry from this shape
            // to each shape in ᜧ(). Each entry comes before the entries of the shape's own
            // subtree.
            foreach (Node2 item in Layout())
            {
                canvas.CreateEntry(CollectionOwner.ᜁ, item.ᜡ(), ᜡ(), presentation.ᜏ().ᜂ().ᜈ());
            }

            foreach (Node2 s in ᜧ())
            {
                canvas.CreateEntry(CollectionOwner.ᜂ, ᜡ(), s.ᜡ(), presentation.ᜏ().ᜂ().ᜈ());
                s.Accept(canvas);
            }
        }
        #endregion
        #region UpdatedDimension
        public double GetBaseValue(Axis direction)
        {
            // Returns 0 for an axis with no base value, which cannot be told apart from a stored
            // zero. HasBaseValue tells them apart.
            return !baseValues.ContainsKey(direction) ? 0 : baseValues[direction];
        }

        public void SetCurrentValue(Axis A_0, double A_1)
        {
            // Narrows the cap to the smaller magnitude, then stores the base value under that cap.
            // For example, with a cap of 10, storing 4 makes the cap 4.
            if (!limits.ContainsKey(A_0))
            {
                limits.Add(A_0, A_1);
            }
            else if (System.Math.Abs(limits[A_0]) > System.Math.Abs(A_1))
            {
                limits[A_0] = A_1;
            }

            this.SetBaseValue(A_0, A_1);
        }

        public void SetBaseValue(Axis A_0, double A_1)
        {
            // A value whose magnitude exceeds the cap is replaced by the cap itself, sign
            // included. With a cap of 10, both 15 and -15 are stored as 10.
            if (limits.ContainsKey(A_0) && System.Math.Abs(limits[A_0]) < System.Math.Abs(A_1))
                A_1 = limits[A_0];
            baseValues[A_0] = A_1;
        }

        public bool HasBaseValue(Axis A_0)
        {
            return baseValues.ContainsKey(A_0);
        }

        /// <summary>
        /// Scale in different direction
        /// </summary>
        public void ApplyStep(double scaleFactor, params Axis[] A_1)
        {
            Axis[] directions = A_1;
            // Scales each listed axis in turn, and each axis recurses through the subtree on its
            // own.
            for (int i = 0; i < directions.Length; i++)
            {
                Axis direction = directions[i];
                AnimateProperty(scaleFactor, direction);
            }
        }

        public void AnimateProperty(double factor, Axis axis)
        {
            // Only shrinking factors act. A factor of 1 or more leaves this shape and all shapes
            // below it unchanged.
            if (factor >= 1)
            {
                return;
            }

            FillInfo fill = this.LayoutEngine().ᜉ() as FillInfo;
            // The filled branch applies only when the engine's ᜉ() is a FillInfo and spr⃕.ᜁ
            // accepts the axis.
            bool isFilled = fill != null && spr⃕.ᜁ(axis);

            if (isFilled)
            {
                // A nonzero fill ratio scales both Width and ᜐ together, whichever axis was
                // requested.
                if (fill.ᜀ() != 0)
                {
                    this.SetPending(Axis.Width, this.ComputeProperty(Axis.Width) * factor);
                    this.SetPending(Axis.ᜐ, this.ComputeProperty(Axis.ᜐ) * factor);
                }
                else
                {
                    // Raises the current measure to the State() floor before scaling. For example,
                    // a measure of 80, a floor of 100 and a factor of 0.9 stage 90.
                    double limit = axis == Axis.Width ? State().ᜮ() : State().wyc();
                    double value = this.ComputeProperty(axis);
                    if (value < limit)
                    {
                        value = limit;
                    }
                    this.SetPending(axis, value * factor);
                }
            }
            else
            {
                double value;
                // Width and ᜐ use stored values only when the paired axis, ᝀ or ContentHeight,
                // also has a base value. That paired axis is then scaled by the same factor.
                // Otherwise the State() measure is scaled.
                if (axis == Axis.Width)
                {
                    if (this.HasBaseValue(Axis.Width) && this.HasBaseValue(Axis.ᝀ))
                    {
                        value = this.ComputeProperty(axis);
                        this.SetPending(Axis.ᝀ, this.ComputeProperty(Axis.ᝀ) * factor);
                    }
                    else
                    {
                        value = State().wyb();
                    }
                }
                else if (axis == Axis.ᜐ)
                {
                    if (this.HasBaseValue(Axis.ᜐ) && this.HasBaseValue(Axis.ContentHeight))
                    {
                        value = this.ComputeProperty(axis);
                        this.SetPending(Axis.ContentHeight, this.ComputeProperty(Axis.ContentHeight) * factor);
                    }
                    else
                    {
                        value = State().ᜩ();
                    }
                }
                else
                {
                    value = this.ComputeProperty(axis);
                }
                this.SetPending(axis, value * factor);
            }

            // Chooses each child's factor from the parent's branch: a plain recursion, both axes
            // for a fill ratio, or the same axis when the child engine's ᜅ() is true.
            foreach (Shape3 childShape in this.ᜧ())
            {
                if (!isFilled)
                {
                    childShape.AnimateProperty(factor, axis);
                    continue;
                }

                if (fill.ᜀ() != 0)
                {
                    childShape.AnimateProperty(factor, Axis.Width);
                    childShape.AnimateProperty(factor, Axis.ᜐ);
                    continue;
                }

                if (childShape.LayoutEngine().ᜅ())
                {
                    childShape.AnimateProperty(factor, axis);
                    continue;
                }

                // A nonzero State() ratio softens the factor. For example, a factor of 0.8 with a
                // ratio of 0.6 gives 0.8 × (1 − 0.4/4) = 0.72.
                if (axis == Axis.Width && State().ᜀ(Dimension.ᜍ) != 0)
                {
                    double ratio = State().ᜀ(Dimension.ᜍ);
                    childShape.AnimateProperty(factor * (1 - (1 - ratio) / 4), axis);
                    continue;
                }

                if (axis == Axis.ᜐ && State().ᜀ(Dimension.ᜎ) != 0)
                {
                    double ratio = State().ᜀ(Dimension.ᜎ);
                    childShape.AnimateProperty(factor * (1 - (1 - ratio) / 4), axis);
                    continue;
                }

                // Otherwise the child shrinks only if it exceeds the room left. For example, a
                // State() measure of 200 × 0.8 and a pending value of 150 leave 150. A 300 child
                // gets max(0.8, 0.5) = 0.8, a 160 child gets 0.9375, and a 120 child is untouched.
                double maxAvailableSpace;
                double currentSpace;
                if (axis == Axis.Width)
                {
                    maxAvailableSpace = System.Math.Min(State().ᜨ() * factor, this.pending[Axis.Width]);
                    currentSpace = childShape.State().wyb();
                }
                else
                {
                    maxAvailableSpace = System.Math.Min(State().ᜊ() * factor, this.pending[Axis.ᜐ]);
                    currentSpace = childShape.State().ᜩ();
                }

                // A child measure of 0 yields infinity or NaN here, which fails the < 1 test, so
                // that child is left unchanged.
                double spaceFactor = maxAvailableSpace / currentSpace;
                if (spaceFactor < 1)
                {
                    childShape.AnimateProperty(System.Math.Max(factor, spaceFactor), axis);
                }
            }
        }

        public void ClearPending()
        {
            // Commits post-order: descendants first. SetTarget writes only limits and values, so
            // enumerating pending while committing is safe from modification, and pending is
            // emptied afterwards.
            foreach (Shape3 childShape in this.ᜧ())
            {
                childShape.ClearPending();
            }

            foreach (Axis key in pending.Keys)
            {
                SetTarget(key, pending[key]);
            }
            pending.Clear();
        }

        public void StoreLargerValue(Axis A_0, double A_1)
        {
            // Despite the name, the value is clamped down to the cap's magnitude, exactly as in
            // SetBaseValue.
            if (limits.ContainsKey(A_0) && System.Math.Abs(limits[A_0]) < System.Math.Abs(A_1))
                A_1 = limits[A_0];
            values[A_0] = A_1;

            // Changes to TextScale or TextSpacing also trigger State().ᜪ().
            if (A_0 == Axis.TextScale || A_0 == Axis.TextSpacing)
            {
                State().ᜪ();
            }
        }

        public void SetTarget(Axis A_0, double A_1)
        {
            StoreValue(A_0, A_1, false);
        }

        public void StoreValue(Axis A_0, double A_1, bool A_2)
        {
            // With A_2 true, the cap is overwritten even when it grows. Otherwise it only narrows.
            // The value is then stored under the resulting cap.
            if (!limits.ContainsKey(A_0))
            {
                limits.Add(A_0, A_1);
            }
            else if (A_2 || System.Math.Abs(limits[A_0]) > System.Math.Abs(A_1))
            {
                limits[A_0] = A_1;
            }

            StoreLargerValue(A_0, A_1);
        }

        private void SetPending(Axis A_0, double A_1)
        {
            if (!this.pending.ContainsKey(A_0))
                this.pending.Add(A_0, A_1);
            else
                this.pending[A_0] = A_1;
        }

        /// <summary>
        /// Gets maximum value of specified direction.<para/>
        /// </summary>
        /// <returns>Maximum value</returns>
        public double GetCurrentValueOrMax(Axis A_0)
        {
            // An axis without a cap reports double.MaxValue, meaning unbounded.
            return !this.limits.ContainsKey(A_0) ? double.MaxValue : this.limits[A_0];
        }

        public double ComputeProperty(Axis A_0)
        {
            // Lookup order is values, then baseValues, then measures from State().
            if (this.values.ContainsKey(A_0))
            {
                return values[A_0];
            }
            if (this.baseValues.ContainsKey(A_0))
            {
                return baseValues[A_0];
            }

            // For axes that spr⃕.ᜁ accepts, a zero State() measure falls back to the Clone()
            // shape's derived value when that shape's engine is a TableShape, and to 0 otherwise.
            if (spr⃕.ᜁ(A_0))
            {
                if (A_0 == Axis.Width && State().wyb() != 0)
                {
                    return State().wyb();
                }
                if (A_0 == Axis.ᜐ && State().ᜩ() != 0)
                {
                    return State().ᜩ();
                }
                if (Clone().LayoutEngine() is TableShape)
                {
                    return Clone().ComputeDerived(A_0);
                }
                return 0d;
            }

            // Positions are derived from a State() origin and measure. For example, an origin of
            // 100 and a measure of 40 give Left 100, ᜉ 120 and Right 140.
            switch (A_0)
            {
                case Axis.ᜉ:
                    return State().ᜀ(Dimension.ᜀ) + State().wyb() / 2;

                case Axis.ᜋ:
                    return State().ᜀ(Dimension.ᜁ) + State().ᜩ() / 2;

                case Axis.ᜂ:
                    return State().ᜀ(Dimension.ᜁ) + State().ᜩ();

                case Axis.Left:
                    return State().ᜀ(Dimension.ᜀ);

                case Axis.Right:
                    return State().ᜀ(Dimension.ᜀ) + State().wyb();

                case Axis.ᜡ:
                    return State().ᜀ(Dimension.ᜁ);

                default:
                    return 0d;
            }
        }
        public double ComputeDerived(Axis A_0)
        {
            var fill = layoutEngine.ᜉ() as FillInfo;

            // Without a nonzero fill ratio, or for axes that spr⃕.ᜁ rejects, this matches
            // ComputeProperty. Otherwise both stored measures go through spr⃕.ᜀ with the ratio,
            // and the range's ᜂ is returned for Width and its ᜀ for every other axis.
            if (fill == null || fill.ᜀ() == 0 || !spr⃕.ᜁ(A_0))
            {
                return this.ComputeProperty(A_0);
            }

            Range2 frame = spr⃕.ᜀ(fill.ᜀ(), this.ComputeProperty(Axis.Width), this.ComputeProperty(Axis.ᜐ));
            return A_0 == Axis.Width ? frame.ᜂ() : frame.ᜀ();
        }

        public double ComputeAggregated(Axis A_0)
        {
            double result = double.NaN;
            // Returns the ᜅ of the first geometry item whose axis matches and whose kind is
            // sprⱸ.ᜃ, or NaN when there is none or no geometry.
            if (geometry == null)
            {
                return result;
            }
            foreach (sprₓ item in geometry.ᜃ())
            {
                if (item.ᜂ() == A_0 && item.ᜄ() == sprⱸ.ᜃ)
                {
                    return item.ᜅ();
                }
            }
            return result;
        }

        public double MeasureWith(Selection2 entrance)
        {
            // Starts from the selection's own ᜆ and lowers it to the smallest matching geometry
            // item below it.
            double min = entrance.ᜆ();
            if (geometry != null)
            {
                foreach (sprₓ material in geometry.ᜀ())
                {
                    // The entrance.ᜃ() test does not depend on the item, so when it equals sprⱸ.ᜃ
                    // the result is entrance.ᜆ().
                    if (material.ᜂ() == entrance.ᜄ() &&
                        material.ᜄ() == entrance.ᜊ() &&
                        material.ᜆ() == entrance.ᜉ() &&
                        entrance.ᜃ() != sprⱸ.ᜃ &&
                        material.ᜃ() < min)
                    {
                        min = material.ᜃ();
                    }
                }
            }
            return min;
        }
        #endregion
        public void ApplyDelta(Axis A_0, double A_1)
        {
            // Shapes below are scaled before this shape. A direct value is scaled by A_1 from the
            // effective value, and an axis with neither a value nor a relation is left alone.
            foreach (Shape3 childShape in this.ᜧ())
            {
                childShape.ApplyDelta(A_0, A_1);
            }

            if (values.ContainsKey(A_0))
            {
                StoreLargerValue(A_0, GetEffectiveValue(A_0) * A_1);
                return;
            }
            if (!dependencies.ContainsKey(A_0))
            {
                return;
            }
            switch (A_0)
            {
                case Axis.ᜉ:
                case Axis.ᜋ:
                case Axis.ᜂ:
                case Axis.Right:
                    // For these position axes, every relation whose owner holds a value for the
                    // related axis scales again, each time from the effective value at that
                    // moment. Two such relations with A_1 = 2 therefore apply the scaling twice.
                    foreach (sprẓ relation in this.dependencies[A_0])
                    {
                        if (relation.Owner().values.ContainsKey(relation.Color()))
                        {
                            StoreLargerValue(A_0, GetEffectiveValue(A_0) * A_1);
                        }
                    }
                    break;
                default:
                    StoreLargerValue(A_0, GetEffectiveValue(A_0) * A_1);
                    break;
            }
        }
        public void AddDependency(Axis direction, sprẓ relation)
        {
            List<sprẓ> relations;

            // When the owner is another shape and IsSamePresentation returns false, this shape is
            // appended to the owner's children list. Repeated calls append it again.
            if (relation.Owner() != this &&
                !IsSamePresentation(relation.Owner().Presentation(), this.Presentation()))
            {
                relation.Owner().children.Add(this);
            }

            // Relations accumulate in call order. ComputeValue uses the first relation that is
            // neither Offset nor ᜀ.
            if (this.dependencies.ContainsKey(direction))
            {
                this.dependencies[direction].Add(relation);
            }
            else
            {
                relations = new List<sprẓ>();
                relations.Add(relation);
                this.dependencies.Add(direction, relations);
            }
        }
        #region Unified methods for local variable

        public double GetRotation(Axis A_0)
        {
            // Scales the effective value by 127 / 360. For example, 90 gives 31.75.
            return GetEffectiveValue(A_0) / 360 * 127;
        }

        public double GetEffectiveValue(Axis A_0)
        {
            return ComputeValue(A_0, true);
        }

        public bool HasActiveValue(Axis A_0)
        {
            // True only when the axis has a relation or a value, and the value computed without
            // inheritance is nonzero.
            if (HasValueOrTarget(A_0))
                return ComputeValue(A_0, false) != 0;

            return false;
        }

        public double ComputeValue(Axis A_0, bool A_1)
        {
            // The first relation whose related axis is neither Offset nor ᜀ decides the result. If
            // every relation is skipped, control falls through to the State() fallbacks below
            // without reading values or the Clone() shape.
            if (this.dependencies.ContainsKey(A_0))
            {
                foreach (sprẓ relation in this.dependencies[A_0])
                {
                    // A skipped relation still returns the stored value when it is the only
                    // relation for the axis.
                    if (relation.Color() == Axis.Offset || relation.Color() == Axis.ᜀ)
                    {
                        if (this.dependencies[A_0].Count == 1 && this.values.ContainsKey(A_0))
                        {
                            return this.values[A_0];
                        }
                        continue;
                    }

                    Shape3 owner = relation.Owner();
                    // Scales the owner's value for the related axis by the relation's Position().
                    double value = owner.ComputeValue(relation.Color(), A_1) * relation.Position();
                    var parent = owner.LayoutEngine().ᜉ() as FillInfo;
                    // When the owner has a nonzero fill ratio, a Width value is capped at the
                    // related height times the ratio, and a ᜐ value at the related width divided
                    // by it. For example, a width of 200, a height of 100 and a ratio of 1.5 give
                    // 150.
                    if (parent != null && parent.ᜀ() != 0)
                    {
                        if (relation.Color() == Axis.Width)
                        {
                            // When the owner has ᜐ relations but none pointing to its own Width,
                            // this stays 0 and no cap applies.
                            double relatedHeight = 0;
                            if (owner.dependencies.ContainsKey(Axis.ᜐ))
                            {
                                foreach (sprẓ parallelRelation in owner.dependencies[Axis.ᜐ])
                                {
                                    if (parallelRelation.Color() == Axis.Width &&
                                        parallelRelation.Owner() == owner)
                                    {
                                        relatedHeight = value * parallelRelation.Position();
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                relatedHeight = owner.ComputeValue(Axis.ᜐ, false) * relation.Position();
                            }

                            if (relatedHeight != 0)
                            {
                                double scaledWidth = relatedHeight * parent.ᜀ();
                                if (scaledWidth < value)
                                {
                                    value = scaledWidth;
                                }
                            }
                        }
                        else if (relation.Color() == Axis.ᜐ)
                        {
                            double relatedWidth = 0;
                            if (owner.dependencies.ContainsKey(Axis.Width))
                            {
                                foreach (sprẓ parallelRelation in owner.dependencies[Axis.Width])
                                {
                                    if (parallelRelation.Color() == Axis.ᜐ &&
                                        parallelRelation.Owner() == owner)
                                    {
                                        relatedWidth = value * parallelRelation.Position();
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                relatedWidth = owner.ComputeValue(Axis.Width, false) * relation.Position();
                            }

                            if (relatedWidth != 0)
                            {
                                double scaledHeight = relatedWidth / parent.ᜀ();
                                if (scaledHeight < value)
                                {
                                    value = scaledHeight;
                                }
                            }
                        }
                    }

                    // A stored value of smaller magnitude overrides the derived one, which keeps
                    // the value at or below the magnitude stored for this axis.
                    if (this.values.ContainsKey(A_0) &&
                        System.Math.Abs(this.values[A_0]) < System.Math.Abs(value))
                    {
                        value = this.values[A_0];
                    }
                    return value;
                }
            }
            else if (this.values.ContainsKey(A_0))
            {
                return this.values[A_0];
            }
            else if (this.Clone() != null && A_1)
            {
                return this.Clone().ComputeValue(A_0, A_1);
            }

            // Fallbacks use half of a State() measure for ᜉ and ᜋ, and an origin plus a measure
            // for ᜂ and Right.
            switch (A_0)
            {
                case Axis.ᜉ:
                    return this.State().ᜧ() / 2;

                case Axis.ᜋ:
                    return this.State().wxz() / 2;

                case Axis.ᜂ:
                    return this.State().ᜌ() + this.State().wxz();

                case Axis.Right:
                    return this.State().ᜐ() + this.State().ᜧ();

                default:
                    return 0d;
            }
        }

        public bool HasValueOrTarget(Axis A_0)
        {
            // An axis counts as set when it has any relation, even one ComputeValue skips.
            if (!this.dependencies.ContainsKey(A_0))
            {
                return this.values.ContainsKey(A_0);
            }
            return true;
        }

        #endregion

        #region Shape Find
        /// <summary>
        /// Recursively find shape that ID equal with id;
        /// </summary>
        public Shape3 FindShape(string _id)
        {
            // Depth-first search over ᜧ(): each shape's layout items are checked before its own
            // descendants. This shape itself is never matched.
            foreach (Shape3 current in ᜧ())
            {
                foreach (Node2 current2 in current.Layout())
                {
                    if (current2.ᜢ() == _id)
                    {
                        return current;
                    }
                }
                var searchResult = current.FindShape(_id);
                if (searchResult != null)
                {
                    return searchResult;
                }
            }

            return null;
        }
        public Shape3 FindDescendant(string value)
        {
            // Depth-first search by Presentation().ᜁ(), returning the first match. This shape
            // itself is excluded.
            foreach (Shape3 current in ᜧ())
            {
                if (current.Presentation().ᜁ() == value)
                {
                    return current;
                }
                var searchResult = current.FindDescendant(value);
                if (searchResult != null)
                    return searchResult;
            }
            return null;
        }
        public Shape3 FindInParent(string name, Node2 shape)
        {
            // Unlike the two finders above, this checks this shape first. A null shape argument
            // skips the Parent() test.
            if (Presentation().ᜁ() == name && (shape == null || Parent() == shape))
            {
                return this;
            }
            foreach (Shape3 childShape in ᜧ())
            {
                var searchResult = childShape.FindInParent(name, shape);
                if (searchResult != null)
                {
                    return searchResult;
                }
            }
            return null;
        }
        #endregion
        #region Misc.
        public override string ToString()
        {
            // Uses the constructor's shape argument for the text, or an empty string when there is
            // none.
            if (parentShape == null)
            {
                return string.Empty;
            }
            return parentShape.ToString();
        }

        private bool IsSamePresentation(PresentationDocument A_0, PresentationDocument A_1)
        {
            // Returns true when the lookup on A_0 with A_1's ᜁ() finds something.
            return A_0.ᜀ((spr្)A_0, A_1.ᜁ()) != null;
        }
        /// <summary>
        /// Recursive store shape tree using depth-first-search into a stack.
        /// </summary>
        private void CollectDepthFirst(Stack<Shape3> A_0)
        {
            // Pre-order: each shape is pushed before its own descendants.
            foreach (Shape3 childShape in this.ᜧ())
            {
                A_0.Push(childShape);
                childShape.CollectDepthFirst(A_0);
            }
        }
        /// <summary>
        /// Recursive store shape tree in depth-first order into a queue.
        /// </summary>
        private void CollectDepthFirst(Queue<Shape3> A_0)
        {
            // Same pre-order as the stack version, but a queue hands the shapes back parents
            // first.
            foreach (Shape3 childShape in this.ᜧ())
            {
                A_0.Enqueue(childShape);
                childShape.CollectDepthFirst(A_0);
            }
        }
        public List<Shape3> FindDescendants(sprⱸ A_0, string A_1, sprᩴ A_2)
        {
            // The result is in visit order and may be empty.
            var shapes = new List<Shape3>();
            CollectShapes(this, A_0, A_1, A_2, shapes);
            return shapes;
        }
        private void CollectShapes(Shape3 A_0, sprⱸ A_1, string A_2, sprᩴ A_3, List<Shape3> A_4)
        {
            // Mode sprⱸ.ᜃ returns only the starting shape, and mode sprⱸ.ᜀ returns nothing.
            if (A_1 == sprⱸ.ᜃ)
            {
                A_4.Add(A_0);
                return;
            }
            if (A_1 == sprⱸ.ᜀ)
            {
                return;
            }

            foreach (Shape3 childShape in A_0.ᜧ())
            {
                // A matching name adds the shape. A non-empty name that does not match never adds
                // it, whatever the A_3 filter says.
                if (A_2 == childShape.Presentation().ᜁ())
                {
                    A_4.Add(childShape);
                }
                else if (string.IsNullOrEmpty(A_2))
                {
                    // With no name, sprᩴ.ᜁ accepts every shape. Otherwise a shape is added when
                    // any of its layout items passes ᜀ with A_3.
                    var flag = A_3 == sprᩴ.ᜁ;
                    if (!flag)
                    {
                        foreach (Node2 item in childShape.Layout())
                        {
                            if (item.ᜀ(item.ᜟ(), A_3))
                            {
                                flag = true;
                            }
                        }
                    }

                    if (flag)
                        A_4.Add(childShape);
                }

                // Only mode sprⱸ.ᜂ descends further; other modes examine a single level.
                if (A_1 == sprⱸ.ᜂ)
                {
                    CollectShapes(childShape, A_1, A_2, A_3, A_4);
                }
            }
        }
        #endregion
        private Point2D ClampOffset(Point2D valueFromParent)
        {
            // Shifts each axis so the shape's span fits the bounds from ᜏ().ᜃ(). For example, a
            // start of 10 and an x offset of −30 reach −20, so x becomes −10 and the start lands
            // at 0.
            double valueOfParent = valueFromParent.ᜂ();
            double valueOfCurrent = valueFromParent.ᜃ();
            Range2 thisEmu = this.Presentation().ᜏ().ᜃ();
            double roundDeltaForCalc = State().ᜭ() + valueFromParent.ᜂ();
            double referenceValueForCalc = roundDeltaForCalc + State().ᜨ();

            // The start test wins, so a span wider than the bounds is aligned to 0 and may still
            // overflow at the far end.
            if (roundDeltaForCalc < 0)
            {
                valueOfParent -= roundDeltaForCalc;
            }
            else if (referenceValueForCalc > thisEmu.ᜂ())
            {
                valueOfParent -= (referenceValueForCalc - thisEmu.ᜂ());
            }

            // The vertical axis repeats the same rule, using State().ᜃ() and ᜊ() and the bounds'
            // ᜀ().
            double top = State().ᜃ() + valueFromParent.ᜃ();
            double bottom = top + State().ᜊ();

            if (top < 0)
            {
                valueOfCurrent -= top;
            }
            else if (bottom > thisEmu.ᜀ())
            {
                valueOfCurrent -= (bottom - thisEmu.ᜀ());
            }

            return new Point2D(valueOfParent, valueOfCurrent);
        }
        #region Presentation XML Serialization
        public MatchResult ResolveKind(PresentationDocument A_0)
        {
            // A missing kind string and any unmatched string both map to MatchResult.ᜄ.
            var typeStr = A_0.ᜀ(sprỷ.ᜇ, this);
            if (typeStr == null)
            {
                return MatchResult.ᜄ;
            }
            if (typeStr == Spire.Presentation.Collections.GradientStopDataCollection.b("", 6))
            {
                return MatchResult.ᜀ;
            }
            if (typeStr == Spire.Presentation.Collections.GradientStopDataCollection.b("", 7))
            {
                return MatchResult.ᜁ;
            }
            if (typeStr == Spire.Presentation.Collections.GradientStopDataCollection.b("", 3))
            {
                return MatchResult.ᜃ;
            }
            if (typeStr == Spire.Presentation.Collections.GradientStopDataCollection.b("", 2))
            {
                return MatchResult.ᜄ;
            }
            return MatchResult.ᜄ;
        }

        public List<Shape3> CollectTextShapes()
        {
            Shape3 curSp;
            List<Shape3> picSPList = new List<Shape3>();
            // Returns the shapes whose engine is not a TextShape. The cast throws if ᜧ() yields a
            // Node2 that is not a Shape3.
            foreach (Node2 item in this.ᜧ())
            {
                curSp = (Shape3)item;

                if (curSp.layoutEngine is TextShape)
                {
                    continue;
                }

                picSPList.Add(curSp);
            }

            return picSPList;
        }

        public bool IsVisible()
        {
            // Visible only with a State() ᜢ present, and with an ImageShape engine or a
            // PictureShape engine whose State() ᜂ is false.
            if (state.ᜢ() == null)
            {
                return false;
            }

            if (!(layoutEngine is ImageShape))
            {
                if (!(layoutEngine is PictureShape) || state.ᜂ())
                {
                    return false;
                }
            }

            // Both State() measures must also be nonzero; either one being 0 makes the shape
            // invisible.
            if (state.wyb() == 0)
            {
                return false;
            }

            return state.ᜩ() != 0;
        }
        #endregion
}
