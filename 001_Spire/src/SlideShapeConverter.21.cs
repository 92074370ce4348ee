/*
 * Duplicates an ActiveSlide inside the same package. SaveSlideCopy prepares the source and copies
 * its XML into a new part. It then clones each part in the collected set under a fresh numbered
 * name and rewrites the cloned relationship targets through a map from old names to new names.
 * RenameDuplicateSlides runs in the middle and, for each part whose name matches a pattern, adds a
 * generated part and a relation pointing to it. CreateActiveSlide wraps the new part in a slide
 * object of the same kind as the source. Content parts are all renamed before any relationship
 * part is copied, because relationship targets are looked up in the finished map.
 */
using System;
using System.Xml;
using System.Text;
using System.Drawing.Imaging;
using System.Text.RegularExpressions;
using System.Drawing.Drawing2D;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

internal sealed partial class SlideShapeConverter
{
    /// <summary>
    /// For every part in A_0 whose name matches the pattern, builds a new part whose XML is a root
    /// element with three child elements created through the master part's document. It then adds a
    /// relation from the source part to the new part. A_0 is replaced by a table holding the new
    /// parts plus every original part, and the matched source parts are returned.
    /// </summary>
    private List<PackagePart> RenameDuplicateSlides(ref Hashtable A_0)
    {
        int stringKey = 6;
        List<PackagePart> lis = new List<PackagePart>();
        PackagePart masters = aken.dgt(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey));
        Hashtable newKeyList = new Hashtable();
        // Numbering starts after the existing matching package parts: with three matching keys in
        // aken.dfc, the first new part's name is formatted with 4.
        int added = 1;
        foreach (string str in aken.dfc.Keys)
        {
            if (System.Text.RegularExpressions.Regex.Match(str, Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey)).Success)
                added++;
        }

        foreach (object obj1 in A_0.Keys)
        {
            PackagePart srcSlidePart = (PackagePart)obj1;
            if (System.Text.RegularExpressions.Regex.Match(srcSlidePart.aerd, Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey)).Success)
            {
                lis.Add(srcSlidePart);
                PackagePart newSlidePart = new PackagePart(string.Format(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), (object)added));
                SlideXmlDocument doc = new SlideXmlDocument(aken);
                string @namespace = Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey);
                string prefix = masters.aerh.GetPrefixOfNamespace(@namespace);
                // When the master document declares no prefix for the namespace, a fixed prefix is
                // used so that CreateElement still gets one.
                if (string.IsNullOrEmpty(prefix))
                    prefix = Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey);
                // The elements are created in the master's document and then imported, because a
                // node can only be appended to the document that owns it.
                System.Xml.XmlNode keyNode = doc.ImportNode(masters.aerh.CreateElement(prefix, Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), @namespace), true);
                System.Xml.XmlNode cMajorNode = doc.ImportNode(masters.aerh.dao(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), @namespace), true);
                keyNode.AppendChild(cMajorNode);
                keyNode.AppendChild(doc.ImportNode(masters.aerh.dao(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), @namespace), true));
                keyNode.AppendChild(doc.ImportNode(masters.aerh.dao(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), @namespace), true));
                doc.AppendChild(keyNode);
                newSlidePart.aerh = doc;
                newSlidePart.aere = Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey);
                srcSlidePart.aerh.dac.axyi(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey));
                srcSlidePart.aerh.dan().Add(string.Format(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), new object[0]), newSlidePart.aerd, Spire.Presentation.TriState.Null);
                // Hashtable.Add throws on a duplicate key, so each part may enter newKeyList only
                // once; keys and values are the same part.
                newKeyList.Add(newSlidePart, newSlidePart);
                added++;
            }
            newKeyList.Add(srcSlidePart, srcSlidePart);
        }
        // The caller's table is swapped through ref, so later loops in the caller also see the
        // generated parts.
        A_0 = newKeyList;
        return lis;
    }

    /// <summary>
    /// Returns a new slide of the same kind as A_0, backed by freshly named copies of its part and
    /// the parts in its collected set, with the package registering all of them.
    /// </summary>
    internal Spire.Presentation.ActiveSlide SaveSlideCopy(Spire.Presentation.ActiveSlide A_0)
    {
        int stringKey = 6;
        SaveContext srSaving = new SaveContext(null, null);
        // Copy mode is passed to PresentationBeforeSave so the source can prepare its document
        // before it is copied.
        srSaving.agpf = SaveContext.PreSaveMode.Copy;
        A_0.PresentationBeforeSave(srSaving);
        A_0.SlideDocument.__n4e07408562bedb8b60ce05c1();
        PackagePart srOut = new PackagePart(string.Concat(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), this.akiw(), Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey)));
        srOut.aerh = new SlideContent(aken);
        srOut.aerh.dab = srOut;
        ChunkCollection.dgq(srOut.aerh, A_0.SlideDocument);
        A_0.SlideDocument.dan().axyj();
        this.EnsureNamespaceAttribute(A_0.SlideDocument);
        // ChunkCollection.dgu maps a part name to the name under which that part's relationship
        // set is stored, as the uriHash entries and newkey below rely on.
        PackagePart multiSrc = aken.dgt(ChunkCollection.dgu(A_0.SlideDocument.dab.aerd));
        Hashtable hashListahash = new Hashtable();
        Hashtable uriHash = new Hashtable();
        hashListahash.Add(multiSrc, multiSrc);
        string newkey = ChunkCollection.dgu(srOut.aerd);
        // The source's relationship part is mapped to the new slide's relationship name, so the
        // copied set lands under the new slide.
        uriHash.Add(multiSrc.aerd, newkey);
        CopyItemsWithDictionary(aken, A_0.SlideDocument.dac, LookupDictionary, hashListahash);
        List<PackagePart> inList = this.RenameDuplicateSlides(ref hashListahash);
        foreach (object obj1 in hashListahash.Keys)
        {
            PackagePart srcEntry = (PackagePart)obj1;
            // Relationship parts are skipped here and copied in the second loop, once uriHash
            // holds the new name of every content part.
            if (srcEntry.aeri != null)
                continue;
            #region 将引用和rels改名
            // For a name whose last separator found is not '/', such as a dot in "slide3.xml",
            // str3 keeps the suffix ".xml". Trailing digits are then stripped, giving base
            // "slide". Otherwise the suffix is empty and digits are stripped from the end of the
            // whole name.
            int index = srcEntry.aerd.LastIndexOfAny(PathSeparators); //先找到'/'
            if (index < 0 || srcEntry.aerd[index] == '/')
                index = srcEntry.aerd.Length;
            string str3 = srcEntry.aerd.Substring(index);
            index--;
            while (index >= 0 && srcEntry.aerd[index] >= '0' && srcEntry.aerd[index] <= '9')
                index--;
            string baseName = srcEntry.aerd.Substring(0, index + 1);
            index = 1;
            string newName;
            // Tries base1, base2 and so on until the name is not yet a key in aken.dfc.
            do
            {
                newName = string.Concat(baseName, index++, str3);
            }
            while (aken.dfc.ContainsKey(newName));
            #endregion
            // The live XML is written back to bytes so the copy carries the current content rather
            // than older stored bytes.
            if (srcEntry.aerh != null)
            {
                srcEntry.aerh.__n4e07408562bedb8b60ce05c1();
                MemoryStream tempStream = new MemoryStream();
                XmlTextWriter writer = new XmlTextWriter(tempStream, Encoding.UTF8);
                srcEntry.aerh.WriteTo(writer);
                writer.Close();
                srcEntry.aerf = tempStream.ToArray();
            }
            if (srcEntry.aerf == null)
                srcEntry.aerl(aken.dfb);
            PackagePart newPart = new PackagePart(newName, srcEntry.aerf);
            aken.dgq(newPart);
            newPart.aere = srcEntry.aere;
            if (srcEntry.aerh != null)
            {
                // The new part gets an XML object of the same runtime type as the source, built
                // through a constructor taking ConstructorArgTypes and invoked with aken.
                ConstructorInfo ctor = srcEntry.aerh.GetType().GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, ConstructorArgTypes, null);
                newPart.aerh = (ISlideContent)ctor.Invoke(new object[] { aken });
                aken.dgq((XmlDocument)newPart.aerh, newName, srcEntry.aerh.daj, srcEntry.aerh.daf, srcEntry.aerh.dad, false);
                newPart.aerh.dao(srcEntry.aerh.dan());
                newPart.aerh.dad = srcEntry.aerh.dad;
                // The constructed TagCollection is not kept; only the call with the new part's XML
                // is needed.
                if (srcEntry.aerj is Spire.Presentation.Collections.TagCollection)
                    new Spire.Presentation.Collections.TagCollection(newPart.aerh);
            }
            // Both the part name and its relationship-part name are recorded, so the second loop
            // can place each copied relationship set and retarget relations. A duplicate key here
            // throws.
            uriHash.Add(srcEntry.aerd, newName);
            uriHash.Add(ChunkCollection.dgu(srcEntry.aerd), ChunkCollection.dgu(newName));
        }

        foreach (object obj2 in hashListahash.Keys)
        {
            PackagePart srcPart = (PackagePart)obj2;
            if (srcPart.aeri == null)
                continue;
            // The copied set's name comes from uriHash, which holds either the seeded newkey or a
            // name recorded in the first loop.
            PackagePart newPart = new PackagePart((string)uriHash[srcPart.aerd]);
            newPart.aeri = new RelationshipSet(srcPart.aeri);
            newPart.aere = Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey);
            newPart.aeri.axyh(true);
            foreach (LineFormatEntry oldRelation in newPart.aeri)
            {
                // Relations for which bayk returns True keep their target; other relations are
                // redirected only when their target appears in uriHash.
                if (oldRelation.bayk() == Spire.Presentation.TriState.True)
                    continue;
                string target = (string)uriHash[oldRelation.bayg()];
                if (target != null)
                    oldRelation.bayh(target);
            }
            // Dictionary Add throws if the name is already registered.
            aken.dfc.Add(newPart.aerd, newPart);
            for (int k = 0; k < inList.Count; k++)
            {
                // Any renamed slide still holding this exact source relationship set, compared by
                // reference rather than equality, is pointed at the copied set instead.
                if (object.ReferenceEquals(srcPart.aeri, inList[k].aerh.dan()))
                    inList[k].aerh.dao(newPart.aeri);
            }
        }

        // The new slide takes the relationships copied from multiSrc, the part registered under
        // newkey.
        srOut.aerh.dac = aken.dgt(newkey).aeri;
        srOut.aerh.__nd4735e3a265e16eee03f5971();
        srOut.aerh.__n2c624232cdd221771294dfbb();
        aken.dfc.Add(srOut.aerd, srOut);
        return this.CreateActiveSlide(A_0, srOut);
    }

    //该方法生成一个Slide，并将Slide和对应的文档关系插入到了Slide以及SlidePart里边去
    //参数:
    //  产生的slide
    //  对应的文档中的绘图文档关系
    internal Spire.Presentation.ActiveSlide CreateActiveSlide(Spire.Presentation.ActiveSlide A_0, PackagePart A_1)
    {
        int stringKey = 16;
        Spire.Presentation.ActiveSlide result = null;
        LineFormatEntry[] collectionAsArray;
        int length;
        // Registers a part, under the relationship name of A_1, that holds A_1's relationships.
        // The indexer overwrites any existing entry, where Add would throw.
        PackagePart part2 = new PackagePart(ChunkCollection.dgu(A_1.aerd));
        part2.aeri = A_1.aerh.dan();
        part2.aere = Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey);
        aken.dfc[part2.aerd] = part2;
        LoadContext hashResource = new LoadContext();
        // The branch is chosen by A_0's runtime type, tested in this order, so a type matching an
        // earlier test never reaches a later one.
        if (A_0 is SlideContainer)
        {
            A_1.aere = Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey);
            result = new SlideContainer(this, (MasterContentData)A_1.aerh.dar(), hashResource);
            // Post-increment hands out the current counter value and then advances it, so each
            // container gets a distinct ID. Notes and shape slides get no ID here.
            result.SetSlideUniqueID(this.akft++);
        }
        else if (A_0 is LayoutSlide)
        {
            A_1.aere = Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey);
            result = new LayoutSlide(this, (LayoutContentData)A_1.aerh.dar(), hashResource);
            result.SetSlideUniqueID(this.SlideIdCounter++);
        }
        else if (A_0 is MasterSlide)
        {
            A_1.aere = Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey);
            // Every relation returned by axyl for the master has its target rewritten by bayh
            // before the MasterSlide is built.
            collectionAsArray = A_1.aerh.dan().axyl(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey));
            length = 0;
            while (length < collectionAsArray.Length)
            {
                collectionAsArray[length].bayh(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey));
                length++;
            }
            result = new MasterSlide(this, (PartKind)A_1.aerh.dar(), hashResource);
            result.SetSlideUniqueID(this.SlideIdCounter++);
        }
        else if (A_0 is Spire.Presentation.NotesSlide)
        {
            A_1.aere = Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey);
            result = new Spire.Presentation.NotesSlide(this, (NotesContentData)A_1.aerh.dar(), hashResource);
        }
        else
        {
            // Any other slide type is rejected with an AppException before a part type is
            // assigned.
            if (!(A_0 is ShapeSlide))
            {
                throw new Spire.Presentation.AppException(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey));
            }
            A_1.aere = Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey);
            result = new ShapeSlide(this, (PartKind)A_1.aerh.dar(), hashResource);
        }
        // The same LoadContext passed to the constructor is handed to PptxAfterLoad, so both steps
        // share what was gathered during construction.
        result.PptxAfterLoad(hashResource);
        return result;
    }
}
