/*
 * App clock whose Now comes with a validity flag and a reset.
 */
using System;

namespace Alsator.ClientApps.Core.Interfaces
{
    public interface IAppDateTimeProvider
    {
        void Reset();
        DateTime Now { get; }
        bool IsValid { get; }
    }
}
