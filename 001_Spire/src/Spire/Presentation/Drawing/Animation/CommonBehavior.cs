/*
 * Base for animation behaviors, holding the settings they share (accumulate, additive, fill,
 * timing) and the list of animated attribute keys. A static SortedList pairs each FontWeight key
 * with an attribute name. Init turns each name in a time node's TextValues into a key via
 * ParseAttributeKey and adds it to Properties, and WriteAttributes does the reverse lookup when
 * PptxPrepareForSaving runs. Subclasses such as AnimationSet override both methods: they read or
 * build their own element first and call the base version afterwards.
 */
using System;
using System.Collections;

using Spire.Presentation.Collections;

namespace Spire.Presentation.Drawing.Animation
{
    /// <summary>
    /// Represents an abstract animation element. 
    /// </summary>
    public abstract class  CommonBehavior : PptObject
    {
        /// <summary>
        /// Back-link to animation effect.
        /// </summary>

        internal AnimationEffect effect;
        internal string behaviorName;
        internal string unrecognizedProperty;
        /// <summary>
        /// Shared by all instances and filled once by the static constructor; lookups by value in
        /// ParseAttributeKey scan linearly, while lookups by key in WriteAttributes are binary
        /// searches.
        /// </summary>
        internal static System.Collections.SortedList attributeNames;

        float[] values;
        /// <summary>
        /// Set once by a constructor and exposed read-only through OpenXmlDataProps.
        /// </summary>
        private PropsBase dataProps;

        /// <summary>
        /// SortedList.Add throws ArgumentException on a duplicate key, so every FontWeight added
        /// here must be distinct. The list orders entries by their numeric value, so -1 sits first
        /// and 49 last whatever the insertion order.
        /// </summary>
        static CommonBehavior()
        {
            attributeNames = new System.Collections.SortedList();
            attributeNames.Add((FontWeight)(-1), 
                "");
            attributeNames.Add((FontWeight)45, TextLineFormatCollection.b("", 9));
            attributeNames.Add((FontWeight)0, TextLineFormatCollection.b("", 9));
            attributeNames.Add((FontWeight)9, TextLineFormatCollection.b("", 9));
            attributeNames.Add((FontWeight)10, TextLineFormatCollection.b("", 9));
            attributeNames.Add((FontWeight)11, TextLineFormatCollection.b("", 9));
            attributeNames.Add((FontWeight)7, TextLineFormatCollection.b("", 9));
            attributeNames.Add((FontWeight)5, TextLineFormatCollection.b("", 9));
            attributeNames.Add((FontWeight)47, TextLineFormatCollection.b("", 9));
            attributeNames.Add((FontWeight)48, TextLineFormatCollection.b("", 9));
            attributeNames.Add((FontWeight)46, TextLineFormatCollection.b("", 9));
            attributeNames.Add((FontWeight)1, TextLineFormatCollection.b("", 9));
            attributeNames.Add((FontWeight)3, TextLineFormatCollection.b("", 9));
            attributeNames.Add((FontWeight)4, TextLineFormatCollection.b("", 9));
            attributeNames.Add((FontWeight)49, TextLineFormatCollection.b("", 9));
            attributeNames.Add((FontWeight)38, TextLineFormatCollection.b("", 9));
            attributeNames.Add((FontWeight)39, TextLineFormatCollection.b("", 9));
            attributeNames.Add((FontWeight)40, TextLineFormatCollection.b("", 9));
            attributeNames.Add((FontWeight)44, TextLineFormatCollection.b("", 9));
            attributeNames.Add((FontWeight)2, TextLineFormatCollection.b("", 9));
            attributeNames.Add((FontWeight)36, TextLineFormatCollection.b("", 9));
            attributeNames.Add((FontWeight)6, TextLineFormatCollection.b("", 9));
        }

        
        /// <summary>
        /// Specifies whether attribute value should be accumulated from repeat to repeat. 
        /// </summary>

        internal TriState accumulate = TriState.Null;
        internal BehaviorAdditiveType additive = BehaviorAdditiveType.Undefined;
        internal spr11817 properties = new spr11817();
        internal TextAlignment2 alignment = ((TextAlignment2)(-1));
        internal EffectFillType fill = EffectFillType.None;

		internal Timing timing = new Timing();      // initially empty

        /// <summary>
        /// Initializes a new instance of the <see cref="CommonBehavior"/> class.
        /// </summary>
        protected CommonBehavior()
        {
            dataProps = new PropsBase();
        }

        /// <summary>
        /// Stores the given props by reference, so the caller and this behavior share one PropsBase
        /// instance.
        /// </summary>
        internal CommonBehavior(PropsBase props)
        {
            dataProps = props;
        }

        internal PropsBase OpenXmlDataProps
        {
            get
            {
                return dataProps;
            }
        }

        /// <summary>
        /// Specifies whether attribute value should be accumulated. 
        /// </summary>
        public TriState Accumulate
        {
            get
            {
                return accumulate;
            }
            set
            {
                accumulate = value;                            
            }
        }

        /// <summary>
        /// Specifies whether animation value should be added to the underlying attribute value.
        /// </summary>
        public BehaviorAdditiveType Additive
        {
            get
            {
                return additive;
            }
            set
            {
                additive = value;
            }
        }

        /// <summary>
        /// Gets properties tokens list container.
        /// </summary>
        internal spr11817 Properties
        {
            get
            {
                return properties;
            }
        }

        /// <summary>
        /// Specifies timing of animation.
        /// </summary>
        public Timing Timing
        {
            get
            {
                return timing;
            }
            set
            {
                timing = value;
            }
        }

        /// <summary>
        /// Writes itself to the time node.
        /// </summary>
        /// <param name="nodeBhv"></param>
        internal virtual void PptxPrepareForSaving( ref TimeNodeBase  nodeBhv) 
        {
            // Writes only the attribute names; subclasses create the node and write their own
            // values before calling this.
            WriteAttributes ( nodeBhv);
        }

        /// <summary>
        /// Initializes itself from the time node.
        /// </summary>
        /// <param name="nodeBhv"></param>
        internal virtual void Init(TimeNodeBase  nodeBhv)
        {
           
            // Keys are added in the order the names appear; an unknown name throws partway
            // through, and the keys added before it stay in Properties.
            foreach(string _nameO in nodeBhv.TextValues )
            {

                FontWeight nameID = ParseAttributeKey(_nameO);
                Properties.Add(nameID);
                
            
            }
        }


        // Doesn't access properties
        static internal FontWeight ParseAttributeKey ( string name)
        {
            // Trimming lets " x " match a stored "x"; beyond that, the match is exact and
            // case-sensitive string equality.
            name = name.Trim();

            // Scans values in key order, so if two entries held the same name, the one with the
            // lower key would be returned.
            int index = attributeNames.IndexOfValue(name);

            if( index == -1)
            {
                throw new AppException( Spire.Presentation.Collections.TextLineFormatCollection.b("", 17) );
            }

            // GetKey uses the same index, so it yields the key paired with the matched value.
            return (FontWeight)attributeNames.GetKey(index);
        }

        /// <summary>
        /// Names are appended after any values already in node.TextValues; a key absent from the
        /// table yields null, because the SortedList indexer returns null for a missing key.
        /// </summary>
        internal void WriteAttributes ( TimeNodeBase node)
        {
            foreach( FontWeight id in Properties )
            {
                 node.TextValues.Add(attributeNames[ id ]);
            }
        }
    }
}
