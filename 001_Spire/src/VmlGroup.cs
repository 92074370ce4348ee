/*
 * Holds up to two VmlShape slots, a main shape and a child shape, filled by ReadElement or by the
 * factory and setter delegates that BindCallbacks wires up. The factories throw if their slot is
 * already filled, while the setters replace it. The XML that WriteElement produces depends on
 * whether the child shape is set.
 */
using System;
using System.Xml;

internal class VmlGroup : XmlElementBase2
{
    public delegate VmlGroup VmlGroupFactory();
    public delegate void VmlGroupAddedHandler(VmlGroup qv);
    public delegate void VmlGroupRemovedHandler(VmlGroup qv);

    #region 构造函数与分析函数
    const string Namespace_v = "v";
    const string Namespace_vml = "urn:schemas-microsoft-com:vml";

    public VmlShape.VmlShapeFactory CreateShape;
    public VmlShape.VmlShapeHandler AssignShape;
    public VmlShape.VmlShapeFactory CreateChildShape;
    public VmlShape.VmlShapeHandler AssignChildShape;

    internal VmlGroup()
    {
    }
    internal VmlGroup(XmlReader reader)
        : base(reader)
    {
    }

    protected override void ReadElement(XmlReader reader)
    {
        // The branch depends only on whether the shared ChildShapeNames set holds "background",
        // not on the reader's current element, so every call takes the same branch while that set
        // is unchanged.
        if (VmlKnownNames.ChildShapeNames.Contains("background"))
        {
            _childShape = new VmlShape(reader);
        }
        else
        {
            _shape = new VmlShape(reader);
        }
    }
    #endregion

    #region 初始化函数
    protected override void ResetState()
    {
    }
    /// <summary>
    /// Wires the public delegate fields to the private factory and setter methods below, so other
    /// code can fill the two slots through them.
    /// </summary>
    protected override void BindCallbacks()
    {
        CreateShape = new VmlShape.VmlShapeFactory(NewShape);
        AssignShape = new VmlShape.VmlShapeHandler(SetShape);
        CreateChildShape = new VmlShape.VmlShapeFactory(NewChildShape);
        AssignChildShape = new VmlShape.VmlShapeHandler(SetChildShape);
    }
    protected override void Complete()
    {
    }
    #endregion

    #region 导出xml数据
    public override void WriteElement(string prefix, XmlWriter writer, string localName)
    {
        // Without a child shape no wrapper is written: the main shape, if any, writes itself under
        // the local name "fill", and localName is not used.
        if (_childShape == null)
        {
            if (_shape != null)
            {
                _shape.WriteElement(prefix, writer, "fill");
            }
            return;
        }
        writer.WriteStartElement("v", "background", "urn:schemas-microsoft-com:vml");
        // A null namespace makes XmlWriter resolve the "v" prefix against the VML namespace
        // declared on the enclosing v:background element.
        writer.WriteStartElement("v", "group", null);
        writer.WriteAttributeString("v", "ext", null, "edit");
        writer.WriteAttributeString("id", "background");
        _childShape.WriteElement("background", writer, "urn:schemas-microsoft-com:vml");
        writer.WriteEndElement();
        if (_shape != null)
        {
            // The main shape is placed inside a v:fill element here, unlike the unwrapped case
            // above.
            writer.WriteStartElement("v", "fill", null);
            _shape.WriteElement(prefix, writer, "fill");
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }
    #endregion

    #region 属性
    private VmlShape NewShape()
    {
        if (_shape != null)
        {
            throw new Exception("属性“Convert幻灯片背景样式”已被占用");
        }
        _shape = new VmlShape();
        return _shape;
    }

    private void SetShape(VmlShape value)
    {
        _shape = value;
    }

    private VmlShape NewChildShape()
    {
        if (_childShape != null)
        {
            throw new Exception("属性“Convert幻灯片背景样式2”已被占用");
        }
        _childShape = new VmlShape();
        return _childShape;
    }

    private void SetChildShape(VmlShape value)
    {
        _childShape = value;
    }

    public VmlShape Shape
    {
        get
        {
            return _shape;
        }
    }

    public VmlShape ChildShape
    {
        get
        {
            return _childShape;
        }
    }

    #region 成员
    VmlShape _shape = null;
    VmlShape _childShape = null;
    #endregion
    #endregion
}
