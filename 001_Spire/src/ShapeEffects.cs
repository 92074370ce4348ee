/*
 * Holds up to eight effect nodes for one shape, each exposed through a getter. ApplyEffects and
 * BuildEffects both turn an EffectDag into nodes by casting each present dag member to
 * IEffectSource and calling its ᜀ with the slide and colour context. ApplyEffects rebuilds the
 * whole set, clearing any node whose source is absent, while BuildEffects fills only the nodes
 * whose source is present and keeps the rest. A null dag leaves every field untouched in both.
 */
using Spire.Presentation;
using Spire.Presentation.Drawing;

internal class ShapeEffects
{
	internal BlurNode Blur;

	internal ExtraEffectNode ExtraEffect;

	internal GlowNode Glow;

	internal InnerShadowNode InnerShadow;

	internal OuterShadowNode OuterShadow;

	internal PresetShadowNode PresetShadow;

	internal ReflectionNode Reflection;

	internal SoftEdgeNode SoftEdge;

	public BlurNode GetBlur()
	{
		return Blur;
	}

	public ExtraEffectNode GetExtraEffect()
	{
		return ExtraEffect;
	}

	public Spire.Presentation.Drawing.GlowNode GetGlow()
	{
		return Glow;
	}

	public InnerShadowNode GetInnerShadow()
	{
		return InnerShadow;
	}

	public OuterShadowNode GetOuterShadow()
	{
		return OuterShadow;
	}

	public PresetShadowNode GetPresetShadow()
	{
		return PresetShadow;
	}

	public ReflectionNode GetReflection()
	{
		return Reflection;
	}

	public SoftEdgeNode GetSoftEdge()
	{
		return SoftEdge;
	}

	/// <summary>
	/// Returns true only when all eight nodes are null; the first non-null one ends the check with
	/// false.
	/// </summary>
	internal bool IsEmpty()
	{
		if (Blur != null)
		{
			return false;
		}
		if (ExtraEffect != null)
		{
			return false;
		}
		if (Glow != null)
		{
			return false;
		}
		if (InnerShadow != null)
		{
			return false;
		}
		if (OuterShadow != null)
		{
			return false;
		}
		if (PresetShadow != null)
		{
			return false;
		}
		if (Reflection != null)
		{
			return false;
		}
		return SoftEdge == null;
	}

	internal ShapeEffects()
	{
	}

	/// <summary>
	/// Runs through ApplyEffects, so a null dag yields an object whose IsEmpty returns true.
	/// </summary>
	internal ShapeEffects(EffectDag dag, ActiveSlide slide, ColorFormat.ColorContext colorContext)
	{
		ApplyEffects(dag, slide, colorContext);
	}

	internal void ApplyEffects(EffectDag dag, ActiveSlide slide, ColorFormat.ColorContext colorContext)
	{
		if (dag == null)
		{
			return;
		}
		// Each branch assigns null when the dag lacks that effect, so effects set by an earlier
		// call do not survive.
		if (dag.aemp == null)
		{
			Blur = null;
		}
		else
		{
			// Each node comes from ᜀ with the same slide and colour context and is cast to the
			// field's type; a source that yields another type makes the cast throw.
			Blur = (BlurNode)((IEffectSource)dag.aemp).ᜀ(slide, colorContext);
		}
		if (dag.ᜂ == null)
		{
			ExtraEffect = null;
		}
		else
		{
			ExtraEffect = (ExtraEffectNode)((IEffectSource)dag.ᜂ).ᜀ(slide, colorContext);
		}
		if (dag.ᜃ == null)
		{
			Glow = null;
		}
		else
		{
			Glow = (GlowNode)((IEffectSource)dag.GlowEffect).ᜀ(slide, colorContext);
		}
		if (dag.ᜄ == null)
		{
			InnerShadow = null;
		}
		else
		{
			InnerShadow = (InnerShadowNode)((IEffectSource)dag.ᜄ).ᜀ(slide, colorContext);
		}
		if (dag.ᜅ == null)
		{
			OuterShadow = null;
		}
		else
		{
			OuterShadow = (OuterShadowNode)((IEffectSource)dag.ᜅ).ᜀ(slide, colorContext);
		}
		if (dag.ᜆ == null)
		{
			PresetShadow = null;
		}
		else
		{
			PresetShadow = (PresetShadowNode)((IEffectSource)dag.ᜆ).ᜀ(slide, colorContext);
		}
		if (dag.ᜇ == null)
		{
			Reflection = null;
		}
		else
		{
			Reflection = (ReflectionNode)((IEffectSource)dag.ᜇ).ᜀ(slide, colorContext);
		}
		if (dag.ᜈ == null)
		{
			SoftEdge = null;
		}
		else
		{
			SoftEdge = (SoftEdgeNode)((IEffectSource)dag.ᜈ).ᜀ(slide, colorContext);
		}
	}

	internal void BuildEffects(EffectDag dag, ActiveSlide slide, ColorFormat.ColorContext colorContext)
	{
		if (dag == null)
		{
			return;
		}
		// Unlike ApplyEffects, a missing source leaves the field as it was, so repeated calls
		// layer effects from several dags, the later dag winning where both carry the effect.
		if (dag.aemp != null)
		{
			Blur = (BlurNode)((IEffectSource)dag.aemp).ᜀ(slide, colorContext);
		}
		if (dag.ᜂ != null)
		{
			ExtraEffect = (ExtraEffectNode)((IEffectSource)dag.ᜂ).ᜀ(slide, colorContext);
		}
		if (dag.ᜃ != null)
		{
			Glow = (GlowNode)((IEffectSource)dag.GlowEffect).ᜀ(slide, colorContext);
		}
		if (dag.ᜄ != null)
		{
			InnerShadow = (InnerShadowNode)((IEffectSource)dag.ᜄ).ᜀ(slide, colorContext);
		}
		if (dag.ᜅ != null)
		{
			OuterShadow = (OuterShadowNode)((IEffectSource)dag.ᜅ).ᜀ(slide, colorContext);
		}
		if (dag.ᜆ != null)
		{
			PresetShadow = (PresetShadowNode)((IEffectSource)dag.ᜆ).ᜀ(slide, colorContext);
		}
		if (dag.ᜇ != null)
		{
			Reflection = (ReflectionNode)((IEffectSource)dag.ᜇ).ᜀ(slide, colorContext);
		}
		if (dag.ᜈ != null)
		{
			SoftEdge = (SoftEdgeNode)((IEffectSource)dag.ᜈ).ᜀ(slide, colorContext);
		}
	}
}
