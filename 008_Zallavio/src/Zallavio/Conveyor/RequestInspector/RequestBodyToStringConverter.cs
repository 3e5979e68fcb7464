/*
 * Turns a request body into text for display and turns edited text back into bytes. As a
 * multi-value converter it receives the body bytes and the request/response pair, then decodes the
 * bytes with the request's character encoding. It keeps the pair in a field so ConvertBack can
 * encode the edited text with the same encoding and return the pair as the second value.
 * ConvertBack therefore relies on Convert having run first.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Data;

namespace Zallavio.Conveyor.RequestInspector
{
    //gets the request body as an arry of bytes, and convert it to a string (for viewing)
    // also, applies correct encoding
    public class RequestBodyToStringConverter : IMultiValueConverter
    {
        /// <summary>
        /// Set on each Convert call; ConvertBack reads whichever pair was converted last.
        /// </summary>
        private Client.Core.ReverseProxyService.RequestResponsePair pair;

        /// <summary>
        /// Returns an empty string unless the first value is a byte array. With a request encoding
        /// it returns the decoded text, and with only a content type it returns a notice naming
        /// that type. Any exception is returned as a message string instead of being thrown.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                object value = values[0];
                pair = values[1] as Client.Core.ReverseProxyService.RequestResponsePair;
                byte[] body = value as byte[];
                if (body != null)
                {
                    if (pair.Request != null && pair.Request.Encoding != null)
                    {
                        if (body == null)
                        {
                            return "";
                        }
                        else
                        {
                            return (pair.Request.Encoding == null ? Encoding.UTF8 : pair.Request.Encoding).GetString(body);
                        }
                    }
                    else if (pair.Request != null && pair.Request.ContentType != null)
                    {
                        return "Cannot display mime type: " + pair.Request.ContentType;
                    }
                }
                return "";
            }catch(Exception ex)
            {
                return "Cannot display due to exception in RequestBodyToStringConverter: " + ex.ToString();
            }
        }

        /// <summary>
        /// Reads the whole gzip stream into memory and returns the inflated bytes; input that is
        /// not gzip data makes the stream throw.
        /// </summary>
        public static byte[] DecompressGZIP(byte[] data)
        {
            using (var stream = new MemoryStream(data))
            {
                using (GZipStream gzip = new GZipStream(stream, CompressionMode.Decompress))
                {
                    using (MemoryStream memory = new MemoryStream())
                    {
                        gzip.CopyTo(memory);
                        return memory.ToArray();
                    }
                }
            }
        }

        private static byte[] DecompressDeflate(byte[] input)
        {
            using (var source = new MemoryStream(input))
            {
                using (var decompress = new DeflateStream(source, CompressionMode.Decompress))
                {
                    using (MemoryStream memory = new MemoryStream())
                    {
                        decompress.CopyTo(memory);
                        return memory.ToArray();
                    }
                }
            }
        }

        /// <summary>
        /// Returns the text encoded with the pair's request encoding, together with the pair
        /// itself, matching the two bound values. It returns null when the value is not a string,
        /// the first target is not a byte array or no encoding is known. An exception is only
        /// recorded as an analytics hit, and null is returned.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
        {
            try
            {
                var text = value as string;
                if (text != null &&
                    targetType[0] == typeof(byte[])
                    && pair.Request != null
                    && pair.Request.Encoding != null)
                {
                    return new object[]{ pair.Request.Encoding.GetBytes(text), pair };
                }
            }catch(Exception)
            {
                Analytics.Analytics.Singleton.RegisterHit("Exception", "RequestInspector_RequestBodyToStringConverter_ConvertBack");
            }
            return null;
        }
    }
}
