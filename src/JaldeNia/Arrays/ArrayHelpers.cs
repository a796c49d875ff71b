using System;

namespace JaldeNia.Arrays
{
    public static class ArrayHelpers
    {
        /// <summary>
        /// Returns the values of a single row of a two-dimensional array.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="arr">This array, must not be null.</param>
        /// <param name="rowIndex">First index of the array.</param>
        public static T[] GetRowValues<T>(this T[,] arr, int rowIndex)
        {
            // Bounds are taken from dimension 1, the columns, so non-zero-based arrays such as
            // 1-based ones work. rowIndex must be within the array's own row bounds.
            int minInd = arr.GetLowerBound(1), maxInd = arr.GetUpperBound(1);
            
            T[] ret = new T[maxInd - minInd + 1];
            for (int i = minInd; i <= maxInd; i++)
            {
                ret[i - minInd] = arr[rowIndex, i];
            }

            return ret;
        }

        /// <summary>
        /// Converts a two-dimensional array with arbitrary lower bounds into a zero based array.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="sourceArray">Source array.</param>
        /// <returns>Zero-based array.</returns>
        public static T[,] ConvertToBase0<T>(this T[,] sourceArray)
        {
            if (sourceArray == null)
                throw new ArgumentNullException(nameof(sourceArray));

            int rowLBound = sourceArray.GetLowerBound(0);
            int colLBound = sourceArray.GetLowerBound(1);
            // An array that is already zero-based is returned as it is, with no copy made. Callers
            // that change the result will change the source.
            if (rowLBound == 0 && colLBound == 0) return sourceArray;

            int rowUBound = sourceArray.GetLength(0);
            int colUBound = sourceArray.GetLength(1);

            var ret = new T[rowUBound, colUBound];

            for (int i = 0; i < rowUBound; i++)
            {
                for (int j = 0; j < colUBound; j++)
                {
                    // The offsets move the lower bounds to zero. For example, a 1-based 3x2 array
                    // maps its element [1,1] to [0,0] and [3,2] to [2,1].
                    ret[i, j] = sourceArray[(rowLBound + i), (colLBound + j)];
                }
            }

            return ret;
        }
    }
}
