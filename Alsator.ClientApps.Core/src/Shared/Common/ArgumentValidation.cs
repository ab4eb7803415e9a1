/*
 * Guard helpers that check a method argument and throw a standard exception naming that argument
 * when the check fails. Most of them return the value they were given, so they can be used inline,
 * as in field = CheckForNullReference(x, "x"). Nearly all of them first require a non-null
 * variableName, because it goes into the thrown exception; the TryParseEnum overloads return false
 * instead. The enum parsers share one private routine whose throwOnError flag chooses between
 * throwing and returning false. The email check defers its format rule to
 * EmailAddressHelper.IsEmailValid.
 */
namespace Shared.Common
{
    using System;
    using System.Collections.Generic;
    using Utilities;

    public static class ArgumentValidation
    {
        /// <summary>
        /// Format string with {0} for the argument name and {1} for the rejected value; filled in
        /// by CheckStringIsValidEmail.
        /// </summary>
        public const string StringWasNotValidEmailAddress = @"String argument <{0}> was expected to be a valid email address, but it was not. The value passed was <{1}>.";

        #region General Validation
        /// <summary>
        /// This method checks for a null reference. If variable is null then an ArgumentNullException is thrown.
        /// </summary>
        /// <returns>The value of the variable passed in.</returns>
        public static T CheckForNullReference<T>(T variable, string variableName)
        {
            if (variableName == null)
            {
                throw new ArgumentNullException("variableName");
            }

            // For a non-nullable value type T this test is never true, so only variableName is
            // really checked; a Nullable<T> with no value does compare equal to null.
            if (variable == null)
            {
                throw new ArgumentNullException(variableName);
            }

            return variable;
        }


        /// <summary>
        /// Casts an object to a given reference type. But also checks for a null value.
        /// </summary>
        public static T CheckForNullAndCast<T>(object variable, string variableName)
            where T : class
        {
            if (variableName == null)
            {
                throw new ArgumentNullException("variableName");
            }

            if (variable == null)
            {
                throw new ArgumentNullException(variableName);
            }
            else
            {
                // The as operator yields null instead of throwing for an incompatible type, which
                // routes that case to the InvalidCastException below; a derived type passes and
                // the same reference comes back.
                T value = variable as T;
                if (value == null)
                {
                    string msg = string.Format("Variable <{0}> of type <{1}> could not be cast to type <{2}>",
                        variableName, variable.GetType().FullName, typeof(T).FullName);
                    throw new InvalidCastException(msg);
                }
                else
                {
                    return value;
                }
            }
        }


        /// <summary>
        /// Casts an object to a given reference type. If data is null, returns default(T).
        /// </summary>
        public static T CheckCast<T>(object variable, string variableName)
            where T : class
        {
            if (variableName == null)
            {
                throw new ArgumentNullException("variableName");
            }


            // Unlike CheckForNullAndCast, a null input is accepted and returned as null; only a
            // non-null value of the wrong type throws.
            if (variable == null)
            {
                return default(T);
            }
            else
            {
                T value = variable as T;
                if (value == null)
                {
                    string msg = string.Format("Variable <{0}> of type <{1}> could not be cast to type <{2}>",
                        variableName, variable.GetType().FullName, typeof(T).FullName);
                    throw new InvalidCastException(msg);
                }
                else
                {
                    return value;
                }
            }
        }


        /// <summary>
        /// Cast to value type. If variable is null, throws ArgumentNullException. If variable is not exact type of T, throws InvalidCastException
        /// </summary>
        public static T CheckValCast<T>(object variable, string variableName)
            where T : struct
        {
            if (variableName == null)
            {
                throw new ArgumentNullException("variableName");
            }

            if (variable == null)
            {
                throw new ArgumentNullException(variableName);
            }
            else if (variable is T)
            {
                // The is test on a boxed value needs the exact type, so a boxed int 5 passed to
                // CheckValCast<long> goes to the InvalidCastException branch instead of widening.
                return (T)variable;
            }
            else
            {
                string msg = string.Format("Variable <{0}> of type <{1}> could not be cast to type <{2}>",
                    variableName, variable.GetType().FullName, typeof(T).FullName);
                throw new InvalidCastException(msg);
            }
        }


