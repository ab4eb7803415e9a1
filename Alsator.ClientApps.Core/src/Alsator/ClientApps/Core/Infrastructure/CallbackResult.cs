/*
 * Carries either a result value or an exception back from a callback.
 */
using System;

namespace Alsator.ClientApps.Core.Infrastructure
{
    public class CallbackResult<T>
    {
        
        public CallbackResult()
        {
            
        }

        public CallbackResult(T result)
        {
            Result = result;
        }

        public CallbackResult(Exception exception)
        {
            Exception = exception;
        }

        public T Result { get; set; }

        public Exception Exception { get; set; }

        /// <summary>
        /// Needs a non-null Result and no Exception, so a call that succeeded but produced null
        /// counts as not successful.
        /// </summary>
        public bool IsSuccess
        {
            get
            {
                return Result != null && Exception == null;
            }
        }

    }
}
