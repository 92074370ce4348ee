using System;
using Xunit;

namespace Enterprise.Tests.Part5
{
	// The library's public classes do not compile yet (see README, 005): no document job runs end to end. This tests
	// the serial date rule its compiled date converter implements, through the first commit's own DateConverter.
	public class SerialDateTests
	{
		[Fact]
		public void Serial_dates_keep_the_1900_leap_day_and_count_the_1904_system_from_its_own_start()
		{
			Assert.Equal(59d, DateConverter.ToOADate(new DateTime(1900, 2, 28), false));
			Assert.Equal(61d, DateConverter.ToOADate(new DateTime(1900, 3, 1), false));
			Assert.Equal(36526d, DateConverter.ToOADate(new DateTime(2000, 1, 1), false));
			Assert.Equal(1d, DateConverter.ToOADate(new DateTime(1904, 1, 2), true));
			Assert.Equal(new DateTime(1900, 3, 1), DateConverter.ToDateTime(61d, false));
			Assert.Equal(new DateTime(2000, 1, 1), DateConverter.ToDateTime(36526d, false));
			Assert.Equal(new DateTime(1904, 1, 2), DateConverter.ToDateTime(1d, true));
		}
	}
}
