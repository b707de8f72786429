/*
 * String keys for snapshot sizes, grouped under aspect-ratio comments. Each value is the width
 * digits written directly before the height digits with no separator. For example,
 * ImageSize_1920_1080 is "19201080", and ImageSize_900_1600 is "9001600". Because there is no
 * separator, a value can only be matched as a whole string; it cannot be split back into width and
 * height without knowing the constant. Both a 1088×1920 and a 1080×1920 key exist. Adding a size
 * means adding a constant in the same concatenated form.
 */
using System;

namespace DraroDex.Plugins.Logic.Common.Models.Class.SearchInterest
{
    public class ImageSnapshotSizeConstant
    {
        //16:9
        public const String ImageSize_640_360 = "640360";
        public const String ImageSize_854_480 = "854480";
        public const String ImageSize_1024_576 = "1024576";
        public const String ImageSize_1280_720 = "1280720";
        public const String ImageSize_1366_768 = "1366768";
        public const String ImageSize_1600_900 = "1600900";
        public const String ImageSize_1920_1080 = "19201080";
        public const String ImageSize_2560_1440 = "25601440";
        public const String ImageSize_3840_2160 = "38402160";
        public const String ImageSize_7600_4320 = "76004320";
        public const String ImageSize_4320_7600 = "43207600";
        //9:16
        public const String ImageSize_2160_3840 = "21603840";
        public const String ImageSize_1440_2560 = "14402560";
        public const String ImageSize_1088_1920 = "10881920";
        public const String ImageSize_1080_1920 = "10801920";
        public const String ImageSize_900_1600 = "9001600";
        public const String ImageSize_768_1366 = "7681366";
        public const String ImageSize_720_1280 = "7201280";
        public const String ImageSize_576_1024 = "5761024";
        public const String ImageSize_480_854 = "480854";
        public const String ImageSize_360_640 = "360640";
        //4:3
        public const String ImageSize_640_480 = "640480";
        public const String ImageSize_800_600 = "800600";
        public const String ImageSize_1024_768 = "1024768";
        public const String ImageSize_1152_864 = "1152864";
        public const String ImageSize_1280_960 = "1280960";
        public const String ImageSize_1400_1050 = "14001050";
        public const String ImageSize_1600_1200 = "16001200";
        public const String ImageSize_2048_1536 = "20481536";

        public ImageSnapshotSizeConstant()
        {

        }
    }
}
