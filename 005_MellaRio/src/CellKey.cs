/*
 * Holds one set of display settings for a RecordKind2 kind, owned by a RenderState: range-checked
 * numbers, flags that only count for some kinds, and BorderInfo, ShapeContainer and CanvasNode
 * sub-objects created on demand. The three-argument constructor stores the kind and runs
 * Initialize, which applies kind defaults first and then creates or clears the Node data. SetKind
 * reruns Initialize only when the kind really changes, while the Quiet setters store a value with
 * no kind check. CopyFrom takes scalars from another instance and rebuilds its sub-objects under
 * this owner. Get methods create a missing sub-object; Peek methods return the field as is, even
 * when it is null.
 */
using System;

internal partial class CellKey
{
	#region Fields
	/// <summary>
	/// Owner used both for the mbt() argument passed to every sub-object this class creates and for
	/// the index search in FindOwnIndex.
	/// </summary>
	private RenderState m_owner;
	internal byte[] rawBytes;
	private Node m_data;
	private RecordKind2 m_kind;
	private bool m_enabled;
	private bool m_locked;
	private BorderInfo m_firstLink;
	private bool m_flagA;
	private BorderInfo m_secondLink;
	private bool m_pending;
	private BorderInfo m_thirdLink;
	private bool m_marked;
	private ShapeContainer m_textRecord;
	private ShapeContainer m_secondaryTextRecord;
	private bool m_active;
	/// <summary>
	/// These initializers are the starting values for both constructors; ApplyKindDefaults later
	/// overrides m_rotation, m_active, m_flagA and m_minValue for some kinds only.
	/// </summary>
	private int m_width = 150;
	private int m_height;
	private int m_rotation;
	private int m_scale = 75;
	private CellMode m_format;
	private bool m_autoSized = true;
	private double m_opacity = 1d;
	private int m_maxValue = 100;
	private FlagKind2 m_lineFormat;
	private bool m_anchored;
	private int m_minValue = 50;
	private bool m_selected;
	private bool m_grouped = true;
	private bool m_autoFormat = true;
	private BorderInfo m_linkCollection;
	private CanvasNode m_pictureLink;
	private CanvasNode m_outlineLink;
	private CanvasNode m_fillLink;
	private CanvasNode m_shadowLink;
	#endregion

	#region Ctor
	internal CellKey(RenderState owner, RecordKind2 kind, bool enabled)
	{
		m_owner = owner;
		m_kind = kind;
		m_enabled = enabled;
		Initialize();
	}

	/// <summary>
	/// Skips Initialize, so m_kind keeps its enum default and m_data stays null until SetData,
	/// CopyFrom or a SetKind call with a different kind.
	/// </summary>
	internal CellKey(RenderState owner)
	{
		m_owner = owner;
	}
	#endregion

	#region Methods
	internal RenderState GetOwner()
	{
		return m_owner;
	}

	/// <summary>
	/// Defaults run before ResetData, and both read only m_kind, so this is the only step that sets
	/// up state that depends on the kind.
	/// </summary>
	internal void Initialize()
	{
		ApplyKindDefaults();
		ResetData();
	}

	internal void ApplyKindDefaults()
	{
		// Only the listed kinds write fields, and nothing is reset for the rest. After SetKind
		// from Pie to Line, for example, m_minValue stays 0 instead of going back to 50.
		switch (m_kind)
		{
			case RecordKind2.BarStacked:
			case RecordKind2.BarStacked100:
			case RecordKind2.Bar3DStacked:
			case RecordKind2.Bar3DStacked100:
			case RecordKind2.ColumnStacked:
			case RecordKind2.ColumnStacked100:
			case RecordKind2.Column3DStacked:
			case RecordKind2.Column3DStacked100:
			case RecordKind2.ConeBarStacked:
			case RecordKind2.ConeBarStacked100:
			case RecordKind2.ConeStacked:
			case RecordKind2.ConeStacked100:
			case RecordKind2.CylinderBarStacked:
			case RecordKind2.CylinderBarStacked100:
			case RecordKind2.CylinderStacked:
			case RecordKind2.CylinderStacked100:
			case RecordKind2.PyramidBarStacked:
			case RecordKind2.PyramidBarStacked100:
			case RecordKind2.PyramidStacked:
			case RecordKind2.PyramidStacked100:
				m_rotation = 100;
				break;
			case RecordKind2.Doughnut:
			case RecordKind2.DoughnutExploded:
				m_active = true;
				break;
			case RecordKind2.Pie:
			case RecordKind2.Pie3D:
			case RecordKind2.PieExploded:
			case RecordKind2.Pie3DExploded:
				m_active = true;
				m_minValue = 0;
				break;
			case RecordKind2.PieOfPie:
			case RecordKind2.PieBar:
				m_flagA = true;
				m_active = true;
				m_minValue = 0;
				break;
		}
	}

