/*
 * Describes one way a movie can be obtained (free, rental or purchase) and turns it into display
 * values: a price string, a numeric price, a period label and an action word. Each derived
 * property switches on Type and throws ArgumentOutOfRangeException for Undefined or for any value
 * outside the handled members.
 */
using System;
using System.Globalization;
using System.Text;

namespace Shared.ViewModels
{
    public class MovieOfferingViewModel
    {
        #region Public Variables
        public string Key { get; set; }
        public OfferingType Type { get; set; }
        /// <summary>
        /// Read only by Period, for Free and Rental offerings.
        /// </summary>
        public int RentalPeriodInSecs { get; set; }
        /// <summary>
        /// The getters read only the cost that matches Type; the other cost is ignored.
        /// </summary>
        public decimal RentalCost { get; set; }
        public decimal PurchaseCost { get; set; }
        #endregion

        #region Public Properties
        public string Cost 
        { 
            get
            {
                switch (Type)
                {
                    case OfferingType.Undefined:
                        throw new ArgumentOutOfRangeException("Type");
                    case OfferingType.Free:
                        return "0";
                    case OfferingType.Rental:
                        // The format "#,0" with the invariant culture groups thousands and rounds
                        // away the decimals, so 1234.56 becomes "1,235".
                        return RentalCost.ToString("#,0", CultureInfo.InvariantCulture);
                    case OfferingType.Purchase:
                        return PurchaseCost.ToString("#,0", CultureInfo.InvariantCulture);
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }
        /// <summary>
        /// Returns the matching decimal price unrounded: a rental cost of 1234.56 gives 1234.56
        /// here but "1,235" from Cost.
        /// </summary>
        public decimal CostInInt 
        { 
            get
            {
                switch (Type)
                {
                    case OfferingType.Undefined:
                        throw new ArgumentOutOfRangeException("Type");
                    case OfferingType.Free:
                        return 0;
                    case OfferingType.Rental:
                        return RentalCost;
                    case OfferingType.Purchase:
                        return PurchaseCost;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }
        public string Period 
        {
            get
            {
                switch (Type)
                {
                    case OfferingType.Undefined:
                        throw new ArgumentOutOfRangeException("Type");
                    // Free falls through to Rental, so a free offering also shows the rental
                    // period.
                    case OfferingType.Free:
                    case OfferingType.Rental:
                        return GetPrettyRentalTime();
                    case OfferingType.Purchase:
                        return "No Limit";
                    default:
                        throw new ArgumentOutOfRangeException();
                }

            }
        }
        /// <summary>
        /// Action word for the offering type, for example "rent" for Rental.
        /// </summary>
        public string Name
        {
            get
            {
                switch (Type)
                {
                    case OfferingType.Undefined:
                        throw new ArgumentOutOfRangeException("Type");
                    case OfferingType.Free:
                        return "download";
                    case OfferingType.Rental:
                        return "rent";
                    case OfferingType.Purchase:
                        return "purchase";
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }
        #endregion

        #region Private Methods
        private string GetPrettyRentalTime()
        {
            StringBuilder time = new StringBuilder(string.Empty);
            // Same arithmetic as GetPrettyMovieTime, with no unit larger than hours: 86400 s gives
            // "24 hrs ", and a period of 0 gives an empty string.
            long seconds = RentalPeriodInSecs;
            var hh = seconds / 3600;
            time.Append(hh > 0 ? hh + " hrs " : string.Empty);
            seconds = seconds - (hh * 3600);
            var mm = seconds / 60;
            time.Append(mm > 0 ? mm + " mins" : string.Empty);
            return time.ToString();
        }
        #endregion
        
    }


}
