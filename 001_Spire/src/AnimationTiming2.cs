/*
 * Holds a set of animation timing values behind paired get and set methods and makes independent
 * copies of them. The setters for duration, delay, speed, amount, offset, scale, margin, angle and
 * rate throw ArgumentOutOfRangeException on negative input before storing. Kind, weight, reversed,
 * bias and phase accept any value. Clone and Duplicate build a fresh instance, so later setter
 * calls on one object leave the other unchanged.
 */
using System;

internal sealed partial class AnimationTiming2 : ICloneable
{
	public AnimationTiming2() { }

	public spr6391 Kind()
	{
		return this.kind;
	}

	public void Kind(spr6391 value)
	{
		this.kind = value;
	}

	public double Duration()
	{
		return this.duration;
	}

	/// <summary>
	/// Zero is accepted and only values below zero throw. NaN is stored, because any comparison
	/// with NaN is false; the other range-checked setters behave the same way.
	/// </summary>
	public void Duration(double value)
	{
		if (value < 0)
			throw new ArgumentOutOfRangeException("value");

		this.duration = value;
	}

	public double Delay()
	{
		return this.delay;
	}

	public void Delay(double value)
	{
		if (value < 0)
			throw new ArgumentOutOfRangeException("value");

		this.delay = value;
	}

	public double Speed()
	{
		return this.speed;
	}

	public void Speed(double value)
	{
		if (value < 0)
			throw new ArgumentOutOfRangeException("value");

		this.speed = value;
	}

	public double Amount()
	{
		return this.amount;
	}

	public void Amount(double value)
	{
		if (value < 0)
			throw new ArgumentOutOfRangeException("value");

		this.amount = value;
	}

	public double Offset()
	{
		return this.offset;
	}

	public void Offset(double value)
	{
		if (value < 0)
			throw new ArgumentOutOfRangeException("value");

		this.offset = value;
	}

	public double Scale()
	{
		return this.scale;
	}

	public void Scale(double value)
	{
		if (value < 0)
			throw new ArgumentOutOfRangeException("value");

		this.scale = value;
	}

	public double Weight()
	{
		return this.weight;
	}

	/// <summary>
	/// There is no range check here, so a negative weight is stored as given; Bias and Phase behave
	/// the same way.
	/// </summary>
	public void Weight(double value)
	{
		this.weight = value;
	}

	public double Margin()
	{
		return this.margin;
	}

	public void Margin(double value)
	{
		if (value < 0)
			throw new ArgumentOutOfRangeException("value");

		this.margin = value;
	}

	public bool Reversed()
	{
		return this.reversed;
	}

	public void Reversed(bool value)
	{
		this.reversed = value;
	}

	public double Angle()
	{
		return this.angle;
	}

	public void Angle(double value)
	{
		if (value < 0)
			throw new ArgumentOutOfRangeException("value");

		this.angle = value;
	}

	public double Rate()
	{
		return this.rate;
	}

	public void Rate(double value)
	{
		if (value < 0)
			throw new ArgumentOutOfRangeException("value");

		this.rate = value;
	}

	public double Bias()
	{
		return this.bias;
	}

	public void Bias(double value)
	{
		this.bias = value;
	}

	public double Phase()
	{
		return this.phase;
	}

	public void Phase(double value)
	{
		this.phase = value;
	}

	/// <summary>
	/// Satisfies ICloneable by returning the result of Duplicate, typed as object.
	/// </summary>
	public object Clone()
	{
		return Duplicate();
	}

	public AnimationTiming2 Duplicate()
	{
		// Copies each of the fourteen fields directly, bypassing the setters, so no range checks
		// run. Any field added to the class must also be copied here, or the copy keeps that
		// field's default.
		AnimationTiming2 copy = new AnimationTiming2();
		copy.kind = kind;
		copy.duration = duration;
		copy.delay = delay;
		copy.speed = speed;
		copy.amount = amount;
		copy.offset = offset;
		copy.scale = scale;
		copy.weight = weight;
		copy.margin = margin;
		copy.reversed = reversed;
		copy.angle = angle;
		copy.rate = rate;
		copy.bias = bias;
		copy.phase = phase;
		return copy;
	}


	/// <summary>
	/// Only kind has an explicit start value. The doubles start at zero and reversed at false, and
	/// all of these pass the setters' checks.
	/// </summary>
	private spr6391 kind = spr6391.Default;
	private double duration;
	private double delay;
	private double speed;
	private double amount;
	private double offset;
	private double scale;
	private double weight;
	private double margin;
	private bool reversed;
	private double angle;
	private double rate;
	private double bias;
	private double phase;
}
