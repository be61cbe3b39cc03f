/*
 * Checks the next run date UniversalTimer computes for daily, weekly and monthly schedules, and
 * how it reads a start date. Expected dates are built from today with small helpers, so the tests
 * hold on whichever day they run.
 */
using System;
using System.Globalization;
using System.Threading;
using IxleRen.Common.Foundation;
using IxleRen.Common.Types;
using Xunit;

namespace IxleRen.Common.Foundation.Tests
{
	public class UniversalTimerTests
	{
		private static readonly DateTime Today = DateTime.Today;

		/// <summary>
		/// A timer that starts at midnight of the given day; today's run, if any, is over.
		/// </summary>
		private static DateTime NextRun(DateTime start, EOperation operation, string weekPattern, string monthPattern, int interval,
			EWeekDetails weekDetails = EWeekDetails.First, EMonthDetails monthDetails = EMonthDetails.CertainDaysInMonth)
		{
			// Across calls only the start, week and month patterns, interval, operation and week
			// or month details vary. The same interval is passed in three places.
			var timer = new UniversalTimer(start.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture), "00:00:00", weekPattern, monthPattern,
				"111111111111", 0, interval, interval, interval, 0, 0, 0, operation, weekDetails, monthDetails);
			Assert.False(timer.Check());
			return timer.NextRunDate;
		}

		private static DateTime NextWeekday(DateTime after, DayOfWeek day)
		{
			// Counts days to the wanted weekday, turning 0 into 7 so the result is strictly later.
			// From Wednesday to Monday that is (1 - 3 + 7) % 7 = 5 days.
			int days = ((int)day - (int)after.DayOfWeek + 7) % 7;
			return after.AddDays(days == 0 ? 7 : days);
		}

		private static DateTime LastWeekdayOfMonth(DateTime month, DayOfWeek day)
		{
			DateTime last = new DateTime(month.Year, month.Month, DateTime.DaysInMonth(month.Year, month.Month));
			// Steps back from the month's last day to the weekday. If the last day is a Sunday,
			// Friday lies (0 - 5 + 7) % 7 = 2 days before.
			return last.AddDays(-(((int)last.DayOfWeek - (int)day + 7) % 7));
		}

		[Fact]
		public void DailyScheduleRunsOnTheNextDayOfItsInterval()
		{
			Assert.Equal(Today.AddDays(1), NextRun(Today.AddDays(-5), EOperation.Days, "1111111", "", 1));
			// With an interval of 3 from ten days ago, runs fall on -10, -7, -4 and -1, then +2.
			Assert.Equal(Today.AddDays(2), NextRun(Today.AddDays(-10), EOperation.DaysInterval, "1111111", "", 3));
			// A start that is still to come is the first run.
			Assert.Equal(Today.AddDays(4), NextRun(Today.AddDays(4), EOperation.DaysInterval, "1111111", "", 3));
		}

		[Fact]
		public void StartDateInDayMonthYearFormatIsReadInAMonthFirstCulture()
		{
			CultureInfo culture = Thread.CurrentThread.CurrentCulture;
			Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
			try
			{
				DateTime start = new DateTime(Today.Year + 1, 5, 3);
				var timer = new UniversalTimer("03.05." + start.Year, "00:00:00", "1111111", "", "111111111111", 0, 3, 3, 3, 0, 0, 0,
					EOperation.DaysInterval, EWeekDetails.First, EMonthDetails.CertainDaysInMonth);
				Assert.False(timer.Check());
				// 03.05. is read day first as 3 May although en-US puts the month first. A year
				// ahead keeps the start in the future, so the start is the next run.
				Assert.Equal(start, timer.NextRunDate);
			}
			finally
			{
				Thread.CurrentThread.CurrentCulture = culture;
			}
		}

		[Fact]
		public void WeeklyScheduleRunsOnTheNextActiveWeekday()
		{
			// The pattern begins on Monday.
			Assert.Equal(NextWeekday(Today, DayOfWeek.Monday), NextRun(Today.AddDays(-14), EOperation.Weeks, "1000000", "", 1));
			// NextWeekday never returns today, which matches a run that is over for today.
			Assert.Equal(NextWeekday(Today, DayOfWeek.Friday), NextRun(Today.AddDays(-14), EOperation.Weeks, "0000100", "", 1));
		}

		[Fact]
		public void MonthlyScheduleRunsOnTheChosenDayOrWeekday()
		{
			DateTime thisMonth = new DateTime(Today.Year, Today.Month, 1);
			DateTime start = thisMonth.AddMonths(-3);
			// The month pattern sets only its first day, so the next run is the 1st of next month.
			Assert.Equal(thisMonth.AddMonths(1), NextRun(start, EOperation.MonthsInterval, "1111111", "1" + new string('0', 30), 1));

			// The last Friday of a month, in a culture whose week begins on Sunday.
			CultureInfo culture = Thread.CurrentThread.CurrentCulture;
			Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
			try
			{
				DateTime lastFriday = LastWeekdayOfMonth(thisMonth, DayOfWeek.Friday);
				// Today's run counts as over, so a last Friday that is today or earlier moves to
				// next month.
				if (lastFriday <= Today)
				{
					lastFriday = LastWeekdayOfMonth(thisMonth.AddMonths(1), DayOfWeek.Friday);
				}
				// Friday stays the fifth place in the Monday-first pattern even though the
				// invariant culture starts its week on Sunday.
				Assert.Equal(lastFriday, NextRun(start, EOperation.MonthsWeekdayActive, "0000100", "", 1, EWeekDetails.Last, EMonthDetails.Last));
			}
			finally
			{
				Thread.CurrentThread.CurrentCulture = culture;
			}
		}
	}
}