        /// <summary>
        /// Checks that a variable derives from T.
        /// </summary>
        public static void CheckExpectedType<T>(object variable, string variableName)
            where T : class
        {
            if (variableName == null)
            {
                throw new ArgumentNullException("variableName");
            }

            if (variable == null)
            {
                throw new ArgumentNullException(variableName);
            }
            else
            {
                Type desired = typeof(T);
                Type present = variable.GetType();
                // IsAssignableFrom accepts T itself, subclasses and, when T is an interface, any
                // implementing type; a mismatch raises ArgumentException, not
                // InvalidCastException.
                if (!desired.IsAssignableFrom(present))
                {
                    string msg = string.Format("Variable <{0}> of type is <{1}> not assignable to type <{2}>",
                        variableName, variable.GetType().FullName, desired.FullName);
                    throw new ArgumentException(msg, "type");
                }
            }
        }


        /// <summary>
        /// Checks that a variable equals a specific value. 
        /// </summary>
        public static void CheckExpectedValue(
            object variable,
            object expectedValue,
            string variableName)
        {
            if (variableName == null)
            {
                throw new ArgumentNullException("variableName");
            }

            if (variable == null)
            {
                // A null actual matches only a null expected value; against anything else it
                // throws.
                if (expectedValue != null)
                {
                    string msg = string.Format("Expected value <{0}>, actual <{1}>",
                        expectedValue,
                        variable);
                    throw new ArgumentException(msg, variableName);
                }
            }
            else
            {
                // Uses the actual value's Equals, so boxed types must match: an int 1 checked
                // against an expected long 1L throws.
                if (!variable.Equals(expectedValue))
                {
                    string msg = string.Format("Expected value <{0}>, actual <{1}>",
                        expectedValue,
                        variable);
                    throw new ArgumentException(msg, variableName);
                }
            }
        }



        /// <summary>
        /// Checks if the given value is defined in the enumeration.
        /// </summary>
        public static T CastToEnum<T>(object variable, string variableName)
            where T : struct
        {
            if (variableName == null)
            {
                throw new ArgumentNullException("variableName");
            }


            Type type = typeof(T);
            // IsDefined checks the declared members only, so a flag combination such as 3, for
            // members 1 and 2, is rejected.
            if (!Enum.IsDefined(type, variable))
            {
                string msg = string.Format("Enumeration <{0}> is not defined for variable <{1}> = <{2}>", type.FullName, variableName, variable);
                throw new ArgumentException(msg);
            }

            return (T)variable;
        }

        public static T ParseEnum<T>(string variable, string variableName)
            where T : struct
        {
            T result;
            // Case-insensitive by default; the next overload lets the caller choose.
            ParseEnumPrivate<T>(variable, variableName, out result, true, true);
            return result;
        }

        public static T ParseEnum<T>(string variable, string variableName,
             bool ignoreCase)
            where T : struct
        {
            T result;
            ParseEnumPrivate<T>(variable, variableName, out result, ignoreCase, true);
            return result;
        }

        public static bool TryParseEnum<T>(string variable, string variableName,
             out T result)
            where T : struct
        {
            // Returns false instead of throwing for a null name, a null value or unparseable text;
            // result is default(T) in each of those cases.
            return ParseEnumPrivate<T>(variable, variableName, out result, true, false);
        }

        public static bool TryParseEnum<T>(string variable, string variableName,
            out T result,
             bool ignoreCase)
            where T : struct
        {
            return ParseEnumPrivate<T>(variable, variableName, out result, ignoreCase, false);
        }
        #endregion


