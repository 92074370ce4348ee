/// <summary>
/// Shape geometry made of two straight line segments.
/// </summary>
internal class TwoLineShape : ShapeBase
{
	// 值
	private const string AdjustName = "adj";
	/// <summary>
	/// 返回几何类型
	/// </summary>
	/// <returns>几何类型</returns>
	public override sprេ GetKind()
	{
	return sprេ.ᜧ;
	}
	
	/// <summary>
	/// 复制
	/// </summary>
	/// <returns>复制后的备份</returns>
	public override ShapeCopy Clone()
	{
	TwoLineShape copy = new TwoLineShape();
	copy.ᜆ().ᜀ(Spire.Presentation.Collections.GradientStopDataCollection.b("園", 3), this.ᜆ().ᜀ(Spire.Presentation.Collections.GradientStopDataCollection.b("園", 3)));
	return copy;
	}
	
	/// <summary>
	/// 解析为Path
	/// </summary>
	/// <returns>解析的Path</returns>
	internal override ShapePath BuildShape()
	{
	double pinned = GeometryMath.ᜇ(28570.0, this.ᜆ().ᜀ(Spire.Presentation.Collections.GradientStopDataCollection.b("園", 14)), 100000.0);
	double offset = GeometryMath.ᜆ(pinned, ᜅ().ᜂ().ᜀ(), 100000.0);
	double endY = GeometryMath.ᜅ(0.0, offset, 0.0);
	double remaining = GeometryMath.ᜅ(ᜅ().ᜂ().ᜀ(), 0.0, offset);
	double quarter = GeometryMath.ᜆ(remaining, 1.0, 4.0);
	double depth = GeometryMath.ᜅ(0.0, quarter, 0.0);
	ShapePath result = new ShapePath(ᜅ().ᜂ().ᜃ(), ᜅ().ᜂ().ᜀ(), sprẄ.ᜀ, false, true);
	result.ᜌ();
	result.ᜀ(0.0, depth);
	result.ᜁ(ᜅ().ᜂ().ᜃ(), 0.0);
	result.ᜌ();
	result.ᜀ(0.0, ᜅ().ᜂ().ᜀ());
	result.ᜁ(ᜅ().ᜂ().ᜃ(), endY);
	return result;
	}
	
	/// <summary>
	/// 设置默认调整值
	/// </summary>
	/// <param name="guides">调整值集合</param>
	protected override void ApplyStyle(GeometryMath.cy guides)
	{
	guides.ᜀ(Spire.Presentation.Collections.GradientStopDataCollection.b("拮", 8), 44444.0);
	}
	
	/// <summary>
	/// Initializes a new instance of the <see cref="TwoLineShape"/> class.
	/// </summary>
	public TwoLineShape()
	{
	}
}
