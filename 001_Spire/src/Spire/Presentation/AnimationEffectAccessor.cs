/*
 * Exposes one animation effect through name, visibility and lock properties. The timing-based
 * constructor reads an id from the timing, then looks the effect up by that id in an effect group
 * reached through the base class context. If any link in that chain is null, it throws
 * ProcessingException, so an instance built that way always holds an effect. The container-only
 * constructor leaves the effect null; then each getter returns an empty string or false and each
 * setter does nothing.
 */
using System;

namespace Spire.Presentation
{
    internal sealed class AnimationEffectAccessor : AnimationEffectBase
    {
        /// <summary>
        /// Stays 0 when the container-only constructor is used.
        /// </summary>
        private readonly int targetId;
        private readonly AnimationEffect4 effect;

        internal AnimationEffectAccessor(ItemContainer3 container)
            : base(container)
        {
        }

        internal AnimationEffectAccessor(ItemContainer3 container, SlideTiming timing)
            : base(container, timing)
        {
            // Becomes true only once every lookup in the chain below succeeds, and it gates the
            // single throw at the end.
            bool flag = false;
            if (timing != null)
            {
                if (timing.GetFonts() != null)
                {
                    if (timing.GetFonts().FindFirstOfTypeB() != null)
                    {
                        // The cast Flags() value of this first entry becomes the key later passed
                        // to the effect group lookup.
                        this.targetId = (int)timing.GetFonts().FindFirstOfTypeB().Flags();
                        EffectGroup2 effectGroup = bvs().GetContext().uxr().nby().hzt();
                        if (effectGroup != null)
                        {
                            this.effect = effectGroup.oli(this.targetId);
                            if (this.effect != null)
                            {
                                flag = true;
                            }
                        }
                    }
                }
            }
            if (!flag)
            {
                throw new ProcessingException("删除无效的动画效果");
            }
        }

        public string EffectName
        {
            get
            {
                if (this.effect != null)
                {
                    return this.effect.__n5feceb66ffc86f38d952786c().olf();
                }
                return "";
            }
            set
            {
                if (this.effect != null)
                {
                    this.effect.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(value);
                }
            }
        }

        public bool IsVisible
        {
            get
            {
                if (this.effect != null)
                {
                    return this.effect.__n5feceb66ffc86f38d952786c().ole().dre();
                }
                return false;
            }
            set
            {
                if (this.effect != null)
                {
                    this.effect.__n5feceb66ffc86f38d952786c().ole().__n4e07408562bedb8b60ce05c1(value);
                }
            }
        }

        public bool IsLocked
        {
            get
            {
                if (this.effect != null)
                {
                    return this.effect.__n5feceb66ffc86f38d952786c().ole().drf();
                }
                return false;
            }
            set
            {
                if (this.effect != null)
                {
                    this.effect.__n5feceb66ffc86f38d952786c().ole().__n5feceb66ffc86f38d952786c(value);
                }
            }
        }
    }
}
