using System;
using System.Runtime.CompilerServices;
using static Spire.Presentation.Drawing.ColorFormat;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;
using Spire.Presentation;

/// <summary>
/// Represents a change in alpha effect.
/// </summary>
internal class OpacityTransform : ImageTransformBase, IEffectNodeFactory
{
	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="alpha">The alpha value.</param>
	public OpacityTransform(float alpha)
	{
		Alpha = alpha;
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="mgr">The element node that holds the data.</param>
	internal OpacityTransform(ElementNode mgr)
	{
		this.Alpha = mgr.GetAsSgl(AnimationEffectCollection.b("冧畭氯", 12), "", 100F);
	}

	/// <summary>
	/// Saves the data of transformation to the element node.
	/// </summary>
	/// <param name="mgr">The element node that the data is written to.</param>
	internal override void Save(ElementNode mgr)
	{
		mgr.SetAsSgl(AnimationEffectCollection.b("冧畭氯", 14), "", this.Alpha);
	}

	/// <summary>
	/// Applies the transformation.
	/// </summary>
	internal override BitmapPixels Apply(BitmapPixels bitmap, ActiveSlide slide, ColorTransform format)
	{
		int num = (int)System.Math.Round(2.55 * this.Alpha);
		for (int i = 0; i < bitmap.Pixels.Length; i++)
		{
			int px = bitmap.Pixels[i];
			int alpha = (px >> 24) & 255;

			alpha = alpha < num ? 0 : 255;

			bitmap.Pixels[i] = (alpha << 24) | (bitmap.Pixels[i] & 16777215);
		}

		return bitmap;
	}


	#region IEffectNodeFactory members

	EffectNode IEffectNodeFactory.__n5feceb66ffc86f38d952786c(ActiveSlide slide, ColorTransform format)
	{
		return new ScalarEffectNode(Alpha);
	}

	#endregion

	#region Parameters

	/// <summary>
	/// Gets the alpha value.
	/// </summary>
	public float Alpha
	{
		get;
	}

	#endregion

	#region Protected method

	/// <summary>
	/// Gets the string description.
	/// </summary>
	/// <param name="slide">The slide for conversion of color.</param>
	/// <param name="format">The format for conversion of color.</param>
	/// <returns>The string description.</returns>
	internal override string GetStringData(ActiveSlide slide, ColorTransform format)
	{
		return base.GetStringData(slide, format) + this.Alpha;
	}

	#endregion

}
