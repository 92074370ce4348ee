/*
 * Loads a presentation and writes it back out. Every constructor first creates a 16x16, 96-dpi
 * drawing surface and checks the options, then reads from an embedded resource, a caller's stream
 * or a file, turning `ElementException` into `ValidationException`. Saving goes through
 * `WriteDocument`. It removes chosen property IDs from the two property headers and adds their
 * bytes as blobs. When no `fileWrapper` is held, it also rebuilds the effect codec, body, image
 * and header blobs, may encrypt the result, saves it and then trims each column's collection.
 * `RemoveEmptyPlaceholders` removes `CounterRecord` children from the column and row containers,
 * logging any failure and carrying on.
 */
using System;
using System.Drawing;

internal sealed partial class PresentationDocument
{
    private AnimationEffectList effectList;
    private PackageHeader summaryInfo;
    private PackageHeader documentSummaryInfo;
    private readonly AnimationEffect2 options;
    private ElementWrapper fileWrapper;

    /// <summary>
    /// Drawing surface backed by a 16x16 bitmap fixed at 96 dpi, so its resolution does not depend
    /// on the machine it runs on.
    /// </summary>
    internal System.Drawing.Graphics Canvas;

    //readonly declaration
    private readonly ReadOnlyCollectionWrapper images = new ReadOnlyCollectionWrapper();
    private readonly UnsynchronizedCollection entries = new UnsynchronizedCollection();
    private readonly ItemCollection primaryItems = new ItemCollection();
    private readonly ItemCollection secondaryItems = new ItemCollection();
    private readonly ShapeCollection2 shapeCollection = new ShapeCollection2();
    /// <summary>
    /// Starts true. `WriteDocument` passes the inverted value into the `PictureRecord` it builds.
    /// </summary>
    private bool isEnabled = true;

    /// <summary>
    /// Create a new document.
    /// </summary>
    public PresentationDocument()
        : this(new AnimationEffect2())
    {
    }

    /// <summary>
    /// Create a new document.
    /// </summary>
    public PresentationDocument(AnimationEffect2 options)
    {
        // The canvas is assigned before `ReadPresentation` runs, so it already exists while the
        // document is read.
        System.Drawing.Bitmap bitmap = new Bitmap(16, 16);
        bitmap.SetResolution(96, 96);
        this.Canvas = System.Drawing.Graphics.FromImage(bitmap);

        // A null options argument is replaced by defaults, so `this.options` is never null after
        // construction.
        if (options == null)
        {
            options = new AnimationEffect2();
        }
        this.options = options;
        // The effect type, cast to int, must not exceed 2. For example, 3 throws here before any
        // input is read.
        if ((int)this.options.GetEffectType() > 2)
        {
            throw new ArgumentOutOfRangeException("CompressionMode", "CompressionMode");
        }
        System.IO.Stream stream = null;
        try
        {
            // The parameterless constructor reads from a resource loaded into memory instead of
            // caller data. It then resets the `Timing` values: text fields to the given strings,
            // both dates to the current time, and `egi` to 1.
            stream = new System.IO.MemoryStream(LicenseHelper.LoadResource(""));
            if (stream == null)
            {
                throw new ProcessingException("");
            }
            this.ReadPresentation(stream);
            this.Timing().egd("");
            this.Timing().egh("");
            this.Timing().ege(System.DateTime.Now);
            this.Timing().egm("");
            this.Timing().egj(System.DateTime.Now);
            this.Timing().egp("");
            this.Timing().egi(1);
        }
        catch (ElementException ex)
        {
            // Only `ElementException` is translated. I/O and other exceptions propagate unchanged,
            // and the finally block still closes the stream.
            throw new ValidationException("", ex);
        }
        finally
        {
            if (stream != null)
            {
                stream.Close();
            }
        }
    }

    /// <summary>
    ///  Creates a new document from the specified stream.
    /// </summary>
    /// <param name="stream">Source stream.</param>
    public PresentationDocument(System.IO.Stream stream)
        : this(stream, new AnimationEffect2())
    {
    }

    /// <summary>
    /// Creates a new document from the specified stream.
    /// </summary>
    /// <param name="stream">Source stream.</param>
    public PresentationDocument(System.IO.Stream stream, AnimationEffect2 options)
    {
        System.Drawing.Bitmap bitmap = new Bitmap(16, 16);
        bitmap.SetResolution(96, 96);
        this.Canvas = System.Drawing.Graphics.FromImage(bitmap);

        if (options == null)
        {
            options = new AnimationEffect2();
        }
        this.options = options;
        if ((int)this.options.GetEffectType() > 2)
        {
            throw new ArgumentOutOfRangeException("CompressionMode", "CompressionMode");
        }
        try
        {
            // The caller's stream is neither closed nor disposed here, so its ownership stays with
            // the caller.
            this.ReadPresentation(stream);
        }
        catch (ElementException ex)
        {
            throw new ValidationException("", ex);
        }
    }

