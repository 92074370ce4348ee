/*
 * Keeps an ordered list of ext child elements, reading each from XML and writing them back in the
 * same order. ResetDefaults creates the list that every read, create and add path appends to.
 * Outside code can grow the list through the factory delegate, which makes and appends a new
 * entry, or through the appender delegate, which appends an existing one.
 */
using System.Collections.Generic;
using System.Xml;
using Spire.Presentation;
using Spire.Presentation.Collections;

   #region Class OfficeArtExtensionList
        internal class OfficeArtExtensionList: BulletBlock
        {
            
            #region //field
            List<OfficeArtExtension>                     extensions;
            OfficeArtExtension.OfficeArtExtensionFactory extensionFactory;
            OfficeArtExtension.OfficeArtExtensionAction  extensionAppender;
            #endregion
    
            #region //Constructors
        
            public OfficeArtExtensionList(XmlReader reader) : base (reader){}
    
            public OfficeArtExtensionList()
            {
    
            }
            #endregion
    
            //Methods
            protected override void ResetDefaults()
            {
    
                // A reset replaces the list, dropping any extensions read or added before it.
                extensions = new List<OfficeArtExtension>();
    
            }
            
            protected override void OnLoading()
            {
                // Assigned only here, so ExtensionFactory and ExtensionAppender return null until
                // this hook has run.
                extensionFactory = new OfficeArtExtension.OfficeArtExtensionFactory(CreateExtension);
                extensionAppender = new OfficeArtExtension.OfficeArtExtensionAction(AddExtension);
    
            }
    
            protected override void OnLoaded()
            {
            }
            
            protected override void ReadElement(XmlReader reader)
            {
    
                string name = reader.LocalName;
                ReadAttributes(reader);
                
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
                            case "ext":
                                // The loop moves on only if the OfficeArtExtension constructor
                                // consumes this element; each ext found is appended in document
                                // order, duplicates included.
                                OfficeArtExtension ext = new OfficeArtExtension(reader);
                                extensions.Add(ext);
                                break;
                            default:
                                reader.Skip();
                                break;
                        }
                    }else
                        reader.Read();
                }
            }
            
            /// <summary>
            /// No attributes are read, so any on the element are dropped, and WriteElement writes
            /// none back.
            /// </summary>
            private void ReadAttributes( System.Xml.XmlReader reader)
            {
            }
            #region Custom Codes
            public override void WriteElement(string name ,XmlWriter writer,string namespaceURI)
            {            
                writer.WriteStartElement(name, namespaceURI, null);                
                // With an empty list only the bare element is written.
                foreach(OfficeArtExtension item in extensions)
                {
                    item.WriteElement("ext", writer, namespaceURI);
                }
                writer.WriteEndElement();       
            }
            #endregion
    
            
        #region  Properties
        public OfficeArtExtension.OfficeArtExtensionFactory  ExtensionFactory
        {
            get{ return extensionFactory;}
        }
        public OfficeArtExtension.OfficeArtExtensionAction  ExtensionAppender
        {
            get{ return extensionAppender;}
        }
        private OfficeArtExtension CreateExtension()
        {
            // Unlike AddExtension, this both creates and appends, so adding the returned object
            // again would list it twice.
            OfficeArtExtension _result = new OfficeArtExtension();
            extensions.Add(_result);
            return _result;
        }
        private void AddExtension(OfficeArtExtension value)
        {
            // There is no duplicate check, so the same instance can be appended more than once.
            extensions.Add(value);
        }
         
            public OfficeArtExtension[] Items
            {
                // ToArray builds a new array on each call, so changing that array leaves the
                // stored list as it is, though the OfficeArtExtension objects themselves are
                // shared.
                get{ return extensions.ToArray();}
                
            }          
         
        #endregion
    
            public delegate void OfficeArtExtensionListVisitor(OfficeArtExtensionList value);
            public delegate OfficeArtExtensionList OfficeArtExtensionListFactory();
            public delegate void OfficeArtExtensionListAction(OfficeArtExtensionList value);
        }
        #endregion
