/*
 * Stores a time as whole milliseconds since the Unix epoch, with conversions to and from long and
 * DateTime.
 */
using System;

namespace NorlaRen.Server.Protocol
{
    internal struct EpochTime
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        private long _millisecondsFromEpoch;

        public EpochTime(long millisecondsFromEpoch)
        {
            _millisecondsFromEpoch = millisecondsFromEpoch;
        }

        public EpochTime(DateTime dateTime)
        {
            // The value is converted to UTC first, and fractional milliseconds are truncated.
            // ToUniversalTime treats an Unspecified DateTime as local time.
            _millisecondsFromEpoch = (long)(dateTime.ToUniversalTime() - Epoch).TotalMilliseconds;
        }

        public static explicit operator long(EpochTime epochTime)
        {
            return epochTime._millisecondsFromEpoch;
        }

        public static explicit operator EpochTime(long millisecondsFromEpoch)
        {
            return new EpochTime(millisecondsFromEpoch);
        }

        public static implicit operator DateTime(EpochTime epochTime)
        {
            // Returns a UTC DateTime. For example, a value of 1000 gives one second past the
            // epoch.
            return Epoch.AddMilliseconds(epochTime._millisecondsFromEpoch);
        }

        public static implicit operator EpochTime(DateTime dateTime)
        {
            return new EpochTime(dateTime);
        }

        public long GetTimeInMillis()
        {
            return _millisecondsFromEpoch;
        }
    }
}