	internal Node GetData()
	{
		return m_data;
	}

	internal void SetData(Node value)
	{
		m_data = value;
	}

	internal Node GetDataStore()
	{
		return m_data;
	}

	private void ResetData()
	{
		// Only the listed kinds get a fresh Node. Every other kind gets null, which makes
		// GetChartLayout, GetChildCollection, GetChartFormat and GetChartOptions return null.
		switch (m_kind)
		{
			case RecordKind2.Bubble3D:
			case RecordKind2.ConeBarClustered:
			case RecordKind2.ConeBarStacked:
			case RecordKind2.ConeBarStacked100:
			case RecordKind2.ConeClustered:
			case RecordKind2.ConeStacked:
			case RecordKind2.ConeStacked100:
			case RecordKind2.Cone3D:
			case RecordKind2.CylinderBarClustered:
			case RecordKind2.CylinderBarStacked:
			case RecordKind2.CylinderBarStacked100:
			case RecordKind2.CylinderClustered:
			case RecordKind2.CylinderStacked:
			case RecordKind2.CylinderStacked100:
			case RecordKind2.Cylinder3D:
			case RecordKind2.DoughnutExploded:
			case RecordKind2.Line:
			case RecordKind2.LineStacked:
			case RecordKind2.LineStacked100:
			case RecordKind2.Pie:
			case RecordKind2.PieOfPie:
			case RecordKind2.PieExploded:
			case RecordKind2.Pie3DExploded:
			case RecordKind2.PieBar:
			case RecordKind2.PyramidBarClustered:
			case RecordKind2.PyramidBarStacked:
			case RecordKind2.PyramidBarStacked100:
			case RecordKind2.PyramidClustered:
			case RecordKind2.PyramidStacked:
			case RecordKind2.PyramidStacked100:
			case RecordKind2.Pyramid3D:
			case RecordKind2.Radar:
			case RecordKind2.ScatterMarkers:
			case RecordKind2.ScatterSmoothedLineMarkers:
			case RecordKind2.ScatterSmoothedLine:
			case RecordKind2.ScatterLine:
				m_data = new Node(this);
				m_data.oke();
				break;
			default:
				m_data = null;
				break;
		}
	}

	/// <summary>
	/// Copies the scalar settings first so that the flag checks below read the source's flag
	/// values.
	/// </summary>
	internal void CopyFrom(CellKey source)
	{
		m_kind = source.m_kind;
		m_enabled = source.m_enabled;
		m_height = source.m_height;
		m_width = source.m_width;
		m_active = source.m_active;
		m_rotation = source.m_rotation;
		m_enabled = source.m_enabled;
		m_minValue = source.m_minValue;
		m_selected = source.m_selected;
		m_pending = source.m_pending;
		m_grouped = source.m_grouped;
		m_anchored = source.m_anchored;
		m_maxValue = source.m_maxValue;
		m_autoSized = source.m_autoSized;
		m_scale = source.m_scale;
		m_lineFormat = source.m_lineFormat;
		m_format = source.m_format;
		m_opacity = source.m_opacity;

		// Each sub-object is copied only when the flag just copied is set and the source holds
		// one. In any other case this instance keeps its own existing field, which is not cleared.
		if (m_pending && source.m_thirdLink != null)
		{
			m_thirdLink = new BorderInfo(m_owner.mbt(), this);
			m_thirdLink.apxn(source.m_thirdLink);
		}

		m_locked = source.m_locked;
		if (m_locked && source.m_firstLink != null)
		{
			m_firstLink = new BorderInfo(m_owner.mbt(), this);
			m_firstLink.apxn(source.m_firstLink);
		}

		m_flagA = source.m_flagA;
		if (m_flagA && source.m_secondLink != null)
		{
			m_secondLink = new BorderInfo(m_owner.mbt(), this);
			m_secondLink.apxn(source.m_secondLink);
		}

		m_autoFormat = source.m_autoFormat;
		if (m_autoFormat && source.m_linkCollection != null)
		{
			m_linkCollection = new BorderInfo(m_owner.mbt(), this);
			m_linkCollection.apxn(source.m_linkCollection);
		}

		m_marked = source.m_marked;
		if (m_marked)
		{
			if (source.m_textRecord != null)
			{
				m_textRecord = new ShapeContainer(m_owner.mbt());
				m_textRecord.aagg(source.m_textRecord);
			}
			if (source.m_secondaryTextRecord != null)
			{
				m_secondaryTextRecord = new ShapeContainer(m_owner.mbt());
				m_secondaryTextRecord.aagg(source.m_secondaryTextRecord);
			}
		}

		// Reuses this instance's Node when it has one and copies into it. When the source has no
		// Node, the current m_data stays as it was.
		if (source.m_data != null)
		{
			if (m_data == null)
				m_data = new Node(this);
			m_data.ojj(source.m_data);
		}

		// The four CanvasNode links do not depend on any flag. Each one present in the source
		// replaces this instance's link with a new copy of the matching CanvasKind.
		if (source.m_pictureLink != null)
		{
			m_pictureLink = new CanvasNode(m_owner.mbt(), this, CanvasKind.Picture);
			m_pictureLink.fjs(source.m_pictureLink);
		}
		if (source.m_outlineLink != null)
		{
			m_outlineLink = new CanvasNode(m_owner.mbt(), this, CanvasKind.Outline);
			m_outlineLink.fjs(source.m_outlineLink);
		}
		if (source.m_fillLink != null)
		{
			m_fillLink = new CanvasNode(m_owner.mbt(), this, CanvasKind.Fill);
			m_fillLink.fjs(source.m_fillLink);
		}
		if (source.m_shadowLink != null)
		{
			m_shadowLink = new CanvasNode(m_owner.mbt(), this, CanvasKind.Shadow);
			m_shadowLink.fjs(source.m_shadowLink);
		}
	}

