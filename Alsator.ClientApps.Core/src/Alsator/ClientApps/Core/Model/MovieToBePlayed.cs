/*
 * HttpServer serves this movie only when the key query parameter equals Id.
 */
namespace Alsator.ClientApps.Core.Model
{
    public class MovieToBePlayed
    {
        public string Id { get; set; }
        public string MovieKey { get; set; }
        public string FilePath { get; set; }
    }
}
