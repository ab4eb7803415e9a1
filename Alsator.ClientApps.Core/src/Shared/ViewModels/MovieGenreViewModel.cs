/*
 * Holds one genre name; GetGenreList joins these names.
 */
namespace Shared.ViewModels
{
    public class MovieGenreViewModel
    {
        public string Name { get; set; }
    }
}
