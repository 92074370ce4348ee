namespace Spire.Presentation.Drawing
{
    /// <summary>
    /// Represents an Effect node (Alpha Node, Blur Effect and so on).
    /// </summary>
    public abstract class EffectNode
    {
        #region EffectNode()
        /// <summary>
        /// Initializes a new instance of the EffectNode class.
        /// </summary>
        protected EffectNode() { }
        #endregion
    }
}
