/*
 * Positioned reads from a movie file, optionally copied to an output stream.
 */
using System.IO;

namespace Alsator.ClientApps.Core.Interfaces
{
    public interface IMovieFileStream
    {
        long GetLength();
        long Read(long position, byte[] array, long offset, long count, Stream outputStream = null);
    }
}
