// Stand-in for ExifLib's ExifReader.ReadJpeg and JpegInfo (the enums, JpegId and ExifIO are in
// src/ExifLib). ReadJpeg walks the JPEG's markers to the EXIF (APP1) segment and reads the
// Orientation tag from the TIFF header's first IFD.
namespace ExifLib
{
    public class JpegInfo
    {
        /// <summary>The EXIF Orientation tag; Undefined when the file has none.</summary>
        public ExifOrientation Orientation = ExifOrientation.Undefined;
    }

    public static class ExifReader
    {
        public static JpegInfo ReadJpeg(byte[] FileContents, string FileName)
        {
            JpegInfo info = new JpegInfo();
            byte[] d = FileContents;
            if (d == null || d.Length < 4 || d[0] != JpegId.START || d[1] != JpegId.SOI)
                return info;

            int pos = 2;
            while (pos + 3 < d.Length && d[pos] == JpegId.START)
            {
                int marker = d[pos + 1];
                if (marker == JpegId.START) { pos++; continue; }   // fill byte
                if (marker == JpegId.SOS || marker == JpegId.EOI)
                    break;
                int length = (d[pos + 2] << 8) | d[pos + 3];      // counts itself, not the marker
                int start = pos + 4;
                int end = pos + 2 + length;
                if (length < 2 || end > d.Length)
                    break;
                if (marker == JpegId.EXIF && end - start > 6 &&
                    d[start] == 'E' && d[start + 1] == 'x' && d[start + 2] == 'i' && d[start + 3] == 'f' &&
                    d[start + 4] == 0 && d[start + 5] == 0)
                {
                    ReadOrientation(d, start + 6, end, info);
                    break;
                }
                pos = end;
            }
            return info;
        }

        // tiff: where the TIFF header starts; every offset inside counts from there.
        static void ReadOrientation(byte[] d, int tiff, int end, JpegInfo info)
        {
            if (tiff + 8 > end)
                return;
            bool little;
            if (d[tiff] == 'I' && d[tiff + 1] == 'I') little = true;
            else if (d[tiff] == 'M' && d[tiff + 1] == 'M') little = false;
            else return;
            if (ExifIO.ReadUShort(d, tiff + 2, little) != 42)
                return;

            long ifd = tiff + (long)ExifIO.ReadUInt(d, tiff + 4, little);
            if (ifd + 2 > end)
                return;
            int count = ExifIO.ReadUShort(d, (int)ifd, little);
            for (int i = 0; i < count; i++)
            {
                int entry = (int)ifd + 2 + i * 12;
                if (entry + 12 > end)
                    return;
                if (ExifIO.ReadUShort(d, entry, little) == (int)ExifId.Orientation)
                {
                    // A SHORT, stored in the first bytes of the entry's value field.
                    info.Orientation = (ExifOrientation)ExifIO.ReadUShort(d, entry + 8, little);
                    return;
                }
            }
        }
    }
}
