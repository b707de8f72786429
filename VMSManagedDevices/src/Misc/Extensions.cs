using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using System.Xml.Serialization;
using Wcf.MessageContracts.Onvif;
using VMSManagedDevices.Serialization.Data;

namespace VMSManagedDevices.Misc
{
    internal static class Extensions
    {
        /// <summary>
        /// GetOrAdd whose factory runs outside the dictionary: when it throws nothing is stored;
        /// when two callers race both may create, and both get the value stored first.
        /// </summary>
        public static TValue TryGetOrAdd<TKey, TValue>(this ConcurrentDictionary<TKey, TValue> dictionary, TKey key, Func<TKey, TValue> create)
        {
            if (dictionary.TryGetValue(key, out var value))
            {
                return value;
            }

            return dictionary.GetOrAdd(key, create(key));
        }

        /// <summary>
        /// The item at index, or default when the list is null or the index is outside it.
        /// </summary>
        public static T GetValueOrDefaultByIndex<T>(this IList<T> list, int index)
        {
            if (list == null || index < 0 || index >= list.Count)
            {
                return default(T);
            }

            return list[index];
        }

        public static float? ParseAsFloat(this string text)
        {
            return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var value) ? value : (float?)null;
        }

        public static int? ParseAsInt(this string text)
        {
            return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var value) ? value : (int?)null;
        }

        /// <summary>
        /// Reads an element of an xs:any slot as T, the element's own name taken as the root.
        /// </summary>
        public static T Deserialize<T>(this XmlElement element, string ns)
        {
            var serializer = new XmlSerializer(typeof(T), new XmlRootAttribute(element.LocalName) { Namespace = ns });
            using (var reader = new XmlNodeReader(element))
            {
                return (T)serializer.Deserialize(reader);
            }
        }

        /// <summary>
        /// The full speed of a velocity or speed space: the larger bound by magnitude, so a
        /// direction in [-1, 1] times it stays within the range.
        /// </summary>
        public static double GetSpeedFromRange(this FloatRange range)
        {
            return Math.Max(Math.Abs(range.Min), Math.Abs(range.Max));
        }

        public static Range<float> ToRangeF(this FloatRange range)
        {
            return new Range<float> { Min = range.Min, Max = range.Max };
        }

        public static ImagingConfigurationOptions ToImagingOptions(this ImagingOptions20 options)
        {
            return new ImagingConfigurationOptions
            {
                Brightness = options.Brightness?.ToRangeF(),
                ColorSaturation = options.ColorSaturation?.ToRangeF(),
                Contrast = options.Contrast?.ToRangeF(),
                Sharpness = options.Sharpness?.ToRangeF(),
                AutoFocusSupported = options.Focus?.AutoFocusModes != null && Array.IndexOf(options.Focus.AutoFocusModes, AutoFocusMode.AUTO) >= 0
            };
        }

        public static ImagingConfiguration ToImagingSettings(this ImagingSettings20 settings)
        {
            return new ImagingConfiguration
            {
                Brightness = settings.BrightnessSpecified ? settings.Brightness : (float?)null,
                ColorSaturation = settings.ColorSaturationSpecified ? settings.ColorSaturation : (float?)null,
                Contrast = settings.ContrastSpecified ? settings.Contrast : (float?)null,
                Sharpness = settings.SharpnessSpecified ? settings.Sharpness : (float?)null,
                AutoFocus = settings.Focus == null ? (bool?)null : settings.Focus.AutoFocusMode == AutoFocusMode.AUTO
            };
        }

        /// <summary>
        /// Only the values set in the configuration go out; the device keeps the others.
        /// </summary>
        public static ImagingSettings20 ToImagingSettings20(this ImagingConfiguration configuration)
        {
            return new ImagingSettings20
            {
                Brightness = configuration.Brightness ?? 0,
                BrightnessSpecified = configuration.Brightness.HasValue,
                ColorSaturation = configuration.ColorSaturation ?? 0,
                ColorSaturationSpecified = configuration.ColorSaturation.HasValue,
                Contrast = configuration.Contrast ?? 0,
                ContrastSpecified = configuration.Contrast.HasValue,
                Sharpness = configuration.Sharpness ?? 0,
                SharpnessSpecified = configuration.Sharpness.HasValue,
                Focus = configuration.AutoFocus.HasValue
                    ? new FocusConfiguration20 { AutoFocusMode = configuration.AutoFocus.Value ? AutoFocusMode.AUTO : AutoFocusMode.MANUAL }
                    : null
            };
        }
    }

    internal static class XmlUtils
    {
        /// <summary>
        /// The xs:duration text of a time span, e.g. PT1.5S.
        /// </summary>
        public static string GetXmlDuration(TimeSpan timeSpan)
        {
            return XmlConvert.ToString(timeSpan);
        }
    }
}