        #region Numbers and Units of Measure
        /// <summary>
        /// Checks that value is not negative.
        /// </summary>
        /// <returns>The value passed in.</returns>
        public static int CheckNotNegative(int value, string variableName)
        {
            ArgumentValidation.CheckForNullReference(variableName, "variableName");
            // Zero passes; only values below zero are rejected.
            if (value < 0)
            {
                throw new ArgumentOutOfRangeException(variableName, value, "Expected non-negative value");
            }

            return value;
        }


        public static decimal CheckPercent(decimal value, string variableName)
        {
            ArgumentValidation.CheckForNullReference(variableName, "variableName");
            // The range is a fraction with both ends inclusive, so 0.5 passes while 50 throws.
            if (value < 0M || value > 1M)
            {
                throw new ArgumentOutOfRangeException(variableName, value, "Expected a percentage value 0 and 1 (inclusive), for example, 0.5");
            }
            return value;
        }

        public static int CheckPositive(int value, string variableName)
        {
            ArgumentValidation.CheckForNullReference(variableName, "variableName");
            // Zero fails here, unlike in CheckNotNegative; the double and decimal overloads follow
            // the same rule.
            if (value <= 0)
            {
                throw new ArgumentOutOfRangeException(variableName, value, "Expected positive value");
            }
            return value;
        }

        public static double CheckPositive(double value, string variableName)
        {
            ArgumentValidation.CheckForNullReference(variableName, "variableName");
            if (value <= 0.0)
            {
                throw new ArgumentOutOfRangeException(variableName, value, "Expected positive value");
            }
            return value;
        }

        public static decimal CheckPositive(decimal value, string variableName)
        {
            ArgumentValidation.CheckForNullReference(variableName, "variableName");
            if (value <= 0.0m)
            {
                throw new ArgumentOutOfRangeException(variableName, value, "Expected positive value");
            }
            return value;
        }

        #endregion


        #region List Validation

        /// <summary>
        /// Checks that a list is not null AND has at least one item. 
        /// Returns the same object passed in if successful.
        /// </summary>
        /// <returns>The variable passed in, if all checks pass.</returns>
        public static IList<T> CheckListHasAtLeastOneItem<T>(IList<T> variable, string variableName)
        {
            if (variableName == null)
            {
                throw new ArgumentNullException("variableName");
            }

            if (variable == null)
            {
                throw new ArgumentNullException(variableName);
            }

            // An empty list throws ArgumentException whose message includes the count; the items
            // themselves are not inspected.
            if (variable.Count <= 0)
            {
                string msg = string.Format("List <{0}> expected at least one item, instead it had <{1}> items",
                    variableName,
                    variable.Count.ToString());
                throw new ArgumentException(msg);
            }

            return variable;
        }


        #endregion


        #region String Validation

        /// <summary>
        /// Checks that variable is not empty, and is not null.
        /// </summary>
        /// <returns>The string passed in</returns>
        public static string CheckStringNotNullOrEmpty(string variable, string variableName)
        {
            if (variableName == null)
            {
                throw new ArgumentNullException("variableName");
            }

            if (variable == null)
            {
                throw new ArgumentNullException(variableName);
            }

            // Only Length is tested, so a string of spaces passes.
            if (variable.Length == 0)
            {
                string msg = string.Format("String argument <{0}> was empty, but was expected to be non-empty",
                    variableName);
                throw new ArgumentException(msg);
            }

            return variable;
        }


