/*
 * Works out every storage path once in the constructor, under the platform ApplicationData folder,
 * and returns them on request. Movie and image paths are built anew on each call from a GUID plus
 * the caller's extension, so calls do not collide. The trim and append methods return their input
 * unchanged. Free space is read from the drive mounted at /data.
 */
using System;
using System.IO;
using Alsator.ClientApps.Core.Interfaces;

namespace Alsator.ClientApps.Android.Infrastructure
{
    /// <summary>
    /// Lays out ApplicationData/Alsator/Movies/Media with a Cache subfolder for posters and
    /// MovieList.txt, creating any missing parts on construction.
    /// </summary>
    public class LocalFilePathProvider : ILocalFilePathProvider
    {
        #region variables


        private readonly string _appDataFolder, _movieMediaFilesFolder, _movieListFilePath, _movieImageFolder;
        #endregion
        public LocalFilePathProvider()
        {
            var applicationDataPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
           
           _appDataFolder = Path.Combine(applicationDataPath, "Alsator");
            var appDataMoviesFolder = Path.Combine(_appDataFolder, "Movies");
            _movieMediaFilesFolder = Path.Combine(appDataMoviesFolder, "Media");
            _movieListFilePath =Path.Combine(_movieMediaFilesFolder, "MovieList.txt");
            _movieImageFolder = Path.Combine(_movieMediaFilesFolder, "Cache");
            // CreateDirectory also makes any missing parents, so this one call creates Alsator,
            // Movies and Media.
            if (!Directory.Exists(_movieMediaFilesFolder))
            {
                Directory.CreateDirectory(_movieMediaFilesFolder);
            }

            if (!Directory.Exists(_movieImageFolder))
            {
                Directory.CreateDirectory(_movieImageFolder);
            }

            if (!File.Exists(_movieListFilePath))
            {
                // Only a missing list file is created, and it starts empty; an existing file keeps
                // its contents.
                File.WriteAllText(_movieListFilePath,"");
            }
        }
        #region FreeSpace

        public ulong GetFreeSpaceInBytes()
        {
            const string root = "/data";
            foreach (var drive in DriveInfo.GetDrives())
            {
                // The drive name must equal /data exactly. With no ready match the method returns
                // 0, the same value as a full disk.
                if (drive.IsReady && drive.Name == root)
                    return (ulong) drive.TotalFreeSpace;
            }
            return 0;
        }

        #endregion

        #region Public
        public string TrimAppSpecificAbsolutePath(string absolutePath)
        {
            return absolutePath;
        }

        public string AppendAppSpecificAbsolutePath(string partialRelativePath)
        {
            return partialRelativePath;
        }

        public String GetMovieListFilePath()
        {
            return _movieListFilePath;
        }
        
        public string GetMovieImageFilePath(string extension)
        {
           // The extension is appended as given, so ".jpg" yields a GUID followed by .jpg, while
           // "jpg" joins with no dot.
           return Path.Combine(_movieImageFolder,Guid.NewGuid() + extension);
        }

        public String GetMovieSavePath(String extension)
        {
            return Path.Combine(_movieMediaFilesFolder, Guid.NewGuid() + extension);
        }
        
        public String GetAppDataFolderPath()
        {
            return _appDataFolder;
        }
        #endregion
    }
}
