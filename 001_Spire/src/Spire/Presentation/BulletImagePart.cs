/*
 * Represents a bullet image as a Descriptor, built from a metafile, a bitmap, a stream, a file
 * path or another descriptor. The public constructors forward to a base or internal constructor.
 * Its string override appends the part's position in the registry, found by a linear scan.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Spire.Presentation.Collections;

namespace Spire.Presentation
{
    internal sealed class BulletImagePart : Descriptor
    {
        internal BulletImagePart(CellLocator locator, ChunkData data)
          : base(locator, data)
        {
        }

        public BulletImagePart(CellLocator locator, Metafile metafile)
            : this(locator, (ChunkData)new WmfPicture(metafile))
        {
        }

        public BulletImagePart(CellLocator locator, Bitmap bitmap)
            : this(locator, (ChunkData)new BitmapData(bitmap))
        {
        }

        public BulletImagePart(CellLocator locator, System.IO.Stream stream)
          : base(locator, stream)
        {
        }

        internal BulletImagePart(CellLocator locator, System.IO.Stream stream, bool ownsStream)
          : base(locator, stream, ownsStream)
        {
        }

        /// <summary>
        /// The file is opened read-only and passed on with ownsStream set to true.
        /// </summary>
        public BulletImagePart(CellLocator locator, string path)
          : this(locator, new FileStream(path, FileMode.Open, FileAccess.Read), true)
        {
        }

        internal BulletImagePart(CellLocator locator, Descriptor source)
          : base(locator, source)
        {
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal override string __n5feceb66ffc86f38d952786c()
        {
            // Produces a fixed prefix followed by the registry index, so index 3 yields the prefix
            // plus "3".
            return TextLineFormatCollection.b("", '\x000f') + this.FindIndexInParent().ToString();
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal short FindIndexInParent()
        {
            BindingRegistry registry = CollectionHost.Registry();
            for (short index = 0; index < registry.Count; ++index)
            {
                // The casts force a reference comparison, so only this exact instance matches.
                if ((object)registry.dqy(index) == (object)this)
                    return index;
            }
            // When the part is absent, the result is 0, the same value as a match at the first
            // slot.
            return 0;
        }
    }
}
