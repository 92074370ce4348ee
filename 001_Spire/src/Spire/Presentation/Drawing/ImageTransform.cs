/*
 * Holds an ordered list of image effects for one picture shape and moves them between XML and live
 * objects. A static table, filled once in the static constructor, maps each effect type to an
 * element name and a reflected constructor: LoadEffects uses it to build effects from child
 * elements, and SaveEffects uses the reverse map to write them back. ApplyEffects runs the effects
 * in list order over a bitmap canvas, each effect receiving the previous one's output.
 */
using System;

using Spire.Presentation.Collections;

using System.Collections;

using System.Reflection;
using System.Drawing;
using System.Xml;

namespace Spire.Presentation.Drawing
{
    public class ImageTransform : IEnumerable, IActiveSlide
    {
        private PictureShape picture;

        internal ArrayList items = new ArrayList();

        internal ImageTransform(PictureShape picture)
        {
            this.picture = picture;
        }

        /// <summary>
        /// Children that are not elements are skipped, as are elements whose local name has no
        /// registered constructor, since the Hashtable lookup then yields null.
        /// </summary>
        internal void LoadEffects(ElementNode node)
        {
            foreach (XmlNode child in node)
            {
                ElementNode element = child as ElementNode;

                if (element == null)
                {
                    continue;
                }

                ConstructorInfo constructor = (ConstructorInfo)constructorsByName[element.LocalName];

                if (constructor != null)
                {
                    // The constructor is invoked with the element itself, so each effect reads its
                    // own settings from that node.
                    Add((ImageTransformBase)constructor.Invoke(new object[] { element }));
                }
            }
        }

        internal void SaveEffects(ElementNode node)
        {
            // Each effect is written as a new child of node, under its registered name and this
            // namespace.
            string namespaceUri = TextLineFormatCollection.b("\u0291", 9);

            foreach (ImageTransformBase effect in this)
            {
                effect.Save(node.dch((string)namesByType[effect.GetType()], namespaceUri));
            }
        }

        internal System.Drawing.Image ApplyEffects(ActiveSlide slide, ColorFormat.ColorAdjuster adjuster, System.Drawing.Bitmap bitmap)
        {
            return this.ApplyEffects(slide, adjuster, bitmap, false);
        }

        /// <summary>
        /// The input bitmap is disposed whenever a canvas is made from it, so callers must use only
        /// the returned image afterwards. With no effects and alwaysConvert false, the same bitmap
        /// is returned untouched.
        /// </summary>
        internal System.Drawing.Image ApplyEffects(ActiveSlide slide, ColorFormat.ColorAdjuster adjuster, System.Drawing.Bitmap bitmap, bool alwaysConvert)
        {
            BitmapCanvas canvas;

            if (Count > 0)
            {
                canvas = BitmapCanvas.aktp(bitmap);
                bitmap.Dispose();

                foreach (ImageTransformBase effect in this)
                {
                    // Each effect returns the canvas the next one starts from, so list order is
                    // the order the effects are applied.
                    canvas = effect.Apply(canvas, slide, adjuster);
                }

                bitmap = canvas.akts();
            }
            else
            {
                if (alwaysConvert)
                {
                    canvas = BitmapCanvas.aktp(bitmap);
                    bitmap.Dispose();
                    bitmap = canvas.akts();
                }
            }
            return bitmap;
        }

        public int Count { get { return items.Count; } }
        public void RemoveAt(int index)
        {
            items.RemoveAt(index);
        }

        public void Clear()
        {
            items.Clear();
        }

        /// <summary>
        /// An effect that already has an owner is cloned first, so one instance never sits in two
        /// collections. The owner is then set to this collection, and the new index is returned.
        /// </summary>
        public int Add(ImageTransformBase @base)
        {
            if (@base.dzb != null)
            {
                @base = @base.Clone();
            }

            @base.dzb = (ImageTransformEffectCollection)this;

            return items.Add(@base);
        }

        private static Hashtable constructorsByName = new Hashtable();

        /// <summary>
        /// Static field initializers run before this body, so both tables and the constructor
        /// signature already exist when Register is called.
        /// </summary>
        static ImageTransform()
        {
            Register(typeof(spr10248), TextLineFormatCollection.b("\u0291", 8));
            Register(typeof(spr1485), TextLineFormatCollection.b("\u0291", 8));
            Register(typeof(spr6668), TextLineFormatCollection.b("\u0291", 8));
            Register(typeof(spr9573), TextLineFormatCollection.b("\u0291", 8));
            Register(typeof(spr2238), TextLineFormatCollection.b("\u0291", 8));
            Register(typeof(TransparencyEffect), TextLineFormatCollection.b("\u0291", 8));
            Register(typeof(spr623), TextLineFormatCollection.b("\u0291", 8));
            Register(typeof(spr5788), TextLineFormatCollection.b("\u0291", 8));
            Register(typeof(BlendEffect), TextLineFormatCollection.b("\u0291", 8));
            Register(typeof(spr7816), TextLineFormatCollection.b("\u0291", 8));
            Register(typeof(spr3736), TextLineFormatCollection.b("\u0291", 8));
            Register(typeof(spr6333), TextLineFormatCollection.b("\u0291", 8));
            Register(typeof(FillOverlayEffect), TextLineFormatCollection.b("\u0291", 8));
            Register(typeof(spr8096), TextLineFormatCollection.b("\u0291", 8));
            Register(typeof(spr11001), TextLineFormatCollection.b("\u0291", 8));
            Register(typeof(spr8750), TextLineFormatCollection.b("\u0291", 8));
            Register(typeof(spr8026), TextLineFormatCollection.b("\u0291", 8));
        }

        private static void Register(Type effectType, string name)
        {
            // The lookup finds only a non-public instance constructor taking a single ElementNode,
            // the shape LoadEffects invokes.
            constructorsByName.Add(name, effectType.GetConstructor(BindingFlags.NonPublic | BindingFlags.Instance, null, constructorSignature, null));
            namesByType.Add(effectType, name);
        }

        private static Hashtable namesByType = new Hashtable();

        private static Type[] constructorSignature = new Type[] { typeof(ElementNode) };
        public System.Collections.IEnumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }

        public ImageTransformBase this[int index]
        {
            get
            {
                return ((ImageTransformBase)(items[index]));
            }
        }

        public ActiveSlide Slide
        {
            get
            {
                return picture.Slide;
            }
        }

        /// <summary>
        /// Always returns null; only Slide is resolved, through the owning picture.
        /// </summary>
        public Presentation Presentation { get { return null; } }
    }
}
