namespace Alsator.ClientApps.Core.Infrastructure
{
    public class Constants
    {
        /// <summary>
        /// 1,024,000 bytes per encrypted chunk; block indexes in MovieFileStream are byte positions
        /// divided by this.
        /// </summary>
        public static int ChunkSize = 1024 * 1000;
    }
}
