/*
 * Resolves app-specific paths for the movie list, images, movies and app data, and reports free
 * space. Logs live in the app data's "logs" folder.
 */
namespace Alsator.ClientApps.Core.Interfaces
{
    public interface ILocalFilePathProvider
    {
        string TrimAppSpecificAbsolutePath(string absolutePath);
        string AppendAppSpecificAbsolutePath(string partialRelativePath);
        string GetMovieListFilePath();
        string GetMovieImageFilePath(string extension);
        string GetMovieSavePath(string extension);
        string GetAppDataFolderPath();
        ulong GetFreeSpaceInBytes();
    }
}
