internal partial interface IAxisScale
{
    // Methods
    bool GetIsReversed();
    void SetIsReversed(bool reversed);

    // Properties
    bool IsReversed { get; set; }

    // Methods
    double GetMinimum();
    /// <summary>
    /// Minimum, maximum and major unit are separate double get/set pairs, and nothing here requires
    /// the minimum to stay below the maximum.
    /// </summary>
    void SetMinimum(double minimum);
    double GetMaximum();
    void SetMaximum(double maximum);
    double GetMajorUnit();
    void SetMajorUnit(double majorUnit);
}
