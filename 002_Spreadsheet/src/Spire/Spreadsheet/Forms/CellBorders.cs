/*
 * Exposes the border line types and colors of one cell style as properties, holding no border data
 * itself but forwarding every read and write to the CellStyle passed to its constructor. Each
 * named side property calls one of four helper methods, GetBorderLineType, SetBorderLineType,
 * GetBorderColor or SetBorderColor, which pass the BorderType straight to the owner. The indexer
 * maps a BorderType to the matching named property, so indexed and named access reach the same
 * owner calls. The write-only All and AllColor setters update the four outer sides one after
 * another and leave both diagonals as they were.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using Spire.Spreadsheet.Forms.Utility;


namespace Spire.Spreadsheet.Forms
{
   /// <summary>
   /// Reading a value back returns whatever the owning CellStyle stores, so the owner decides
   /// defaults and how out-of-range sides are handled by the helper methods.
   /// </summary>
   public class CellBorders {

      /// <summary>
      /// Being internal, instances can only be created inside this assembly. The owner is stored
      /// without a null check, so a null owner surfaces as a NullReferenceException on the first
      /// get or set.
      /// </summary>
      internal CellBorders(CellStyle owner) { 
         this.styleOwner = owner;
      }

      /// <summary>
      /// All
      /// </summary>
      [Browsable(false)] 
      public Spire.Spreadsheet.Forms.Utility.BorderLineType All {
         // The DebuggerStepThrough attributes on these accessors make the debugger step over them,
         // since each one only forwards a call.
         [DebuggerStepThrough]
         set {
            // There is no getter, so the combined value cannot be read back. The owner receives
            // four separate updates in the order Top, Left, Bottom, Right; DiagonalDown and
            // DiagonalUp are not touched, so after All = x, reading DiagonalUp still returns its
            // earlier value.
            SetBorderLineType(BorderType.Top, value);
            SetBorderLineType(BorderType.Left, value);
            SetBorderLineType(BorderType.Bottom, value);
            SetBorderLineType(BorderType.Right, value);
         }
      }
      
      [Browsable(false)] 
      public Color AllColor {
         [DebuggerStepThrough]
         set {
            // Same order and scope as All: four separate color updates, with the diagonal colors
            // left unchanged and no getter.
            SetBorderColor(BorderType.Top, value);
            SetBorderColor(BorderType.Left, value);
            SetBorderColor(BorderType.Bottom, value);
            SetBorderColor(BorderType.Right, value);
         }
      }

      /// <summary>
      /// Set border line type of specified area.
      /// </summary>
      /// <param name="borderType">Border type</param>
      /// <param name="borderLineType">Border line type</param>
      public void SetBorderLineType(BorderType borderType, Spire.Spreadsheet.Forms.Utility.BorderLineType borderLineType) {
         // No check on borderType here; every line-type write in this class, including the indexer
         // and All, ends up at this single call into the owner.
         styleOwner.SetBorderLine(borderType, borderLineType);
      }

      /// <summary>
      /// Get border color of specified area
      /// </summary>
      /// <param name="borderType">Border type</param>
      public Color GetBorderColor(BorderType borderType) {
         // Every color read, from any of the six color properties, ends up at this call into the
         // owner.
         return styleOwner.GetBorderColor(borderType);
      }

      /// <summary>
      /// Set border color of specified area
      /// </summary>
      /// <param name="borderType">Border type</param>
      /// <param name="color">Color</param>
      public void SetBorderColor(BorderType borderType, Color color) {
         // Every color write, including AllColor, ends up at this single call into the owner.
         styleOwner.SetBorderColor(borderType, color);
      }

      /// <summary>
      /// Get border line type of specified area
      /// </summary>
      /// <param name="borderType">Border type</param>
      public Spire.Spreadsheet.Forms.Utility.BorderLineType GetBorderLineType(BorderType borderType) {
         // Every line-type read, including the indexer getter, ends up at this call into the
         // owner.
         return styleOwner.GetBorderLineType(borderType);
      }

      /// <summary>
      /// Get border line style of specified area
      /// </summary>
      /// <param name="side">Border type</param>
      /// <exception cref="System.ArgumentException">Invalid border type specified</exception>
      public Spire.Spreadsheet.Forms.Utility.BorderLineType this[BorderType side] {
         [DebuggerStepThrough]
         get {
            // Dispatches through the named properties rather than calling the owner directly. For
            // example this[BorderType.Left] returns Left, which calls
            // GetBorderLineType(BorderType.Left) and so styleOwner.GetBorderLineType. Any value
            // outside the six listed members, such as an integer cast to BorderType, reaches the
            // default branch.
            switch (side) {
               case BorderType.Left:
                  return this.Left;
               case BorderType.Right:
                  return this.Right;
               case BorderType.Top:
                  return this.Top;
               case BorderType.Bottom:
                  return this.Bottom;
               case BorderType.DiagonalDown:
                  return this.DiagonalDown;
               case BorderType.DiagonalUp:
                  return this.DiagonalUp;
               default:
                  // The exception carries "side" as its parameter name.
                  throw new ArgumentException("Invalid border type specified", "side");
            }
         }
         [DebuggerStepThrough]
         set {
            // Mirrors the getter: each listed side is written through its named property, and an
            // unlisted value throws before anything is passed to the owner.
            switch (side) {
               case BorderType.Left:
                  this.Left = value;
                  break;
               case BorderType.Right:
                  this.Right = value;
                  break;
               case BorderType.Top:
                  this.Top = value;
                  break;
               case BorderType.Bottom:
                  this.Bottom = value;
                  break;
               case BorderType.DiagonalDown:
                  this.DiagonalDown = value;
                  break;
               case BorderType.DiagonalUp:
                  this.DiagonalUp = value;
                  break;
               default:
                  throw new ArgumentException("Invalid border type specified", "side");
            }
         }
      }

      /// <summary>
      /// Top
      /// </summary>
      [NotifyParentProperty(true)] 
      [Browsable(true)] 
      public Spire.Spreadsheet.Forms.Utility.BorderLineType Top {
         // Top, Bottom and Right and their color counterparts carry Browsable(true) and
         // NotifyParentProperty(true); Left, the diagonals and their colors carry no attributes,
         // so they keep the attribute defaults.
         [DebuggerStepThrough]
         get {
            return this.GetBorderLineType(BorderType.Top);
         }
         [DebuggerStepThrough]
         set {
            this.SetBorderLineType(BorderType.Top, value);
         }
      }

      /// <summary>
      /// Left
      /// </summary>
      public Spire.Spreadsheet.Forms.Utility.BorderLineType Left {
         [DebuggerStepThrough]
         get {
            return this.GetBorderLineType(BorderType.Left);
         }
         [DebuggerStepThrough]
         set {
            this.SetBorderLineType(BorderType.Left, value);
         }
      }

      /// <summary>
      /// Bottom
      /// </summary>
      [NotifyParentProperty(true)] 
      [Browsable(true)] 
      public Spire.Spreadsheet.Forms.Utility.BorderLineType Bottom {
         [DebuggerStepThrough]
         get {
            return this.GetBorderLineType(BorderType.Bottom);
         }
         [DebuggerStepThrough]
         set {
            this.SetBorderLineType(BorderType.Bottom, value);
         }
      }

      /// <summary>
      /// Right
      /// </summary>
      [NotifyParentProperty(true)] 
      [Browsable(true)] 
      public Spire.Spreadsheet.Forms.Utility.BorderLineType Right {
         [DebuggerStepThrough]
         get {
            return this.GetBorderLineType(BorderType.Right);
         }
         [DebuggerStepThrough]
         set {
            this.SetBorderLineType(BorderType.Right, value);
         }
      }
      
      /// <summary>
      /// DiagonalDown
      /// </summary>
      public Spire.Spreadsheet.Forms.Utility.BorderLineType DiagonalDown {
         [DebuggerStepThrough]
         get {
            // The diagonal properties are reachable only individually or through the indexer,
            // since All and AllColor skip them.
            return this.GetBorderLineType(BorderType.DiagonalDown);
         }
         [DebuggerStepThrough]
         set {
            this.SetBorderLineType(BorderType.DiagonalDown, value);
         }
      }

      /// <summary>
      /// DiagonalUp
      /// </summary>
      public Spire.Spreadsheet.Forms.Utility.BorderLineType DiagonalUp {
         [DebuggerStepThrough]
         get {
            return this.GetBorderLineType(BorderType.DiagonalUp);
         }
         [DebuggerStepThrough]
         set {
            this.SetBorderLineType(BorderType.DiagonalUp, value);
         }
      }

      /// <summary>
      /// TopColor
      /// </summary>
      [NotifyParentProperty(true)] 
      [Browsable(true)] 
      public Color TopColor {
         [DebuggerStepThrough]
         get {
            return this.GetBorderColor(BorderType.Top);
         }
         [DebuggerStepThrough]
         set {
            this.SetBorderColor(BorderType.Top, value);
         }
      }

      /// <summary>
      /// LeftColor
      /// </summary>
      public Color LeftColor {
         [DebuggerStepThrough]
         get {
            return this.GetBorderColor(BorderType.Left);
         }
         [DebuggerStepThrough]
         set {
            this.SetBorderColor(BorderType.Left, value);
         }
      }

      /// <summary>
      /// BottomColor
      /// </summary>
      [NotifyParentProperty(true)] 
      [Browsable(true)] 
      public Color BottomColor {
         [DebuggerStepThrough]
         get {
            return this.GetBorderColor(BorderType.Bottom);
         }
         [DebuggerStepThrough]
         set {
            this.SetBorderColor(BorderType.Bottom, value);
         }
      }

      /// <summary>
      /// RightColor
      /// </summary>
      [NotifyParentProperty(true)] 
      [Browsable(true)] 
      public Color RightColor {
         [DebuggerStepThrough]
         get {
            return this.GetBorderColor(BorderType.Right);
         }
         [DebuggerStepThrough]
         set {
            this.SetBorderColor(BorderType.Right, value);
         }
      }

      /// <summary>
      /// DiagonalDownColor
      /// </summary>
      public Color DiagonalDownColor {
         [DebuggerStepThrough]
         get {
            return this.GetBorderColor(BorderType.DiagonalDown);
         }
         [DebuggerStepThrough]
         set {
            this.SetBorderColor(BorderType.DiagonalDown, value);
         }
      }
      
      /// <summary>
      /// DiagonalUpColor
      /// </summary>
      public Color DiagonalUpColor {
         [DebuggerStepThrough]
         get {
            return this.GetBorderColor(BorderType.DiagonalUp);
         }
         [DebuggerStepThrough]
         set {
            this.SetBorderColor(BorderType.DiagonalUp, value);
         }
      }
      
      #region Internal
      /// <summary>
      /// Assigned once by the constructor and never reassigned in this class; every border read and
      /// write goes through this reference.
      /// </summary>
      private CellStyle styleOwner = null;
      #endregion
   }
}