	/// <summary>
	/// This and the next three getters pass through to the Node and return null for kinds for which
	/// ResetData created no Node.
	/// </summary>
	internal FormatTarget GetChartLayout()
	{
		if (m_data == null)
			return null;
		return m_data.ojv();
	}

	internal BorderInfo GetChildCollection()
	{
		if (m_data == null)
			return null;
		return m_data.ojr();
	}

	internal AreaFill GetChartFormat()
	{
		if (m_data == null)
			return null;
		return m_data.ojs();
	}

	internal LevelRecord GetChartOptions()
	{
		if (m_data == null)
			return null;
		return m_data.ojt();
	}

	internal RecordKind2 GetKind()
	{
		return m_kind;
	}

	/// <summary>
	/// The early return matters because Initialize would replace m_data with a new Node and throw
	/// away its contents, even when the kind is the same.
	/// </summary>
	internal void SetKind(RecordKind2 value)
	{
		if (m_kind == value)
			return;
		m_kind = value;
		Initialize();
	}

	/// <summary>
	/// Stores the kind without defaults or data reset, so m_data and the kind defaults can end up
	/// out of step with m_kind.
	/// </summary>
	internal void SetKindQuiet(RecordKind2 value)
	{
		m_kind = value;
	}

	/// <summary>
	/// Finds this instance in the owner's list by reference, not by equality. Throws
	/// FormulaException when the owner does not list it.
	/// </summary>
	internal int FindOwnIndex()
	{
		for (int index = 0; index < m_owner.Count; index++)
		{
			if (object.ReferenceEquals(m_owner.mbt(index), this))
				return index;
		}
		throw new FormulaException(ErrorCode3.Invalid, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
	}

	/// <summary>
	/// Counts the entries from rez() whose atcg() is this very instance. The result is 0 when none
	/// refers to it.
	/// </summary>
	internal int CountRecords()
	{
		int count = 0;
		foreach (CellValue2 value in m_owner.mbt().rez())
		{
			if (object.ReferenceEquals(value.atcg(), this))
				count++;
		}
		return count;
	}

	public bool IsEnabled()
	{
		return m_enabled;
	}

	public void SetEnabled(bool value)
	{
		m_enabled = value;
	}

	/// <summary>
	/// Gives false for any kind for which ColorGroup.aljx is false, whatever is stored. SetLocked
	/// ignores writes for those kinds, and SetLockedQuiet stores anyway.
	/// </summary>
	public bool IsLocked()
	{
		if (ColorGroup.aljx(m_kind))
			return m_locked;
		return false;
	}

	public void SetLocked(bool value)
	{
		if (ColorGroup.aljx(m_kind))
			m_locked = value;
	}

	internal void SetLockedQuiet(bool value)
	{
		m_locked = value;
	}

	/// <summary>
	/// Created on first request, so calling this always gives a non-null BorderInfo. Use
	/// PeekFirstLink to test whether one exists.
	/// </summary>
	public BorderInfo GetFirstLink()
	{
		if (m_firstLink == null)
			m_firstLink = new BorderInfo(m_owner.mbt(), this);
		return m_firstLink;
	}

	/// <summary>
	/// The stored flag counts only for these six kinds. For any other kind reads give false and
	/// SetFlagA leaves the field unchanged.
	/// </summary>
	public bool GetFlagA()
	{
		switch (m_kind)
		{
			case RecordKind2.BarStacked:
			case RecordKind2.BarStacked100:
			case RecordKind2.ColumnStacked:
			case RecordKind2.ColumnStacked100:
			case RecordKind2.PieOfPie:
			case RecordKind2.PieBar:
				return m_flagA;
		}
		return false;
	}

	public void SetFlagA(bool value)
	{
		switch (m_kind)
		{
			case RecordKind2.BarStacked:
			case RecordKind2.BarStacked100:
			case RecordKind2.ColumnStacked:
			case RecordKind2.ColumnStacked100:
			case RecordKind2.PieOfPie:
			case RecordKind2.PieBar:
				m_flagA = value;
				break;
		}
	}

	internal void SetFlagAQuiet(bool value)
	{
		m_flagA = value;
	}

	public BorderInfo GetSecondLink()
	{
		if (m_secondLink == null)
			return m_secondLink = new BorderInfo(m_owner.mbt(), this);
		return m_secondLink;
	}

	/// <summary>
	/// Pending is allowed when either aljx or aljj accepts the current kind, a wider test than the
	/// one used for IsLocked and IsMarked.
	/// </summary>
	public bool IsPending()
	{
		if (ColorGroup.aljx(m_kind) || ColorGroup.aljj(m_kind))
			return m_pending;
		return false;
	}

	public void SetPendingMode(bool value)
	{
		if (ColorGroup.aljx(m_kind) || ColorGroup.aljj(m_kind))
			m_pending = value;
	}

	internal void SetPendingQuiet(bool value)
	{
		m_pending = value;
	}

	public BorderInfo GetThirdLink()
	{
		if (m_thirdLink == null)
			return m_thirdLink = new BorderInfo(m_owner.mbt(), this);
		return m_thirdLink;
	}

	/// <summary>
	/// Gated like IsLocked. CopyFrom uses the raw field, not this getter, when deciding whether to
	/// copy the text records.
	/// </summary>
	public bool IsMarked()
	{
		if (!ColorGroup.aljx(m_kind))
			return false;
		return m_marked;
	}

	public void SetMarked(bool value)
	{
		if (!ColorGroup.aljx(m_kind))
			return;
		m_marked = value;
	}

	internal void SetMarkedQuiet(bool value)
	{
		m_marked = value;
	}

	/// <summary>
	/// Created on demand with no back-reference to this instance, unlike the BorderInfo and
	/// CanvasNode sub-objects.
	/// </summary>
	internal ShapeContainer GetTextRecord()
	{
		if (m_textRecord == null)
			m_textRecord = new ShapeContainer(m_owner.mbt());
		return m_textRecord;
	}

	public ShapeContainer GetSecondaryTextRecord()
	{
		if (m_secondaryTextRecord == null)
			m_secondaryTextRecord = new ShapeContainer(m_owner.mbt());
		return m_secondaryTextRecord;
	}

	internal ShapeContainer PeekTextRecord()
	{
		return m_textRecord;
	}

	internal ShapeContainer PeekSecondaryTextRecord()
	{
		return m_secondaryTextRecord;
	}

	public bool IsActive()
	{
		return m_active;
	}

	public void SetActive(bool value)
	{
		m_active = value;
	}

	public int GetWidth()
	{
		return m_width;
	}

	/// <summary>
	/// Accepts 0 to 500 inclusive. For example, 500 is stored and 501 throws ArgumentException,
	/// leaving the old value.
	/// </summary>
	public void SetWidth(int value)
	{
		if (value < 0 || value > 500)
			throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
		m_width = value;
	}

	public int GetHeight()
	{
		return m_height;
	}

	/// <summary>
	/// Accepts 0 to 360 inclusive and throws ArgumentException outside that range.
	/// </summary>
	public void SetHeight(int value)
	{
		if (value < 0 || value > 360)
			throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
		m_height = value;
	}

	public int GetRotation()
	{
		return m_rotation;
	}

	/// <summary>
	/// Accepts -100 to 100 inclusive. Out-of-range values throw FormulaException, not
	/// ArgumentException.
	/// </summary>
	public void SetRotation(int value)
	{
		if (value < -100 || value > 100)
			throw new FormulaException(ErrorCode3.Invalid, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
		m_rotation = value;
	}

	public int GetScale()
	{
		return m_scale;
	}

	/// <summary>
	/// Accepts 5 to 200 inclusive. For example, 4 throws FormulaException.
	/// </summary>
	public void SetScale(int value)
	{
		if (value < 5 || value > 200)
			throw new FormulaException(ErrorCode3.Invalid, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
		m_scale = value;
	}

	public CellMode GetFormat()
	{
		return m_format;
	}

	public void SetFormat(CellMode value)
	{
		m_format = value;
	}

	public double GetOpacity()
	{
		return m_opacity;
	}

	/// <summary>
	/// Has no range check, and any explicit set also turns off m_autoSized, which only SetAutoSized
	/// can turn back on.
	/// </summary>
	public void SetOpacity(double value)
	{
		m_opacity = value;
		m_autoSized = false;
	}

	internal bool IsAutoSized()
	{
		return m_autoSized;
	}

	internal void SetAutoSized(bool value)
	{
		m_autoSized = value;
	}

	public int GetMaxValue()
	{
		return m_maxValue;
	}

	/// <summary>
	/// Accepts 0 to 300 inclusive and throws ArgumentException outside that range.
	/// </summary>
	public void SetMaxValue(int value)
	{
		if (value < 0 || value > 300)
			throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
		m_maxValue = value;
	}

	public FlagKind2 GetLineFormat()
	{
		return m_lineFormat;
	}

	public void SetLineFormat(FlagKind2 value)
	{
		m_lineFormat = value;
	}

	public bool IsAnchored()
	{
		return m_anchored;
	}

	public void SetAnchored(bool value)
	{
		m_anchored = value;
	}

	public int GetMinValue()
	{
		return m_minValue;
	}

	/// <summary>
	/// Allows 0 as a special value plus 10 to 90. For example, 0 and 50 are stored, while 5 and 95
	/// throw FormulaException.
	/// </summary>
	public void SetMinValue(int value)
	{
		if (value != 0 && (value < 10 || value > 90))
			throw new FormulaException(ErrorCode3.Invalid, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
		m_minValue = value;
	}

	internal bool IsSelected()
	{
		return m_selected;
	}

	internal void SetSelected(bool value)
	{
		m_selected = value;
	}

	public bool IsGrouped()
	{
		return m_grouped;
	}

	public void SetGrouped(bool value)
	{
		m_grouped = value;
	}

	internal bool IsAutoFormat()
	{
		return m_autoFormat;
	}

	internal void SetAutoFormat(bool value)
	{
		m_autoFormat = value;
	}

	/// <summary>
	/// Lazy like GetFirstLink. CopyFrom copies this collection only while m_autoFormat is true.
	/// </summary>
	internal BorderInfo GetLinkCollection()
	{
		if (m_linkCollection == null)
			return m_linkCollection = new BorderInfo(m_owner.mbt(), this);
		return m_linkCollection;
	}

	internal BorderInfo PeekLinkCollection()
	{
		return m_linkCollection;
	}

	internal BorderInfo PeekThirdLink()
	{
		return m_thirdLink;
	}

	internal BorderInfo PeekFirstLink()
	{
		return m_firstLink;
	}

	internal BorderInfo PeekSecondLink()
	{
		return m_secondLink;
	}

	/// <summary>
	/// Each of the four canvas getters creates its node once, tagged with its own CanvasKind, and
	/// returns the same instance after that.
	/// </summary>
	internal CanvasNode GetPictureLink()
	{
		if (m_pictureLink == null)
			m_pictureLink = new CanvasNode(m_owner.mbt(), this, CanvasKind.Picture);
		return m_pictureLink;
	}

	internal CanvasNode GetOutlineLink()
	{
		if (m_outlineLink == null)
			m_outlineLink = new CanvasNode(m_owner.mbt(), this, CanvasKind.Outline);
		return m_outlineLink;
	}

	internal CanvasNode GetFillLink()
	{
		if (m_fillLink == null)
			m_fillLink = new CanvasNode(m_owner.mbt(), this, CanvasKind.Fill);
		return m_fillLink;
	}

	internal CanvasNode GetShadowLink()
	{
		if (m_shadowLink == null)
			m_shadowLink = new CanvasNode(m_owner.mbt(), this, CanvasKind.Shadow);
		return m_shadowLink;
	}
	#endregion
}
