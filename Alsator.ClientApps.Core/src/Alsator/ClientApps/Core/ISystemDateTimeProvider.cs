/*
 * Abstracts the system clock, local and UTC, so time reads can be substituted.
 */
using System;

namespace Alsator.ClientApps.Core
{
    public interface ISystemDateTimeProvider
    {
        DateTime Now { get; }
        DateTime UtcNow { get; }
    }
}
