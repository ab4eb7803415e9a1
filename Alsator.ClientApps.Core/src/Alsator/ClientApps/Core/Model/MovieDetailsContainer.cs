using Shared.ViewModels;

namespace Alsator.ClientApps.Core.Model
{
    /// <summary>
    /// A validated movie with the poster already saved on the device.
    /// </summary>
    public class MovieDetailsContainer
    {
        public MovieDetailsViewModel MovieDetails { get; set; }
        public string InProgressImagePath { get; set; }
    }
}
