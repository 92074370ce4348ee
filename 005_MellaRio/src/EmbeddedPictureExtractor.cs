/*
 * Extracts the base64 picture data from each uof:其他对象 element of the document returned by
 * base.ᜂ(). Each picture goes to its own file in an excelPic folder beside the path from base.ᜅ().
 * The element's first child is then replaced with a u2opic:picture element whose target is that
 * file. The rewritten document is saved as tmpDoc2.xml in the same folder, and that path is passed
 * to a base-class method.
 */
using System;
using System.Xml;
using System.Text;
using System.Collections.Generic;
using System.IO;

class EmbeddedPictureExtractor : spr䇘
{
    public EmbeddedPictureExtractor(Dictionary<string, Stream> streams) : base(streams)
    {
    }

    public override bool ExtractPictures()
    {
        XmlDocument xmlDocument = new XmlDocument();
        xmlDocument.Load(base.ᜂ());
        XmlNamespaceManager xmlNamespaceManager = new XmlNamespaceManager(xmlDocument.NameTable);
        xmlNamespaceManager.AddNamespace("uof", "http://schemas.uof.org/cn/2009/uof");
        XmlNodeList xmlNodeList = xmlDocument.SelectNodes("//uof:UOF//uof:对象集//uof:其他对象", xmlNamespaceManager);
        // The temporary file is written even when no elements match, so a document without
        // pictures is still saved and passed on.
        string tempPath = Path.GetDirectoryName(base.ᜅ()).ToString() + "\\tmpDoc2.xml";
        if (xmlNodeList.Count != 0)
        {
            string pictureFolder = Path.GetDirectoryName(base.ᜅ()) + "\\excelPic";
            string extension = "";
            string picturePath = "";
            int pictureCount = 0;
            int bytesRead = 0;
            byte[] buffer = new byte[1000];
            BinaryWriter binaryWriter = null;
            foreach (XmlNode item in xmlNodeList)
            {
                pictureCount++;
                XmlNodeReader xmlNodeReader = new XmlNodeReader(item);
                xmlNodeReader.Read();
                // The extension comes from uof:公共类型, then uof:私有类型 taken as is, then jpeg. A
                // public bmp maps to png, jpg maps to jpeg, and other values are kept.
                extension = xmlNodeReader.GetAttribute("uof:公共类型");
                if (extension == null)
                {
                    extension = xmlNodeReader.GetAttribute("uof:私有类型");
                    if (extension == null)
                    {
                        extension = "jpeg";
                    }
                }
                else if (!(extension == "bmp"))
                {
                    if (!(extension == "jpg"))
                    {
                        if (extension == "png")
                        {
                            extension = "png";
                        }
                    }
                    else
                    {
                        extension = "jpeg";
                    }
                }
                else
                {
                    extension = "png";
                }
                picturePath = pictureFolder + "\\" + xmlNodeReader.GetAttribute("uof:标识符") + "." + extension;
                // An identifier such as ..\x would leave the picture folder; such elements are
                // skipped, neither written nor replaced.
                if (!IsInsideFolder(pictureFolder, picturePath))
                {
                    continue;
                }
                // Moves from the element onto its first child, whose content is decoded in
                // 1000-byte chunks until a read returns 0.
                xmlNodeReader.Read();
                try
                {
                    binaryWriter = new BinaryWriter(spr䇟.ᜂ(ᜀ, picturePath));
                    while ((bytesRead = xmlNodeReader.ReadElementContentAsBase64(buffer, 0, 1000)) > 0)
                    {
                        binaryWriter.Write(buffer, 0, bytesRead);
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    // Exceptions while writing are swallowed, but the writer is closed and nulled,
                    // and the element is still replaced below.
                    if (binaryWriter != null)
                    {
                        binaryWriter.Close();
                        binaryWriter = null;
                    }
                }
                XmlElement xmlElement = xmlDocument.CreateElement("u2opic", "picture", "urn:u2opic:xmlns:post-processings:special");
                xmlElement.SetAttribute("target", "urn:u2opic:xmlns:post-processings:special", picturePath);
                item.ReplaceChild(xmlElement, item.FirstChild);
            }
        }
        XmlTextWriter xmlTextWriter = new XmlTextWriter(spr䇟.ᜁ(ᜀ, tempPath), Encoding.UTF8);
        xmlDocument.Save(xmlTextWriter);
        xmlTextWriter.Close();
        base.__n01485efd6a05ab365aec7ee8(tempPath);
        return true;
    }

    /// <summary>
    /// The folder gets exactly one trailing separator, so a sibling such as excelPic2 fails the
    /// case-insensitive prefix test.
    /// </summary>
    private static bool IsInsideFolder(string folder, string path)
    {
        string root = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
    }
}
