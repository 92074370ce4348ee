/*
 * Treats a container of child shapes as one group: it loads the children from a ShapeContainer
 * source and keeps them in Shapes. It renders or collects them recursively, passing down its own
 * rotation and flip state. ApplyChildTransform rescales each child from the group's child
 * coordinate space, read through GetFirstLine, into the group's current bounds. Title,
 * description, angle, hidden state, lock flags and border width are kept as keyed records in the
 * dictionary from GetFirstPosition().GetRecords(). Flips are read and written through
 * GetFirstHyperlink. Most accessors fall back to a default when the container or record list is
 * absent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;

    internal class GroupShape2 : ShapeRenderer
    {
        /// <summary>
        /// Child shapes in drawing order; Render, CollectItems and ApplyChildTransform all walk
        /// this list by index or enumeration.
        /// </summary>
        internal WrappedCollection2 Shapes = new WrappedCollection2();
        internal GroupShape2(ItemContainer3 A_0) : base(A_0)
        {
            // Setting Owner links the collection back to this group, so the children can find
            // their parent.
            Shapes.Owner = this;
            Glow = new ParagraphAdapter(this);
        }
        /// <summary>
        /// Builds the group from a container: the children are populated from Source.GetItems()
        /// into Shapes, so Source must be set first.
        /// </summary>
        internal GroupShape2(ItemContainer3 A_0, ShapeContainer A_1) : base(A_0)
        {
            // Replaces the collection made by the field initializer, so Owner is set on the
            // instance the children will actually be added to.
            Shapes = new WrappedCollection2();
            Shapes.Owner = this;
            Glow = new ParagraphAdapter(this);
            Source = A_1;
            ListCollectionBase.PopulateFrom(Source.GetItems(), Document, Shapes, true, false);
            // A view is created only when the base constructor or the population step has not
            // already supplied one.
            if (View == null)
            {
                View = new NamedCollectionView(this);
            }
        }

        /// <summary>
        /// A group reports no parent group here, so code that walks up through GetParentGroup stops
        /// at this shape.
        /// </summary>
        internal override SlideTiming GetParentGroup()
        {
            return null;
        }

        /// <summary>
        /// Every record-based accessor below goes through this cast of Source; a Source that is not
        /// a ShapeContainer throws here.
        /// </summary>
        internal ShapeContainer GetDocument()
        {
            return (ShapeContainer)Source;
        }


        /// <summary>
        /// A group has no style of its own, so this returns null and callers must handle that.
        /// </summary>
        public override IThemeSource GetStyle()
        {
            return null;
        }

        public override FillSource GetGeometry()
        {
            return null;
        }

        /// <summary>
        /// Maps each child's rectangle from the child coordinate space into the group's current
        /// bounds, then recurses into nested groups. The child space is stored as left, top, width
        /// and height on GetFirstLine.
        /// </summary>
        internal virtual void ApplyChildTransform()
        {

            #region    group 
            if (GetShapes().Count == 0)
            {
                return;
            }
            int A_0 = GetDocument().GetFirstLine().GetChildLeft();
            int A_1 = GetDocument().GetFirstLine().GetChildTop();
            int A_3 = GetDocument().GetFirstLine().GetChildWidth();
            int A_6 = GetDocument().GetFirstLine().GetChildHeight();
            // When the child space already equals the group bounds, the mapping is the identity,
            // so only nested groups are visited. This is the state every successful mapping leaves
            // behind, so a repeat call does no work.
            if (A_0 == ReadLeft() && A_1 == ReadTop() && A_3 == ReadWidth() && A_6 == ReadHeight())
            {
                foreach (ShapeRenderer A_18 in GetShapes())
                {
                    GroupShape2 A_19 = A_18 as GroupShape2;
                    if (A_19 != null)
                    {
                        A_19.ApplyChildTransform();
                    }
                }
                return;
            }
            try
            {
                Rectangle A_4 = new Rectangle(A_0, A_1, A_3, A_6);
                Point[] A_5 = new Point[3];
                A_5[0] = new Point(ReadLeft(), ReadTop());
                A_5[1] = new Point(ReadLeft() + ReadWidth(), ReadTop());
                A_5[2] = new Point(ReadLeft(), ReadTop() + ReadHeight());
                // The matrix maps the rectangle's top-left, top-right and bottom-left corners to
                // the three points. Because those points stay axis-aligned, the result is only a
                // scale plus a translation. Example: child space (0,0,1000,1000) and group bounds
                // (100,200,500,250) give x' = 100 + x*0.5 and y' = 200 + y*0.25.
                Matrix A_7 = new Matrix(A_4, A_5);
                for (int A_8 = 0; A_8 < GetShapes().Count; A_8++)
                {
                    ShapeRenderer A_9 = GetShapes().GetItem(A_8);
                    // Scale plus translation keeps rectangles axis-aligned, so two opposite
                    // corners are enough. In the example above, a child at (200,400,400,200) maps
                    // to (200,300) and (400,350), giving width 200 and height 50.
                    Point[] A_10 = new Point[2];
                    A_10[0] = new Point(A_9.ReadLeft(), A_9.ReadTop());
                    A_10[1] = new Point(A_9.ReadLeft() + A_9.ReadWidth(), A_9.ReadTop() + A_9.ReadHeight());
                    Point[] A_11 = A_10;
                    // TransformPoints on integer points rounds the results, so a small error can
                    // build up over repeated scalings.
                    A_7.TransformPoints(A_11);
                    A_9.WriteLeft(A_11[0].X);
                    A_9.WriteTop(A_11[0].Y);
                    A_9.WriteWidth(A_11[1].X - A_11[0].X);
                    A_9.WriteHeight(A_11[1].Y - A_11[0].Y);
                    // A nested group is processed after its own bounds were written, so its
                    // children are mapped into its new bounds.
                    GroupShape2 A_13 = GetShapes().GetItem(A_8) as GroupShape2;
                    if (A_13 != null)
                    {
                        A_13.ApplyChildTransform();
                    }
                }
                // The child space is set to the new group bounds, so the mapped child coordinates
                // and the child space now agree and the next call takes the identity branch.
                GetDocument().GetFirstLine().SetChildLeft(ReadLeft());
                GetDocument().GetFirstLine().SetChildTop(ReadTop());
                GetDocument().GetFirstLine().SetChildWidth(ReadWidth());
                GetDocument().GetFirstLine().SetChildHeight(ReadHeight());
                // Each child is reset only after all bounds are final; this loop is an explicit
                // form of foreach that disposes the enumerator.
                IEnumerator A_24 = GetShapes().GetEnumerator();
                try
                {
                    while (A_24.MoveNext())
                    {
                        ShapeRenderer A_16 = (ShapeRenderer)A_24.Current;
                        A_16.Reset();
                    }
                }
                finally
                {
                    IDisposable A_17 = A_24 as IDisposable;
                    if (A_17 != null)
                    {
                        A_17.Dispose();
                    }
                }
            }

            catch (Exception A_2)
            {
                // Errors while building or applying the matrix are logged and not rethrown, so the
                // caller continues.
                GraphicsUtils.LogException(A_2);
            }
            return;
            #endregion


        }

        /// <summary>
        /// Does nothing at this level; it only passes the call down through nested groups.
        /// </summary>
        internal virtual void NormalizeChildren()
        {
            #region    group 
            foreach (ShapeRenderer A_2 in GetShapes())
            {
                GroupShape2 A_3 = A_2 as GroupShape2;
                if (A_3 != null)
                {
                    A_3.NormalizeChildren();
                }
            }
            return;
            #endregion


        }


        /// <summary>
        /// Renders the group by rendering each child with an extended transform list. A_2 works as
        /// a stack of the groups being rendered and A_3 holds the transforms of the enclosing
        /// groups.
        /// </summary>
        internal override void Render(Image A_0, TransformMatrix A_1, ArrayList A_2, ArrayList A_3, RenderContext2 A_4)
        {
            #region    group 
            // Empty or hidden groups render nothing and register no layer.
            if (GetShapes().Count == 0)
            {
                return;
            }
            if (GetHidden())
            {
                return;
            }
            bool A_6 = false;
            PrepareRender();
            int A_12 = A_4.Layers.Register(this, A_2);
            BeginLayer(A_12, ref A_4.Layers, out A_6);
            // If BeginLayer reports false, the method returns before pushing onto A_2, so the
            // stack stays balanced.
            if (!A_6)
            {
                return;
            }
            A_2.Add(this);
            // A copy is extended so this group's segment reaches only its own descendants, not
            // siblings that share the caller's list.
            ArrayList A_7 = new ArrayList(A_3);
            float A_8 = GetCenterX() + GetRotatedWidth() / 2f;
            float A_9 = GetCenterY() + GetRotatedHeight() / 2f;
            int A_10 = GetAngle();
            // When exactly one of the two flip flags is set, the group is mirrored on a single
            // axis, which reverses the sense of rotation, so the angle's sign is inverted. With
            // both or neither set, the angle is used as stored.
            if (IsLoaded() != IsVisible())
            {
                A_10 = -A_10;
            }
            // Coordinates and angle are truncated to int, so fractional centre positions are
            // dropped.
            A_7.Add(new PathSegment((int)A_8, (int)A_9, (int)A_10, IsLoaded(), IsVisible()));
            for (int A_11 = 0; A_11 < GetShapes().Count; A_11++)
            {
                GetShapes().GetItem(A_11).Render(A_0, A_1, A_2, A_7, A_4);
            }
            // Pops the entry pushed before the children were drawn.
            A_2.RemoveAt(A_2.Count - 1);
            return;
            #endregion


        }

        /// <summary>
        /// Same traversal as the layered overload, without layer registration and without the A_2
        /// group stack.
        /// </summary>
        internal override void Render(ShapeRenderer3 A_0, ArrayList A_1, RenderContext2 A_2)
        {
            #region    group 
            if (GetShapes().Count == 0)
            {
                return;
            }
            if (GetHidden())
            {
                return;
            }
            PrepareRender();
            ArrayList A_4 = new ArrayList(A_1);
            float A_5 = GetCenterX() + GetRotatedWidth() / 2f;
            float A_6 = GetCenterY() + GetRotatedHeight() / 2f;
            int A_7 = GetAngle();
            if (IsLoaded() != IsVisible())
            {
                A_7 = -A_7;
            }
            A_4.Add(new PathSegment((int)A_5, (int)A_6, (int)A_7, IsLoaded(), IsVisible()));
            for (int A_8 = 0; A_8 < GetShapes().Count; A_8++)
            {
                GetShapes().GetItem(A_8).Render(A_0, A_4, A_2);
            }
            return;
            #endregion


        }
        /// <summary>
        /// Gathers items from every child in order into the shared list A_0; the group adds nothing
        /// of its own.
        /// </summary>
        internal override void CollectItems(ArrayList A_0, ViewOptions A_1)
        {
            #region    group 
            foreach (ShapeRenderer A_3 in GetShapes())
            {
                A_3.CollectItems(A_0, A_1);
            }
            return;
            #endregion


        }


        public WrappedCollection2 GetShapes()
        {
            return Shapes;
        }


        /// <summary>
        /// Record 127 packs two halves: the upper 16 bits say which lock flags are specified, and
        /// the lower 16 bits give their values. A flag is returned only when both its mask bit and
        /// its value bit are set. Example: 0x00010001 gives NoUngroup, while 0x00010000 and
        /// 0x00000001 give nothing.
        /// </summary>
        public override LayoutFlags GetLayoutFlags()
        {

            #region    group 
            if (GetDocument() == null)
            {
                return 0;
            }
            if (GetDocument().GetFirstPosition() == null)
            {
                return 0;
            }
            FlagRecord temp = GetDocument().GetFirstPosition().GetRecords()[127] as FlagRecord;
            if (temp == null)
            {
                return 0;
            }
            uint mask = temp.Flags();
            // Casting to int first keeps the shift within the 16 mask bits, because the source is
            // an unsigned value.
            int flags = (int)(mask >> 16);
            int flagsValue = (int)mask & 0xffff;

            LayoutFlags ret = 0;
            if ((flags & 1) == 1)
            {
                ret |= (flagsValue & 1) == 1 ? LayoutFlags.NoUngroup : 0;
            }
            if ((flags & 2) == 2)
            {
                ret |= (flagsValue & 2) == 2 ? LayoutFlags.NoRotation : 0;
            }
            if ((flags & 4) == 4)
            {

                ret |= (flagsValue & 4) == 4 ? LayoutFlags.NoAspectRatioChange : 0;
            }
            if ((flags & 8) == 8)
            {
                ret |= (flagsValue & 8) == 8 ? LayoutFlags.NoMove : 0;
            }
            if ((flags & 0x10) == 0x10)
            {
                ret |= (flagsValue & 0x10) == 0x10 ? LayoutFlags.NoSelect : 0;
            }
            if ((flags & 0x20) == 0x20)
            {

                ret |= (flagsValue & 0x20) == 0x20 ? LayoutFlags.NoCrop : 0;
            }
            if ((flags & 0x40) == 0x40)
            {
                ret |= (flagsValue & 0x40) == 0x40 ? LayoutFlags.NoPointsEdit : 0;
            }
            if ((flags & 0x80) == 0x80)
            {
                ret |= (flagsValue & 0x80) == 0x80 ? LayoutFlags.NoTextEdit : 0;
            }
            if ((flags & 0x100) == 0x100)
            {
                ret |= (flagsValue & 0x100) == 0x100 ? LayoutFlags.NoAdjustHandles : 0;
            }
            if ((flags & 0x200) == 0x200)
            {
                ret |= (flagsValue & 0x200) == 0x200 ? LayoutFlags.NoGroup : 0;
            }
            return ret;
            #endregion


        }

        /// <summary>
        /// Each requested flag sets its value bit n and its mask bit n+16, matching the layout read
        /// by GetLayoutFlags. Flags not requested get neither bit, so they become unspecified
        /// rather than explicitly off.
        /// </summary>
        public override void SetLayoutFlags(LayoutFlags A_0)
        {
            try
            {
                RecordList A_1 = GetDocument().GetFirstPosition();
                uint A_2 = 0x00;
                if ((A_0 & LayoutFlags.NoUngroup) != 0)
                {
                    A_2 |= ((1u << (int)0x00) | (1u << (int)0x10));
                }
                if ((A_0 & LayoutFlags.NoRotation) != 0)
                {
                    A_2 |= ((1u << (int)0x01) | (1u << (int)0x11));
                }
                if ((A_0 & LayoutFlags.NoAspectRatioChange) != 0)
                {
                    A_2 |= ((1u << (int)0x02) | (1u << (int)0x12));
                }
                if ((A_0 & LayoutFlags.NoMove) != 0)
                {
                    A_2 |= ((1u << (int)0x03) | (1u << (int)0x13));
                }
                if ((A_0 & LayoutFlags.NoSelect) != 0)
                {
                    A_2 |= ((1u << (int)0x04) | (1u << (int)0x14));
                }
                if ((A_0 & LayoutFlags.NoCrop) != 0)
                {
                    A_2 |= ((1u << (int)0x05) | (1u << (int)0x15));
                }
                if ((A_0 & LayoutFlags.NoPointsEdit) != 0)
                {
                    A_2 |= ((1u << (int)0x06) | (1u << (int)0x16));
                }
                if ((A_0 & LayoutFlags.NoTextEdit) != 0)
                {
                    A_2 |= ((1u << (int)0x07) | (1u << (int)0x17));
                }
                if ((A_0 & LayoutFlags.NoAdjustHandles) != 0)
                {
                    A_2 |= ((1u << (int)0x08) | (1u << (int)0x18));
                }
                if ((A_0 & LayoutFlags.NoGroup) != 0)
                {
                    A_2 |= ((1u << (int)0x09) | (1u << (int)0x19));
                }
                // With no flags the record is removed instead of being stored as zero. A missing
                // container or record list causes an exception, which is logged below.
                if (A_2 > 0)
                {
                    FlagRecord A_3 = new FlagRecord(127, false, A_2);
                    A_1.GetRecords()[127] = A_3;
                }
                else
                {
                    A_1.GetRecords().Remove(127);
                }
            }

            catch (Exception A_4)
            {
                GraphicsUtils.LogException(A_4);
            }
            return;
        }

        /// <summary>
        /// Record 4 keeps a signed 16-bit angle in whole degrees in its upper half. The result is 0
        /// to 359: negative values are shifted up, for example -90, stored as 0xFFA6 = 65446, gives
        /// 65535 - 65446 + 1 = 90 and then 360 - 90 = 270.
        /// </summary>
        public override int GetAngle()
        {
            if (GetDocument() == null || GetDocument().GetFirstPosition() == null)
            {
                return 0;
            }
            FlagRecord A_0 = GetDocument().GetFirstPosition().GetRecords()[4] as FlagRecord;
            if (A_0 == null)
            {
                return 0;
            }
            uint A_1 = A_0.Flags() >> 16;
            if ((0x8000 & A_1) != 0)
            {
                A_1 = 360 - (0xFFFF - A_1 + 1);
            }
            return (int)A_1;
        }

        public override void SetAngle(int A_0)
        {
            // Normalizes to the range -180 to 180 so the value fits the signed 16-bit field.
            // Example: 270 gives 270 % 360 = 270, which is above 180 and becomes -90; -200 becomes
            // 160.
            short A_1 = (short)(A_0 % 360);
            if (Math.Abs(A_1) > 180)
            {
                A_1 = (short)(A_1 > 0 ? A_1 - 360 : A_1 + 360);
            }
            // Casting through ushort keeps the two's-complement bits of a negative angle in the
            // upper half without sign extension.
            uint A_2 = (uint)(ushort)A_1 << 16;
            int A_9 = GetAngle();
            int A_12 = A_1 < 0 ? A_1 + 360 : A_1;
            // Angles in 45 to 135 or 225 to 315 count as sideways. Crossing between sideways and
            // upright swaps the bounding box axes.
            bool A_10 = (A_9 >= 45 && A_9 < 135) || (A_9 >= 225 && A_9 < 315);
            bool A_11 = (A_12 >= 45 && A_12 < 135) || (A_12 >= 225 && A_12 < 315);
            bool A_3 = A_10 != A_11;
            if (A_3 == true)
            {
                // Swaps width and height about the same centre. Example: left 0, top 0, width 200,
                // height 100 become left 50, top -50, width 100, height 200. This happens before
                // the container checks, so the bounds change even when no angle record can be
                // written.
                int A_4 = ReadLeft();
                int A_5 = ReadTop();
                int A_6 = ReadWidth();
                int A_7 = ReadHeight();
                WriteLeft(A_4 + (A_6 - A_7 >> 1));
                WriteTop(A_5 + (A_7 - A_6 >> 1));
                WriteWidth(A_7);
                WriteHeight(A_6);
            }
            if (GetDocument() == null)
            {
                return;
            }
            if (GetDocument().GetFirstPosition() == null)
            {
                return;
            }
            FlagRecord A_8 = new FlagRecord(4, false, A_2);
            GetDocument().GetFirstPosition().GetRecords()[4] = A_8;
            return;
        }

        /// <summary>
        /// Prefers the first style entry and falls back to the first text body. It returns null
        /// when the container has neither.
        /// </summary>
        internal override FrameTarget GetTarget()
        {
            if (GetDocument() == null)
            {
                return null;
            }
            if (GetDocument().GetFirstStyle() != null)
            {
                return GetDocument().GetFirstStyle();
            }
            if (GetDocument().GetFirstTextBody() != null)
            {
                return GetDocument().GetFirstTextBody();
            }
            return null;
        }

        /// <summary>
        /// Record 897 holds UTF-16 little-endian text, possibly ending in a NUL character; a single
        /// trailing NUL is dropped. A missing container, record or empty blob yields an empty
        /// string.
        /// </summary>
        public override string GetTitle()
        {
            if (GetDocument() == null)
            {
                return "";
            }
            if (GetDocument().GetFirstPosition() == null)
            {
                return "";
            }
            BinaryBlob A_1 = GetDocument().GetFirstPosition().GetRecords()[897] as BinaryBlob;
            if (A_1 == null)
            {
                return "";
            }
            char[] A_3 = null;
            UnicodeEncoding A_4 = new UnicodeEncoding();
            A_3 = A_4.GetChars(A_1.GetData());
            if (A_3 != null)
            {
                if (A_3.Length > 0)
                {
                    if (A_3[A_3.Length - 1] != '\0')
                    {
                        return new string(A_3);
                    }
                    return new string(A_3, 0, A_3.Length - 1);
                }
            }
            return "";
        }

        public override void SetTitle(string A_0)
        {
            if (GetDocument() == null)
            {
                return;
            }
            if (GetDocument().GetFirstPosition() == null)
            {
                return;
            }
            UnicodeEncoding A_2 = new UnicodeEncoding();
            // A null title is stored as an empty string. The two zero bytes appended below form
            // one UTF-16 NUL that GetTitle strips again.
            byte[] A_3 = A_2.GetBytes(A_0 == null ? "" : A_0);
            byte[] A_4 = new byte[A_3.Length + 2];
            Array.Copy(A_3, 0, A_4, 0, A_3.Length);
            A_4[A_4.Length - 1] = 0x00;
            A_4[A_4.Length - 2] = 0x00;
            BinaryBlob A_5 = new BinaryBlob(897, true, A_4.Length);
            A_5.SetData(A_4);
            GetDocument().GetFirstPosition().GetRecords()[897] = A_5;
        }

        /// <summary>
        /// Same encoding as the title, stored under record 896; a single trailing NUL is removed.
        /// </summary>
        public override string GetDescription()
        {
            if (GetDocument() == null)
            {
                return "";
            }
            if (GetDocument().GetFirstPosition() == null)
            {
                return "";
            }
            BinaryBlob A_1 = GetDocument().GetFirstPosition().GetRecords()[896] as BinaryBlob;
            if (A_1 == null)
            {
                return "";
            }
            char[] A_3 = null;
            UnicodeEncoding A_4 = new UnicodeEncoding();
            A_3 = A_4.GetChars(A_1.GetData());
            if (A_3 != null)
            {
                if (A_3.Length > 0)
                {
                    if (A_3[A_3.Length - 1] == '\0')
                    {
                        return new string(A_3, 0, A_3.Length - 1);
                    }
                    return new string(A_3);
                }
            }
            return "";
        }

        /// <summary>
        /// Stores the description under record 896 in the same NUL-terminated UTF-16 form as
        /// SetTitle; null becomes empty.
        /// </summary>
        public override void SetDescription(string A_0)
        {
            if (GetDocument() == null)
            {
                return;
            }
            if (GetDocument().GetFirstPosition() == null)
            {
                return;
            }
            UnicodeEncoding A_2 = new UnicodeEncoding();
            byte[] A_3 = A_2.GetBytes(A_0 == null ? "" : A_0);
            byte[] A_4 = new byte[A_3.Length + 2];
            Array.Copy(A_3, 0, A_4, 0, A_3.Length);
            A_4[A_4.Length - 1] = 0x00;
            A_4[A_4.Length - 2] = 0x00;
            BinaryBlob A_5 = new BinaryBlob(896, true, A_4.Length);
            A_5.SetData(A_4);
            GetDocument().GetFirstPosition().GetRecords()[896] = A_5;
        }

        /// <summary>
        /// The group counts as hidden when bit 1 (0x02) of record 959 is set. Bit 17 is not checked
        /// here.
        /// </summary>
        public override bool GetHidden()
        {
            if (GetDocument() == null)
            {
                return false;
            }
            if (GetDocument().GetFirstPosition() == null)
            {
                return false;
            }
            FlagRecord A_1 = GetDocument().GetFirstPosition().GetRecords()[959] as FlagRecord;
            if (A_1 == null)
            {
                return false;
            }
            uint A_2 = A_1.Flags();
            if ((A_2 & 0x02) != 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sets or clears bit 1 together with bit 17, the value and mask pair in the same layout as
        /// the lock flags. Other bits of an existing record are kept.
        /// </summary>
        public override void SetHidden(bool A_0)
        {
            try
            {
                uint A_2 = 0;
                RecordList A_3 = GetDocument().GetFirstPosition();
                FlagRecord A_4 = A_3.GetRecords()[959] as FlagRecord;
                // With no record, hiding creates one, while unhiding leaves the record absent,
                // since absent already reads as not hidden.
                if (A_4 == null)
                {
                    if (A_0)
                    {
                        A_4 = new FlagRecord(959, false, 0x02 | 1 << 17);
                        A_3.GetRecords()[959] = A_4;
                    }
                    return;
                }
                A_2 = A_4.Flags();
                if (A_0)
                {
                    A_2 |= 0x02 | 1 << 17;
                }
                else
                {
                    A_2 &= ~((uint)(1 << 1 | 1 << 17));
                }
                FlagRecord A_5 = new FlagRecord(959, false, A_2);
                A_3.GetRecords()[959] = A_5;
            }
            catch (Exception A_1)
            {
                GraphicsUtils.LogException(A_1);
            }
            return;
        }

        /// <summary>
        /// Returns the horizontal flip flag of the first hyperlink entry. Render compares it with
        /// IsVisible to decide the angle's sign.
        /// </summary>
        public override bool IsLoaded()
        {
            if (GetDocument() == null)
            {
                return false;
            }
            if (GetDocument().GetFirstHyperlink() == null)
            {
                return false;
            }
            return GetDocument().GetFirstHyperlink().IsFlippedX();
        }

        public override void SetLoaded(bool A_0)
        {
            if (GetDocument() == null)
            {
                return;
            }
            if (GetDocument().GetFirstHyperlink() == null)
            {
                return;
            }
            GetDocument().GetFirstHyperlink().SetFlippedX(A_0);
        }

        /// <summary>
        /// Returns the vertical flip flag. It is paired with SetSelected, which writes the same
        /// flag.
        /// </summary>
        public override bool IsVisible()
        {
            if (GetDocument() == null)
            {
                return false;
            }
            if (GetDocument().GetFirstHyperlink() == null)
            {
                return false;
            }
            return GetDocument().GetFirstHyperlink().IsFlippedY();
        }

        public override void SetSelected(bool A_0)
        {
            if (GetDocument() == null)
            {
                return;
            }
            if (GetDocument().GetFirstHyperlink() == null)
            {
                return;
            }
            GetDocument().GetFirstHyperlink().SetFlippedY(A_0);
        }

        /// <summary>
        /// Uses record 322 when present; otherwise it falls back to GetRotatedWidth.
        /// </summary>
        internal override int GetRotation()
        {
            if (GetDocument() == null)
            {
                return GetRotatedWidth();
            }
            if (GetDocument().GetFirstPosition() == null)
            {
                return GetRotatedWidth();
            }
            FlagRecord A_1 = GetDocument().GetFirstPosition().GetRecords()[322] as FlagRecord;
            if (A_1 == null)
            {
                return GetRotatedWidth();
            }
            return (int)A_1.Flags();
        }

        /// <summary>
        /// Uses record 323 when present; otherwise it falls back to GetRotatedHeight.
        /// </summary>
        internal override int GetSkewAngle()
        {
            if (GetDocument() == null)
            {
                return GetRotatedHeight();
            }
            if (GetDocument().GetFirstPosition() == null)
            {
                return GetRotatedHeight();
            }
            FlagRecord A_1 = GetDocument().GetFirstPosition().GetRecords()[323] as FlagRecord;
            if (A_1 == null)
            {
                return GetRotatedHeight();
            }
            return (int)A_1.Flags();
        }

        /// <summary>
        /// Returns 0 when the container or its first hyperlink entry is missing.
        /// </summary>
        public override int GetPageIndex()
        {
            if (GetDocument() == null)
            {
                return 0;
            }
            if (GetDocument().GetFirstHyperlink() == null)
            {
                return 0;
            }
            return GetDocument().GetFirstHyperlink().GetIndex();
        }

        /// <summary>
        /// Record 769 holds the width as a raw unsigned value; an absent record means 0.
        /// </summary>
        internal override int GetBorderWidth()
        {
            if (GetDocument() == null)
            {
                return 0;
            }
            if (GetDocument().GetFirstPosition() == null)
            {
                return 0;
            }
            FlagRecord A_1 = GetDocument().GetFirstPosition().GetRecords()[769] as FlagRecord;
            if (A_1 == null)
            {
                return 0;
            }
            return (int)A_1.Flags();
        }

        internal override void SetBorderWidth(int A_0)
        {
            if (GetDocument() == null)
            {
                return;
            }
            if (GetDocument().GetFirstPosition() == null)
            {
                return;
            }
            // A nonzero width is written as a record, while zero removes the record, so
            // GetBorderWidth reads 0 either way. A negative width is stored through its unsigned
            // bit pattern.
            if (A_0 != 0)
            {
                GetDocument().GetFirstPosition().GetRecords()[769] = new FlagRecord(769, false, (uint)A_0);
                return;
            }
            if (GetDocument().GetFirstPosition().GetRecords().ContainsKey(769))
            {
                GetDocument().GetFirstPosition().GetRecords().Remove(769);
            }
        }

        /// <summary>
        /// Always throws: a group does not load text content, and the message comes from the shared
        /// string table.
        /// </summary>
        public override TextBoxShape LoadTextContent(string A_0)
        {
            throw new ProcessingException(StringTable.Lookup(ShapeRenderer.MessageKey, 0));
        }

        /// <summary>
        /// Returns the stored corner array itself, not a copy, so callers that change it change the
        /// group's state.
        /// </summary>
        internal override PointF[] GetCorners()
        {
            return Corners;
        }
    }
