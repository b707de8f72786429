/*
 * Copies an OrtValue tensor into a managed array across OnnxRuntime builds whose public APIs
 * differ, using reflection for the version-dependent calls. GetTensorDataAsArray first asks
 * HasGetTensorDataAsSpanMethod, which probes once and caches the answer in a static flag. If the
 * span method exists, it is bound to a delegate and used. Otherwise, or on any exception,
 * GetTensorDataFallback tries GetTensorBuffer and else throws. Any failure that leaves the
 * fallback arrives as an ApplicationException wrapping the cause.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Reflection;
using Microsoft.ML.OnnxRuntime;

namespace TextModeration.TM
{
    /// <summary>
    /// Compatibility helper for different versions of Microsoft.ML.OnnxRuntime
    /// </summary>
    public class OnnxRuntimeCompatHelper
	{
        /// <summary>
        /// Null means the method has not been probed yet; once the flag is set, nothing changes it
        /// again.
        /// </summary>
        private static bool? _hasGetTensorDataAsSpanMethod = null;
        private static readonly object _lockObject = new object();
        /// <summary>
        /// Matches a parameterless instance method returning ReadOnlySpan&lt;T&gt;; CreateDelegate
        /// with a target closes it over the given OrtValue.
        /// </summary>
        private delegate ReadOnlySpan<T> SpanGetter<T>() where T : struct;

        private static bool HasGetTensorDataAsSpanMethod()
        {
            if (_hasGetTensorDataAsSpanMethod.HasValue)
                return _hasGetTensorDataAsSpanMethod.Value;
            // The lock plus the second check stops two first callers from both probing; the
            // unlocked check above answers every later call without locking.
            lock (_lockObject)
            {
                if (_hasGetTensorDataAsSpanMethod.HasValue)
                    return _hasGetTensorDataAsSpanMethod.Value;
                try
                {
                    Type ortValueType = typeof(OrtValue);
                    // GetMethod throws AmbiguousMatchException if several public overloads share
                    // the name; the catch below then caches false, which sends every call to the
                    // fallback.
                    MethodInfo method = ortValueType.GetMethod(
                        "GetTensorDataAsSpan",
                        BindingFlags.Public | BindingFlags.Instance);
                    _hasGetTensorDataAsSpanMethod = (method != null);
                    Log.DebugLog($"OnnxRuntime version check: GetTensorDataAsSpan available = {_hasGetTensorDataAsSpanMethod}");
                }
                catch (Exception ex)
                {
                    _hasGetTensorDataAsSpanMethod = false;
                    Log.DebugLog($"OnnxRuntime version check failed: {ex.Message}");
                }
                return _hasGetTensorDataAsSpanMethod.Value;
            }
        }

        public static T[] GetTensorDataAsArray<T>(OrtValue ortValue) where T : struct
        {
            try
            {
                if (HasGetTensorDataAsSpanMethod())
                {
                    Log.DebugLog("Using GetTensorDataAsSpan (new API)");
                    // The cached flag only records whether the method exists, so the MethodInfo is
                    // looked up again on each call.
                    MethodInfo spanMethod = typeof(OrtValue).GetMethod(
                        "GetTensorDataAsSpan",
                        BindingFlags.Public | BindingFlags.Instance);
                    if (spanMethod != null)
                    {
                        MethodInfo spanMethodGeneric = spanMethod.MakeGenericMethod(typeof(T));
                        // A ReadOnlySpan<T> can't be returned through Invoke, so the method is bound
                        // to a delegate returning it; ToArray copies the tensor data into a managed
                        // array.
                        var getSpan = (SpanGetter<T>)spanMethodGeneric.CreateDelegate(typeof(SpanGetter<T>), ortValue);
                        return getSpan().ToArray();
                    }
                }
                // Reached when the method is absent.
                Log.DebugLog("Using fallback method (old API)");
                return GetTensorDataFallback<T>(ortValue);
            }
            catch (Exception ex)
            {
                // This catches failures from the span path and also the ApplicationException from
                // the fallback call above; in that case the fallback runs a second time and its
                // exception escapes.
                Log.DebugLog($"GetTensorDataAsArray failed: {ex.Message}, trying fallback");
                return GetTensorDataFallback<T>(ortValue);
            }
        }

        /// <summary>
        /// Fallback method for older OnnxRuntime versions
        /// Tries multiple approaches to extract tensor data
        /// </summary>
        private static T[] GetTensorDataFallback<T>(OrtValue ortValue) where T : struct
        {
            try
            {
                // Method 1: Try using existing GetTensorBuffer if available
                MethodInfo bufferMethod = typeof(OrtValue).GetMethod(
                    "GetTensorBuffer",
                    BindingFlags.Public | BindingFlags.Instance);

                if (bufferMethod != null)
                {
                    Log.DebugLog("Using GetTensorBuffer fallback");
                    MethodInfo genericBufferMethod = bufferMethod.MakeGenericMethod(typeof(T));
                    var buffer = genericBufferMethod.Invoke(ortValue, null);
                    // If the returned buffer is not an IEnumerable<T>, the cast throws and the
                    // catch below wraps the error.
                    return ((System.Collections.Generic.IEnumerable<T>)buffer).ToArray();
                }

                // Method 2: Try direct buffer extraction with TensorTypeAndShapeInfo
                var shapeInfo = ortValue.GetTensorTypeAndShape();
                // The element count is only logged; this path always ends in the
                // NotSupportedException below, which the catch turns into an ApplicationException.
                long elementCount = shapeInfo.ElementCount;

                Log.DebugLog($"Using manual copy fallback for {elementCount} elements");

                // Users should upgrade to ORT v1.18+ for best compatibility
                throw new NotSupportedException("Cannot extract tensor data from this OnnxRuntime version. Please upgrade to v1.18+");
            }
            catch (Exception ex)
            {
                Log.DebugLog($"All fallback methods failed: {ex.Message}");
                throw new ApplicationException(
                    $"Failed to extract tensor data. OnnxRuntime version may be incompatible. Error: {ex.Message}",
                    ex);
            }
        }

        /// <summary>
        /// Get OnnxRuntime assembly version string
        /// </summary>
        public static string GetOnnxRuntimeVersion()
        {
            try
            {
                // Reports the version of the managed assembly that defines OrtValue; a null
                // Version makes ToString throw, which yields "Unknown".
                Assembly ortAssembly = typeof(OrtValue).Assembly;
                Version version = ortAssembly.GetName().Version;
                return version.ToString();
            }
            catch
            {
                return "Unknown";
            }
        }
    }
}
