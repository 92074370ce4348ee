/*
 * Exposes a shape fill's gradient settings through IGradient, forwarding every read to the wrapped
 * XlsShapeFill. Each setter that changes a value, and each TwoColorGradient call, runs inside a
 * BeginUpdate/EndUpdate pair. The outermost BeginUpdate swaps the wrapped fill for a clone, so
 * edits land on a copy. The matching EndUpdate flags the owning workbook as changed and raises
 * BeginUpdating. Nested pairs share one clone and one notification through BeginCallsCount.
 */
using System;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Shapes;

internal class ShapeGradient:CommonWrapper,IGradient, IOptimizedUpdate
	{
		#region Fields
		/// <summary>
		/// Replaced by a clone at the start of each outermost update, so it can differ from the
		/// instance passed to the constructor.
		/// </summary>
		private XlsShapeFill _shapeFill;
		#endregion

		#region Constructor
		public ShapeGradient()
		{
		}

		public ShapeGradient(XlsShapeFill shapeFill)
		{
			if (shapeFill == null)
				throw new ArgumentNullException("shapeFill");
			_shapeFill = shapeFill;
		}
		#endregion

		#region IGradient Members

		OColor IGradient.BackColorObject {
			get {
				return _shapeFill.BackColorObject;
			}
		}

		System.Drawing.Color IGradient.BackColor {
			get {
				return _shapeFill.BackColor;
			}
			set {
				// Writing the value already held skips the clone, the workbook change flag and the
				// event; the other setters follow the same pattern.
				if (value != ((IGradient)this).BackColor) {
					BeginUpdate();
					_shapeFill.BackColor = value;
					EndUpdate();
				}
			}
		}

		ExcelColors IGradient.BackKnownColor {
			get {
				return _shapeFill.BackKnownColor;
			}
			set {
				if (value != ((IGradient)this).BackKnownColor) {
					BeginUpdate();
					_shapeFill.BackKnownColor = value;
					EndUpdate();
				}
			}
		}

		OColor IGradient.ForeColorObject {
			get {
				return _shapeFill.ForeColorObject;
			}
		}
		System.Drawing.Color IGradient.ForeColor {
			get {
				return _shapeFill.ForeColor;
			}
			set {
				if (value != ((IGradient)this).ForeColor) {
					BeginUpdate();
					_shapeFill.ForeColor = value;
					EndUpdate();
				}
			}
		}

		ExcelColors IGradient.ForeKnownColor {
			get {
				return _shapeFill.ForeKnownColor;
			}
			set {
				if (value != ((IGradient)this).ForeKnownColor) {
					BeginUpdate();
					_shapeFill.ForeKnownColor = value;
					EndUpdate();
				}
			}
		}

		GradientStyleType IGradient.GradientStyle {
			get {
				return _shapeFill.GradientStyle;
			}
			set {
				if (value != ((IGradient)this).GradientStyle) {
					BeginUpdate();
					_shapeFill.GradientStyle = value;
					EndUpdate();
				}
			}
		}

		GradientVariantsType IGradient.GradientVariant {
			get {
				return _shapeFill.GradientVariant;
			}
			set {
				// Validation runs before the equality check, so even re-assigning the current
				// variant throws if the current style disallows it.
				CheckVariant(value);
				if (value != ((IGradient)this).GradientVariant) {
					BeginUpdate();
					_shapeFill.GradientVariant = value;
					EndUpdate();
				}
			}
		}

		public int CompareTo(IGradient other)
		{
			return _shapeFill.CompareTo(other);
		}

		public void TwoColorGradient()
		{
			BeginUpdate();
			_shapeFill.TwoColorGradient();
			EndUpdate();
		}

		public void TwoColorGradient(GradientStyleType style, GradientVariantsType variant)
		{
			BeginUpdate();
			_shapeFill.TwoColorGradient(style, variant);
			EndUpdate();
		}

		/// <summary>
		/// Returns the current fill, which after any update is the clone rather than the
		/// constructor argument.
		/// </summary>
		public XlsShapeFill ShapeFill {
			get {
				return _shapeFill;
			}
		}
		#endregion

		#region IOptimizedUpdate methods
		public event EventHandler BeginUpdating;

		public override void BeginUpdate()
		{
			// Only the outermost call clones; nested calls see a nonzero count and keep editing
			// the same copy.
			if (BeginCallsCount == 0)
			{
				_shapeFill = _shapeFill.Clone(_shapeFill.Parent);
			}

			base.BeginUpdate();
		}

		public override void EndUpdate()
		{
			// Base bookkeeping runs first, so the zero check below marks the close of the
			// outermost pair.
			base.EndUpdate();

			if (BeginCallsCount == 0)
			{
				// The fill's parent must be a CellFormat4, whose workbook is flagged as changed.
				XlsWorkbook workbook = ((CellFormat4)_shapeFill.Parent).Workbook;
				workbook.SetChanged();

				if (BeginUpdating != null)
					BeginUpdating(this, EventArgs.Empty);
			}
		}
		#endregion

		#region Helper methods
		/// <summary>
		/// Rejects variants a style does not allow: horizontal, vertical and both diagonals reject
		/// variant 4, From_Center rejects 2, 3 and 4, and From_Corner or any unlisted style accepts
		/// all. For example, From_Center with ShadingVariants2 throws ArgumentException.
		/// </summary>
		private void CheckVariant(GradientVariantsType variant)
		{
			int stringKey = 14;
			switch (((IGradient)this).GradientStyle) {
			case GradientStyleType.Horizontal:
			case GradientStyleType.Vertical:
			case GradientStyleType.Diagonl_Up:
			case GradientStyleType.Diagonl_Down:
				if (variant == GradientVariantsType.ShadingVariants4)
					throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("蠬뤮覰ꦲ鲴ꂶ큸삺탼ꆾ\ue401쵄缆鏨幊", stringKey));
				break;
			case GradientStyleType.From_Corner:
				break;
			case GradientStyleType.From_Center:
				if (variant == GradientVariantsType.ShadingVariants2 || variant == GradientVariantsType.ShadingVariants3 || variant == GradientVariantsType.ShadingVariants4)
					throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("蠬뤮覰ꦲ鲴ꂶ큸삺탼ꆾ\ue401쵄缆鏨幊", stringKey));
				break;
			}
		}
		#endregion
	}
