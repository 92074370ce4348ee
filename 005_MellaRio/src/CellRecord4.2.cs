/*
 * Holds the formatting state of one chart-style record whose behaviour depends on its FormatCode
 * kind. The three-argument constructor and the ShapeType setter run RefreshState, which applies
 * per-kind defaults and then creates or clears the text-content listener. Public flag properties
 * such as Locked, AutoSize, Printable and LocksAspect check the kind before reading or writing.
 * The matching Set...Flag methods write the field with no check. Sub-objects (CellFormat5
 * bindings, ElementGroup formats, Binder effects) are created on first read from the container's
 * workbook, and the Current.../Get... accessors return them without creating them. CopyFrom clones
 * the scalar state and deep-copies sub-objects, some only when their flag is set.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CellRecord4
    {
        /// <summary>
        /// Owning collection. Every lazily created binding, group and effect takes its workbook
        /// from it, and IndexInContainer searches it, so it must be non-null before any of those
        /// members are used.
        /// </summary>
        private ColumnCollection _container;
        internal byte[] rawData;
        /// <summary>
        /// Set only by InitializeTextContent, for the listed kinds, or by CopyFrom; otherwise null.
        /// The forwarding getters such as GetFill return null in that case.
        /// </summary>
        private ChangeListener _textContent;
        private FormatCode _shapeType;
        private bool _visible;
        private bool _locked;
        private CellFormat5 _topBinding;
        private bool _printable;
        private CellFormat5 _bottomBinding;
        private bool _locksAspect;
        private CellFormat5 _rightBinding;
        private bool _autoSize;
        private ElementGroup _leftFormat;
        private ElementGroup _offsetFormat;
        private bool _isDirty;
        /// <summary>
        /// Field defaults are not run through the property setters, but each one lies inside its
        /// setter's range: spacing 150 in 0..500, zoom 75 in 5..200, opacity 100 in 0..300, corner
        /// radius 50 in 10..90.
        /// </summary>
        private int _spacing = 150;
        private int _rotation;
        private int _skew;
        private int _zoomPercent = 75;
        private ValueFormat _options;
        /// <summary>
        /// Stays true until the ScaleFactor setter runs or UsesDefaultScale is assigned directly.
        /// </summary>
        private bool _usesDefaultScale = true;
        private double _scaleFactor = 1d;
        private int _opacity = 100;
        private ColorMode _layout;
        private bool _isGrouped;
        private int _cornerRadius = 50;
        private bool _isSelected;
        private bool _isResizable = true;
        private bool _isEditable = true;
        private CellFormat5 _innerBinding;
        private Binder _shadowEffects;
        private Binder _glowEffects;
        private Binder _reflectEffects;
        private Binder _softEdgeEffects;

        /// <summary>
        /// The fields are assigned before RefreshState because both switches it runs read
        /// _shapeType; the record is fully defaulted when construction ends.
        /// </summary>
        internal CellRecord4(ColumnCollection container, FormatCode shapeType, bool visible)
        {
            _container = container;
            _shapeType = shapeType;
            _visible = visible;
            RefreshState();
        }

        /// <summary>
        /// Applies no kind defaults and leaves _shapeType at its enum default and _textContent
        /// null. Callers can fill state with AssignShapeKind and the Set...Flag methods without
        /// triggering RefreshState.
        /// </summary>
        internal CellRecord4(ColumnCollection container)
        {
            _container = container;
        }

        internal ColumnCollection Container
        {
            get { return _container; }
        }

        /// <summary>
        /// Defaults are applied first, then text content. ApplyShapeKindDefaults only sets fields
        /// for matching kinds and never resets them, so values set for an earlier kind (for example
        /// _cornerRadius 0 after Pie) stay after the kind changes.
        /// </summary>
        internal void RefreshState()
        {
            ApplyShapeKindDefaults();
            InitializeTextContent();
        }

        /// <summary>
        /// Stacked and 100% bar, column, cone, cylinder and pyramid kinds get _skew 100, the top of
        /// the Skew range. Doughnut kinds are only marked dirty. Pie kinds also get corner radius
        /// 0, the one value CornerRadius accepts outside 10..90. PieOfPie and PieBar additionally
        /// turn on _printable, and they are among the six kinds whose Printable getter reports the
        /// stored flag.
        /// </summary>
        internal void ApplyShapeKindDefaults()
        {
            switch (_shapeType)
            {
                case FormatCode.BarStacked:
                case FormatCode.Bar100:
                case FormatCode.Bar3DStacked:
                case FormatCode.Bar3D100:
                case FormatCode.ColumnStacked:
                case FormatCode.Column100:
                case FormatCode.Column3DStacked:
                case FormatCode.Column3D100:
                case FormatCode.ConeStackedBar:
                case FormatCode.Cone100Bar:
                case FormatCode.ConeStacked:
                case FormatCode.Cone100:
                case FormatCode.CylinderStackedBar:
                case FormatCode.Cylinder100Bar:
                case FormatCode.CylinderStacked:
                case FormatCode.Cylinder100:
                case FormatCode.PyramidStackedBar:
                case FormatCode.Pyramid100Bar:
                case FormatCode.PyramidStacked:
                case FormatCode.Pyramid100:
                    _skew = 100;
                    break;
                case FormatCode.Doughnut:
                case FormatCode.DoughnutExploded:
                    _isDirty = true;
                    break;
                case FormatCode.Pie:
                case FormatCode.Pie3D:
                case FormatCode.PieExploded:
                case FormatCode.Pie3DExploded:
                    _isDirty = true;
                    _cornerRadius = 0;
                    break;
                case FormatCode.PieOfPie:
                case FormatCode.PieBar:
                    _printable = true;
                    _isDirty = true;
                    _cornerRadius = 0;
                    break;
            }
        }

        internal ChangeListener TextContent
        {
            get { return _textContent; }
            set { _textContent = value; }
        }

        /// <summary>
        /// Returns the same field as the TextContent getter and never creates a listener.
        /// </summary>
        internal ChangeListener CurrentTextContent()
        {
            return _textContent;
        }

        /// <summary>
        /// For a listed kind, a new listener is built and initialized even if one already exists,
        /// so each RefreshState discards earlier text content. Any other kind falls through to
        /// null, dropping an existing listener.
        /// </summary>
        private void InitializeTextContent()
        {
            switch (_shapeType)
            {
                case FormatCode.Bubble3D:
                case FormatCode.ConeClusteredBar:
                case FormatCode.ConeStackedBar:
                case FormatCode.Cone100Bar:
                case FormatCode.ConeClustered:
                case FormatCode.ConeStacked:
                case FormatCode.Cone100:
                case FormatCode.Cone3D:
                case FormatCode.CylinderClusteredBar:
                case FormatCode.CylinderStackedBar:
                case FormatCode.Cylinder100Bar:
                case FormatCode.CylinderClustered:
                case FormatCode.CylinderStacked:
                case FormatCode.Cylinder100:
                case FormatCode.Cylinder3D:
                case FormatCode.DoughnutExploded:
                case FormatCode.Line:
                case FormatCode.LineStacked:
                case FormatCode.Line100:
                case FormatCode.Pie:
                case FormatCode.PieOfPie:
                case FormatCode.PieExploded:
                case FormatCode.Pie3DExploded:
                case FormatCode.PieBar:
                case FormatCode.PyramidClusteredBar:
                case FormatCode.PyramidStackedBar:
                case FormatCode.Pyramid100Bar:
                case FormatCode.PyramidClustered:
                case FormatCode.PyramidStacked:
                case FormatCode.Pyramid100:
                case FormatCode.Pyramid3D:
                case FormatCode.Radar:
                case FormatCode.Scatter:
                case FormatCode.ScatterSmooth:
                case FormatCode.ScatterSmoothMarkers:
                case FormatCode.ScatterLineMarkers:
                    _textContent = new ChangeListener(this);
                    _textContent.Initialize();
                    return;
            }

            _textContent = null;
        }

        /// <summary>
        /// _container is not copied, so every new sub-object is built against this record's
        /// workbook and owned by this record. Scalars are copied first. Each gated sub-object is
        /// then copied only when its freshly copied flag is true and the source has one; otherwise
        /// this record's existing sub-object is left as it was.
        /// </summary>
        internal void CopyFrom(CellRecord4 source)
        {
            _shapeType = source._shapeType;
            _visible = source._visible;
            _rotation = source._rotation;
            _spacing = source._spacing;
            _isDirty = source._isDirty;
            _skew = source._skew;
            _visible = source._visible;
            _cornerRadius = source._cornerRadius;
            _isSelected = source._isSelected;
            _locksAspect = source._locksAspect;
            _isResizable = source._isResizable;
            _isGrouped = source._isGrouped;
            _opacity = source._opacity;
            _usesDefaultScale = source._usesDefaultScale;
            _zoomPercent = source._zoomPercent;
            _layout = source._layout;
            _options = source._options;
            _scaleFactor = source._scaleFactor;

            // Flag and sub-object pairs used below: _locksAspect gates _rightBinding, _locked
            // gates _topBinding, _printable gates _bottomBinding, _isEditable gates _innerBinding,
            // and _autoSize gates both element groups. Each flag is assigned before its check.
            if (_locksAspect && source._rightBinding != null)
            {
                _rightBinding = new CellFormat5(_container.GetWorkbook(), this);
                _rightBinding.CopyFrom(source._rightBinding);
            }

            _locked = source._locked;
            if (_locked && source._topBinding != null)
            {
                _topBinding = new CellFormat5(_container.GetWorkbook(), this);
                _topBinding.CopyFrom(source._topBinding);
            }

            _printable = source._printable;
            if (_printable && source._bottomBinding != null)
            {
                _bottomBinding = new CellFormat5(_container.GetWorkbook(), this);
                _bottomBinding.CopyFrom(source._bottomBinding);
            }

            _isEditable = source._isEditable;
            if (_isEditable && source._innerBinding != null)
            {
                _innerBinding = new CellFormat5(_container.GetWorkbook(), this);
                _innerBinding.CopyFrom(source._innerBinding);
            }

            // When _autoSize is true, the two groups are copied independently, each only if the
            // source has it.
            _autoSize = source._autoSize;
            if (_autoSize)
            {
                if (source._leftFormat != null)
                {
                    _leftFormat = new ElementGroup(_container.GetWorkbook());
                    _leftFormat.CopyFrom(source._leftFormat);
                }

                if (source._offsetFormat != null)
                {
                    _offsetFormat = new ElementGroup(_container.GetWorkbook());
                    _offsetFormat.CopyFrom(source._offsetFormat);
                }
            }

            // Unlike the other sub-objects, an existing listener is reused and overwritten rather
            // than replaced. This holds even when this record's kind would not normally have text
            // content.
            if (source._textContent != null)
            {
                if (_textContent == null)
                    _textContent = new ChangeListener(this);

                _textContent.CopyFrom(source._textContent);
            }

            // Effects carry no flag gate: each is rebuilt with the same AnchorKind whenever the
            // source has one.
            if (source._shadowEffects != null)
            {
                _shadowEffects = new Binder(_container.GetWorkbook(), this, AnchorKind.Shadow);
                _shadowEffects.CopyFrom(source._shadowEffects);
            }

            if (source._glowEffects != null)
            {
                _glowEffects = new Binder(_container.GetWorkbook(), this, AnchorKind.Glow);
                _glowEffects.CopyFrom(source._glowEffects);
            }

            if (source._reflectEffects != null)
            {
                _reflectEffects = new Binder(_container.GetWorkbook(), this, AnchorKind.Reflection);
                _reflectEffects.CopyFrom(source._reflectEffects);
            }

            if (source._softEdgeEffects != null)
            {
                _softEdgeEffects = new Binder(_container.GetWorkbook(), this, AnchorKind.SoftEdge);
                _softEdgeEffects.CopyFrom(source._softEdgeEffects);
            }
        }

        /// <summary>
        /// This and the three getters that follow forward to the text-content listener and return
        /// null when the kind has none.
        /// </summary>
        internal ShapeFormat GetTextProperties()
        {
            if (_textContent == null)
                return null;

            return _textContent.GetTextProperties();
        }

        internal CellFormat5 GetTopBindingOrNull()
        {
            if (_textContent == null)
                return null;

            return _textContent.GetTopBinding();
        }

        internal BaseShape GetGeometry()
        {
            if (_textContent == null)
                return null;

            return _textContent.GetGeometry();
        }

        internal ShapeFill2 GetFill()
        {
            if (_textContent == null)
                return null;

            return _textContent.GetFill();
        }

        /// <summary>
        /// Assigning the current kind is a no-op, so existing text content survives. A real change
        /// reapplies defaults and recreates or clears the listener.
        /// </summary>
        internal FormatCode ShapeType
        {
            get { return _shapeType; }
            set
            {
                if (_shapeType == value)
                    return;

                _shapeType = value;
                RefreshState();
            }
        }

        /// <summary>
        /// Changes the kind without RefreshState: no defaults are applied, text content is
        /// untouched, and flag gating follows the new kind from now on.
        /// </summary>
        internal void AssignShapeKind(FormatCode shapeType)
        {
            _shapeType = shapeType;
        }

        /// <summary>
        /// Linear search by reference, O(n) in the container size. Throws FormulaException if this
        /// record is not in its own container.
        /// </summary>
        internal int IndexInContainer
        {
            get
            {
                for (int index = 0; index < _container.Count; index++)
                {
                    if (_container.GetItem(index) == this)
                        return index;
                }

                throw new FormulaException(ErrorCode2.Unknown, RecordTableEnumerator.GetString("", 5));
            }
        }

        /// <summary>
        /// Scans every record source in the workbook and counts those whose owner is this exact
        /// instance; returns 0 when none match.
        /// </summary>
        internal int ShapeCount
        {
            get
            {
                int count = 0;
                foreach (RecordSource source in _container.GetWorkbook().GetRecordSources())
                {
                    if (source.GetOwner() == this)
                        count++;
                }

                return count;
            }
        }

        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; }
        }

        /// <summary>
        /// Reports false for kinds FlagChecker rejects, even if _locked was set through
        /// SetLockedFlag or CopyFrom. The setter silently ignores writes for those kinds.
        /// </summary>
        public bool Locked
        {
            get
            {
                if (!FlagChecker.SupportsLocking(_shapeType))
                    return false;

                return _locked;
            }
            set
            {
                if (FlagChecker.SupportsLocking(_shapeType))
                    _locked = value;
            }
        }

        /// <summary>
        /// Writes the flag without the kind check; the public Locked getter still hides it for
        /// unsupported kinds.
        /// </summary>
        internal void SetLockedFlag(bool value)
        {
            _locked = value;
        }

        /// <summary>
        /// The first read creates and stores the binding, so reading it has a side effect; use
        /// CurrentTopBinding to test whether one exists. CopyFrom only copies it when _locked is
        /// set.
        /// </summary>
        public CellFormat5 TopBinding
        {
            get
            {
                if (_topBinding == null)
                    _topBinding = new CellFormat5(_container.GetWorkbook(), this);

                return _topBinding;
            }
        }

        /// <summary>
        /// Only six kinds expose the stored flag; every other kind reads false and ignores writes.
        /// ApplyShapeKindDefaults sets it to true for PieOfPie and PieBar.
        /// </summary>
        public bool Printable
        {
            get
            {
                switch (_shapeType)
                {
                    case FormatCode.BarStacked:
                    case FormatCode.Bar100:
                    case FormatCode.ColumnStacked:
                    case FormatCode.Column100:
                    case FormatCode.PieOfPie:
                    case FormatCode.PieBar:
                        return _printable;
                }

                return false;
            }
            set
            {
                switch (_shapeType)
                {
                    case FormatCode.BarStacked:
                    case FormatCode.Bar100:
                    case FormatCode.ColumnStacked:
                    case FormatCode.Column100:
                    case FormatCode.PieOfPie:
                    case FormatCode.PieBar:
                        _printable = value;
                        break;
                }
            }
        }

        /// <summary>
        /// Bypasses the kind list used by Printable.
        /// </summary>
        internal void SetPrintableFlag(bool value)
        {
            _printable = value;
        }

        /// <summary>
        /// Created on first read, like TopBinding. The assignment's value is returned directly, so
        /// the object returned is the stored one.
        /// </summary>
        public CellFormat5 BottomBinding
        {
            get
            {
                if (_bottomBinding == null)
                    return _bottomBinding = new CellFormat5(_container.GetWorkbook(), this);

                return _bottomBinding;
            }
        }

        /// <summary>
        /// Accepted when the kind passes either FlagChecker test, a wider set than Locked and
        /// AutoSize allow.
        /// </summary>
        public bool LocksAspect
        {
            get
            {
                if (FlagChecker.SupportsLocking(_shapeType) || FlagChecker.SupportsAspectLock(_shapeType))
                    return _locksAspect;

                return false;
            }
            set
            {
                if (FlagChecker.SupportsLocking(_shapeType) || FlagChecker.SupportsAspectLock(_shapeType))
                    _locksAspect = value;
            }
        }

        /// <summary>
        /// Writes the flag with no kind check.
        /// </summary>
        internal void SetLocksAspectFlag(bool value)
        {
            _locksAspect = value;
        }

        /// <summary>
        /// Created on first read. CopyFrom copies it only when _locksAspect is true.
        /// </summary>
        public CellFormat5 RightBinding
        {
            get
            {
                if (_rightBinding == null)
                    return _rightBinding = new CellFormat5(_container.GetWorkbook(), this);

                return _rightBinding;
            }
        }

        /// <summary>
        /// Gated by the same SupportsLocking test as Locked; unsupported kinds read false and
        /// ignore writes.
        /// </summary>
        public bool AutoSize
        {
            get
            {
                if (!FlagChecker.SupportsLocking(_shapeType))
                    return false;

                return _autoSize;
            }
            set
            {
                if (!FlagChecker.SupportsLocking(_shapeType))
                    return;

                _autoSize = value;
            }
        }

        /// <summary>
        /// Writes the flag with no kind check.
        /// </summary>
        internal void SetAutoSizeFlag(bool value)
        {
            _autoSize = value;
        }

        /// <summary>
        /// Created on first read. GetLeftFormat returns the field without creating it, for callers
        /// that must not allocate.
        /// </summary>
        internal ElementGroup LeftFormat
        {
            get
            {
                if (_leftFormat == null)
                    _leftFormat = new ElementGroup(_container.GetWorkbook());

                return _leftFormat;
            }
        }

        /// <summary>
        /// Created on first read. GetOffsetFormat returns the possibly null field instead.
        /// </summary>
        public ElementGroup OffsetFormat
        {
            get
            {
                if (_offsetFormat == null)
                    _offsetFormat = new ElementGroup(_container.GetWorkbook());

                return _offsetFormat;
            }
        }

        internal ElementGroup GetLeftFormat()
        {
            return _leftFormat;
        }

        internal ElementGroup GetOffsetFormat()
        {
            return _offsetFormat;
        }

        public bool IsDirty
        {
            get { return _isDirty; }
            set { _isDirty = value; }
        }

        /// <summary>
        /// Inclusive range 0..500: 500 is stored, 501 throws ArgumentException and leaves the old
        /// value.
        /// </summary>
        public int Spacing
        {
            get { return _spacing; }
            set
            {
                if (value < 0 || value > 500)
                    throw new ArgumentException(RecordTableEnumerator.GetString("", 9));

                _spacing = value;
            }
        }

        /// <summary>
        /// Inclusive range 0..360, with ArgumentException outside it.
        /// </summary>
        public int Rotation
        {
            get { return _rotation; }
            set
            {
                if (value < 0 || value > 360)
                    throw new ArgumentException(RecordTableEnumerator.GetString("", 16));

                _rotation = value;
            }
        }

        /// <summary>
        /// Inclusive range -100..100. Unlike Spacing and Rotation, it throws FormulaException
        /// rather than ArgumentException.
        /// </summary>
        public int Skew
        {
            get { return _skew; }
            set
            {
                if (value < -100 || value > 100)
                    throw new FormulaException(ErrorCode2.Unknown, RecordTableEnumerator.GetString("", 8));

                _skew = value;
            }
        }

        /// <summary>
        /// Inclusive range 5..200: 4 throws FormulaException and 5 is stored.
        /// </summary>
        public int ZoomPercent
        {
            get { return _zoomPercent; }
            set
            {
                if (value < 5 || value > 200)
                    throw new FormulaException(ErrorCode2.Unknown, RecordTableEnumerator.GetString("", 8));

                _zoomPercent = value;
            }
        }

        public ValueFormat Options
        {
            get { return _options; }
            set { _options = value; }
        }

        /// <summary>
        /// Any assignment clears the default-scale flag, even one equal to the current value, and
        /// no range is checked. Only UsesDefaultScale can set the flag back to true.
        /// </summary>
        public double ScaleFactor
        {
            get { return _scaleFactor; }
            set
            {
                _scaleFactor = value;
                _usesDefaultScale = false;
            }
        }

        internal bool UsesDefaultScale
        {
            get { return _usesDefaultScale; }
            set { _usesDefaultScale = value; }
        }

        /// <summary>
        /// Inclusive range 0..300, with ArgumentException outside it.
        /// </summary>
        public int Opacity
        {
            get { return _opacity; }
            set
            {
                if (value < 0 || value > 300)
                    throw new ArgumentException(RecordTableEnumerator.GetString("", 6));

                _opacity = value;
            }
        }

        public ColorMode Layout
        {
            get { return _layout; }
            set { _layout = value; }
        }

        public bool IsGrouped
        {
            get { return _isGrouped; }
            set { _isGrouped = value; }
        }

        /// <summary>
        /// Accepts 0, or 10..90 inclusive: 0, 10 and 90 are stored, while 5 and 91 throw
        /// FormulaException.
        /// </summary>
        public int CornerRadius
        {
            get { return _cornerRadius; }
            set
            {
                if (value != 0 && (value < 10 || value > 90))
                    throw new FormulaException(ErrorCode2.Unknown, RecordTableEnumerator.GetString("", 17));

                _cornerRadius = value;
            }
        }

        internal bool IsSelected
        {
            get { return _isSelected; }
            set { _isSelected = value; }
        }

        public bool IsResizable
        {
            get { return _isResizable; }
            set { _isResizable = value; }
        }

        internal bool IsEditable
        {
            get { return _isEditable; }
            set { _isEditable = value; }
        }

        /// <summary>
        /// Created on first read. CopyFrom copies it only when _isEditable is true.
        /// </summary>
        internal CellFormat5 InnerBinding
        {
            get
            {
                if (_innerBinding == null)
                    return _innerBinding = new CellFormat5(_container.GetWorkbook(), this);

                return _innerBinding;
            }
        }

        /// <summary>
        /// This and the next three return the stored binding or null, never creating one, unlike
        /// the matching properties.
        /// </summary>
        internal CellFormat5 CurrentInnerBinding()
        {
            return _innerBinding;
        }

        internal CellFormat5 CurrentRightBinding()
        {
            return _rightBinding;
        }

        internal CellFormat5 CurrentTopBinding()
        {
            return _topBinding;
        }

        internal CellFormat5 CurrentBottomBinding()
        {
            return _bottomBinding;
        }

        /// <summary>
        /// Created on first read with its own AnchorKind. CopyFrom rebuilds each effect with the
        /// same kind, so each effect keeps its kind across copies.
        /// </summary>
        internal Binder ShadowEffects
        {
            get
            {
                if (_shadowEffects == null)
                    _shadowEffects = new Binder(_container.GetWorkbook(), this, AnchorKind.Shadow);

                return _shadowEffects;
            }
        }

        /// <summary>
        /// Same lazy pattern, tagged AnchorKind.Glow.
        /// </summary>
        internal Binder GlowEffects
        {
            get
            {
                if (_glowEffects == null)
                    _glowEffects = new Binder(_container.GetWorkbook(), this, AnchorKind.Glow);

                return _glowEffects;
            }
        }

        /// <summary>
        /// Same lazy pattern, tagged AnchorKind.Reflection.
        /// </summary>
        internal Binder ReflectEffects
        {
            get
            {
                if (_reflectEffects == null)
                    _reflectEffects = new Binder(_container.GetWorkbook(), this, AnchorKind.Reflection);

                return _reflectEffects;
            }
        }

        /// <summary>
        /// Same lazy pattern, tagged AnchorKind.SoftEdge.
        /// </summary>
        internal Binder SoftEdgeEffects
        {
            get
            {
                if (_softEdgeEffects == null)
                    _softEdgeEffects = new Binder(_container.GetWorkbook(), this, AnchorKind.SoftEdge);

                return _softEdgeEffects;
            }
        }
    }
