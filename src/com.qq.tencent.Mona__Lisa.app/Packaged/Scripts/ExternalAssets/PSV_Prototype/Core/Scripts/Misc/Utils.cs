/*
 * Returns one value of enum T, each index equally likely via exclusive Random.Range.
 */
using System;

namespace OBTAVEL_Prototype
{
    public static class Utils
    {
        public static T GetRandomEnum<T>()
        {
            Array values = Enum.GetValues(typeof(T));
            return (T)values.GetValue(UnityEngine.Random.Range(0, values.Length));
        }
    }
}
