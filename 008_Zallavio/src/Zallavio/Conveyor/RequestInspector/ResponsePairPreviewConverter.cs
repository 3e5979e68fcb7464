/*
 * Produces preview text for a captured request or response, chosen by the converter parameter. For
 * the response it checks the content type against a list of text-like MIME prefixes, undoes gzip
 * or deflate content encoding, then decodes with the response's character encoding or UTF-8. For
 * the request it decodes the stored body as it is. Types that are not text-based yield a notice
 * naming the type, and any exception becomes a message string.
 */
using Zallavio.Conveyor.Client.Core.ReverseProxyService;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;

namespace Zallavio.Conveyor.RequestInspector
{
    public class ResponsePairPreviewConverter : IValueConverter
    {
        /// <summary>
        /// These are prefixes, not full types: StartsWith lets "text/" cover every text subtype and
        /// lets values with parameters, such as "application/json; charset=utf-8", match.
        /// </summary>
        private string[] displayableMimes = new string[] {
            "text/",
            "application/xml",
            "application/problem+json",
            "application/x-csh",
            "application/javascript",
            "application/json",
            "application/ld+json",
            "application/xhtml+xml"
        };

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (value is Client.Core.ReverseProxyService.RequestResponsePair pair)
                {
                    // Only the exact string "response" selects the response body; any other
                    // parameter shows the request.
                    if (parameter.ToString() == "response")
                    {
                        byte[] body = pair.ResponseBody;
                        if (pair.Response != null && pair.Response.ContentType != null && IsMimeTextBased(pair.Response.ContentType))
                        {
                            if (body == null)
                            {
                                return "";
                            }
                            else
                            {
                                // Content-Encoding is compared lower-cased, so "GZIP" and "x-gzip"
                                // both take the gzip path. Any other encoding, or none, decodes
                                // the bytes as they were captured.
                                if (pair.Response.ContentEncoding != null &&
                                    (pair.Response.ContentEncoding.ToLower() == "gzip" || pair.Response.ContentEncoding.ToLower() == "x-gzip"))
                                {
                                    body = DecompressGZIP(body);
                                    // UTF-8 is used when the response names no character encoding.
                                    return (pair.Response.Encoding == null ? Encoding.UTF8 : pair.Response.Encoding).GetString(body);
                                }
                                else
                                if (pair.Response.ContentEncoding != null && pair.Response.ContentEncoding.ToLower() == "deflate")
                                {
                                    body = DecompressDeflate(body);
                                    return (pair.Response.Encoding == null ? Encoding.UTF8 : pair.Response.Encoding).GetString(body);
                                }
                                else
                                {
                                    return (pair.Response.Encoding == null ? Encoding.UTF8 : pair.Response.Encoding).GetString(body);
                                }
                            }
                        }
                        else if (pair.Response != null && pair.Response.ContentType != null)
                        {
                            return "Cannot display mime type: " + pair.Response.ContentType;
                        }
                        return "";
                    }
                    else
                    {
                        byte[] body = pair.Request.RequestBody;
                        // A request body is shown when a character encoding is known, even if its
                        // content type is not text-based, and it is never decompressed.
                        if (pair.Request != null && (pair.Request.Encoding != null ||
                            (pair.Request.ContentType != null && IsMimeTextBased(pair.Request.ContentType))))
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
                        else if (pair.Response != null && pair.Request.ContentType != null)
                        {
                            return "Cannot display mime type: " + pair.Request.ContentType;
                        }
                        return "";
                    }
                }
                // Any value that is not a pair, including null, is shown as this fixed text.
                return "Invalid value";
            }catch(Exception ex)
            {
                return "Cannot display due to exception in ResponsePairPreviewConverter: " + ex.ToString();
            }
        }

        /// <summary>
        /// True when the type starts with any listed prefix. The comparison is case-sensitive, so
        /// "Text/HTML" does not match "text/".
        /// </summary>
        private bool IsMimeTextBased(string mime)
        {
            return displayableMimes.Where(m => mime.StartsWith(m)).Count() > 0;
        }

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
        /// The preview is one-way; a binding that tried to write back would throw here.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