    /// <summary>
    /// Creates a new document from the specified file.
    /// </summary>
    /// <param name="path">Source file.</param>
    public PresentationDocument(string path)
        : this(path, new AnimationEffect2())
    {
    }

    /// <summary>
    /// Creates a new document from the specified file.
    /// </summary>
    /// <param name="path">Source file.</param>
    public PresentationDocument(string path, AnimationEffect2 options)
    {
        System.Drawing.Bitmap bitmap = new Bitmap(16, 16);
        bitmap.SetResolution(96, 96);
        this.Canvas = System.Drawing.Graphics.FromImage(bitmap);

        if (options == null)
        {
            options = new AnimationEffect2();
        }
        this.options = options;
        if ((int)this.options.GetEffectType() > 2)
        {
            throw new ArgumentOutOfRangeException("CompressionMode", "CompressionMode");
        }
        System.IO.Stream stream = null;
        try
        {
            // Opened read-only with `FileShare.Read`, so other readers can open the file at the
            // same time. The finally block closes it even if reading fails.
            stream = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
            this.ReadPresentation(stream);
        }
        catch (ElementException ex)
        {
            throw new ValidationException("", ex);
        }
        finally
        {
            if (stream != null)
            {
                stream.Close();
            }
        }
    }

    /// <summary>
    /// Save file
    /// </summary>
    /// <param name="path">Path of the file to write.</param>
    public void Save(string path)
    {
        // `FileMode.Create` truncates an existing file. The stream is closed in finally even if
        // `SaveTo` throws, which can leave a partly written file.
        System.IO.Stream stream = new System.IO.FileStream(path, System.IO.FileMode.Create, System.IO.FileAccess.Write);
        try
        {
            this.SaveTo(stream);
            stream.Flush();
        }
        finally
        {
            stream.Close();
        }
    }

    /// <summary>
    /// Save file
    /// </summary>
    /// <param name="stream">Steam to save the file on</param>
    public void SaveTo(System.IO.Stream stream)
    {
        // A null state is passed, so the `ObjectHolder` created in `WriteDocument` wraps null.
        this.WriteDocument(stream, null);
    }

