/*
 * An application exception that also carries an ErrorCode, which AlertUtils can turn into a
 * user-facing title and message. Both constructors set the code, and one of them also wraps an
 * inner exception.
 */
using System;
using Alsator.ClientApps.Core.Model.Enums;

namespace Alsator.ClientApps.Core.Exceptions
{
    public class AlsatorApplicationException : ApplicationException
    {
        public AlsatorApplicationException(string message, ErrorCode errorCode)
            : base(message)
        {
            ErrorCode = errorCode;
        }

        public AlsatorApplicationException(string message, System.Exception inner, ErrorCode errorCode)
            : base(message, inner)
        {
            ErrorCode = errorCode;
        }

        public ErrorCode ErrorCode { get; set; }
    }
}
