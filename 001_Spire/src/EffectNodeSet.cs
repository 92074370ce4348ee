/*
 * Builds and holds the converted effect nodes for a shape from an EffectDag: blur, fill overlay,
 * glow, inner shadow, outer shadow, preset shadow, reflection and soft edge. For present dag
 * entries, the entry is cast to EffectNodeBuilder, and its ListToBlip result, built with the given
 * slide and color options, is cast to the matching node type and stored in that kind's field.
 * LoadEffects replaces the whole set, while ReloadEffects only overwrites the kinds the dag
 * supplies. IsEmpty and the read-only properties expose whatever nodes are currently stored.
 */
using Spire.Presentation;
using Spire.Presentation.Drawing;
using System.Drawing.Imaging;

internal class EffectNodeSet
{
    /// <summary>
    /// Leaves all eight fields null, so IsEmpty is true until LoadEffects or ReloadEffects assigns
    /// something.
    /// </summary>
    internal EffectNodeSet()
    {
    }

    /// <summary>
    /// Fills the set at once through LoadEffects; with a null dag the new set stays empty.
    /// </summary>
    internal EffectNodeSet(EffectDag effectDag, ActiveSlide slide, ColorFormat.ColorFormatOptions serializeManager)
    {
        LoadEffects(effectDag, slide, serializeManager);
    }

    /// <summary>
    /// Full replace: a kind the dag lacks is set to null, so no node from an earlier load survives.
    /// A null dag returns early and leaves the current fields as they were rather than clearing
    /// them.
    /// </summary>
    internal void LoadEffects(EffectDag effectDag,ActiveSlide slide,ColorFormat.ColorFormatOptions serializeManager)
    {
        if (effectDag == null)
        {
            return;
        }
        if (effectDag.BlurEffect != null)
        {
            // The double cast throws InvalidCastException if the dag entry is not an
            // EffectNodeBuilder or if ListToBlip returns a node of another type; the same holds
            // for every kind below.
            BlurEffect = (BlurNode)((EffectNodeBuilder)effectDag.BlurEffect).ListToBlip(slide,serializeManager);
        }
        else
        {
            BlurEffect = null;
        }
        if (effectDag.FillOverlayEffect != null)
        {
            FillEffect = (FillNode)((EffectNodeBuilder)effectDag.FillOverlayEffect).ListToBlip(slide, serializeManager);
        }
        else
        {
            FillEffect = null;
        }
        if (effectDag.Glow != null)
        {
            GlowEffect = (GlowNode)((EffectNodeBuilder)effectDag.GlowEffect).ListToBlip(slide,serializeManager);
        }
        else
        {
            GlowEffect = null;
        }
        if (effectDag.InnerShadowEffect != null)
        {
            InnerShadowEffect = (InnerShadowNode)((EffectNodeBuilder)effectDag.InnerShadowEffect).ListToBlip(slide, serializeManager);
        }
        else
        {
            InnerShadowEffect = null;
        }
        if (effectDag.OuterShadowEffect != null)
        {
            OuterShadowEffect = (OuterShadowNode)((EffectNodeBuilder)effectDag.OuterShadowEffect).ListToBlip(slide, serializeManager);
        }
        else
        {
            OuterShadowEffect = null;
        }
        if (effectDag.PresetShadowEffect != null)
        {
            PresetShadowEffect = (PresetShadowNode)((EffectNodeBuilder)effectDag.PresetShadowEffect).ListToBlip(slide, serializeManager);
        }
        else
        {
            PresetShadowEffect = null;
        }
        if (effectDag.ReflectionEffect != null)
        {
            ReflectionEffect = (ReflectionNode)((EffectNodeBuilder)effectDag.ReflectionEffect).ListToBlip(slide,serializeManager);
        }
        else
        {
            ReflectionEffect = null;
        }
        if (effectDag.SoftEdgeEffect != null)
        {
            SoftEdgeEffect = (SoftEdgeNode)((EffectNodeBuilder)effectDag.SoftEdgeEffect).ListToBlip(slide, serializeManager);
        }
        else
        {
            SoftEdgeEffect = null;
        }
    }

