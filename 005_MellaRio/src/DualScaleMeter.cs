/// <summary>
/// Measures strings with one of two meters, picked on each call by PrefersPrimary and created
/// lazily the first time a path needs it. CountFittingCharacters and GetRemainingWidth combine the
/// measurement with GetAvailableWidth and the factors. isScaled, fixed at construction, picks the
/// formula; the factors stay zero until the Update methods run.
/// </summary>
internal abstract class DualScaleMeter : ScalarSource
{
	private readonly bool isScaled;

	protected FontHandle PrimaryMeter;

	protected FontHandle SecondaryMeter;

	protected double PrimaryFactor;

	protected double SecondaryFactor;

	protected abstract void InitializeSecondary();

	protected abstract void InitializePrimary();

	[System.Runtime.CompilerServices.SpecialName]
	public abstract double GetAvailableWidth();

	[System.Runtime.CompilerServices.SpecialName]
	protected abstract bool PrefersPrimary();

	internal DualScaleMeter(bool A_0)
	{
		isScaled = A_0;
	}

	protected virtual void UpdatePrimaryFactor()
	{
		PrimaryFactor = ComputeFactor(PrimaryMeter);
	}

	protected void UpdateSecondaryFactor()
	{
		SecondaryFactor = ComputeFactor(SecondaryMeter);
	}

	public int Measure(string A_0)
	{
		if (PrefersPrimary())
		{
			if (PrimaryMeter == null)
			{
				InitializePrimary();
			}
			return PrimaryMeter.jqa(A_0);
		}
		if (SecondaryMeter == null)
		{
			InitializeSecondary();
		}
		return SecondaryMeter.jqa(A_0);
	}

	public virtual int CountFittingCharacters(string A_0, char A_1)
	{
		if (PrefersPrimary())
		{
			if (PrimaryMeter == null)
			{
				InitializePrimary();
			}
			if (isScaled)
			{
				// Gives the truncated count of A_1 that fits after A_0: width 100, A_0 measuring
				// 20 and A_1 measuring 8 give (100 − 20) / 8 = 10. A null or empty A_0 counts as
				// zero.
				return (int)((GetAvailableWidth() - ((A_0 != null && !A_0.Equals("")) ? PrimaryMeter.jqa(A_0) : 0)) / PrimaryMeter.jqa(A_1));
			}
			return (int)((GetAvailableWidth() * PrimaryFactor - ((A_0 != null && !A_0.Equals("")) ? PrimaryMeter.jqa(A_0) : 0)) / PrimaryMeter.jqa(A_1));
		}
		if (SecondaryMeter == null)
		{
			InitializeSecondary();
		}
		if (isScaled)
		{
			// Only a null A_0 is skipped here, so an empty string is still measured.
			return (int)((GetAvailableWidth() - ((A_0 != null) ? SecondaryMeter.jqa(A_0) : 0.0)) / SecondaryMeter.jqa(A_1));
		}
		// The primary meter is created even on this secondary path, which scales by PrimaryFactor.
		if (PrimaryMeter == null)
		{
			InitializePrimary();
		}
		return (int)((GetAvailableWidth() * PrimaryFactor - ((A_0 != null) ? SecondaryMeter.jqa(A_0) : 0.0)) / SecondaryMeter.jqa(A_1));
	}

	protected override int GetRemainingWidth(string A_0)
	{
		if (PrefersPrimary())
		{
			if (A_0 == null || A_0.Equals(""))
			{
				return (int)GetAvailableWidth();
			}
			if (PrimaryMeter == null)
			{
				InitializePrimary();
			}
			if (isScaled)
			{
				return (int)((GetAvailableWidth() - PrimaryMeter.jqa(A_0)) / PrimaryFactor);
			}
			// Only the measurement is divided here: width 100, measurement 20 and factor 2 give
			// 100 − 10 = 90, while the scaled line above gives (100 − 20) / 2 = 40.
			return (int)(GetAvailableWidth() - PrimaryMeter.jqa(A_0) / PrimaryFactor);
		}
		if (SecondaryMeter == null)
		{
			InitializeSecondary();
		}
		if (isScaled)
		{
			return (int)((GetAvailableWidth() - ((A_0 == null) ? 0.0 : SecondaryMeter.jqa(A_0))) / SecondaryFactor);
		}
		if (PrimaryMeter == null)
		{
			InitializePrimary();
		}
		return (int)((GetAvailableWidth() * PrimaryFactor - ((A_0 == null) ? 0.0 : SecondaryMeter.jqa(A_0))) / SecondaryFactor);
	}
}