    private void WriteDocument(System.IO.Stream stream, ValueHolder state)
    {
        PresentationFile file;
        // With an active target, the wrapped file is reused and two `rwc` calls are made on its
        // current record first. Otherwise output starts from a new `PresentationFile`.
        if (this.HasActiveTarget())
        {
            file = this.fileWrapper.Element();
            file.GetCurrentRecord().rwc("");
            file.GetCurrentRecord().rwc("");
        }
        else
        {
            file = new PresentationFile();
        }

        // Removal runs only when `Mode()` is above zero. Doing it before `ToBytes` keeps IDs 14 to
        // 17 out of the written document-summary bytes.
        if (this.documentSummaryInfo != null && this.documentSummaryInfo.Mode() > 0u)
        {
            PayloadBlock properties = this.documentSummaryInfo.Primary();
            properties.ntp().Remove(17u);
            properties.ntp().Remove(14u);
            properties.ntp().Remove(15u);
            properties.ntp().Remove(16u);
        }
        // Same rule for the summary header: the listed IDs are dropped before serialization only
        // when its mode is above zero.
        if (this.summaryInfo != null && this.summaryInfo.Mode() > 0u)
        {
            PayloadBlock properties = this.summaryInfo.Primary();
            properties.ntp().Remove(4u);
            properties.ntp().Remove(5u);
            properties.ntp().Remove(6u);
            properties.ntp().Remove(7u);
            properties.ntp().Remove(8u);
            properties.ntp().Remove(9u);
            properties.ntp().Remove(10u);
            properties.ntp().Remove(11u);
            properties.ntp().Remove(12u);
            properties.ntp().Remove(13u);
            properties.ntp().Remove(16u);
            properties.ntp().Remove(19u);
            properties.ntp().Remove(22u);
            properties.ntp().Remove(23u);
        }
        // Both headers are serialized whenever they exist, even when their mode skipped the
        // removals above.
        if (this.documentSummaryInfo != null)
        {
            byte[] data = this.documentSummaryInfo.ToBytes();
            BinaryBlob2 blob = new BinaryBlob2("");
            blob.ktg(data);
            file.GetCurrentRecord().rwc(blob);
        }
        if (this.summaryInfo != null)
        {
            byte[] data = this.summaryInfo.ToBytes();
            BinaryBlob2 blob = new BinaryBlob2("");
            blob.ktg(data);
            file.GetCurrentRecord().rwc(blob);
        }

        // Everything up to the save runs only when no wrapper is held. A wrapped file is saved
        // with just the property blobs added.
        if (this.fileWrapper == null)
        {
            ObjectHolder holder = new ObjectHolder(state);
            // A 1-based loop up to `kiw()` inclusive. The loop after `file.Save` walks the same
            // range and removes each collection's last entry.
            for (int index = 1; index <= this.Columns().kiw(); index++)
            {
                this.FindByTag(index).btl();
            }

            ContainerNode2 media = this.effectList.GetMedia();
            EffectGroup2 group = media.hzt();
            // True as soon as the group holds at least one `EffectNode4`, so the codec is only
            // rebuilt when there is something to encode.
            bool hasEffects = false;
            if (group != null)
            {
                for (int index = 0; index < group.bfk.Count; index++)
                {
                    if (group.bfk[index] is EffectNode4)
                    {
                        hasEffects = true;
                        break;
                    }
                }
            }

            if (hasEffects)
            {
                // `summaryInfo` is dereferenced without a null check on this path.
                // `EnsureSecondary` creates the secondary block when it is missing.
                if (this.summaryInfo.Secondary() == null)
                {
                    this.summaryInfo.EnsureSecondary();
                }
                PayloadBlock block = this.summaryInfo.Secondary();
                EffectListBinaryCodec codec = null;
                if (block != null)
                {
                    CodePageTable table = block.ntq();
                    // When the block has no code page table, `nts()` creates one and the table is
                    // read again.
                    if (table == null)
                    {
                        block.nts();
                        table = block.ntq();
                    }
                    // An existing codec is reused only if the stored value under that key really
                    // is an `EffectListBinaryCodec`.
                    if (table.Items().Contains(""))
                    {
                        uint key = (uint)table.Items()[""];
                        object value = block.nts(key);
                        if (value is EffectListBinaryCodec)
                        {
                            codec = (EffectListBinaryCodec)value;
                        }
                    }
                    if (codec == null)
                    {
                        // A new ID comes from `ntr()` and is raised to at least 2. For example, 0
                        // becomes 2 and 5 stays 5. The ID is registered in the table and in the
                        // `ntp` map.
                        uint id = block.ntr();
                        if (id < 2u)
                        {
                            id = 2u;
                        }
                        table.Items()[""] = id;
                        codec = new EffectListBinaryCodec();
                        block.ntp()[id] = codec;
                    }
                    // Cleared so the items are rebuilt from the current effects on every save,
                    // with nothing carried over from an earlier save.
                    codec.Items().Clear();
                }

                if (group != null && codec != null)
                {
                    for (int index = 0; index < group.bfk.Count; index++)
                    {
                        EffectNode4 node = group.bfk[index] as EffectNode4;
                        if (node == null)
                        {
                            continue;
                        }
                        // Nodes without a third `AttributeItem` still add a `Number` item, so the
                        // codec gets one item per `EffectNode4`.
                        if (node.bfk.Count < 3 || !(node.bfk[2] is AttributeItem))
                        {
                            codec.Items().Add(new EffectItem(ChangeKind.Number, ""));
                            continue;
                        }
                        AttributeItem attribute = (AttributeItem)node.bfk[2];
                        // The first character decides the kind. For example, "-12" or "7" gives
                        // `Number`, while "abc" gives `Text`.
                        if (char.IsDigit(attribute.jcg()[0]) || attribute.jcg()[0] == '-')
                        {
                            codec.Items().Add(new EffectItem(ChangeKind.Number, attribute.jcg()));
                        }
                        else
                        {
                            string text;
                            // When a fourth `AttributeItem` exists, the third and fourth texts are
                            // joined into a single `Text` item.
                            if (node.bfk.Count > 3 && node.bfk[3] is AttributeItem)
                            {
                                text = string.Concat(attribute.jcg(), "", ((AttributeItem)node.bfk[3]).jcg());
                            }
                            else
                            {
                                text = attribute.jcg();
                            }
                            codec.Items().Add(new EffectItem(ChangeKind.Text, text));
                        }
                    }
                }
            }
            else if (this.summaryInfo.Secondary() != null)
            {
                // With no effects but a secondary block present, `ntr("")` is called. If the table
                // is then missing or empty, the block is dropped and the mode is set to 1.
                PayloadBlock block = this.summaryInfo.Secondary();
                block.ntr("");
                if (block.ntq() == null || block.ntq().IsEmpty())
                {
                    this.summaryInfo.Secondary(null);
                    this.summaryInfo.Mode(1u);
                }
            }

            // Record sizes are updated after `ApplyEffects` changes the records, so the sizes
            // written out match the content.
            this.ApplyEffects(holder, true);
            this.UpdateRecordSizes();
            this.Sequence().eoy();
            // If any animated shape exists and the tag is null, the tag is replaced with a
            // non-null value so the record-and-encrypt path runs.
            string password = this.GetHandle().GetTag();
            if (this.HasAnimatedShape() && this.GetHandle().GetTag() == null)
            {
                password = "";
            }

            PictureRecord record = null;
            // Without a tag, the first group gets level 0. With one, a `PictureRecord` gets level
            // `MaxDuration()+1`, that level is passed to the first group, and the record is
            // inserted two places before the end. For example, with 10 entries it goes in at index
            // 8.
            if (password == null)
            {
                this.effectList.FindFirstGroup().hyx(0);
            }
            else
            {
                record = new PictureRecord(password);
                record.rwk.jxp.eog.tpj(!this.isEnabled);
                record.Level = this.effectList.MaxDuration() + 1;
                this.effectList.FindFirstGroup().hyx(record.Level);
                int count = this.effectList.bfk.Count;
                this.effectList.bfk.Insert(count - 2, record);
            }

            // The body is serialized after the record insertion, so it includes the new record.
            byte[] body = this.SerializeBody();
            BinaryBlob2 bodyBlob = new BinaryBlob2("");
            bodyBlob.ktg(body);
            file.GetCurrentRecord().rwc(bodyBlob);

            if (this.images.Count > 0)
            {
                // The image sizes are summed first because a `MemoryStream` over a fixed array
                // cannot grow. Writes past the summed size would throw.
                int size = 0;
                foreach (ImagePart2 image in this.images)
                {
                    size += image.luk.__nef2d127de37b942baad06145();
                }
                byte[] buffer = new byte[size];
                System.IO.MemoryStream memory = new System.IO.MemoryStream(buffer);
                System.IO.BinaryWriter writer = new System.IO.BinaryWriter(memory);
                foreach (ImagePart2 image in this.images)
                {
                    image.luk.bxf(writer);
                }
                memory.Seek(0L, System.IO.SeekOrigin.Begin);
                BinaryBlob2 imageBlob = new BinaryBlob2("");
                imageBlob.ktg(memory.ToArray());
                file.GetCurrentRecord().rwc(imageBlob);
            }

            // The header is built after the body and image blobs are added.
            byte[] header = this.BuildHeader();
            BinaryBlob2 headerBlob = new BinaryBlob2("");
            headerBlob.ktg(header);
            file.GetCurrentRecord().rwc(headerBlob);

            // Encryption runs after all blobs are added and before `file.Save`. It receives the
            // record, the effect list's counter and the tag.
            if (password != null)
            {
                PresentationEncryptor.EncryptDocument(file, record, this.effectList.FindCounter(), password);
            }
        }

        file.Save(stream);

        // The `svj(Count-1)` call removes the last entry of each column's collection, over the
        // same range as the `btl()` loop, and only on the no-wrapper path.
        if (this.fileWrapper == null)
        {
            for (int index = 1; index <= this.Columns().kiw(); index++)
            {
                WrappedCollection2 items = this.FindByTag(index).bst();
                items.svj(items.Count - 1);
            }
        }
    }