        /// <summary>
        /// Checks that variable is not null, and its length is between min and max (inclusive).
        /// </summary>
        /// <returns>The string passed in</returns>
        public static string CheckStringLength(string variable, string variableName, int min, int max)
        {
            if (variableName == null)
            {
                throw new ArgumentNullException("variableName");
            }

            if (variable == null)
            {
                throw new ArgumentNullException(variableName);
            }

            // Checks run in order: name, null value, sanity of the bounds, then the length itself.
            // min may be 0 and max must be at least 1. With min 2 and max 5, "abc" (length 3)
            // passes and "abcdef" (6) throws.
            if (min < 0)
            {
                throw new ArgumentOutOfRangeException("min", min, "Minimum length must be a positive value");
            }

            if (max <= 0)
            {
                throw new ArgumentOutOfRangeException("max", max, "Maximum length must be > 0");
            }

            if (min > max)
            {
                string msg = string.Format("Invalid min and max lengths specified: the min length <{0}> was greater than the max length <{1}>",
                    min,
                    max);
                throw new ArgumentOutOfRangeException(msg);
            }


            if (variable.Length < min || variable.Length > max)
            {
                string msg = string.Format("String argument <{0}> Length was <{1}>, and it was expected to be between <{2}> and <{3}>",
                    variableName,
                    variable.Length,
                    min,
                    max);
                throw new ArgumentException(msg);
            }

            return variable;
        }




        /// <summary>
        /// Checks that variable is not null, and contains letters and digits only.
        /// </summary>
        /// <returns>The string passed in</returns>
        public static string CheckStringAlphaNumeric(string variable, string variableName)
        {
            if (variableName == null)
            {
                throw new ArgumentNullException("variableName");
            }

            if (variable == null)
            {
                throw new ArgumentNullException(variableName);
            }

            // char.IsLetterOrDigit is Unicode-aware, so accented letters and non-Latin digits
            // pass; an empty string passes because the loop never runs.
            foreach (char ch in variable)
            {
                if (!char.IsLetterOrDigit(ch))
                {
                    string msg = string.Format("String argument <{0}> was expected to contain alpha-numeric characters only, but it did not",
                        variableName);
                    throw new ArgumentException(msg);
                }
            }

            return variable;
        }



        /// <summary>
        /// Checks that variable is not empty, is not null, and is a valid email address.
        /// </summary>
        /// <returns>The string passed in</returns>
        public static string CheckStringIsValidEmail(string variable, string variableName)
        {
            if (variableName == null)
            {
                throw new ArgumentNullException(@"variableName");
            }


            if (variable == null)
            {
                throw new ArgumentNullException(variableName);
            }

            // IsEmailValid returns false for an empty string, so empty input is rejected here as
            // an invalid address with the StringWasNotValidEmailAddress message.
            if (!EmailAddressHelper.IsEmailValid(variable))
            {
                string msg = string.Format(StringWasNotValidEmailAddress, variableName, variable);
                throw new ArgumentException(msg);
            }

            return variable;
        }
        #endregion




        #region Private Helper Methods
        private static bool ParseEnumPrivate<T>(string variable, string variableName, out T result, bool ignoreCase, bool throwOnError)
        {
            // Assigned first, so the out value is default(T) on every failure path, including the
            // catch below.
            result = default(T);
            if (variableName == null)
            {
                if (throwOnError)
                {
                    throw new ArgumentNullException("variableName");
                }
                return false;
            }

            if (variable == null)
            {
                if (throwOnError)
                {
                    throw new ArgumentNullException(variableName);
                }
                return false;
            }

            try
            {
                // Enum.Parse also accepts numeric text, so "7" parses even when no member has the
                // value 7; no IsDefined check is made here as it is in CastToEnum.
                result = (T)Enum.Parse(typeof(T), variable, ignoreCase);
            }
            catch
            {
                // Every exception from Parse, including the one raised when T is not an enum,
                // becomes either the ArgumentException below or a false return.
                if (throwOnError)
                {
                    string msg = string.Format("Enumeration <{0}> not defined For <{1}> variable <{2}> = <{3}>",
                        typeof(T).FullName,
                        (ignoreCase ? "case-insensitive" : "case-sensitive"),
                        variableName,
                        variable);
                    throw new ArgumentException(msg);
                }
                else
                {
                    return false;
                }

            }
            return true;
        }

 
        #endregion

    }
}
