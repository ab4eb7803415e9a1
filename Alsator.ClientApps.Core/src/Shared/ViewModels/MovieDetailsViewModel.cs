/*
 * Movie view model extended with cast, director, synopsis, upload date and file size;
 * download-code validation returns it.
 */
namespace Shared.ViewModels
{
    using System;

    public partial class MovieDetailsViewModel : MovieBasicInfoViewModel
    {
        public string Cast { get; set; }
        public string Director { get; set; }
        public string Synopsis { get; set; }
        public DateTime? UploadedOn { get; set; }
        public long FileSizeInBytes { get; set; }
    }
}
