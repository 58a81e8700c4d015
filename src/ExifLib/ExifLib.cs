/*
 * Named constants for reading EXIF metadata from JPEG files. They cover JPEG marker bytes, IFD
 * pointer tags, tag value formats and tag ids. They also give the meanings of orientation, flash,
 * GPS reference and resolution unit values. The types hold only named numbers and have no
 * behaviour.
 */
using System;
using UnityEngine;

namespace ExifLib
{
    public enum ExifOrientation
    {
        TopLeft = 1,
        BottomRight = 3,
        TopRight = 6,
        BottomLeft = 8,
        Undefined = 9
    };

    /// <summary>
    /// Marked as flags, so values combine bitwise: Auto (0x18) is On | Off, and
    /// StrobeReturnLightDetected spans two bits (0x06).
    /// </summary>
    [Flags]
    public enum ExifFlash
    {
        No = 0x00,
        Fired = 0x01,
        StrobeReturnLightDetected = 0x06,
        On = 0x08,
        Off = 0x10,
        Auto = 0x18,
        FlashFunctionPresent = 0x20,
        RedEyeReduction = 0x40
    }

    public enum ExifGpsLatitudeRef
    {
        Unknown,
        North,
        South
    }

    public enum ExifGpsLongitudeRef
    {
        Unknown,
        East,
        West
    }

    public enum ExifUnit
    {
        Undefined = 1,
        Inch = 2,
        Centimeter = 3
    }

    public static class JpegId
    {
        /// <summary>
        /// In a JPEG stream every marker is the 0xFF byte followed by one of the codes below.
        /// </summary>
        public const int START = 0xFF;
        public const int SOI = 0xD8;
        public const int SOS = 0xDA;
        public const int EOI = 0xD9;
        public const int COM = 0xFE;
        public const int JFIF = 0xE0;
        public const int EXIF = 0xE1;
        public const int IPTC = 0xED;
    }

    public enum ExifIFD
    {
        Exif = 0x8769,
        Gps = 0x8825
    };

    public enum ExifTagFormat
    {
        BYTE = 1,
        STRING = 2,
        USHORT = 3,
        ULONG = 4,
        URATIONAL = 5,
        SBYTE = 6,
        UNDEFINED = 7,
        SSHORT = 8,
        SLONG = 9,
        SRATIONAL = 10,
        SINGLE = 11,
        DOUBLE = 12,
        /// <summary>
        /// Equals DOUBLE, the highest code, so it counts the formats numbered 1 to 12.
        /// </summary>
        NUM_FORMATS = 12
    }

    public enum ExifId
    {
        Unknown = -1,
        ImageWidth = 0x100,
        ImageHeight = 0x101,
        Orientation = 0x112,
        XResolution = 0x11A,
        YResolution = 0x11B,
        ResolutionUnit = 0x128,
        DateTime = 0x132,
        Description = 0x010E,
        Make = 0x10F,
        Model = 0x110,
        Software = 0x131,
        Artist = 0x013B,
        ThumbnailOffset = 0x201,
        ThumbnailLength = 0x202,
        ExposureTime = 0x829A,
        FNumber = 0x829D,
        Copyright = 0x8298,
        FlashUsed = 0x9209,
        UserComment = 0x9286
    };
}
