/*
 * Holds an ordered list of kind and amount pairs and turns them into a color change. Entries are
 * added by appending or by updating the first entry of a kind, and they are found by a linear scan
 * that stops at the first match. ApplyTo walks the list in insertion order and passes the running
 * color through one ColorAdjustments call per entry. Because of that, the same entries in a
 * different order can give a different result. CopyFrom and SameAs work entry by entry through
 * AddAdjustment and GetAmount.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ColorAdjustmentList : System.Collections.CollectionBase {
        /// <summary>
        /// Stores the given slot itself, not a copy, and returns its index, which is Count minus
        /// one after the append.
        /// </summary>
        public int Add(SessionSlot slot) {
            base.InnerList.Add(slot);
            return (base.Count - 1);
        }

        public SessionSlot this[int index] {
            get {
                return (((SessionSlot) base.InnerList[index]));
            }
        }

        /// <summary>
        /// Always appends, even when an entry of the same kind already exists; lookups by kind then
        /// see only the first one.
        /// </summary>
        internal int AddAdjustment(AdjustmentKind kind, int amount) {
            SessionSlot slot;
            slot = new SessionSlot(kind, amount);
            base.InnerList.Add(slot);
            return (base.Count - 1);
        }

        /// <summary>
        /// Changes the amount of the first entry of this kind in place and returns. Only when no
        /// entry matches is a new one appended at the end, so this method never creates a duplicate
        /// itself.
        /// </summary>
        internal void SetAmount(AdjustmentKind kind, int amount) {
            int index;
            for (index = 0; index < base.Count; index++) {
                if (this[index].aped == kind) {
                    this[index].apee = amount;
                    return;
                }
            }
            {
                SessionSlot slot;
                slot = new SessionSlot(kind, amount);
                base.InnerList.Add(slot);
            }
        }

        /// <summary>
        /// Returns the amount of the first entry of the kind, or 0 when there is none, so a missing
        /// kind and a stored zero read the same.
        /// </summary>
        internal int GetAmount(AdjustmentKind kind) {
            int index;
            for (index = 0; index < base.Count; index++) {
                if (this[index].aped == kind) {
                    return this[index].apee;
                }
            }
            {
                return 0;
            }
        }

        /// <summary>
        /// With applyAll false, only the Tint amount is used, fed to AdjustHslLightness; a list
        /// with no Tint entry passes 0.0. With applyAll true, every entry is applied in list order,
        /// and each step takes the color the previous one produced.
        /// </summary>
        internal System.Drawing.Color ApplyTo(System.Drawing.Color color, bool applyAll) {
            if (!applyAll) {
                int tint;
                tint = this.GetAmount(AdjustmentKind.Tint);
                // Amounts are scaled by 100000, so a stored 25000 becomes 0.25.
                return ColorAdjustments.AdjustHslLightness(color, ((tint / 100000.0)));
            }
            int index;
            for (index = 0; index < this.Count; index++) {
                SessionSlot slot;
                slot = this[index];
                // A kind with no case here leaves the color unchanged, and the loop goes on.
                switch (slot.aped) {
                    case AdjustmentKind.Tint:
                        color = ColorAdjustments.LightenLinear(color, ((slot.apee / 100000.0)));
                        break;
                    case AdjustmentKind.Shade:
                        color = ColorAdjustments.ScaleLinear(color, ((slot.apee / 100000.0)));
                        break;
                    case AdjustmentKind.Alpha:
                        color = ColorAdjustments.ApplyTransparency(color, ((slot.apee / 100000.0)));
                        break;
                    case AdjustmentKind.AlphaModulation:
                        color = ColorAdjustments.FadeAlpha(color, ((slot.apee / 100000.0)));
                        break;
                    case AdjustmentKind.AlphaOffset:
                        color = ColorAdjustments.SubtractAlpha(color, ((slot.apee / 100000.0)));
                        break;
                    case AdjustmentKind.Red:
                        color = ColorAdjustments.ScaleRed(color, ((slot.apee / 100000.0)));
                        break;
                    case AdjustmentKind.RedModulation:
                        color = ColorAdjustments.ScaleRedLinear(color, ((slot.apee / 100000.0)));
                        break;
                    case AdjustmentKind.RedOffset:
                        color = ColorAdjustments.AddRedLinear(color, ((slot.apee / 100000.0)));
                        break;
                    case AdjustmentKind.Green:
                        color = ColorAdjustments.ScaleGreen(color, ((slot.apee / 100000.0)));
                        break;
                    case AdjustmentKind.GreenModulation:
                        color = ColorAdjustments.ScaleGreenLinear(color, ((slot.apee / 100000.0)));
                        break;
                    case AdjustmentKind.GreenOffset:
                        color = ColorAdjustments.AddGreenLinear(color, ((slot.apee / 100000.0)));
                        break;
                    case AdjustmentKind.Blue:
                        color = ColorAdjustments.ScaleBlue(color, ((slot.apee / 100000.0)));
                        break;
                    case AdjustmentKind.BlueModulation:
                        color = ColorAdjustments.ScaleBlueLinear(color, ((slot.apee / 100000.0)));
                        break;
                    case AdjustmentKind.BlueOffset:
                        color = ColorAdjustments.AddBlueLinear(color, ((slot.apee / 100000.0)));
                        break;
                    case AdjustmentKind.Hue:
                        // Hue and HueOffset divide by 60000 instead of 100000, so 5400000 becomes
                        // 90.0 and 1800000 becomes 30.0.
                        color = ColorAdjustments.SetHue(color, ((slot.apee / 60000.0)));
                        break;
                    case AdjustmentKind.HueModulation:
                        color = ColorAdjustments.ScaleHue(color, ((slot.apee / 100000.0)));
                        break;
                    case AdjustmentKind.HueOffset:
                        color = ColorAdjustments.ShiftHue(color, ((slot.apee / 60000.0)));
                        break;
                    case AdjustmentKind.Saturation:
                        color = ColorAdjustments.SetSaturation(color, ((slot.apee / 100000.0)));
                        break;
                    case AdjustmentKind.SaturationModulation:
                        color = ColorAdjustments.ScaleSaturation(color, ((slot.apee / 100000.0)));
                        break;
                    case AdjustmentKind.SaturationOffset:
                        color = ColorAdjustments.ShiftSaturation(color, ((slot.apee / 100000.0)));
                        break;
                    case AdjustmentKind.Luminance:
                        color = ColorAdjustments.SetLightness(color, ((slot.apee / 100000.0)));
                        break;
                    case AdjustmentKind.LuminanceModulation:
                        color = ColorAdjustments.ScaleLightness(color, ((slot.apee / 100000.0)));
                        break;
                    case AdjustmentKind.LuminanceOffset:
                        color = ColorAdjustments.ShiftLightness(color, ((slot.apee / 100000.0)));
                        break;
                    case AdjustmentKind.Gamma:
                        // Gamma, InverseGamma, Complement, Gray and Inverse ignore the stored
                        // amount.
                        color = ColorAdjustments.EncodeGamma(color);
                        break;
                    case AdjustmentKind.InverseGamma:
                        color = ColorAdjustments.DecodeGamma(color);
                        break;
                    case AdjustmentKind.Complement:
                        color = ColorAdjustments.InvertHue(color);
                        break;
                    case AdjustmentKind.Gray:
                        color = ColorAdjustments.ToGrayscale(color);
                        break;
                    case AdjustmentKind.Inverse:
                        color = ColorAdjustments.InvertLinear(color);
                        break;
                }
            }
            return color;
        }

        /// <summary>
        /// Appends copies of other's entries after any existing ones, without clearing this list.
        /// Each copy is a new slot built from kind and amount, so later changes to other's slots do
        /// not reach this list.
        /// </summary>
        internal void CopyFrom(ColorAdjustmentList other) {
            int index;
            for (index = 0; index < other.Count; index++) {
                SessionSlot slot;
                slot = other[index];
                this.AddAdjustment(slot.aped, slot.apee);
            }
        }

        /// <summary>
        /// Equal counts are required, then each entry here is checked against the first entry of
        /// its kind in other, so order does not matter. Since GetAmount returns 0 for a missing
        /// kind, an entry here with amount 0 also matches when other has no entry of that kind.
        /// </summary>
        internal bool SameAs(ColorAdjustmentList other) {
            if ((this.Count != other.Count)) {
                return false;
            }
            int index;
            for (index = 0; index < this.Count; index++) {
                SessionSlot slot;
                slot = this[index];
                if ((slot.apee != other.GetAmount(slot.aped))) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the stored slot itself, so changing it changes the list; returns null when no
        /// entry has the kind.
        /// </summary>
        internal SessionSlot Find(AdjustmentKind kind) {
            int index;
            for (index = 0; index < this.Count; index++) {
                if ((this[index].aped == kind)) {
                    return this[index];
                }
            }
            return null;
        }

        public ColorAdjustmentList() {
        }
}
