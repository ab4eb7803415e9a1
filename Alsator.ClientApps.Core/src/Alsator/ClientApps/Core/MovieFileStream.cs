/*
 * Serves byte ranges of an encrypted movie file as plaintext. The constructor opens the file for
 * reading and gets a decryption provider from the security controller, keyed by the movie key.
 * Read maps the requested range onto Constants.ChunkSize chunks and seeks to the first chunk. For
 * each chunk it reads it, decrypts it only when it is neither among the first ten nor in the
 * trailing end range, and trims it to the requested bytes. It then copies those bytes into the
 * array, the stream, or both. Dispose closes the file.
 */
using Alsator.ClientApps.Core.Infrastructure;
using Alsator.ClientApps.Core.Interfaces;
using Alsator.ClientApps.Core.Model;
using System;
using System.IO;

namespace Alsator.ClientApps.Core
{
    public class MovieFileStream : IMovieFileStream, IDisposable
    {
        readonly IMediaFileEncryptionProvider _decryter;
        readonly FileStream _fileStream;

        public MovieFileStream(MovieToBePlayed movie)
        {
            _fileStream = new FileInfo(movie.FilePath).OpenRead();
            _decryter = ContainerManager.Container.Resolve<ISecurityController>().GetDslEncryptionProvider(movie.MovieKey);
        }

        public long GetLength()
        {
            return _fileStream.Length;
        }

        /// <summary>
        /// Reads the specified byte array.
        /// </summary>
        /// <param name="position">The position.</param>
        /// <param name="array">The array.</param>
        /// <param name="offset">Where to start in the array.</param>
        /// <param name="count">How many bytes to read.</param>
        /// <param name="outputStream">The outout stream to write to (when array is null).</param>
        public long Read(long position, byte[] array, long offset, long count, Stream outputStream = null)
        {
            var startPosition = position;
            // The end is inclusive and is clamped to the last byte of the file, so ranges past the
            // end shrink instead of failing.
            var endPosition = startPosition + count - 1;

            if (endPosition > GetLength() - 1)
            {
                endPosition = GetLength() - 1;
            }

            var encryptedDataBlock = new byte[Constants.ChunkSize];
            // Example: position 1,500,000 and count 1,000,000 give end 2,499,999, start block 1,
            // end block 2, and the file read begins at 1,024,000.
            var startBlockIndex = (int)(startPosition / Constants.ChunkSize);
            var endBlockIndex = (int)(endPosition / Constants.ChunkSize);
            var currentBlockIndex = startBlockIndex;

            // The long cast keeps index times chunk size from overflowing int on large files.
            var startPositionInFile = (long)startBlockIndex * Constants.ChunkSize;
            var howManyBytesLeftToRead = endPosition - startPosition + 1;

            _fileStream.Seek(startPositionInFile, SeekOrigin.Begin);
            while (howManyBytesLeftToRead > 0)
            {
                var howManyBytesRead = _fileStream.Read(encryptedDataBlock, 0, Constants.ChunkSize);

                // Encrypted File will have chunks of Constants.ChunkSize bytes. In the client side,
                // the buffers may not align with those block boundaries. After
                // decryption it is expected to return those blocks so that the
                // streamimg ui can handle it.
                if (howManyBytesRead < Constants.ChunkSize)
                {
                    // A short read (the file's last chunk) is copied into an exactly sized buffer,
                    // so the block's length matches the real data.
                    var tmp = new byte[howManyBytesRead];
                    Buffer.BlockCopy(encryptedDataBlock, 0, tmp, 0, howManyBytesRead);
                    encryptedDataBlock = tmp;
                }

                // decrypt only chunks in the middle
                byte[] decryptedDataBlock;
                // Blocks that IsStartBlock or IsEndBlock flag are passed through as stored; only
                // the blocks between them go through the decrypter.
                if (!IsStartBlock(currentBlockIndex, GetLength()) && !IsEndBlock(currentBlockIndex, GetLength()))
                {
                    decryptedDataBlock = _decryter.Decrypt(encryptedDataBlock, currentBlockIndex);
                }
                else
                {
                    decryptedDataBlock = encryptedDataBlock;
                }

                // For the beginning block and ending block, offset and
                // data length need to be adjusted.
                var dataBlockStartPosition = 0;
                var dataBlockLength = 0;
                if (currentBlockIndex == startBlockIndex)
                {
                    // first block
                    dataBlockStartPosition = (int)(startPosition % Constants.ChunkSize);
                    // In the example, 1,500,000 % 1,024,000 = 476,000, so 1,024,000 - 476,000 =
                    // 548,000 bytes are taken, capped at the bytes still wanted.
                    dataBlockLength = howManyBytesRead - dataBlockStartPosition;

                    if (dataBlockLength > howManyBytesLeftToRead)
                    {
                        dataBlockLength = (int)howManyBytesLeftToRead;
                    }
                }
                else if (currentBlockIndex < endBlockIndex)
                {
                    // middle block
                    dataBlockStartPosition = 0;
                    // A middle block contributes everything read for it.
                    dataBlockLength = howManyBytesRead;
                }
                else if (currentBlockIndex == endBlockIndex)
                {
                    // last block
                    dataBlockStartPosition = 0;
                    // In the example, 1,000,000 - 548,000 = 452,000 bytes come from the start of
                    // block 2.
                    dataBlockLength = (int)howManyBytesLeftToRead;
                }

                if (array != null)
                {
                    // offset advances by each block's length, so consecutive blocks land back to
                    // back in the array.
                    Buffer.BlockCopy(decryptedDataBlock, dataBlockStartPosition, array, (int)offset, dataBlockLength);
                }

                if (outputStream != null)
                {
                    try
                    {
                        outputStream.Write(decryptedDataBlock, dataBlockStartPosition, dataBlockLength);
                        outputStream.Flush();
                    }
                    catch (Exception)
                    {
                        // A failed write or flush stops the loop without rethrowing; the return
                        // value still reports the full clamped range.
                        break;
                    }
                }

                howManyBytesLeftToRead -= dataBlockLength;
                offset += dataBlockLength;
                currentBlockIndex++;
            }

            // Returns the clamped range length, not a count of bytes actually delivered.
            return endPosition - startPosition + 1;
        }

        /// <summary>
        /// Errors on close are ignored, so disposal does not throw.
        /// </summary>
        public void Dispose()
        {
            if (_fileStream != null)
            {
                try
                {
                    _fileStream.Close();
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// Chunks 0 through 9 count as start blocks whatever the file size.
        /// </summary>
        public static bool IsStartBlock(int blockIndex, long totalSize)
        {
            return blockIndex < 10;
        }

        public static bool IsEndBlock(int blockIndex, long totalSize)
        {
            var totalNumberOfChunks = (int)(totalSize / Constants.ChunkSize);
            // Example: a 20,480,000-byte file has 20 whole chunks, so indexes from 11 up are end
            // blocks and only index 10 is decrypted.
            return blockIndex > totalNumberOfChunks - 10;
        }
    }

}
