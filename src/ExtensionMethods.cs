// ReSharper disable RedundantUsingDirective
using UnityEngine;
// ReSharper restore RedundantUsingDirective

/// <summary>
/// Contains reusable methods that extend to base Unity classes.
/// Extension methods are documented with <seealso href="https://msdn.microsoft.com/en-us/library/bb383977.aspx">their documentation</seealso>.
/// </summary>
public static class ExtensionMethods {

    /// <summary>
    /// Maps a value from a given range into the provided range.
    /// </summary>
    /// <param name="fromSource">Min source of given range.</param>
    /// <param name="toSource">Max source of given range.</param>
    /// <param name="fromTarget">Min target of map range.</param>
    /// <param name="toTarget">Max target of map range.</param>
    /// <returns>The value mapped into the target range.</returns>
    public static float Map (this float value, float fromSource, float toSource, float fromTarget, float toTarget)
    {
        // Linear remap with no clamping, so values outside the source range land outside the
        // target range. Example: 5 mapped from 0..10 to 100..200 gives 150. Equal source bounds
        // divide by zero.
        return (value - fromSource) / (toSource - fromSource) * (toTarget - fromTarget) + fromTarget;
    }
    
}
