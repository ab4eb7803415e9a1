/*
 * Holds the movie language name used by MovieBasicInfoViewModel.Language.
 */
namespace Shared.ViewModels
{
    public class MovieLanguageViewModel
    {
        public string Name { get; set; }
    }
}