    /// <summary>
    /// Partial update: only kinds the dag supplies are overwritten, and absent kinds keep their
    /// earlier node. For example, if the set holds blur and reflection and the dag carries only
    /// blur, blur is rebuilt and reflection is kept, whereas LoadEffects would null reflection.
    /// </summary>
    internal void ReloadEffects(EffectDag effectDag, ActiveSlide slide, ColorFormat.ColorFormatOptions serializeManager)
    {
        if (effectDag == null)
        {
            return;
        }
        if (effectDag.BlurEffect != null)
            BlurEffect = (BlurNode) ((EffectNodeBuilder) effectDag.BlurEffect).ListToBlip(slide, serializeManager);

        if (effectDag.FillOverlayEffect != null)
            FillEffect = (FillNode) ((EffectNodeBuilder) effectDag.FillOverlayEffect).ListToBlip(slide, serializeManager);

        if (effectDag.Glow != null)
            GlowEffect = (GlowNode) ((EffectNodeBuilder) effectDag.GlowEffect).ListToBlip(slide, serializeManager);

        if (effectDag.InnerShadowEffect != null)
            InnerShadowEffect = (InnerShadowNode) ((EffectNodeBuilder) effectDag.InnerShadowEffect).ListToBlip(slide, serializeManager);

        if (effectDag.OuterShadowEffect != null)
            OuterShadowEffect = (OuterShadowNode) ((EffectNodeBuilder) effectDag.OuterShadowEffect).ListToBlip(slide, serializeManager);

        if (effectDag.PresetShadowEffect != null)
            PresetShadowEffect = (PresetShadowNode) ((EffectNodeBuilder) effectDag.PresetShadowEffect).ListToBlip(slide,
                serializeManager);

        if (effectDag.ReflectionEffect != null)
            ReflectionEffect = (ReflectionNode) ((EffectNodeBuilder) effectDag.ReflectionEffect).ListToBlip(slide,
                serializeManager);

        if (effectDag.SoftEdgeEffect != null)
            SoftEdgeEffect = (SoftEdgeNode) ((EffectNodeBuilder) effectDag.SoftEdgeEffect).ListToBlip(slide,
                serializeManager);
    }

    /// <summary>
    /// These fields are internal and writable, so other code can assign them directly; the public
    /// properties below only read them.
    /// </summary>
    internal BlurNode BlurEffect;
    internal FillNode FillEffect;
    internal GlowNode GlowEffect;
    internal InnerShadowNode InnerShadowEffect;
    internal OuterShadowNode OuterShadowEffect;
    internal PresetShadowNode PresetShadowEffect;
    internal ReflectionNode ReflectionEffect;
    internal SoftEdgeNode SoftEdgeEffect;

    internal bool IsEmpty
    {
        get
        {
            // True only when all eight fields are null; any single stored node, such as a lone
            // soft edge, makes it false.
            return (null == BlurEffect && null == FillEffect && null == GlowEffect
                    && null == InnerShadowEffect && null == OuterShadowEffect
                    && null == PresetShadowEffect && null == ReflectionEffect && null == SoftEdgeEffect);
        }
    }
    /// <summary>
    /// Gets BlurNode object.
    /// </summary>
    public BlurNode Blur
    {
        // Returns the stored reference itself, so changes made through it affect the node held by
        // this set.
        get {  return this.BlurEffect; }
    }
    /// <summary>
    /// Gets FillNode object.
    /// </summary>
    public FillNode Fill
    {
        get { return this.FillEffect; }
    }
    /// <summary>
    /// Gets GlowNode object.
    /// </summary>
    public GlowNode Glow
    {
        get { return GlowEffect; }
    }
    /// <summary>
    /// Gets InnerShadowNode object.
    /// </summary>
    public InnerShadowNode InnerShadow
    {
        get { return InnerShadowEffect; }
    }
    /// <summary>
    /// Gets OuterShadowNode object.
    /// </summary>
    public OuterShadowNode OuterShadow
    {
        get { return OuterShadowEffect; }
    }
    /// <summary>
    /// Gets PresetShadowNode object.
    /// </summary>
    public PresetShadowNode PresetShadow
    {
        get { return PresetShadowEffect; }
    }
    /// <summary>
    /// Gets ReflectionNode object.
    /// </summary>
    public ReflectionNode Reflection
    {
        get { return ReflectionEffect; }
    }
    /// <summary>
    /// Gets SoftEdgeNode object.
    /// </summary>
    public SoftEdgeNode SoftEdge
    {
        get {  return SoftEdgeEffect; }
    }
}
