/*
 * Reports whether XSLT is used and returns compiled and cached transforms.
 */
using System.Xml.Xsl;

internal interface IXslTransformHolder
{
    // Methods
    bool GetUseXslt();
    XslCompiledTransform GetCompiledTransform();
    XslCompiledTransform GetCachedTransform();
}
