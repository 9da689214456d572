// Stand-in for the host platform's high-precision time types.
using System;

namespace NationalInstruments
{
    /// <summary>A point in time, kept as UTC ticks.</summary>
    public struct PrecisionDateTime
    {
        private static readonly DateTime LabViewEpoch = new DateTime(1904, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public PrecisionDateTime(DateTime time)
        {
            UtcTime = time.ToUniversalTime();
        }

        /// <summary>
        /// Only DateTime's 100-nanosecond ticks are kept here, unlike the platform's
        /// PrecisionDateTime, which holds a finer fraction of a second, so the finer part of the
        /// fractions given to FromLabViewTime is lost.
        /// </summary>
        public DateTime UtcTime { get; }

        public static PrecisionDateTime MinValue => new PrecisionDateTime(DateTime.MinValue.ToUniversalTime());

        public static PrecisionDateTime Now => new PrecisionDateTime(DateTime.UtcNow);

        /// <summary>Gets the time that lies <paramref name="seconds"/> after 1904-01-01 UTC.</summary>
        public static PrecisionDateTime FromLabViewTime(long seconds, ulong fractions, DateTimeKind kind) =>
            new PrecisionDateTime(LabViewEpoch.AddSeconds(seconds + fractions / Math.Pow(2, 64)));

        public DateTime ToLocalTime() => UtcTime.ToLocalTime();

        public static PrecisionDateTime operator +(PrecisionDateTime time, PrecisionTimeSpan span) => new PrecisionDateTime(time.UtcTime + span.TimeSpan);

        public static PrecisionTimeSpan operator -(PrecisionDateTime left, PrecisionDateTime right) => new PrecisionTimeSpan((left.UtcTime - right.UtcTime).TotalSeconds);

        public static bool operator >(PrecisionDateTime left, PrecisionDateTime right) => left.UtcTime > right.UtcTime;

        public static bool operator <(PrecisionDateTime left, PrecisionDateTime right) => left.UtcTime < right.UtcTime;

        public override string ToString() => UtcTime.ToString("o");
    }

    /// <summary>A length of time in seconds.</summary>
    public struct PrecisionTimeSpan
    {
        public PrecisionTimeSpan(double seconds)
        {
            TotalSeconds = seconds;
        }

        public double TotalSeconds { get; }

        public TimeSpan TimeSpan => TimeSpan.FromTicks((long)Math.Round(TotalSeconds * TimeSpan.TicksPerSecond));

        public static PrecisionTimeSpan FromSeconds(double seconds) => new PrecisionTimeSpan(seconds);

        public static bool operator >=(PrecisionTimeSpan left, PrecisionTimeSpan right) => left.TotalSeconds >= right.TotalSeconds;

        public static bool operator <=(PrecisionTimeSpan left, PrecisionTimeSpan right) => left.TotalSeconds <= right.TotalSeconds;
    }
}
