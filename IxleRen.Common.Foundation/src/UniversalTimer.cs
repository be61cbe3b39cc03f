namespace IxleRen.Common.Foundation
{
    using System;
    using System.Collections;
    using System.Collections.ObjectModel;
    using System.Globalization;

    using IxleRen.Common.Types;

    /// <summary>
    /// This object keeps the status and all the configuration about a timer object. The properties are configured by 
    /// the UI component programmer.
    ///  </summary>
    public class UniversalTimer
    {
        private DateTime fNow;
        private DateTime fInitialStartDateTime;
        private TimeSpan fInitialStartTime = new TimeSpan();
        private TimeSpan fInitialStopTime = new TimeSpan();
        private DateTime fEventStartDateTime;
        private DateTime fEventStopDateTime;
        private TimeSpan fEventDuration;
        private DateTime fLastRun;
        private DateTime fNextRun;

        private EOperation fOperation;
        private EWeekDetails fWeekDetails;
        private EMonthDetails fMonthDetails;

        private string fStartDateString = string.Empty;
        private string fStartTimeString = string.Empty;
        private BitArray fWeekActivityPattern = new BitArray(7, true);
        private BitArray fMonthActivityPattern = new BitArray(31, true);
        private BitArray fYearActivityPattern = new BitArray(12, true);

        private int fMillisecondsInterval = 0;
        private int fMinuteInterval = 0;
        private int fDayInterval = 1;
        private int fWeekInterval = 1;
        private int fMonthInterval = 1;
        private int fDurationDays = 0;
        private int fDurationHours = 0;
        private int fDurationMinutes = 0;
        private int fExternalTimerInterval = 0;
        private DateTimeFormatInfo fCurrentDateTimeFormat = CultureInfo.CurrentCulture.DateTimeFormat;

        /// <summary>
        /// Property that represents the <see cref="BitArray"/> array value of the fWeekActivityPattern field.
        /// </summary>
        public string WeekActivityPattern
        {
            get => this.BitArrayToString(this.fWeekActivityPattern);

            set => this.fWeekActivityPattern = this.StringToBitArray(value);
        }

        /// <summary>
        /// Property that represents the <see cref="BitArray"/> array value of the fMonthActivityPattern field.
        /// </summary>
        public string MonthActivityPattern
        {
            get => this.BitArrayToString(this.fMonthActivityPattern);

            set => this.fMonthActivityPattern = this.StringToBitArray(value);
        }

        /// <summary>
        /// Property that represents the <see cref="BitArray"/> array value of the fYearActivityPattern field.
        /// </summary>
        public string YearActivityPattern
        {
            get => this.BitArrayToString(this.fYearActivityPattern);

            set => this.fYearActivityPattern = this.StringToBitArray(value);
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="UniversalTimer"/> class.
        /// </summary>
        public UniversalTimer() 
        { 
            this.Init();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UniversalTimer"/> class.
        /// </summary>
        /// <param name="startDate">Start date for the timer in "dd.MM.yyyy" format.</param>
        /// <param name="startTime">Start time for the timer in "HH:mm:ss" format.</param>
        /// <param name="weekActivityPattern">Weekday activity pattern for the timer.</param>
        /// <param name="monthActivityPattern">Day activity pattern for the timer in a month.</param>
        /// <param name="yearActivityPattern">Month activity pattern for the timer.</param>
        /// <param name="millisecondsInterval">Time interval in milliseconds for the timer.</param>
        /// <param name="dayInterval">Time interval in days for the timer.</param>
        /// <param name="weekInterval">Interval in weeks for the timer to run.</param>
        /// <param name="monthInterval">Interval in months for the timer to run.</param>
        /// <param name="durationDays">Duration in days for the timer to run.</param>
        /// <param name="durationHours">Duration in hours for the timer to run.</param>
        /// <param name="durationMinutes">Duration in minutes for the timer to run.</param>
        /// <param name="operation">Operation type for the timer.</param>
        /// <param name="weekDetails">Week details for the timer.</param>
        /// <param name="monthDetails">Month details for the timer.</param>
        public UniversalTimer(string startDate, 
            string startTime, 
            string weekActivityPattern, 
            string monthActivityPattern, 
            string yearActivityPattern , 
            int millisecondsInterval, 
            int dayInterval, 
            int weekInterval, 
            int monthInterval, 
            int durationDays, 
            int durationHours, 
            int durationMinutes, 
            EOperation operation, 
            EWeekDetails weekDetails, 
            EMonthDetails monthDetails) 
        {
            // Reset clears the run state, and the property setters below rebuild the duration. The
            // start date and time are parsed last, after both strings are set.
            this.Reset();
            this.fStartDateString = startDate;
            this.fStartTimeString = startTime;
            this.WeekActivityPattern = weekActivityPattern;
            this.MonthActivityPattern = monthActivityPattern;
            this.YearActivityPattern = yearActivityPattern;
            this.fMillisecondsInterval = millisecondsInterval;
            this.fDayInterval = dayInterval;
            this.fWeekInterval = weekInterval;
            this.fMonthInterval = monthInterval;
            this.DurationDays = durationDays;
            this.DurationHours = durationHours;
            this.DurationMinutes = durationMinutes;
            this.fOperation = operation;
            this.fWeekDetails = weekDetails;
            this.fMonthDetails = monthDetails;
            this.ParseDateTime();
        }
        
        private enum EPatternType 
        { 
           Week,
           Month,
           Year
        }

        private class DayInfo
        {
            public DateTime Date
            {
                get;
                set;
            }

            public bool Active
            {
                get;
                set;
            }
        }

        /// <summary>
        /// Delegate for the RunTaskEventHandler event.
        /// </summary>
        /// <param name="sender">Object that sent the event.</param>
        public delegate void RunTaskEventHandler(object sender);

        /// <summary>
        /// Event that initiates the execution of the timer's attached task.
        /// </summary>
        public event RunTaskEventHandler OnRunTaskEvent;

        /// <summary>
        /// This method executes a task attached to this timer.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        public void RunTaskNotify(object sender)
        {
            if (this.OnRunTaskEvent != null)
            {
                this.OnRunTaskEvent(sender);
            }
        }
        
        /// <summary>
        /// Property that represents the activity state of the timer.
        /// </summary>
        public bool Active
        {
            get => true;
            set
            {
            }
        }

        /// <summary>
        /// Property that represents the StartDate for the timer in "dd.MM.yyyy" format.
        /// </summary>
        public string StartDate
        {
            get => this.fStartDateString;
            set
            {
                // Changing the schedule clears the last and next run and the window, so the next
                // Check computes everything again.
                this.Reset();
                this.fStartDateString = value;
                this.ParseDateTime();
            }
        }

        /// <summary>
        /// Property that represents the StartTime for the timer in "HH:mm:ss" format.
        /// </summary>
        public string StartTime
        {
            get => this.fStartTimeString;
            set
            {
                this.Reset();
                this.fStartTimeString = value;
                this.ParseDateTime();
            }
        }

        /// <summary>
        /// Property that represents the ExternalTimerInterval.	
        /// </summary>
        public int ExternalTimerInterval
        {
            get => this.fExternalTimerInterval;

            set => this.fExternalTimerInterval = value;
        }

        /// <summary>
        /// Property that represents the MillisecondsInterval for the timer.
        /// </summary>
        public int MillisecondsInterval
        {
            get => this.fMillisecondsInterval;

            set
            {
                this.Reset();
                this.fMillisecondsInterval = value;
            }
        }
        
        /// <summary>
        /// Property that represents the MinuteInterval for the timer.
        /// </summary>
        public int MinuteInterval 
        {
            get => this.fMinuteInterval;

            set
            {
                this.Reset();
                this.fMinuteInterval = value;
            }
        }

        /// <summary>
        /// Property that represents the DayInterval for the timer.
        /// </summary>
        public int DayInterval
        {
            get => this.fDayInterval;

            set
            {
                this.Reset();
                this.fDayInterval = value;
            }
        }

        /// <summary>
        /// Property that represents the WeekInterval for the timer.
        /// </summary>
        public int WeekInterval
        {
            get => this.fWeekInterval;

            set
            {
                this.Reset();
                this.fWeekInterval = value;
            }
        }

        /// <summary>
        /// Property that represents the MonthInterval for the timer.
        /// </summary>
        public int MonthInterval
        {
            get => this.fMonthInterval;

            set
            {
                this.Reset();
                this.fMonthInterval = value;
            }
        }

        /// <summary>
        /// Property that represents the duration in days for the timer.
        /// </summary>
        public int DurationDays
        {
            get => this.fDurationDays;

            // A duration change only rebuilds the TimeSpan. It does not reset the current window.
            set
            {
                this.fDurationDays = value;
                this.SetEventDurationTimeSpan();
            }
        }

        /// <summary>
        /// Property that represents the duration in hours for the timer.
        /// </summary>
        public int DurationHours
        {
            get => this.fDurationHours;

            set
            {
                this.fDurationHours = value;
                this.SetEventDurationTimeSpan();
            }
        }

        /// <summary>
        /// Property that represents the duration in minutes for the timer.
        /// </summary>
        public int DurationMinutes
        {
            get => this.fDurationMinutes;

            set
            {
                this.fDurationMinutes = value;
                this.SetEventDurationTimeSpan();
            }
        }
        
        /// <summary>
        /// Property that represents the enumerable list of activity pattern for the event.
        /// </summary>        
        public IEnumerable ActiveWeekdays
        {
            get => this.fWeekActivityPattern;
        }

        /// <summary>
        /// Property that represents the enumerable list of activity pattern for the event.
        /// </summary>
        public IEnumerable ActiveDays
        {
            get => this.fMonthActivityPattern;
        }

        /// <summary>
        /// Property that represents the enumerable list of activity pattern for the event.
        /// </summary>
        public IEnumerable ActiveMonths
        {
            get => this.fYearActivityPattern;
        }
        
        /// <summary>
        /// Property that represents the Operation for the timer.
        /// </summary>
        public EOperation Operation
        {
            get => this.fOperation;

            set
            {
                this.Reset();
                this.fOperation = value;
            }
        }

        /// <summary>
        /// Property that represents the WeekDetails for the timer.
        /// </summary>
        public EWeekDetails WeekDetails
        {
            get => this.fWeekDetails;

            set
            {
                this.Reset();
                this.fWeekDetails = value;
            }
        }

        /// <summary>
        /// Property that represents the MonthDetails for the timer.
        /// </summary>
        public EMonthDetails MonthDetails
        {
            get => this.fMonthDetails;

            set
            {
                this.Reset();
                this.fMonthDetails = value;
            }
        }
        
        /// <summary>
        /// Property that represents the next time the timer will run.
        /// </summary>
        public DateTime NextRunDate
        {
            get => this.fNextRun;
        }

        /// <summary>
        /// Sets the value for the array of active weekdays for the timer.
        /// </summary>
        /// <param name="value">It has to be a BitArray with 7 positions, 
        /// where a true value means active and a false value means inactive.</param>
        public void SetActiveWeekdays(BitArray value)
        {
            this.SetActivityPattern(EPatternType.Week, value);
        }
        
        /// <summary>
        /// Sets the value for the array of active days in month for the timer.
        /// </summary>
        /// <param name="value">It has to be a BitArray with 31 positions, 
        /// where a true value means active and a false value means inactive.</param>
        public void SetActiveDaysInMonth(BitArray value)
        {
            this.SetActivityPattern(EPatternType.Month, value);
        }

        /// <summary>
        /// Sets the value for the array of active months for the timer.
        /// </summary>
        /// <param name="value">It has to be a BitArray with 12 positions, 
        /// where a true value means active and a false value means inactive.</param>
        public void SetActiveMonths(BitArray value)
        {
            this.SetActivityPattern(EPatternType.Year, value);
        }

        private DateTime GetVirtualNow()
        {
            // Returns fNow unchanged unless the current time lies less than one whole day past the
            // end of the last window.
            DateTime virtualNow = this.fNow;
            
            TimeSpan timeBetween = this.fNow.Subtract(this.fEventStopDateTime);
            
            // If the timer observes multiple days check if the time of day has passed to determine
            // whether the date has to be reduced by one day (not yet done) or to keep it due to the
            // fact that the time of day is already on the next day.
            if (timeBetween.TotalDays > 0 && timeBetween.Days == 0)
            {
                // Subtracting hour, minute and second keeps the milliseconds, so this is midnight
                // plus the leftover milliseconds, not an exact midnight.
                DateTime now = this.fNow.AddHours(this.fNow.Hour * -1).AddMinutes(this.fNow.Minute * -1).AddSeconds(this.fNow.Second * -1);

                DateTime stopDateTime = this.fEventStopDateTime
                    .AddHours(this.fEventStopDateTime.Hour * -1)
                    .AddMinutes(this.fEventStopDateTime.Minute * -1)
                    .AddSeconds(this.fEventStopDateTime.Second * -1);
                // This measures the current time from midnight of the stop day. Zero whole days
                // means the stop day is still today, and the virtual date moves on by one day.
                TimeSpan t = this.fNow.Subtract(stopDateTime);

                virtualNow = now.AddDays(t.Days == 0 ? 1 : 0); 
            }
            return virtualNow;
        }

        /// <summary>
        /// This method checks the timer state in order to determine whether or not it is active and in case it is, whether 
        /// it is time to run the task attached to it.
        /// </summary>
        /// <returns>True if the task attached to this timer is run as a result of this execution. False otherwise.</returns>
        public bool Check()
        {
            bool execute = false;

            this.fNow = GetNow();

            // Both spans are measured from the current check time; a negative TotalDays means that
            // point lies in the future.
            TimeSpan timeBetweenDates = this.fNow.Subtract(this.fEventStartDateTime);
            TimeSpan remainingDuration = this.fNow.Subtract(this.fEventStopDateTime);
            
            if (timeBetweenDates.TotalDays >= 0)
            {
                // The active window has ended, so a new window is computed. After Reset the stop
                // time is the 1900 sentinel, which makes this branch run on the first check.
                if (remainingDuration.TotalDays > 0)
                {
                    DateTime virtualNow = GetVirtualNow();
                    // The daily stop time of day is the start time of day plus the configured
                    // duration. CheckDate compares it with the current time of day.
                    this.fInitialStopTime = this.fInitialStartTime.Add(this.fEventDuration);
                    // CheckDate returns a date at midnight, so the start time of day is added back
                    // on the next three lines.
                    this.fEventStartDateTime = CheckDate(virtualNow, this.fLastRun, (this.fMillisecondsInterval > 0));
                    // Add the hours, minutes and seconds to be completed at the end of the current day.
                    this.fEventStartDateTime = this.fEventStartDateTime.AddHours(this.fInitialStartDateTime.Hour);
                    this.fEventStartDateTime = this.fEventStartDateTime.AddMinutes(this.fInitialStartDateTime.Minute);
                    this.fEventStartDateTime = this.fEventStartDateTime.AddSeconds(this.fInitialStartDateTime.Second);
                    // se calcula en la proxima ejecucion 
                    DateTime nextRun = EveryXMilliseconds(this.fEventStartDateTime, this.fMillisecondsInterval);
                    this.fNextRun = nextRun;
                    // A zero duration means the window lasts until the last second of the start
                    // day. For a start at 08:15:20 the stop becomes 23:59:59 of that day, because
                    // 59 - 20 seconds is added to 23:59:20.
                    if (this.fEventDuration.TotalDays == 0)
                    {
                        this.fEventStopDateTime = this.fEventStartDateTime.Date.AddDays(1).AddMinutes(-1).AddSeconds(59 - this.fEventStartDateTime.Second);
                    }
                    else
                    {
                        this.fEventStopDateTime = this.fEventStartDateTime.Add(this.fEventDuration);
                    }
                    // The spans are measured again against the new window so that the test below
                    // uses the recomputed start and stop.
                    timeBetweenDates = this.fNow.Subtract(this.fEventStartDateTime);
                    remainingDuration = this.fNow.Subtract(this.fEventStopDateTime);
                }
                if (timeBetweenDates.TotalDays >= 0 && remainingDuration.TotalDays <= 0)
                {
                    TimeSpan nowTest = this.fNow.Subtract(this.fNextRun);
                    // fLastRun equal to fNextRun means this run already fired. This guard stops a
                    // second notification for the same scheduled time.
                    if ((nowTest.TotalDays >= 0) && (this.fLastRun != this.fNextRun))
                    {
                        this.fLastRun = this.fNextRun;
                        RunTaskNotify(this);
                        execute = true;

                        // The next run is computed from the window start, so the millisecond grid
                        // stays tied to the start rather than drifting with each check.
                        this.fNextRun = this.EveryXMilliseconds(this.fEventStartDateTime, this.fMillisecondsInterval);

                        // When the next millisecond run falls after the window's end, Check runs
                        // again at once so a new window is found. That call sees the stop time in
                        // the past and recomputes the window.
                        if (this.fNextRun > this.fEventStopDateTime)
                        {
                            this.Check();
                        }
                    }
                }
            }
            return execute;
        }

        /// <summary>
        /// Overriden ToString method for the UniversalTimer class.
        /// </summary>
        /// <returns>A string representing the next execution date.</returns>
        public override string ToString()
        {
            return this.NextRunDate.ToLongDateString() + " " + this.NextRunDate.ToLongTimeString();
        }


        private void Init()
        {
            this.fCurrentDateTimeFormat = CultureInfo.CurrentCulture.DateTimeFormat;
            this.fNow = GetNow();
            this.fStartTimeString = string.Empty;
            this.fStartDateString = string.Empty;
            this.fInitialStartDateTime = this.fNow;
            this.fEventDuration = new TimeSpan();
            this.fMinuteInterval = 0;
            this.fMillisecondsInterval = 0;
            this.fDayInterval = 1;
            this.fWeekInterval = 1;
            this.fMonthInterval = 1;
            this.fDurationDays = 0;
            this.fDurationHours = 0;
            this.fDurationMinutes = 0;
            this.Reset();
        }

        private void Reset()
        {
            // 1 Jan 1900 stands for "never". Because it lies in the past, the first Check computes
            // a new window.
            this.fLastRun = new DateTime(1900,1,1);
            this.fNextRun = new DateTime(1900,1,1);
            this.fEventStartDateTime = new DateTime(1900,1,1);
            this.fEventStopDateTime = new DateTime(1900,1,1);
        }

        /// <summary>
        /// This method gets the current date and time.
        /// </summary>
        /// <returns>The current <see cref="DateTime"/>.</returns>
        private static DateTime GetNow()
        {
            return DateTime.Now;
        }

        private void SetActivityPattern(EPatternType patternType, BitArray sourceArray)
        {
            BitArray pattern = null;
            int size = 0;
            bool hasActiveValues = false;

            switch (patternType)
            {
                case EPatternType.Week:
                    pattern = this.fWeekActivityPattern;
                    size = 7;
                    break;
                case EPatternType.Month:
                    pattern = this.fMonthActivityPattern;
                    size = 31;
                    break;
                case EPatternType.Year:
                    pattern = this.fYearActivityPattern;
                    size = 12;
                    break;
                default:
                    return;
            }

            // A null or empty array leaves the pattern unchanged. Otherwise the array must have
            // exactly the expected number of bits and at least one of them set.
            if (((sourceArray != null) && (sourceArray.Count > 0)))
            {
                if (sourceArray.Count != size)
                {
                    throw new ArgumentOutOfRangeException("sourceArray", SR.UniTimerIncorrectValueCount);
                }

                for (int i = 0; i < sourceArray.Count; i++)
                {
                    if (sourceArray[i])
                    {
                        hasActiveValues = true;
                    }
                }

                // Minimum security validations

                if (hasActiveValues)
                {
                    // Copies bit by bit into the existing array, so the field keeps its identity.
                    for (int i = 0; i < sourceArray.Count; i++)
                    {
                        pattern[i] = sourceArray[i];
                    }
                }
                else if (!hasActiveValues)
                {
                    throw new ArgumentException(SR.UniTimerUselessPattern);
                }
            }
        }

        private void SetEventDurationTimeSpan()
        {
            this.fEventDuration = new TimeSpan(this.fDurationDays, this.fDurationHours, this.fDurationMinutes, 0);
        }

        private void ParseDateTime()
        {
            try
            {
                // Parsing happens only when both strings are present. Otherwise the earlier start
                // value is kept.
                if (this.fStartDateString.Length > 0 && this.fStartTimeString.Length > 0)
                {
                    string parseDateString = string.Empty;
                    parseDateString = this.fStartDateString + " " + this.fStartTimeString;

                    // The documented "dd.MM.yyyy HH:mm:ss" form is read the same in every culture;
                    // any other form is parsed with the current culture.
                    DateTime parsedDateTime;
                    this.fInitialStartDateTime = DateTime.TryParseExact(parseDateString, "dd.MM.yyyy HH:mm:ss", this.GetStandardCulture(), DateTimeStyles.None, out parsedDateTime)
                        ? parsedDateTime : DateTime.Parse(parseDateString, CultureInfo.CurrentCulture);
                    this.fInitialStartTime = new TimeSpan(this.fInitialStartDateTime.Hour, this.fInitialStartDateTime.Minute, this.fInitialStartDateTime.Second);
                }
            }
            catch (ArgumentNullException e)
            {
                // Rethrowing keeps only the message, so the original stack trace and inner
                // exception are lost.
                throw new ArgumentNullException(e.Message);
            }
            catch (FormatException e)
            {
                throw new FormatException(e.Message);
            }
            catch (ArgumentException e)
            {
                throw new ArgumentException(e.Message);
            }
        }
        
        private DateTime CheckDate(DateTime virtualNow, DateTime lastRun, bool hasShortTermIteration)
        {
            DateTime nextExecution = new DateTime();

            // Only the time of day is used here. It is compared with fInitialStopTime, which is a
            // time of day too and can go past 24 hours when the duration is long.
            TimeSpan vNow = new TimeSpan(virtualNow.Hour, virtualNow.Minute, virtualNow.Second);
            TimeSpan t = virtualNow.Subtract(lastRun);
            // se usan los valores de la hora de fin menos el tiempo actual (solo hh:mm:ss) para ver cuanto falta para qeu el dia termine 
            bool containsTodayPendingEvents = (this.fInitialStopTime.Subtract(vNow).Ticks > 0);
            // Today stays a candidate when a whole day or more has passed since the last run and
            // today's window has not closed yet, or always when a millisecond interval is set.
            bool includeToday = (t.Days > 0 && containsTodayPendingEvents) || hasShortTermIteration;

            // Month details are always an integer between first and last
            // The defaults return values are spaced in 1 unit already.
            // Fourth is a 0.
            int monthDetails = ((int)this.fWeekDetails) + 1;
            bool lastMonthWeekday = this.fMonthDetails == EMonthDetails.Last;  

            // If the month details are after TheLast return the non-normalized value.
            if (monthDetails > 4)
            {
                monthDetails = (monthDetails - 4) * -1;
            }

            // Check the operation to perform
            switch (this.fOperation)
            {
                case EOperation.Days:
                nextExecution = this.EveryXDays(this.fInitialStartDateTime, virtualNow, 1, includeToday);
                    break;
                
                case EOperation.DaysInterval:
                    nextExecution = this.EveryXDays(this.fInitialStartDateTime, virtualNow, this.fDayInterval, includeToday);
                    break;

                case EOperation.Weeks:
                    nextExecution = this.EveryXWeeks(this.fInitialStartDateTime, virtualNow, 1, includeToday);
                    break;

                case EOperation.WeeksInterval:
                    nextExecution = this.EveryXWeeks(this.fInitialStartDateTime, virtualNow, this.fWeekInterval, includeToday);
                    break;

                case EOperation.MonthsWeekdayActive:
                    // These monthly modes override any month filter, so every month stays active.
                    // The change is lasting, because it writes the stored year pattern.
                    this.fYearActivityPattern.SetAll(true);
                    nextExecution = this.EveryXMonths(this.fInitialStartDateTime, virtualNow, 1, lastMonthWeekday, monthDetails);
                    break;
                
                case EOperation.MonthsInterval:
                    this.fYearActivityPattern.SetAll(true);
                    nextExecution = this.EveryXMonths(this.fInitialStartDateTime, virtualNow, this.fMonthInterval, lastMonthWeekday, monthDetails);
                    break;

                case EOperation.UserMonths:
                    nextExecution = this.EveryXMonths(this.fInitialStartDateTime, virtualNow, 1, lastMonthWeekday, monthDetails);
                    break;
            }
           
            // The time of day is dropped here. Check adds the start time back afterwards.
            nextExecution = new DateTime(nextExecution.Year, nextExecution.Month, nextExecution.Day);

            return nextExecution;
        }

        /// <summary>
        /// Returns the index in dayPattern of the first active day on or after startDate, or -1.
        /// The days in the list are assumed to be consecutive, one per day, starting at
        /// dayPattern[0].
        /// </summary>
        private static int HasPendingActivity(DateTime startDate, Collection<DayInfo> dayPattern)
        {
            int index = -1;

            if (dayPattern.Count > 0)
            {
                TimeSpan t = dayPattern[0].Date.Subtract(startDate);
                DateTime firstDate;
                // Scanning starts at the later of startDate and the first listed day.
                if (t.Days > 0)
                {
                    firstDate = dayPattern[0].Date;
                }
                else
                {
                    firstDate = startDate;
                }

                t = dayPattern[dayPattern.Count - 1].Date.Subtract(firstDate);

                if (t.Days >= 0)
                {
                    int i;
                    bool found = false;
                    t = firstDate.Subtract(dayPattern[0].Date);
                    int j = t.Days;
                    // When startDate falls inside the list, the scan skips the days before it. For
                    // example, startDate three days after the first entry gives j = 3.
                    i = j <= 0 ? 0 : j;
                    // The loop body is empty. The increment sets found from day i and then moves i
                    // on, so after a match i is one past the match. That is why it is stepped back
                    // by one below.
                    for (; i < dayPattern.Count && !found; found = dayPattern[i].Active, i++)
                    {
                    }

                    if (found)
                    {
                        i -= 1;
                        index = i;
                    }
                }
            }
            return index;
        }

        private DateTime EveryXMilliseconds(DateTime startTime, int msInterval)
        {
            DateTime nextTime = new DateTime(
                startTime.Year,
                startTime.Month,
                startTime.Day,
                startTime.Hour, 
                startTime.Minute,
                startTime.Second);

            TimeSpan t = this.fNow.Subtract(startTime);
            // The difference is rebuilt from its parts in milliseconds as an int. This overflows
            // once the gap is about 24.8 days or more.
            int totalTimeMilliseconds = t.Milliseconds + (t.Seconds * 1000) + (t.Minutes * 60000) + (t.Hours * 3600000) + (t.Days * 86400000);
            
            if (totalTimeMilliseconds > 0)
            {
                if (msInterval > 0)
                {
                    // This moves to the next multiple of the interval after the start. With a
                    // 60000 ms interval and 150000 ms elapsed, rest is 30000 and the next run is
                    // 30000 ms from now.
                    int rest = totalTimeMilliseconds % msInterval;
                    nextTime = this.fNow.AddMilliseconds(msInterval - rest);
                }
                else
                {
                    // With no interval, a start in the past keeps the start itself as the next
                    // run, so it fires only once per window.
                    nextTime = startTime;
                }
            }

            return nextTime;
        }

        private DateTime EveryXMinutes(DateTime startTime, int minuteInterval, bool nextRun)
        {
            DateTime nextTime = new DateTime(this.fNow.Year, this.fNow.Month, this.fNow.Day, startTime.Hour, startTime.Minute, 0);

            TimeSpan t = this.fNow.Subtract(startTime);
            // Only minutes and hours of the difference are counted, so whole days are ignored.
            int totalTimeMinutes = t.Minutes + (t.Hours * 60);

            if (nextRun)
            {
                totalTimeMinutes++;
            }

            if (totalTimeMinutes > 0)
            {
                if (minuteInterval > 0)
                {
                    int rest = totalTimeMinutes % minuteInterval;
                    nextTime = this.fNow.AddMinutes(minuteInterval - rest);
                }
                else
                {
                    nextTime = nextTime.AddDays(1);
                }
            }

            if (nextRun)
            {
                nextTime = nextTime.AddMinutes(1);
            }
            return nextTime;
        }

        private DateTime EveryXDays(DateTime startDate, DateTime virtualNow, int intervalDays, bool includeToday)
        {
            TimeSpan t = new TimeSpan();
            DateTime execution = new DateTime();

            // A start still in the future gives the start date itself as the result.
            t = virtualNow.Subtract(startDate);

            if (t.Ticks <= 0)
            {
                execution = new DateTime(startDate.Year, startDate.Month, startDate.Day);
            }
            else
            {
                if (!includeToday)
                {
                    // When today is excluded, the search begins tomorrow.
                    virtualNow = virtualNow.AddDays(1);
                }

                t = virtualNow.Subtract(startDate);
                // intervalDays must not be zero, because the modulo would throw. For example, 10
                // days since the start with a 3-day interval gives rest 1, so the result is 2 days
                // later.
                int rest = t.Days % intervalDays;

                if (rest > 0)
                {
                    // The time of day from virtualNow is carried over here. CheckDate drops it
                    // later.
                    execution = virtualNow.AddDays(intervalDays - rest);
                }
                else
                {
                    execution = new DateTime(virtualNow.Year, virtualNow.Month, virtualNow.Day);
                }
            }

            return execution;
        }

        /// <summary>
        /// A day counts as pending only if its pattern bit is set and its stop time has not passed.
        /// When includeToday is set and the date is virtualNow's date, a passed stop time is
        /// ignored.
        /// </summary>
        private bool DayHasPendingActivity(DateTime date, DateTime virtualNow, bool activityFromPattern, bool includeToday)
        {
            bool hasPendingActivity = activityFromPattern;

            TimeSpan t = virtualNow.Subtract(date.Add(this.fInitialStopTime));
            bool dateEqualsVirtualNow = date.Subtract(virtualNow.Date).TotalDays == 0;
            if ((t.TotalDays > 0) && !(includeToday & dateEqualsVirtualNow))
            {
                hasPendingActivity = false;
            }
            return hasPendingActivity;
        }

        /// <summary>
        /// The stored week pattern starts at Monday. This rotates it so that index 0 is the
        /// culture's first day of the week. With a Sunday first day, patternIndex is -1 + 7 = 6.
        /// </summary>
        private BitArray LocalizeWeekActivityPattern(BitArray activityPattern)
        {
            BitArray localizedPattern = new BitArray(activityPattern.Length);
            const int dotNetOffset = (int)DayOfWeek.Monday;

            int patternIndex = (int)this.fCurrentDateTimeFormat.FirstDayOfWeek - dotNetOffset;
            if (patternIndex < 0)
            {
                patternIndex = 7 + patternIndex;
            }

            for (int j = 0; j < localizedPattern.Length; j++)
            {
                // Reads the stored field, not the parameter. Every caller passes that same field.
                localizedPattern[j] = this.fWeekActivityPattern[patternIndex];
                patternIndex = (patternIndex + 1) % 7;
            }
            return localizedPattern;
        }

        private int GetOffsetToFirstOfWeek(DateTime currentDay)
        {
            DayOfWeek day = currentDay.DayOfWeek;
            int firstDay = (int)this.fCurrentDateTimeFormat.FirstDayOfWeek;
            // The result is 0 to 6, counting days back to the culture's first day of the week. For
            // a Wednesday with Monday first, the offset is 2.
            int offset = (int)day - firstDay;
            if (offset < 0)
            {
                offset += 7;
            }
            return offset;
        }

        private void SetWeekActivityPattern(ref Collection<DayInfo> weekInfo, bool includeToday)
        {
            if (this.fWeekActivityPattern.Count == 7)
            {
                BitArray localizedWeekActivityPattern = this.LocalizeWeekActivityPattern(this.fWeekActivityPattern);
                for (int i = 0; i < 7; i++)
                {
                    // Passes fNow rather than the virtual now, so the "today" test uses the real
                    // date.
                    weekInfo[i].Active = this.DayHasPendingActivity(weekInfo[i].Date, this.fNow, localizedWeekActivityPattern[i], includeToday);
                }
            }
        }

        private Collection<DayInfo> GetWeek(DateTime currentDay, int intervalWeeks, bool includeToday)
        {
            DateTime startOfDay = new DateTime(currentDay.Year, currentDay.Month, currentDay.Day, 0, 0, 0);
            Collection<DayInfo> week = new Collection<DayInfo>();

            int offset = this.GetOffsetToFirstOfWeek(currentDay);
            // Moves to the start of the culture's week that holds currentDay, then forward by
            // intervalWeeks weeks. Here intervalWeeks is a count of weeks, not a step.
            startOfDay = startOfDay.AddDays(offset * -1).AddDays(intervalWeeks * 7);

            for (int j = 0; j < 7; j++)
            {
                DayInfo dayInfo = new DayInfo();
                dayInfo.Active = false;
                dayInfo.Date = startOfDay.AddDays(j);
                week.Add(dayInfo);
            }

            SetWeekActivityPattern(ref week, includeToday);
            
            return week;
        }

        private DateTime EveryXWeeks(DateTime startDate, DateTime VirtualNow, int intervalWeeks, bool includeToday)
        {
            TimeSpan t = new TimeSpan();
            DateTime activeDate = new DateTime();

            Collection<DayInfo> weekInfo = null;

            // Contains the number of the found position in the week, -1 if it isn't found yet.
            int hasActivity = -1;

            // Contains the number of retries to find an execution date.
            int repeat = 0;

            // In all the cases, operations are performed after startDate
            t = VirtualNow.Subtract(startDate);

            // Sets the point where all the complicated operations start, mainly the determination of how many weeks have passed 
            // based on the startDate
            int startWeek;
            if (t.Days > 0)
            {
                int daysInInterval = intervalWeeks * 7;
                int offsetVirtualNow = this.GetOffsetToFirstOfWeek(VirtualNow);
                int offsetStartDate = this.GetOffsetToFirstOfWeek(startDate);
                // Both offsets are added to align the day count to week starts. Any remainder
                // rounds startWeek up to the next full interval.
                int alignedDays = t.Days + (offsetStartDate - offsetVirtualNow);
                int fullIntervals = alignedDays / daysInInterval;
                double partialInterval = (double)(alignedDays % daysInInterval) / (double)daysInInterval;
                startWeek = (fullIntervals * intervalWeeks) + (partialInterval > 0 ? intervalWeeks : 0);
            }
            else
            {
                startWeek = 0;
            }

            // Tries at most two candidate weeks. If neither has a pending day, the code throws.
            while (hasActivity == -1 && repeat <= 1)
            {
                weekInfo = GetWeek(startDate, startWeek, includeToday);
                hasActivity = HasPendingActivity(VirtualNow, weekInfo);
                startWeek += intervalWeeks;
                repeat++;
            }

            if (hasActivity == -1)
            {
                throw new ArgumentOutOfRangeException(SR.UniTimerNoDateFound);
            }

            activeDate = weekInfo[hasActivity].Date;
            return activeDate;
        }

        private bool CheckMonthActivity(int month)
        {
            if (month > 12 || month < 1)
            {
                throw new ArgumentOutOfRangeException("month", SR.UniTimerIncorrectMonthValue);
            }
            return this.fYearActivityPattern[month - 1];
        }

        private static int GetMonthsBetweenDates(DateTime date1, DateTime date2)
        {
            int monthsObtainedInCurrentYear = date2.Month - date1.Month;
            int monthsObtainedFromPriorYears = (date2.Year - date1.Year) * 12;
            return monthsObtainedInCurrentYear + monthsObtainedFromPriorYears;
        }

        private static DateTime AddMonths(DateTime dateTime, int Months)
        {
            int day = dateTime.Day;
            int month = dateTime.Month;
            int year = dateTime.Year;
            month += Months;
            // This only normalises a month above 12. For months below 1, the integer division
            // truncates towards zero, so the year is not lowered.
            if (month > 12 || month < 1)
            {
                year += (month - 1) / 12;
                month = ((month - 1) % 12) + 1;
            }
            // Only February is clamped. A day of 31 moved into a 30-day month makes the DateTime
            // constructor throw.
            if (month == 2 && day > 28)
            {
                // Gregorian leap year test. Divisible by 4 and not by 100, or divisible by 400.
                day = (((year % 4) == 0) && ((year % 100) != 0) || ((year % 400) == 0)) ? 29 : 28;
            }
            return new DateTime(year, month, day);
        }

        private void SetMonthActivityPattern(bool usesWeekdays, int weekPosition, ref Collection<DayInfo> monthInfo)
        {
            if (monthInfo.Count > 0)
            {
                // if the month is defined by week days
                if (usesWeekdays)
                {
                    int currentDay;
                    if (weekPosition > 0)
                    {
                        // A positive weekPosition picks the block of seven days starting on day
                        // (weekPosition - 1) * 7 + 1. A negative one counts back from the end, so
                        // -1 in a 30-day month starts at index 23.
                        currentDay = (weekPosition - 1) * 7;
                    }
                    else
                    {
                        currentDay = monthInfo.Count + (weekPosition * 7);
                    }

                    for (int i = currentDay; i < currentDay + 7; i++)
                    {
                        // Maps DayOfWeek, where Sunday is 0, to a Monday-based index, where Sunday
                        // is 6, the index of the stored pattern, which starts at Monday.
                        int dotNetOffsetForMonth = (int)monthInfo[i].Date.DayOfWeek - 1;
                        if (dotNetOffsetForMonth < 0)
                        {
                            dotNetOffsetForMonth += 7;
                        }
                        monthInfo[i].Active = this.DayHasPendingActivity(monthInfo[i].Date, this.fNow, this.fWeekActivityPattern[dotNetOffsetForMonth], false);
                    }
                }
                else
                {
                    for (int j = 0; j < monthInfo.Count; j++)
                    {
                        // fMonthActivityPattern needs at least as many bits as the month has days.
                        // A shorter pattern string set through MonthActivityPattern makes this
                        // throw.
                        monthInfo[j].Active = this.DayHasPendingActivity(monthInfo[j].Date, this.fNow, this.fMonthActivityPattern[j], false);
                    }
                }
            }
        }

        private Collection<DayInfo> GetMonth(DateTime currentDate, bool usesWeekdays, int weekPosition)
        {
            DateTime startOfDay = new DateTime(currentDate.Year, currentDate.Month, 1);
            Collection<DayInfo> month = new Collection<DayInfo>();

            Calendar calendar = new GregorianCalendar();

            for (int j = 0; j < calendar.GetDaysInMonth(startOfDay.Year, startOfDay.Month); j++)
            {
                DayInfo dayInfo = new DayInfo();
                dayInfo.Active = false;
                dayInfo.Date = startOfDay.AddDays(j);
                month.Add(dayInfo);
            }

            SetMonthActivityPattern(usesWeekdays, weekPosition, ref month);
            return month;
        }

        private DateTime EveryXMonths(DateTime startDate, DateTime VirtualNow, int intervalMonths, bool usesWeekdays, int weekPosition)
        {
            TimeSpan t = new TimeSpan();
            int restOfMonths;

            int hasPending = -1;
            int numberOfTimes = 0;
            Collection<DayInfo> month = null;
            DateTime currentMonth = new DateTime(VirtualNow.Year, VirtualNow.Month, 1);

            int monthsBetweenDates = GetMonthsBetweenDates(startDate, VirtualNow);

            // In all the cases, operations are performed after startDate
            if ((t = VirtualNow.Subtract(startDate)).Days <= 0)
            {
                currentMonth = startDate; // Start the execution cycle at the beginning
            }

            // intervalMonths must not be zero. A remainder other than zero moves the search ahead
            // to the next month that lies on the interval grid.
            restOfMonths = monthsBetweenDates % intervalMonths;
            if (restOfMonths > 0)
            {
                bool activeMonth = false;
                // restOfMonths is cleared, so any repeat steps ahead by a full intervalMonths
                // until CheckMonthActivity finds an enabled month. This does not end if every
                // month is disabled.
                while (!activeMonth)
                {
                    currentMonth = AddMonths(currentMonth, (intervalMonths - restOfMonths));
                    // Months can be turned off
                    activeMonth = this.CheckMonthActivity(currentMonth.Month);
                    restOfMonths = 0;
                }
            }

            // Generates the month when starts, if it's the actual month checks if the day is ok, 
            // if it don't go to the next "intervalMonths" month 
            // don't use "=" for month bacause if is equal start date can be miss
            if ((currentMonth.Month == startDate.Month) && (currentMonth.Year == startDate.Year))
            {
                // In the start month, the search begins on today when the start day has passed, so
                // earlier days are not returned.
                if (startDate.Day < VirtualNow.Day)
                    currentMonth = VirtualNow;
                else
                    currentMonth = startDate;
            }

            // Return over the 2 months
            while (hasPending == -1 && numberOfTimes <= 1)
            {
                month = GetMonth(currentMonth, usesWeekdays, weekPosition);
                hasPending = HasPendingActivity(currentMonth, month); 

                if (hasPending == -1)
                {
                    // Check if the last computed month has pending activity, if it doesn't, add the interval months and look for the first activity

                    bool activeMonth = false;
                    currentMonth = new DateTime(currentMonth.Year, currentMonth.Month, 1);
                    // The day is reset to 1 first, so AddMonths cannot hit a day that the target
                    // month lacks.
                    while (!activeMonth)
                    {
                        currentMonth = AddMonths(currentMonth, intervalMonths);
                        activeMonth = this.CheckMonthActivity(currentMonth.Month);
                    }
                }
                numberOfTimes++;
            }

            if (hasPending == -1)
            {
                throw new ArgumentOutOfRangeException(SR.UniTimerNoDateFound);
            }

            return month[hasPending].Date;
        }

        private CultureInfo GetStandardCulture()
        {
            // A copy of the invariant culture with dot separators for numbers and dates.
            CultureInfo c = new CultureInfo(string.Empty);
            c.NumberFormat.NumberDecimalSeparator = ".";
            c.NumberFormat.CurrencyDecimalSeparator = ".";

            c.DateTimeFormat.TimeSeparator = ":";
            c.DateTimeFormat.DateSeparator = ".";
            return c;
        }

        private string BoolToString(bool value)
        {
            return value == false ? "0" : "1";
        }

        private bool StringToBool(string value)
        {
            return value == "1";
        }

        private string BitArrayToString(BitArray array)
        {
            string result = string.Empty;
            for (int i = 0; i < array.Length; i++)
            {
                result += this.BoolToString(array[i]);
            }
            return result;
        }

        /// <summary>
        /// The pattern is read one character at a time. Only '1' counts as active, and the length
        /// of the string sets the number of bits.
        /// </summary>
        private BitArray StringToBitArray(string values)
        {
            BitArray result = new BitArray(values.Length);
            for (int i = 0; i < values.Length; i++)
            {
                result[i] = this.StringToBool(values[i].ToString());
            }
            return result;
        }
    }
}
