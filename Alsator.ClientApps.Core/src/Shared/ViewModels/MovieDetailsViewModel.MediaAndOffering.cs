/*
 * Media and offering part of the partial movie details model: description, poster link, file size,
 * codecs, subtitles, expiry and remaining-time figures, and offering type.
 */
using System;
using System.Collections.Generic;

namespace Shared.ViewModels
{
    public partial class MovieDetailsViewModel
    {
        public string Description { get; set; }
        public string PosterUrl { get; set; }
        /// <summary>
        /// A long, so file sizes beyond int's 2,147,483,647 bytes fit.
        /// </summary>
        public long FileSize { get; set; }
        public string AudioCodec { get; set; }
        public string VideoCodec { get; set; }
        public string VideoCodecProfile { get; set; }
        public IList<string> Subtitles { get; set; }
        public DateTime? PsExpiryDate { get; set; }
        public int? PlaybackInHoursRemaining { get; set; }
        public int? ExpiryInDaysRemaining { get; set; }        
        public OfferingType OfferingType { get; set; }
    }
}
