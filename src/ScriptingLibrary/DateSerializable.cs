/*
 * Stores a date and time as separate integer parts that Unity can serialize, plus a date-only
 * flag, and turns them back into a DateTime. Every constructor ends in the eight-argument one,
 * which writes through the clamping properties, so parts out of range are pulled into range rather
 * than rejected. Year and Month are set before Day, because Day's upper bound is read from them.
 * The derived members build a fresh DateTime on each read.
 */
using System;
using UnityEngine;

namespace ScriptingLibrary
{
    /// <summary>
    /// A serializable representation of a DateTime with some helper methods associated with it.
    /// </summary>
    [Serializable]
    public struct DateSerializable
    {
        /// <summary>
        /// Each part is a plain int field so Unity's serializer can store it, and public access
        /// goes through the clamping properties below.
        /// </summary>
        [SerializeField]
        private int
            _Year,
            _Month,
            _Day,
            _Hour,
            _Minute,
            _Second,
            _Millisecond;

        [SerializeField]
        private bool
            _isDateOnly;

        public DateSerializable(DateTime DT)                                                                                                                : this(DT.Year, DT.Month, DT.Day, DT.Hour, DT.Minute, DT.Second, DT.Millisecond) { }
        public DateSerializable(DateTime DT, bool isDateOnly)                                                                                               : this(DT.Year, DT.Month, DT.Day, DT.Hour, DT.Minute, DT.Second, DT.Millisecond, isDateOnly) { }
        public DateSerializable(int Year, Months Month, int Day)                                                                                           : this(Year, (int)Month, Day, 0, 0, 0, 0) { }
        public DateSerializable(int Year, Months Month, int Day, int Hour, int Minute, int Second)                                                         : this(Year, (int)Month, Day, Hour, Minute, Second, 0) { }
        public DateSerializable(int Year, Months Month, int Day, int Hour, int Minute, int Second, int Millisecond)                                        : this(Year, (int)Month, Day, Hour, Minute, Second, Millisecond) { }
        public DateSerializable(int Year, int Month, int Day)                                                                                               : this(Year, Month, Day, 0, 0, 0, 0) { }
        public DateSerializable(int Year, int Month, int Day, int Hour, int Minute, int Second)                                                             : this(Year, Month, Day, Hour, Minute, Second, 0) { }
        /// <summary>
        /// Infers isDateOnly: a time of 0:00:00.000 gives a date-only value, while 0:00:01.000 does
        /// not.
        /// </summary>
        public DateSerializable(int Year, int Month, int Day, int Hour, int Minute, int Second, int Millisecond)                                            : this(Year, Month, Day, Hour, Minute, Second, Millisecond, Hour == 0 && Minute == 0 && Second == 0 && Millisecond == 0) { }
        public DateSerializable(int Year, int Month, int Day, int Hour, int Minute, int Second, int Millisecond, bool isDateOnly)
        {
            // A struct constructor must assign every field before it calls property setters on
            // this, so all fields are zeroed first.
            _Year = _Month = _Day = _Hour = _Minute = _Second = _Millisecond = 0; _isDateOnly = false;
            this.Year = Year; this.Month = Month; this.Day = Day;
            // For a date-only value the given time parts are ignored and stay zero.
            if (!isDateOnly) { this.Hour = Hour; this.Minute = Minute; this.Second = Second; this.Millisecond = Millisecond; }
            else { this.isDateOnly = isDateOnly; }
        }

        public int
            Year
        {
            get { return _Year; }
            // 1 to 9999 is the year range a DateTime accepts.
            set { _Year = Mathf.Clamp(value, 1, 9999); }
        }
        public int
            Month
        {
            get { return _Month; }
            set { _Month = Mathf.Clamp(value, 1, 12); }
        }
        public int
            Day
        {
            get { return _Day; }
            // The bound comes from the Year and Month already stored, so with Year 2021 and Month
            // 2 a value of 31 becomes 28.
            set { _Day = Mathf.Clamp(value, 1, DateTime.DaysInMonth(Year, Month)); }
        }

        public int
            Hour
        {
            get { return _Hour; }
            set { _Hour = Mathf.Clamp(value, 0, 23); }
        }
        public int
            Minute
        {
            get { return _Minute; }
            set { _Minute = Mathf.Clamp(value, 0, 59); }
        }
        public int
            Second
        {
            get { return _Second; }
            set { _Second = Mathf.Clamp(value, 0, 59); }
        }
        public int
            Millisecond
        {
            get { return _Millisecond; }
            set { _Millisecond = Mathf.Clamp(value, 0, 999); }
        }

        public bool
            isDateOnly { get { return _isDateOnly; } set { _isDateOnly = value; } }

        /// <summary>
        /// Built through the three-int constructor, so the time is zero and the result is
        /// date-only.
        /// </summary>
        public DateSerializable
            Date { get { return new DateSerializable(Year, Month, Day); } }
        /// <summary>
        /// Each of these reads converts through ToDateTime on every call.
        /// </summary>
        public DayOfWeek
            DayOfWeek { get { return ToDateTime().DayOfWeek; } }
        public int
            DayOfYear { get { return ToDateTime().DayOfYear; } }
        public TimeSpan
            TimeOfDay { get { return ToDateTime().TimeOfDay; } }

        /// <summary>
        /// Goes through the seven-int path, so the result is date-only only at exactly local
        /// midnight.
        /// </summary>
        public static DateSerializable
            Now { get { return new DateSerializable(DateTime.Now); } }

        public DateTime ToDateTime()
        {
            // The stored time parts are used whatever isDateOnly says, and the result has an
            // unspecified DateTimeKind.
            return new DateTime(Year, Month, Day, Hour, Minute, Second, Millisecond);
        }
    }
}
