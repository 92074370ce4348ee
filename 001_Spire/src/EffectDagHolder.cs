/*
 * Holds one optional effectDag child plus a type attribute, reading both from XML and writing them
 * back. ReadElement takes the type attribute first, then walks the children, keeping an effectDag
 * child and skipping any other. The factory and setter delegates built in OnLoading give outside
 * code a second way to fill the same effectDag field, and WriteElement emits whatever that field
 * holds at the time.
 */
using System;
using System.Xml;
using Spire.Presentation;
using Spire.Presentation.Collections;

    #region Class EffectDagHolder
        internal class EffectDagHolder: XmlElementBase2
        {
            #region //field
            string                                   type;
            /// <summary>
            /// The single child, null until it is read from XML or filled through a delegate; a
            /// second effectDag element replaces the first rather than merging with it.
            /// </summary>
            EffectDag                                   effectDag;
            EffectContainer.EffectContainerFactory      effectDagFactory;
            EffectContainer.EffectContainerAction       effectDagSetter;
            #endregion
    
            #region //Constructors
        
            public EffectDagHolder(XmlReader reader) : base (reader){}
    
            public EffectDagHolder()
            {
    
            }
            #endregion
    
            protected override void ResetDefaults()
            {
            }
            
            protected override void OnLoading()
            {
                // Both delegates are assigned only here, so EffectDagFactory and EffectDagSetter
                // return null until this hook has run.
                effectDagFactory = new EffectContainer.EffectContainerFactory(CreateEffectDag);
                effectDagSetter = new EffectContainer.EffectContainerAction(SetEffectDag);
    
            }
    
            protected override void OnLoaded()
            {
            }
            
            protected override void ReadElement(XmlReader reader)
            {
    
                string name = reader.LocalName;
                ReadAttributes(reader);
                
                // An empty element has no children; otherwise step past the start tag so the loop
                // begins at the first child.
                if(reader.IsEmptyElement)
                    return;
                else
                    reader.Read();
    
                while(! (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == name))
                {
                    if(reader.EOF)
                       return;
                    if(reader.NodeType == XmlNodeType.Element)
                    {
                        switch(reader.LocalName)
                        {
                            case "effectDag":
                                // This branch neither reads nor skips, so the loop advances only
                                // if the EffectDag constructor moves the reader past this child.
                                effectDag = new EffectDag(reader);
                                break;
                            default:
                                // Skip consumes the whole unknown subtree, so its nested elements
                                // are never matched against the case above.
                                reader.Skip();
                                break;
                        }
                    }else
                        reader.Read();
                }
            }
            
            private void ReadAttributes( System.Xml.XmlReader reader)
            {
               string value =null ;
                   
                   while(reader.MoveToNextAttribute())
                    {
                     if(reader.Prefix == Normalize.ᝯ(35))continue;
                     if((value=GetAttributeName(reader))==null)continue;
                     switch(value)
                     {
                        case "type" :
                            type = reader.Value;
                            continue;
                     }
                        }
                   // Returning from the last attribute to the element node lets ReadElement test
                   // IsEmptyElement on the element itself.
                   reader.MoveToElement();
            }
            #region Custom Codes
            public override void WriteElement(string name ,XmlWriter writer,string namespaceURI)
            {            
                writer.WriteStartElement(name, namespaceURI, null);                
                // The type attribute is written whether or not it was set, while the child is left
                // out when null.
                writer.WriteAttributeString("type", type);
                
                if(effectDag != null)
                   effectDag.WriteElement("effectDag", writer,namespaceURI);
                
                writer.WriteEndElement();       
            }
            #endregion
    
            
        #region  Properties
        public EffectContainer.EffectContainerFactory  EffectDagFactory
        {
            get{ return effectDagFactory;}
        }
        public EffectContainer.EffectContainerAction  EffectDagSetter
        {
            get{ return effectDagSetter;}
        }
        private EffectContainer CreateEffectDag()
        {
            // The factory refuses to create a second effectDag once one was read or created, while
            // SetEffectDag below overwrites without this check.
            if( effectDag != null)
                throw new System.Exception(Normalize.ᝯ(39));
            effectDag = new EffectDag();
            return effectDag;
        }
        private void SetEffectDag(EffectContainer value)
        {
            // The as cast turns any EffectContainer that is not an EffectDag into null, which
            // clears the field.
            effectDag = value as EffectDag;
        }
         
            public string Type
            {
                get{ return type;}
                set{  type = value;}
            }          
         
            public EffectContainer Effects
            {
                get{ return effectDag;}
                
            }          
         
        #endregion
    
            public delegate void EffectDagHolderVisitor(EffectDagHolder value);
            public delegate EffectDagHolder EffectDagHolderFactory();
            public delegate void EffectDagHolderAction(EffectDagHolder value);
        }
        #endregion
