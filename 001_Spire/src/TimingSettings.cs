/*
 * Holds a set of timing and display values behind paired get and set overloads, plus a
 * field-by-field copy. Most numeric setters reject negatives with ArgumentOutOfRangeException.
 * Weight, Rotation and Amplitude take any value, and Transition and Reversed are stored as given.
 * Clone and Duplicate both return a new instance with all fourteen fields copied.
 */
using System;

internal sealed class TimingSettings : ICloneable {
    
    private MenuAction transition;

    private double duration;

    private double delay;

    private double repeat;

    private double speed;

    private double startValue;

    private double endValue;

    private double weight;

    private double offset;

    private bool reversed;

    private double opacity;

    private double scale;

    private double rotation;

    private double amplitude;

    /// <summary>
    /// Only the transition gets a starting value. Every number starts at 0 and reversed at false,
    /// so a new instance already meets each setter's range check.
    /// </summary>
    public TimingSettings() {
        this.transition = MenuAction.@in;
    }

    public MenuAction Transition() {
        return this.transition;
    }

    public void Transition(MenuAction value) {
        this.transition = value;
    }
    
    public double Duration()
    {
        return this.duration;
    }
    
    public void Duration(double value)
    {
        // Zero is accepted and only values below zero throw. NaN also passes, since any comparison
        // with NaN is false.
        if ((value < 0)) 
		{
            throw new ArgumentOutOfRangeException("value");
        }
        this.duration = value;
    }
    
    public double Delay() {
        return this.delay;
    }
    
    public void Delay(double value) {
        if ((value < 0)) 
		{
            throw new ArgumentOutOfRangeException("value");
        }
        this.delay = value;
    }
    
    public double Repeat() {
        return this.repeat;
    }
    
    public void Repeat(double value) {
        // Repeat is a double, so fractional counts such as 1.5 are accepted; only negatives throw.
        if ((value < 0))
		{
            throw new ArgumentOutOfRangeException("value");
        }
        this.repeat = value;
    }
    
    public double Speed() {
        return this.speed;
    }
    
    public void Speed(double value) {
        if ((value < 0)) {
            throw new ArgumentOutOfRangeException("value");
        }
        this.speed = value;
    }
    
    public double StartValue() {
        return this.startValue;
    }
    
    public void StartValue(double value) {
        if ((value < 0)) {
            throw new ArgumentOutOfRangeException("value");
        }
        this.startValue = value;
    }
    
    public double EndValue() {
        return this.endValue;
    }
    
    public void EndValue(double value) {
        if ((value < 0))
		{
            throw new ArgumentOutOfRangeException("value");
        }
        this.endValue = value;
    }
    
    public double Weight() {
        return this.weight;
    }
    
    /// <summary>
    /// Weight has no range check, so negative weights are stored.
    /// </summary>
    public void Weight(double value) {
        this.weight = value;
    }
    
    public double Offset() {
        return this.offset;
    }
    
    public void Offset(double value) {
        if ((value < 0))
		{
            throw new ArgumentOutOfRangeException("value");
        }
        this.offset = value;
    }
    
    public bool Reversed()
    {
        return this.reversed;
    }
    
    public void Reversed(bool value)
    {
        this.reversed = value;
    }
    
    public double Opacity()
    {
        return this.opacity;
    }
    
    public void Opacity(double value)
    {
        if ((value < 0)) 
		{
            throw new ArgumentOutOfRangeException("value");
        }
        this.opacity = value;
    }
    
    public double Scale()
    {
        return this.scale;
    }
    
    public void Scale(double value)
    {
        if ((value < 0))
		{
            throw new ArgumentOutOfRangeException("value");
        }
        this.scale = value;
    }
    
    public double Rotation() {
        return this.rotation;
    }
    
    public void Rotation(double value) {
        // Rotation, like Amplitude below, is stored without a range check, so negative values are
        // kept.
        this.rotation = value;
    }
    
    public double Amplitude() {
        return this.amplitude;
    }
    
    public void Amplitude(double value) {
        this.amplitude = value;
    }
    
    public object Clone() {
        // Clone returns the same copy as Duplicate, typed as object to satisfy ICloneable.
        return this.Duplicate();
    }
    
    public TimingSettings Duplicate() {
        // The copy writes the fields directly and bypasses the setters, so it never throws. The
        // constructor's default transition is then replaced by the source's.
        TimingSettings copy = new TimingSettings();
        copy.transition = this.transition;
        copy.duration = this.duration;
        copy.delay = this.delay;
        copy.repeat = this.repeat;
        copy.speed = this.speed;
        copy.startValue = this.startValue;
        copy.endValue = this.endValue;
        copy.weight = this.weight;
        copy.offset = this.offset;
        copy.reversed = this.reversed;
        copy.opacity = this.opacity;
        copy.scale = this.scale;
        copy.rotation = this.rotation;
        copy.amplitude = this.amplitude;
        return copy;
    }
}
