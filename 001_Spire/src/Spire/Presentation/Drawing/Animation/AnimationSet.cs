/*
 * Holds the target value of a set-style animation behavior and moves it between the object model
 * and an XML time node. Init probes the node's element in a fixed order of value kinds, turns the
 * first match into a string, integer, float, boolean or ColorFormat, and then lets CommonBehavior
 * read the attribute names. PptxPrepareForSaving does the reverse: it builds a fresh node whose
 * child element encodes toValue by its runtime type, then lets the base class append the names.
 * The To setter validates through IsSupportedType, which throws instead of returning false.
 */
using System;
using System.Globalization;

using Spire.Presentation.Collections;

namespace Spire.Presentation.Drawing.Animation
{
    /// <summary>
    /// Represents animation set.
    /// </summary>
    public class AnimationSet : CommonBehavior
    {
        string animationType = null;
        byte setType;
        bool enableSet;
        /// <summary>
        /// Boxed value of one of the kinds IsSupportedType accepts, or null until it is set or
        /// loaded; Init assigns it directly without that check.
        /// </summary>
        internal object toValue;

        #region Properties

		/// <summary>
		/// Gets or sets target value. 
		/// </summary>
		public object To
		{
			get
			{
				return toValue;
			}
			set
			{
                // The bool result is ignored because an unsupported type never returns false: it
                // throws, so the assignment below is skipped and the old value is kept.
                IsSupportedType( value );

				toValue = value;
			}
		}
        #endregion

        #region Methods
        /// <summary>
        /// Compares exact runtime types, so a subclass of ColorFormat or a double such as 1.0 is
        /// rejected; a null argument fails at GetType with NullReferenceException before any
        /// comparison.
        /// </summary>
        internal bool IsSupportedType( object val)
        {
            if(val.GetType() == typeof(string))
                return true;

            if(val.GetType() == typeof(long))
                return true;

            if(val.GetType() == typeof(ulong))
                return true;

            if(val.GetType() == typeof(uint))
                return true;

            if(val.GetType() == typeof(int))
                return true;

            if(val.GetType() == typeof(float))
                return true;

            if(val.GetType() == typeof(ColorFormat))
                return true;

            if(val.GetType() == typeof(bool))
                return true;

            throw new AppException( TextLineFormatCollection.b("", 6) );
        }
        #endregion

        #region Internals
        /// <summary>
        /// Each branch that matches assigns toValue and stops further probing; if none matches,
        /// toValue keeps whatever it held before.
        /// </summary>
        internal override void Init(TimeNodeBase  nodeBhv)
        {
            spr3666 node = (spr3666)nodeBhv;
            ElementNode tok;

            // Branches are tried top to bottom and the first element found wins. The number branch
            // parses with the invariant culture, so "1.5" reads as 1.5 even under a locale that
            // uses a decimal comma. The color branch builds a ColorFormat with no slide before
            // filling it from the element.
            if((tok = node.rpe.dcg(
                TextLineFormatCollection.b("", 11),
                TextBodyEntry.bayp
                )) != null)
            {
                // Attribute type String
                toValue = tok.GetAttribute(
                    TextLineFormatCollection.b("", 11));
            }
            else if((tok = node.rpe.dcg(
                TextLineFormatCollection.b("", 11),
                TextBodyEntry.bayp
                )) != null)
            {
                // Attribute type Integer
                toValue = tok.dcg(
                    TextLineFormatCollection.b("", 11),
                    string.Empty, -1);
            }
            else if((tok = node.rpe.dcg(
                TextLineFormatCollection.b("", 11),
                TextBodyEntry.bayp
                )) != null)
            {
                // Attribute type Number
                toValue = float.Parse(tok.GetAttribute(
                    TextLineFormatCollection.b("", 11)),
                    CultureInfo.InvariantCulture);
            }
            else if((tok = node.rpe.dcg(
                TextLineFormatCollection.b("", 11),
                TextBodyEntry.bayp
                )) != null)
            {
                // Attribute type Boolean
                toValue = tok.dcg(
                    TextLineFormatCollection.b("", 11),
                    string.Empty, false);
            }
            else if((tok = node.rpe.dcg(
                TextLineFormatCollection.b("", 11),
                TextBodyEntry.bayp
                )) != null)
            {
                // Attribute type Color
                toValue = new ColorFormat((IActiveSlide)null);
                ((ColorFormat)toValue).bezw(tok, false);
            }

            // Runs after toValue is settled; it maps the node's text values to attribute keys and
            // throws AppException on an unknown name.
            base.Init(nodeBhv);
        }


        // nodeBhv created and filled in
        internal override void PptxPrepareForSaving(ref TimeNodeBase nodeBhv)
        {
            // The incoming reference is replaced, so the caller gets a new node back through the
            // ref parameter rather than an updated one.
            nodeBhv = new spr3666();

            spr3666 nodeBhv2 = (spr3666)nodeBhv;
            // Reaches the owning slide's document through the effect back-link, so effect must be
            // set before saving.
            SlideXmlDocument ownerDoc = this.effect.beig.bfjo.Slide.SlideDocument;
            string nsUri = TextBodyEntry.bayp;
            // Reuses the prefix the document already binds to this namespace, so the new element
            // serializes with that same prefix.
            string prefix = ownerDoc.dan().GetPrefixOfNamespace(nsUri);
            nodeBhv2.rpe = (ElementNode)ownerDoc.CreateElement(prefix,
                TextLineFormatCollection.b("", 3),
                nsUri
            );
            nodeBhv2.rpe.__nd4735e3a265e16eee03f5971();

            // string
            if(toValue is string)
            {
                // Exactly one branch writes the value child, chosen by the runtime type of
                // toValue; a null toValue matches no branch, so no value child is written.
                nodeBhv2.rpe.dch(
                    TextLineFormatCollection.b("", 3),
                    nsUri).SetAttribute(TextLineFormatCollection.b("", 3),
                    (string)toValue);
            }
            // float
            else if(toValue is float)
            {
                // Float text uses the invariant culture, matching the parse in Init, so 0.25 is
                // written as "0.25" on every locale.
                nodeBhv2.rpe.dch(
                    TextLineFormatCollection.b("", 3),
                    nsUri).SetAttribute(TextLineFormatCollection.b("", 3),
                    ((float)toValue).ToString(CultureInfo.InvariantCulture));
            }
            // bool
            else if(toValue is bool)
            {
                nodeBhv2.rpe.dch(
                    TextLineFormatCollection.b("", 3),
                    nsUri).dcj(TextLineFormatCollection.b("", 3),
                    string.Empty, (bool)toValue);
            }
            // Color
            else if(toValue is ColorFormat)
            {
                ((ColorFormat)toValue).bezy(nodeBhv2.rpe.dch(
                    TextLineFormatCollection.b("", 3),
                    nsUri), (string)null, true);
            }
            // int
            else if(toValue is int)
            {
                nodeBhv2.rpe.dch(
                    TextLineFormatCollection.b("", 3),
                    nsUri).dch(TextLineFormatCollection.b("", 3),
                    string.Empty, (int)toValue);
            }

            // Called last so the attribute names land in the freshly created node that is returned
            // through nodeBhv.
            base.PptxPrepareForSaving(ref nodeBhv);
        }
        #endregion
    }

}