    /// <summary>
    /// Removes every `CounterRecord` child from each column container and then from each row
    /// container. Iterating backwards keeps `RemoveAt` from skipping the element that shifts into
    /// the freed slot.
    /// </summary>
    public void RemoveEmptyPlaceholders()
    {
        for (int index = 0; index < this.Columns().Count; index++)
        {
            try
            {
                ContainerRecord2 container = this.Columns().kit(index).bsy.nbj();
                ChildRecord2 children = container.FindChild("").jbj();
                for (int i = children.bfk.Count - 1; i >= 0; i--)
                {
                    BinaryRecord record = (BinaryRecord)children.bfk[i];
                    if (record is CounterRecord)
                    {
                        children.bfk.RemoveAt(i);
                    }
                }
            }
            catch (System.Exception ex)
            {
                // A failure on one column is logged and the loop moves on, so one bad entry does
                // not stop the rest.
                GraphicsUtils.LogException(ex);
            }
        }

        for (int index = 0; index < this.Rows().Count; index++)
        {
            try
            {
                // Each row is cast through object to `ShapeGroup4`. If the cast fails, the
                // resulting exception is caught and logged below like any other failure.
                ContainerRecord2 container = ((ShapeGroup4)(object)this.Rows().kit(index)).btt.dqv();
                ChildRecord2 children = container.FindChild("").jbj();
                for (int i = children.bfk.Count - 1; i >= 0; i--)
                {
                    BinaryRecord record = (BinaryRecord)children.bfk[i];
                    if (record is CounterRecord)
                    {
                        children.bfk.RemoveAt(i);
                    }
                }
            }
            catch (System.Exception ex)
            {
                GraphicsUtils.LogException(ex);
            }
        }
    }
}
