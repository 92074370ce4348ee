/*
 * Before a workbook part is written, this code gathers its link entries. It copies the existing
 * defined names, then gives ids to pictures, attachments and column items, registers embedded
 * image bytes, and builds the part's own path. The constructor does all of this in one pass,
 * reading from Book and appending to DefinedNames, ResourceIds and Pictures. NextId works out each
 * new id from the entries already in DefinedNames, so the existing names are copied in before any
 * AddName call.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Text;

internal partial class WorkbookWriter
{
    internal string FullName;
    internal string BaseName;
    internal WorkbookContext4 Book;
    /// <summary>
    /// Holds entries built from an id, a url, a position and an optional target mode; NextId scans
    /// this list to choose every new id.
    /// </summary>
    internal ArrayList DefinedNames = new ArrayList();
    /// <summary>
    /// Maps a picture's ItemIndex to its assigned id, so that each index is registered only once.
    /// </summary>
    internal Hashtable ResourceIds = new Hashtable();
    internal Hashtable Lookup = new Hashtable();
    /// <summary>
    /// Picture shapes found by CollectDrawings, including pictures placed directly inside group
    /// shapes.
    /// </summary>
    internal ArrayList Drawings = new ArrayList();
    internal ArrayList Pictures = new ArrayList();

    /// <summary>
    /// Leaves Book null and every collection empty.
    /// </summary>
    internal WorkbookWriter()
    {
    }

    internal WorkbookWriter(WorkbookContext4 table)
    {
        Book = table;
        // Runs before the early return, so Drawings is filled even when nothing else is prepared.
        Drawings = CollectDrawings();

        // When none of the five checks holds, the constructor stops here: DefinedNames stays
        // empty, and FullName and BaseName stay null.
        if (!Book.HasCellPictures() && !Book.UsesUniqueKeys() && !Book.HasAttachments() && Drawings.Count == 0 && !Book.HasColumnItems())
        {
            return;
        }

        // Existing names go in first so that NextId numbers the new ids above them.
        if (Book.Workbook.NameTable != null && Book.Workbook.NameTable.Names.Count > 0)
        {
            foreach (CellInfo3 info in Book.Workbook.NameTable.Names)
            {
                DefinedNames.Add(info);
            }
        }

        //For image
        for (int i = 0; i < Book.Workbook.GetPictureShapes().Count; i++)
        {
            ChartShape shape = Book.Workbook.GetPictureShapes().GetItem(i);
            // Skips shapes with no owning workbook name and shapes that are not pictures.
            if (shape.OwningWorkbook == null || shape.OwningWorkbook.Name == null || shape.Dock() != ElementKind4.Picture)
            {
                continue;
            }
            PictureShape picture = (PictureShape)shape;
            // Shapes that share an ItemIndex share one id; only the first of them adds an entry.
            if (ResourceIds.ContainsKey(picture.ItemIndex()))
            {
                continue;
            }
            string position = POSITION + (string)Book.Package.Paths[picture.ItemIndex()];
            string rid = AddName(POSITION, position);
            ResourceIds.Add(picture.ItemIndex(), rid);
        }

        // count keeps the number of attachments so that fallback keys for column items carry on
        // after them. With 2 attachments, the first column item with no name or title gets
        // CreateKey(2).
        int count = Book.Attachments.Count;
        for (int i = 0; i < count; i++)
        {
            AttachmentPart part = (AttachmentPart)Book.Attachments[i];
            if (part.Target != null)
            {
                part.RelationId = AddName(POSITION, POSITION + part.Target);
            }
            if (part.Shape.OwningWorkbook != null && part.Shape.OwningWorkbook.Name != null)
            {
                // The key uses the owning workbook's Name first, then its Title, and otherwise a
                // generated key.
                part.Key = ValueFormatter.ToText(ValueFormatter.Normalize(part.Shape.OwningWorkbook.Name));
            }
            else if (part.Shape.OwningWorkbook != null && part.Shape.OwningWorkbook.Title != null)
            {
                part.Key = ValueFormatter.ToText(ValueFormatter.Normalize(part.Shape.OwningWorkbook.Title));
            }
            else
            {
                part.Key = CreateKey(i);
            }
        }

        if (Book.ColumnItems != null)
        {
            int offset = count;
            count = Book.ColumnItems.Count;
            for (int i = 0; i < count; i++)
            {
                ColumnItem item = (ColumnItem)Book.ColumnItems[i];
                if (item.Target != null)
                {
                    item.RelationId = AddName(POSITION, POSITION + item.Target);
                }
                if (item.Shape.OwningWorkbook != null && item.Shape.OwningWorkbook.Name != null)
                {
                    item.Key = ValueFormatter.ToText(ValueFormatter.Normalize(item.Shape.OwningWorkbook.Name));
                }
                else if (item.Shape.OwningWorkbook != null && item.Shape.OwningWorkbook.Title != null)
                {
                    item.Key = ValueFormatter.ToText(ValueFormatter.Normalize(item.Shape.OwningWorkbook.Title));
                }
                else
                {
                    item.Key = CreateKey(i + offset);
                }
            }
        }

        if (Book.HasCellPictures())
        {
            foreach (CellRange9 range in Book.Workbook.GetPictureRanges())
            {
                ChartShape shape = range.GetShape();
                AddPicture(shape);
            }
        }

        foreach (object drawing in Drawings)
        {
            AddPicture((ChartShape)drawing);
        }

        // The base name is wrapped between the head and tail constants, and FullName combines it
        // with POSITION.
        BaseName = AppConst.res_relationship_contenttype_default_head + ValueFormatter.ToText(Book.Package.GetBaseName()) + AppConst.res_relationship_contenttype_default_tail;
        string path = POSITION + BaseName;
        FullName = Book.CombinePath(POSITION, path);
    }

    private void AddPicture(ChartShape shape)
    {
        // Shapes without image bytes add nothing, so GetPictureId returns null for them.
        byte[] tempStream = shape.Drawings.GetImageData();
        if (tempStream == null)
        {
            return;
        }
        ImageEntry imgPart = new ImageEntry();
        imgPart.Data = tempStream;
        // The image is decoded only to read RawFormat, which BuildImagePath uses to form the media
        // file name.
        Image image = Image.FromStream(new MemoryStream(tempStream));
        imgPart.FileName = ValueFormatter.BuildImagePath(AppConst.res_extendpath_OLE_Object, Book.Package.GetMediaFolder(), image.RawFormat);
        imgPart.Tag = shape;
        Pictures.Add(imgPart);
        imgPart.Location = AddNameWithRef(AppConst.image_relationship_url, POSITION + imgPart.FileName, null);
    }

    /// <summary>
    /// Searches Pictures in order and matches Tag by reference; returns the first match's id, or
    /// null.
    /// </summary>
    internal string GetPictureId(ChartShape shape)
    {
        foreach (ImageEntry imgPartObj in Pictures)
        {
            if (imgPartObj.Tag == shape)
            {
                return imgPartObj.Location;
            }
        }
        return null;
    }

    /// <summary>
    /// The prefix is the sheet count plus one, followed by the index padded to four digits: with 3
    /// sheets and index 7 the key is "40007". When unique keys are in use and the key is found, the
    /// first loop pass rebuilds the same four-digit key, so the first new candidate is "400007".
    /// </summary>
    private string CreateKey(int relationCount)
    {
        string r = ValueFormatter.ToText(Book.Workbook.GetSheetCount() + 1);
        string relationKey = r + ZeroPad(relationCount, 4);
        if (!Book.UsesUniqueKeys())
        {
            return relationKey;
        }
        int blank = 3;
        while (KeyExists(relationKey))
        {
            blank++;
            relationKey = r + ZeroPad(relationCount, blank);
        }
        return relationKey;
    }

    /// <summary>
    /// Left-pads with zeros up to blankLength; longer values are returned unchanged. For example,
    /// ZeroPad(7, 4) gives "0007" and ZeroPad(12345, 4) gives "12345".
    /// </summary>
    internal static string ZeroPad(int value, int blankLength)
    {
        StringBuilder str = new StringBuilder(blankLength);
        string strOne = value.ToString();
        str.Append(strOne);
        for (int i = 0; i < blankLength - strOne.Length; i++)
        {
            str.Insert(0, '0');
        }
        return str.ToString();
    }

    /// <summary>
    /// Uses a substring match, so "40007" counts as taken when a key such as "140007" exists.
    /// </summary>
    private bool KeyExists(string key)
    {
        string str;
        ArrayList keys = Book.Workbook.NameTable.Keys;
        int relationCount = keys.Count;
        for (int i = 0; i < relationCount; i++)
        {
            str = (string)keys[i];
            if (str.IndexOf(key) != -1)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Same as AddNameWithRef with a null target mode.
    /// </summary>
    internal string AddName(string relationUrl, string position)
    {
        string name = AppConst.res_relationship_id + NextId();
        CellInfo3 info = new CellInfo3(name, relationUrl, position, null);
        DefinedNames.Add(info);
        return name;
    }

    internal string AddNameWithRef(string relationUrl, string position, string targetMode)
    {
        string name = AppConst.res_relationship_id + NextId();
        CellInfo3 info = new CellInfo3(name, relationUrl, position, targetMode);
        DefinedNames.Add(info);
        return name;
    }

    /// <summary>
    /// Starts from the list's count and parses each id after its first three characters, skipping
    /// any id whose parse throws. It returns the largest value plus one: with two entries numbered
    /// 1 and 5 it gives 6, and with an empty list it gives 1.
    /// </summary>
    private int NextId()
    {
        int biggestRelationId = DefinedNames.Count;
        int count = DefinedNames.Count;
        for (int j = 0; j < count; j++)
        {
            CellInfo3 info = (CellInfo3)DefinedNames[j];
            try
            {
                int theId = ValueFormatter.ParseInt(info.Id.Substring(3));
                if (theId > biggestRelationId)
                {
                    biggestRelationId = theId;
                }
            }
            catch
            {
            }
        }
        return biggestRelationId + 1;
    }

    /// <summary>
    /// Returns top-level picture shapes plus pictures that are direct children of group shapes;
    /// returns an empty list when Book is null.
    /// </summary>
    private ArrayList CollectDrawings()
    {
        ArrayList fontsList = new ArrayList();
        if (Book == null)
        {
            return fontsList;
        }
        foreach (ChartShape shape in Book.Workbook.GetAllShapes())
        {
            if (ValueFormatter.IsPicture(shape))
            {
                fontsList.Add(shape);
                continue;
            }
            if (shape.Dock() != ElementKind4.Group)
            {
                continue;
            }
            // Groups are cast to reach their child shapes; only direct children are checked, and
            // nested groups are not searched.
            WorkbookContext2 context = ((CellValue2)shape).GetContext();
            if (context.GetShapes() == null || context.GetShapes().Count <= 0)
            {
                continue;
            }
            foreach (ChartShape child in context.GetShapes())
            {
                if (ValueFormatter.IsPicture(child))
                {
                    fontsList.Add(child);
                }
            }
        }
        return fontsList;
    }
}
