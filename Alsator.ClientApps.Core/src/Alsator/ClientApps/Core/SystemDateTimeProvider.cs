/*
 * Exposes the machine's local and UTC clocks through ISystemDateTimeProvider; AppDateTimeProvider
 * reads UtcNow from it for its backward-time check.
 */
using System;

namespace Alsator.ClientApps.Core
{
    public class SystemDateTimeProvider : ISystemDateTimeProvider
    {
        public DateTime Now
        {
            get
            {
                return DateTime.Now;
            }
        }

        public DateTime UtcNow
        {
            get
            {
                return DateTime.UtcNow;
            }
        }
    }

}
