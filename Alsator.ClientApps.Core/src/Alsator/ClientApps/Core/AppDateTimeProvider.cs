/*
 * Keeps an app clock that only moves forward with the system UTC clock and flags when the system
 * clock is behind the last accepted time. The constructor seeds the last accepted time from the
 * security controller's stored app time, checks once, and starts a one-shot timer due after one
 * second; each check starts the next one-shot timer, so checks repeat about once a second. Every
 * tenth forward check writes the time back through the security controller. A later start can then
 * compare against it. Now returns the last accepted time, not the live system time.
 */
using Alsator.ClientApps.Core.Interfaces;
using System;
using System.Threading;

namespace Alsator.ClientApps.Core
{
    public class AppDateTimeProvider : IAppDateTimeProvider
    {
        readonly ISystemDateTimeProvider _systemDateTimeProvider;
        readonly ISecurityController _securityController;
        /// <summary>
        /// Last accepted UTC time; it is replaced only when the system clock is at or past it, so
        /// it never moves backwards except through Reset.
        /// </summary>
        DateTime _lastDateTimeSeen;
        Timer _timer;
        /// <summary>
        /// Forward checks since the last store; reset to 0 when it reaches 10.
        /// </summary>
        int _counter;

        public AppDateTimeProvider(ISystemDateTimeProvider systemDateTimeProvider, ISecurityController securityController)
        {
            _systemDateTimeProvider = systemDateTimeProvider;
            _securityController = securityController;
            Initialize();

        }

        /// <summary>
        /// False while the system UTC clock is behind the last accepted time; each check recomputes
        /// it.
        /// </summary>
        public bool IsValid { get; private set; }

        public DateTime Now
        {
            get
            {
                return _lastDateTimeSeen;
            }
        }

        public void Reset()
        {
            // Takes the current system time as the new baseline, so a clock that moved backwards
            // is accepted and the check right after sets IsValid to true.
            _lastDateTimeSeen = _systemDateTimeProvider.UtcNow;
            UpdateInternalDateTime();
        }

        private void Initialize()
        {
            _lastDateTimeSeen = _securityController.GetAppTime();
            UpdateInternalDateTime();

            // The due time is 1000 ms and the period is Infinite, so this timer fires once; the
            // next one is created inside UpdateInternalDateTime.
            _timer = new Timer(
                c =>
                {
                    UpdateInternalDateTime();
                }, null, 1000, Timeout.Infinite);
        }

        private void UpdateInternalDateTime()
        {

            var currentDateTime = _systemDateTimeProvider.UtcNow;

            // detect time manipulations
            if (currentDateTime < _lastDateTimeSeen)
            {
                // The stored time and the counter are left alone, so Now stays frozen at the last
                // good time until the clock catches up or Reset is called.
                IsValid = false;
            }
            else
            {
                IsValid = true;

                // store app time every 10 seconds
                _counter++;
                _lastDateTimeSeen = currentDateTime;
                // With one check per second, 10 forward checks mean the app time is stored roughly
                // every 10 seconds.
                if (_counter == 10)
                {
                    _securityController.StoreAppTime(_lastDateTimeSeen);
                    _counter = 0;
                }
            }

            _timer = new Timer(
                c =>
                {
                    UpdateInternalDateTime();
                }, null, 1000, Timeout.Infinite);
        }
    }
}
