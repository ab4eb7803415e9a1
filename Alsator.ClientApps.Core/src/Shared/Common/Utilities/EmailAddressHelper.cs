namespace Shared.Common.Utilities
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net.Mail;
    using System.Text.RegularExpressions;
    using ViewModels.Logging;

    /// <summary>
    /// Splits, cleans and validates e-mail addresses with a single regex.
    /// </summary>
    public class EmailAddressHelper
    {
        /// <summary>
        /// Gets a regular expression to check a valid email address.
        /// </summary>
        public const string EmailVerificationRegEx = @"^(([^<>()[\]\\.,;:\s@\""]+(\.[^<>()[\]\\.,;:\s@\""]+)*)|(\"".+\""))@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\])|(([a-zA-Z\-0-9]+\.)+[a-zA-Z]{2,}))$";

        public static void ParseEmailAddresses(string listOfEmailAddresses,
                                               out List<MailAddress> validEmails,
                                               out List<string> invalidEmails)
        {
            validEmails = new List<MailAddress>();
            invalidEmails = new List<string>();
            // Only spaces are trimmed here; tabs and newlines are handled per entry by Clean.
            string listOfEmailAddressesTrimmed = listOfEmailAddresses.Trim(' ');

            string[] customerEmailAddressList = listOfEmailAddressesTrimmed.Split(new[] { "," , ";" , "\n"}, StringSplitOptions.RemoveEmptyEntries);

            foreach (var customerEmailAddress in customerEmailAddressList)
            {
                var cleanedAddress = Clean(customerEmailAddress);
                try
                {
                    // Entries that become empty after cleaning are skipped and appear in neither
                    // list.
                    if (!string.IsNullOrEmpty(cleanedAddress))
                    {
                        var mailAddress = new MailAddress(cleanedAddress);
                        if (IsEmailValid(mailAddress.Address))
                        {
                            validEmails.Add(mailAddress);
                        }
                        else
                        {
                            invalidEmails.Add(cleanedAddress);
                        }
                    }
                }
                catch (FormatException)
                {
                    invalidEmails.Add(cleanedAddress);
                } 
                catch (Exception)
                {
                }

            }
        }

        /// <summary>
        /// Checks whether a string is a valid email address, according to the regular express <see cref="EmailAddressHelper.EmailVerificationRegEx"/>.
        /// </summary>
        public static bool IsEmailValid(string inputEmail)
        {
            if (string.IsNullOrEmpty(inputEmail))
            {
                return false;
            }

            Regex regEx = new Regex(EmailVerificationRegEx);
            if (regEx.IsMatch(inputEmail))
            {
                return true;
            }
            else
            {
                return false;
            }
        }


        /// <summary>
        /// Validates that a value is a valid e-mail address and returns the first part (up to and not including the '@'). 
        /// If  the value is not valid an ArgumentException is thrown.
        /// </summary>
        public static string GetFirstPortionOfEmailAddress(string email)
        {
            //Is not null, not empty, and is valid email address?
            ArgumentValidation.CheckStringIsValidEmail(email, "email");
            // This cannot return -1 here, because the validation above guarantees an '@' is
            // present.
            return email.Substring(0, email.IndexOf('@'));
        }



        /// <summary>
        /// Checks that a value contains an '@' and returns the first part (up to and not including the '@'). 
        /// Does not throw an exception if the value does not contain an '@', but returns false.
        /// </summary>
        /// <returns>False, if email address did not contain an '@'. True, otherwise.</returns>
        public static bool TryGetFirstPortionOfEmailAddress(string email, out string firstPortionOfEmail)
        {
            firstPortionOfEmail = null;
            if (!string.IsNullOrEmpty(email) && (email.Contains("@")))
            {
                // Takes the text before the first '@'; "@x" gives an empty string and returns
                // true.
                firstPortionOfEmail = email.Substring(0, email.IndexOf("@"));
                return true;
            }
            else
            {
                return false;
            }
        }

        
        /// <summary>
        /// Cleans the input.
        /// </summary>
        /// <param name="input">The input.</param>
        private static string Clean(string input)
        {
            const string openBraceReplacement = @"<";
            const string closeBraceReplacement = @">";

            string result = Regex.Replace(input, @"\(", openBraceReplacement);
            result = Regex.Replace(result, @"\)", closeBraceReplacement);
            result = result.Trim('\t', '\n', ' ', '\r');

            return result;
        }

    }
}
