/*
 * Holds a 2D transform of six numbers (two scales, a rotation, a skew angle and two offsets kept
 * as indents) and converts them between integer attribute text and the units the properties use.
 * ResetDefaults sets each field to its Default constant; ReadAttributes then overwrites those
 * named by sx, sy, kx, ky, tx and ty, dividing the stored integers down. WriteElement multiplies
 * back and writes only values that differ from their defaults, so an untouched field reads back as
 * its default. Child elements are skipped on read and none are written.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Spire.Presentation;
using Spire.Presentation.Collections;

   #region Class Transform2D
        internal class Transform2D: XmlElementBase2
        {
            /// <summary>
            /// Defaults are in property units: a scale of 100 matches sx="100%" or sx="100000", and
            /// zero angles and indents match attribute values of zero.
            /// </summary>
            public const float            DefaultScaleX = (float)(100f);
            public const float            DefaultScaleY = (float)(100f);
            public const float            DefaultRotation = (float)(0f);
            public const float            DefaultSkewAngle = (float)(0f);
            public const double        DefaultLeftIndent = (double)(0.0);
            public const double        DefaultRightIndent = (double)(0.0);
    
            
            #region //field
            float                                     scaleX;
            float                                     scaleY;
            float                                     rotation;
            float                                     skewAngle;
            double                                    leftIndent;
            double                                    rightIndent;
            #endregion
    
            #region //Constructors
        
            public Transform2D(XmlReader reader) : base (reader){}
    
            public Transform2D()
            {
    
            }
            #endregion
    
            //Methods
            protected override void ResetDefaults()
            {
    
    
                scaleX = DefaultScaleX;
                scaleY = DefaultScaleY;
                rotation = DefaultRotation;
                skewAngle = DefaultSkewAngle;
                leftIndent = DefaultLeftIndent;
                rightIndent = DefaultRightIndent;
                
    
            }
    
            protected override void OnLoading()
            {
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
    
                // The loop exits on this element's end tag, or returns early if the input ends
                // first.
                while(! (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == name))
                {
                    if(reader.EOF)
                       return;
                    if(reader.NodeType == XmlNodeType.Element)
                    {
                        // No case names a child, so every child element falls to default and is
                        // skipped whole.
                        switch(reader.LocalName)
                        {
                           
    
                            default:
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
                                // The name-to-index table in AttributeNames is built the first
                                // time it is found null and reused by later reads.
                                if(AttributeNames.Transform2DMap == null)
                                     AttributeNames.Transform2DMap = new System.Collections.Generic.Dictionary<string, int>(6) {{ "sy",1},{ "sx",0},{ "tx",4},{ "ty",5},{ "kx",2},{ "ky",3}};
                                int index;
                                // Names missing from the table, and names GetAttributeName turns
                                // into null, are ignored.
                                if(AttributeNames.Transform2DMap.TryGetValue(value, out index))
                                {
    
                                    switch(index)
                                    {
                                        case 0:
                                            // Scale text takes two forms: with a trailing % it is
                                            // read as a number, so "50%" gives 50; without one it
                                            // must be an integer in thousandths, so "50000" gives
                                            // 50000 / 1000 = 50.
                                            scaleX = reader.Value[reader.Value.Length - 1] == '%' ? (float)(System.Xml.XmlConvert.ToDouble(reader.Value.Substring(0, reader.Value.Length - 1))) : (float)(System.Xml.XmlConvert.ToInt32(reader.Value) / 1000f);
                                            continue ;
                                        case 1:
                                            scaleY = reader.Value[reader.Value.Length - 1] == '%' ? (float)(System.Xml.XmlConvert.ToDouble(reader.Value.Substring(0, reader.Value.Length - 1))) : (float)(System.Xml.XmlConvert.ToInt32(reader.Value) / 1000f);
                                            continue ;
                                        case 2:
                                            // kx fills rotation and ky fills skewAngle, each in
                                            // 60000ths, so kx="1800000" gives 1800000 / 60000 =
                                            // 30.
                                            rotation = System.Xml.XmlConvert.ToInt32(reader.Value) / 60000f;
                                            continue ;
                                        case 3:
                                            skewAngle = System.Xml.XmlConvert.ToInt32(reader.Value) / 60000f;
                                            continue ;
                                        case 4:
                                            // tx and ty are read as 64-bit integers and divided by
                                            // 12700, so tx="127000" gives a leftIndent of 10.
                                            leftIndent = System.Xml.XmlConvert.ToInt64(reader.Value) / 12700d;
                                            continue ;
                                        case 5:
                                            rightIndent = System.Xml.XmlConvert.ToInt64(reader.Value) / 12700d;
                                            continue ;
                                    }
                                }
    
                        }
                   // Moving back to the element lets ReadElement test IsEmptyElement on the
                   // element rather than on the last attribute.
                   reader.MoveToElement();
            }
    
            #region Custom Codes
            public override void WriteElement(string name ,XmlWriter writer,string namespaceURI)
            {            
                writer.WriteStartElement(name, namespaceURI, null);                
                // Scales are written as integer thousandths, never with %: a scaleX of 50 read
                // from "50%" goes out as sx="50000".
                if(scaleX != DefaultScaleX)
                   writer.WriteAttributeString("sx", System.Xml.XmlConvert.ToString((int)(Math.Round(scaleX* 1000f))));
                if(scaleY != DefaultScaleY)
                   writer.WriteAttributeString("sy", System.Xml.XmlConvert.ToString((int)(Math.Round(scaleY* 1000f))));
                if(rotation != DefaultRotation)
                   writer.WriteAttributeString("kx", System.Xml.XmlConvert.ToString((int)(Math.Round(rotation* 60000f))));
                if(skewAngle != DefaultSkewAngle)
                   writer.WriteAttributeString("ky", System.Xml.XmlConvert.ToString((int)(Math.Round(skewAngle* 60000f))));
                if(leftIndent != DefaultLeftIndent)
                   writer.WriteAttributeString("tx", System.Xml.XmlConvert.ToString((long)(Math.Round(leftIndent *  12700d))));
                
                if(rightIndent != DefaultRightIndent)
                   writer.WriteAttributeString("ty", System.Xml.XmlConvert.ToString((long)(Math.Round(rightIndent *  12700d))));
                        
            
                
                writer.WriteEndElement();       
            }
            #endregion
    
            
        #region  Properties
    
            /// <summary>
            /// Setters take values in the units ReadAttributes produces and check no range;
            /// WriteElement scales them back when writing.
            /// </summary>
            public float ScaleX
            {
                get{ return scaleX;}
                set{  scaleX = value;}
            }          
         
            public float ScaleY
            {
                get{ return scaleY;}
                set{  scaleY = value;}
            }          
         
            public float Rotation
            {
                get{ return rotation;}
                set{  rotation = value;}
            }          
         
            public float SkewAngle
            {
                get{ return skewAngle;}
                set{  skewAngle = value;}
            }          
         
            public double LeftIndent
            {
                get{ return leftIndent;}
                set{  leftIndent = value;}
            }          
         
            public double RightIndent
            {
                get{ return rightIndent;}
                set{  rightIndent = value;}
            }          
         
        #endregion
    
            public delegate void TransformVisitor(Transform2D value);
            public delegate void TransformAction(Transform2D value);
            public delegate Transform2D TransformFactory();
        }
        #endregion
