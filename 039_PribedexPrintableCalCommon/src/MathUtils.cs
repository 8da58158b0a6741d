/*
 * Returns the smallest or largest of any number of values passed as arguments or as an array.
 */
using System.Windows;

namespace Pribedex.PrintableCal.Common
{
    public static class MathUtils
    {
        /// <summary>
        /// With no values, the starting sentinel is returned: int.MaxValue here, and int.MinValue
        /// or float.MinValue from the MaxValue overloads.
        /// </summary>
        public static int MinValue(params int[] values)
        {
            int retVal = int.MaxValue;
            foreach (int val in values)
            {
                if (val < retVal)
                {
                    retVal = val;
                }
            }
            return retVal;
        }

        public static int MaxValue(params int[] values)
        {
            int retVal = int.MinValue;
            foreach (int val in values)
            {
                if (val > retVal)
                {
                    retVal = val;
                }
            }
            return retVal;
        }

        /// <summary>
        /// NaN never compares greater, so it is skipped. Input made only of NaN or negative
        /// infinity yields float.MinValue.
        /// </summary>
        public static float MaxValue(params float[] values)
        {
            float retVal = float.MinValue;
            foreach (float val in values)
            {
                if (val > retVal)
                {
                    retVal = val;
                }
            }
            return retVal;
        }
    }
}
