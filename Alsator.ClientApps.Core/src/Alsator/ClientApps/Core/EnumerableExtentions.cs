/*
 * Provides a LINQ-style transpose for sequences of unequal length, used to interleave strings
 * character by character.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Alsator.ClientApps.Core
{
    public static class EnumerableExtentions
    {
        /// <summary>
        /// Rows are not padded: for {"abc","d"} it yields ['a','d'], ['b'], ['c'], then an empty
        /// array that ends the loop. After flattening, that empty row adds nothing.
        /// </summary>
        public static IEnumerable<IEnumerable<T>> TransposeOverhanging<T>(this IEnumerable<IEnumerable<T>> source)
        {
            var enumerators = source.Select<IEnumerable<T>, IEnumerator<T>>(GetEnumerator<T>).ToArray();
            try
            {
                T[] transposition;
                do
                {
                    // MoveNext runs inside Where, so each pass advances every enumerator once and
                    // keeps the elements only from those that still had one.
                    transposition = enumerators.Where(MoveNext<T>).Select<IEnumerator<T>, T>(GetCurrent<T>).ToArray();
                    yield return transposition;
                }
                while (transposition.Any());
            }
            finally
            {
                // Runs even when the caller stops enumerating early, so every source enumerator is
                // disposed.
                Array.ForEach(enumerators, Dispose<T>);
            }
        }

        static IEnumerator<T> GetEnumerator<T>(IEnumerable<T> e)
        {
            return e.GetEnumerator();
        }

        static bool MoveNext<T>(IEnumerator<T> e)
        {
            return e.MoveNext();
        }

        static T GetCurrent<T>(IEnumerator<T> e)
        {
            return e.Current;
        }

        static void Dispose<T>(IEnumerator<T> e)
        {
            e.Dispose();
        }
    }
}
