/*
 * Reads objects back from files, byte arrays, strings and streams in binary, JSON and XML form.
 * The outcome is reported through a SerializeHelperReturnParameter out argument, and most readers
 * catch exceptions and return a default value. When a named file is missing, the binary, JSON and
 * XML file readers can write the supplied default through Serializer, so the next call finds a
 * file. The XML file and byte-array readers guess the text encoding from a byte order mark or the
 * XML declaration, then call their per-encoding overloads over a list of encodings until one
 * reports success. The static generic readers map each child element of the root onto a property
 * by name, and the list readers apply that mapping once per child.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Text.Json;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using ZENSANIA.DataTransfer.DTO.Common;
using ZENSANIA.SerializeHelper.Model;

namespace ZENSANIA.SerializeHelper
{
    /// <summary>
    /// Its only state is the encoding fallback list, which the instance XML readers use; the static
    /// generic readers need no instance.
    /// </summary>
    public class Deserializer
    {
        /// <summary>
        /// Fallback order for the XML readers. Each call copies this list and moves the detected
        /// encoding to the front. An encoding not in the list, such as one named by an XML
        /// declaration, is inserted at the front, so a run can try up to eight encodings.
        /// </summary>
        private readonly List<Encoding> _encodings = new List<Encoding>
        {
            Encoding.Unicode,
            Encoding.UTF8,
            Encoding.ASCII,
            Encoding.Default,
            Encoding.UTF32,
            Encoding.UTF7,
            Encoding.BigEndianUnicode
        };

        public Encoding DetectEncoding(string filename)
        {
            try
            {
                // The true flag lets the reader switch to the encoding given by a byte order mark.
                // Without a mark it stays on Encoding.Default, and the XML declaration decides.
                using var reader = new StreamReader(filename, Encoding.Default, true);
                return DetectEncodingFromStream(reader);
            }
            catch (Exception e)
            {
                // A missing or unreadable file, or an unknown encoding name from the declaration,
                // ends here. The error is only printed, and Encoding.Default is returned.
                Console.WriteLine(e);
                return Encoding.Default;
            }
        }

        public Encoding DetectEncoding(byte[] bytes)
        {
            try
            {
                // Same detection over the bytes; the reader owns the MemoryStream and disposes it
                // with itself.
                using var reader = new StreamReader(new MemoryStream(bytes), Encoding.Default, true);
                return DetectEncodingFromStream(reader);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                return Encoding.Default;
            }
        }

        [Obsolete("Please use the new ZENSANIA.Serializers.BinarySerializer")]
        public T OpenFromBinary<T>(string path, out SerializeHelperReturnParameter returnParameter, T defaultValue = default,
            string specificFilename = null, bool saveDefaultObject = false,
            BinarySerializationMethod method = BinarySerializationMethod.BianryFormatter)
        {
            try
            {
                // The success result is set first so that a return from inside the switch carries
                // it.
                returnParameter = new SerializeHelperReturnParameter();
                if (specificFilename == null)
                    specificFilename = typeof(T).Name + ".bin";
                var fullPath = Path.Combine(path, specificFilename);
                if (File.Exists(fullPath))
                    using (Stream stream = File.Open(fullPath, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        // Only the BianryFormatter value reads the file; any other method value
                        // yields a failure result and defaultValue without reading.
                        switch (method)
                        {
                            case BinarySerializationMethod.BianryFormatter:
                                var binaryFormatter = new BinaryFormatter();
                                // The cast throws when the stored object is not a T, and the catch
                                // then reports failure.
                                return (T)binaryFormatter.Deserialize(stream);
                            default:
                                returnParameter = new SerializeHelperReturnParameter(false, "Unknown serialization method");
                                return defaultValue;
                        }
                    }

                // For a missing file, the default is written under the same name only when saving
                // is asked and the default differs from default(T), so null or zero is not saved.
                if (saveDefaultObject && !EqualityComparer<T>.Default.Equals(defaultValue, default))
                    new Serializer().SaveObjectToBinary(defaultValue, path, specificFilename);
                returnParameter = new SerializeHelperReturnParameter();
                // FileDoesNotExist tells callers that the value is the supplied default rather
                // than file content.
                returnParameter.FileDoesNotExist = true;
                return defaultValue;
            }
            catch (Exception ex)
            {
                returnParameter = new SerializeHelperReturnParameter(false, ex.Message, ex);
                // Errors return default(T), not defaultValue.
                return default;
            }
        }

        [Obsolete("Please use the new ZENSANIA.Serializers.BinarySerializer")]
        public T OpenFromByteArray<T>(byte[] byteArray, out SerializeHelperReturnParameter returnParameter, T defaultValue = default,
            BinarySerializationMethod method = BinarySerializationMethod.BianryFormatter)
        {
            try
            {
                returnParameter = new SerializeHelperReturnParameter();
                using var stream = new MemoryStream();
                stream.Write(byteArray, 0, byteArray.Length);
                // The array is copied into a fresh stream. Write leaves the position at the end,
                // so the Seek rewinds it; otherwise Deserialize would start reading after the last
                // byte.
                stream.Seek(0, SeekOrigin.Begin);
                switch (method)
                {
                    case BinarySerializationMethod.BianryFormatter:
                        var binaryFormatter = new BinaryFormatter();
                        return (T)binaryFormatter.Deserialize(stream);
                    default:
                        returnParameter = new SerializeHelperReturnParameter(false, "Unknown serialization method");
                        return defaultValue;
                }
            }
            catch (Exception ex)
            {
                returnParameter = new SerializeHelperReturnParameter(false, ex.Message, ex);
                // A null array fails at Length and, like any error here, returns default(T) rather
                // than defaultValue.
                return default;
            }
        }

        [Obsolete("Please use the new ZENSANIA.Serializers.JsonSerializer")]
        public T OpenFromJson<T>(string path, string specificFilename, out SerializeHelperReturnParameter returnParameter)
        {
            // Delegates to the main JSON overload with a default(T) fallback and no default
            // saving.
            return OpenFromJson<T>(path, out returnParameter, default, specificFilename);
        }

        public T OpenFromJson<T>(string path, out SerializeHelperReturnParameter returnParameter, T defaultValue = default,
            string specificFilename = null, bool saveDefaultObject = false)
        {
            try
            {
                // Without a name, the file is the type name plus .json.
                if (specificFilename == null)
                    specificFilename = typeof(T).Name + ".json";
                var fullPath = Path.Combine(path, specificFilename);

                if (File.Exists(fullPath))
                    using (var fileStream = new FileStream(fullPath, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        // Preserve makes the reader resolve $id and $ref reference metadata, so
                        // shared and cyclic references written with the same setting are restored.
                        // AllowTrailingCommas accepts a comma after the last member or item.
                        var element = JsonSerializer.Deserialize<T>(fileStream, new JsonSerializerOptions
                        {
                            ReferenceHandler = System.Text.Json.Serialization.ReferenceHandler.Preserve,
                            AllowTrailingCommas = true,
                            WriteIndented = true
                        });
                        fileStream.Close();
                        returnParameter = new SerializeHelperReturnParameter();
                        return element;
                    }

                // Same saving rule as the binary reader: only a non-default value is written,
                // using the JSON writer.
                if (saveDefaultObject && !EqualityComparer<T>.Default.Equals(defaultValue, default))
                    new Serializer().SaveObjectToJson(defaultValue, path, specificFilename);
                returnParameter = new SerializeHelperReturnParameter();
                returnParameter.FileDoesNotExist = true;
                return defaultValue;
            }
            catch (Exception ex)
            {
                returnParameter = new SerializeHelperReturnParameter(false, ex.Message, ex);
                // Errors return default(T), not defaultValue.
                return default;
            }
        }

        [Obsolete("Please use the new ZENSANIA.Serializers.JsonSerializer")]
        public T OpenFromJsonString<T>(string jsonString, out SerializeHelperReturnParameter returnParameter, T defaultValue = default)
        {
            // Null, empty or whitespace input returns defaultValue with a failure result that
            // carries no message.
            if (string.IsNullOrWhiteSpace(jsonString))
            {
                returnParameter = new SerializeHelperReturnParameter(false, null, null);
                return defaultValue;
            }

            try
            {
                // Uses default serializer options, so unlike the file reader it does not resolve
                // reference metadata and rejects trailing commas.
                var element = JsonSerializer.Deserialize<T>(jsonString);
                returnParameter = new SerializeHelperReturnParameter();
                return element;
            }
            catch (Exception ex)
            {
                returnParameter = new SerializeHelperReturnParameter(false, ex.Message, ex);
                // Unlike the file reader, a parse error returns defaultValue here.
                return defaultValue;
            }
        }

        public T OpenFromXml<T>(string path, string specificFilename, out SerializeHelperReturnParameter returnParameter)
            where T : class
        {
            // Passes null as the default, so a missing file returns null with FileDoesNotExist
            // set.
            return OpenFromXml<T>(path, out returnParameter, null, specificFilename);
        }

        public T OpenFromXml<T>(string path, out SerializeHelperReturnParameter returnParameter, T defaultValue = default,
            string specificFilename = null, bool saveDefaultObject = false, string specificNode = null)
            where T : class
        {
            try
            {
                var retVal = defaultValue;
                returnParameter = new SerializeHelperReturnParameter(false, "No valid XML (All codings were tested)");
                //Try to find the correct encoding
                if (specificFilename == null)
                    specificFilename = typeof(T).Name + ".xml";
                var fullPath = Path.Combine(path, specificFilename);

                if (File.Exists(fullPath))
                {
                    // Works on a copy, so the reordering below leaves the shared field untouched.
                    var tryEncodings = _encodings.ToList();
                    try
                    {
                        // The detected encoding is moved to the front. For example, a file with a
                        // UTF-8 byte order mark is tried as UTF-8 first, then with the remaining
                        // entries in field order.
                        var encodingDetect = DetectEncoding(fullPath);
                        tryEncodings.Remove(encodingDetect);
                        tryEncodings.Insert(0, encodingDetect);
                    }
                    catch
                    {
                    }

                    // Each attempt reopens the file with one encoding. The loop stops at the first
                    // attempt whose result reports success; otherwise the last attempt's value and
                    // result remain. A failed attempt returns null, so retVal is null when every
                    // attempt fails.
                    foreach (var encoding in tryEncodings)
                    {
                        retVal = OpenFromXml(path, out returnParameter, encoding, defaultValue, specificFilename, saveDefaultObject,
                            specificNode);
                        if (returnParameter.Successful) break;
                    }

                    // A null value is reported as failure even after a read that worked, for
                    // example when specificNode matched nothing and defaultValue was null.
                    if (retVal == null) returnParameter = new SerializeHelperReturnParameter(false, "No valid XML (All codings were tested)");

                    return retVal;
                }

                // For a class type, only null counts as no default, so any non-null default is
                // written when saving is asked.
                if (saveDefaultObject && defaultValue != null)
                    new Serializer().SaveObjectToXml(defaultValue, path, specificFilename, null);
                returnParameter = new SerializeHelperReturnParameter {FileDoesNotExist = true};
                return defaultValue;
            }
            catch (Exception ex)
            {
                returnParameter = new SerializeHelperReturnParameter(false, ex.Message, ex);
                // Errors, including path errors from Path.Combine, return null.
                return default;
            }
        }

        public T OpenFromXml<T>(string path, out SerializeHelperReturnParameter returnParameter, Encoding encoding,
            T defaultValue = default, string specificFilename = null, bool saveDefaultObject = false, string specificNode = null)
            where T : class
        {
            try
            {
                if (specificFilename == null) specificFilename = typeof(T).Name + ".xml";

                var fullPath = Path.Combine(path, specificFilename);
                var retVal = defaultValue;
                // This StreamReader constructor still follows a byte order mark if the file has
                // one, so the given encoding only decides how files without a mark are read.
                var reader = new StreamReader(fullPath, encoding);
                // With a node name, the whole document is loaded and the first element of that
                // name anywhere in it is deserialized as if it were the root. For example,
                // specificNode Settings on <Config><Settings>...</Settings></Config> reads only
                // the inner element.
                if (!string.IsNullOrWhiteSpace(specificNode))
                {
                    var xmlDoc = new XmlDocument();
                    // With no resolver, Load does not fetch DTDs or entities that refer to outside
                    // resources.
                    xmlDoc.XmlResolver = null;
                    xmlDoc.Load(reader);
                    var xmlNode = xmlDoc.SelectSingleNode("//" + specificNode);
                    // When no such element exists, the default is returned and the attempt still
                    // reports this encoding as used.
                    if (xmlNode != null)
                    {
                        // The root override lets the selected element's name differ from the root
                        // name T would expect by default.
                        var xmlRoot = new XmlRootAttribute(specificNode);
                        var serializer = new XmlSerializer(typeof(T), xmlRoot);
                        retVal = (T)serializer.Deserialize(new XmlNodeReader(xmlNode));
                    }

                    reader.Close();
                    returnParameter = new SerializeHelperReturnParameter { UsedEncoding = encoding }; //Successful
                }
                else
                {
                    var serializer = new XmlSerializer(typeof(T));
                    retVal = (T)serializer.Deserialize(reader);
                    reader.Close();
                    returnParameter = new SerializeHelperReturnParameter { UsedEncoding = encoding }; //Successful
                }

                return retVal;
            }
            catch (Exception ex)
            {
                returnParameter = new SerializeHelperReturnParameter(false, ex.Message, ex);
                // Errors return default(T), which is null here; the multi-encoding caller then
                // sees null and moves to the next encoding.
                return default;
            }
        }

        public T OpenFromXmlByteArray<T>(byte[] xmlByteArray, out SerializeHelperReturnParameter returnParameter, T defaultValue = default,
            string specificNode = null)
        {
            // Null or empty input returns defaultValue with only the Error text set, before any
            // decoding is tried.
            if (xmlByteArray == null || xmlByteArray.Length == 0)
            {
                returnParameter = new SerializeHelperReturnParameter {Error = "Object was null or has no bytes in it."};
                return defaultValue;
            }

            try
            {
                var retVal = defaultValue;
                returnParameter = new SerializeHelperReturnParameter(false, "No valid XML (All codings were tested)");
                var tryEncodings = _encodings.ToList();
                try
                {
                    // Same reordering as the file reader, but detection reads the bytes instead of
                    // a path.
                    var encodingDetect = DetectEncoding(xmlByteArray);
                    tryEncodings.Remove(encodingDetect);
                    tryEncodings.Insert(0, encodingDetect);
                }
                catch
                {
                }

                // Stops at the first attempt whose result reports success; otherwise the last
                // attempt's value and result remain.
                foreach (var encoding in tryEncodings)
                {
                    retVal = OpenFromXmlByteArray(xmlByteArray, out returnParameter, encoding, defaultValue, specificNode);
                    if (returnParameter.Successful) break;
                }

                // A null value turns into the combined failure result while keeping the last
                // attempt's exception. When defaultValue is non-null, retVal cannot be null here,
                // because failed attempts return that default, so the last attempt's own failure
                // result is returned.
                if (retVal == null)
                    returnParameter = new SerializeHelperReturnParameter(false, "No valid XML (All codings were tested)")
                    {
                        Exception = returnParameter.Exception
                    };

                return retVal;
            }
            catch (Exception ex)
            {
                returnParameter = new SerializeHelperReturnParameter(false, ex.Message, ex);
                // Errors return defaultValue.
                return defaultValue;
            }
        }

        public T OpenFromXmlByteArray<T>(byte[] xmlByteArray, out SerializeHelperReturnParameter returnParameter, Encoding encoding,
            T defaultValue = default, string specificNode = null)
        {
            if (xmlByteArray == null || xmlByteArray.Length == 0)
            {
                returnParameter = new SerializeHelperReturnParameter {Error = "Object was null or has no bytes in it."};
                return defaultValue;
            }

            try
            {
                var retVal = defaultValue;
                returnParameter = new SerializeHelperReturnParameter(false, "No valid XML (All codings were tested)");
                // The true flag means a byte order mark in the array overrides the given encoding,
                // so for marked data every attempt decodes the same way.
                using var stream = new MemoryStream(xmlByteArray);
                using (var reader = new StreamReader(stream, encoding, true))
                {
                    if (!string.IsNullOrWhiteSpace(specificNode))
                    {
                        var xmlDoc = new XmlDocument();
                        xmlDoc.XmlResolver = null;
                        xmlDoc.Load(reader);
                        var xmlNode = xmlDoc.SelectSingleNode("//" + specificNode);
                        if (xmlNode != null)
                        {
                            var xmlRoot = new XmlRootAttribute(specificNode);
                            var serializer = new XmlSerializer(typeof(T), xmlRoot);
                            retVal = (T)serializer.Deserialize(new XmlNodeReader(xmlNode));
                        }

                        reader.Close();
                        returnParameter = new SerializeHelperReturnParameter { UsedEncoding = encoding };
                    }
                    else
                    {
                        var serializer = new XmlSerializer(typeof(T));
                        retVal = (T)serializer.Deserialize(reader);
                        reader.Close();
                        returnParameter = new SerializeHelperReturnParameter { UsedEncoding = encoding };
                    }

                    return retVal;
                }
            }
            catch (Exception ex)
            {
                returnParameter = new SerializeHelperReturnParameter(false, ex.Message, ex);
                // Errors return defaultValue, unlike the file overload, which returns default(T).
                return defaultValue;
            }
        }


        public T OpenFromXmlString<T>(string xmlString, out SerializeHelperReturnParameter returnParameter, T defaultValue = default,
            string specificNode = null)
        {
            // Null or whitespace input returns defaultValue with a failure result that carries no
            // message.
            if (string.IsNullOrWhiteSpace(xmlString))
            {
                returnParameter = new SerializeHelperReturnParameter(false, null, null);
                return defaultValue;
            }

            try
            {
                T retVal = defaultValue;
                // The text is already decoded, so no encoding is tried; node selection works as in
                // the file reader.
                using (TextReader reader = new StringReader(xmlString))
                {
                    if (!string.IsNullOrWhiteSpace(specificNode))
                    {
                        var xmlDoc = new XmlDocument();
                        xmlDoc.XmlResolver = null;
                        xmlDoc.Load(reader);
                        var xmlNode = xmlDoc.SelectSingleNode("//" + specificNode);
                        if (xmlNode != null)
                        {
                            var xmlRoot = new XmlRootAttribute(specificNode);
                            var serializer = new XmlSerializer(typeof(T), xmlRoot);
                            retVal = (T)serializer.Deserialize(new XmlNodeReader(xmlNode));
                        }

                        reader.Close();
                    }
                    else
                    {
                        var serializer = new XmlSerializer(typeof(T));
                        retVal = (T)serializer.Deserialize(reader);
                        reader.Close();
                    }
                }

                // Success is reported even when specificNode matched nothing and the default came
                // back.
                returnParameter = new SerializeHelperReturnParameter();
                return retVal;
            }
            catch (Exception ex)
            {
                returnParameter = new SerializeHelperReturnParameter(false, ex.Message, ex);
                return defaultValue;
            }
        }

        /// <summary>
        ///     Overrides the encoding of a file and saves it as UTF-16 (Unicode)
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="backupFile"></param>
        /// <returns></returns>
        public OperationResult OverrideEncoding(string filePath, bool backupFile = false)
        {
            return OverrideEncoding(filePath, Encoding.Unicode, backupFile);
        }

        /// <summary>
        ///     Overrides the encoding of a file and saves it with the target encoding
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="targetEncoding"></param>
        /// <param name="backupFile"></param>
        /// <returns></returns>
        public OperationResult OverrideEncoding(string filePath, Encoding targetEncoding, bool backupFile = false)
        {
            var fileInfo = new FileInfo(filePath);
            if (!fileInfo.Exists || fileInfo.DirectoryName == null)
                return new OperationResult(new FileNotFoundException());
            var fileWithoutExtension = Path.GetFileNameWithoutExtension(filePath);
            // The backup sits next to the file with .backup before the extension; for example,
            // C:\data\cfg.xml becomes C:\data\cfg.backup.xml.
            var backupPath = Path.Combine(fileWithoutExtension + ".backup" + fileInfo.Extension);
            backupPath = Path.Combine(fileInfo.DirectoryName, backupPath);

            try
            {
                // Because the file is moved first, an existing backup file makes Move throw, and
                // the original stays in place with a failure result. After the move, the content
                // exists only under the backup name until the write below succeeds.
                File.Move(filePath, backupPath);
                // ReadAllText decodes using a byte order mark if one is present, and UTF-8
                // otherwise.
                var data = File.ReadAllText(backupPath);

                // A null target encoding falls back to UTF-16.
                File.WriteAllText(filePath, data, targetEncoding ?? Encoding.Unicode);
                // Without backupFile, the moved copy is deleted, leaving only the re-encoded file.
                if (!backupFile) File.Delete(backupPath);
                return new OperationResult();
            }
            catch (Exception ex)
            {
                return new OperationResult(ex);
            }
        }

        private Encoding DetectEncodingFromStream(StreamReader reader)
        {
            // Peek makes the reader fill its buffer and inspect the byte order mark; before any
            // read, CurrentEncoding is still the encoding passed in.
            reader.Peek(); // you need this!
            var encoding = reader.CurrentEncoding;
            // An encoding that is still the default means no mark was found, so the XML
            // declaration is read instead; a file with a mark keeps that mark's encoding.
            if (Equals(encoding, Encoding.Default))
            {
                // With fragment conformance, the first Read stops at the first node. When that
                // node is a declaration such as <?xml version="1.0" encoding="ISO-8859-1"?>,
                // GetAttribute returns ISO-8859-1 and GetEncoding resolves it; when it is an
                // element, an attribute named encoding on it is read instead.
                var xmlReaderSettings = new XmlReaderSettings {ConformanceLevel = ConformanceLevel.Fragment};
                var xmlReader = XmlReader.Create(new StringReader(reader.ReadToEnd()), xmlReaderSettings);
                xmlReader.Read();
                var xmlEncoding = xmlReader.GetAttribute("encoding");
                // Without an encoding value the default stays. An unknown name makes GetEncoding
                // throw, which the public DetectEncoding methods catch.
                if (xmlEncoding != null) encoding = Encoding.GetEncoding(xmlEncoding);
            }

            return encoding;
        }

        public static List<T> OpenListFromXmlGeneric<T>(string path, out SerializeHelperReturnParameter returnParameter,
            GenericDeserializeOptions options = null, List<T> defaultValue = null)
            where T : new()
        {
            // A missing file returns defaultValue, which is null unless one is given.
            if (!File.Exists(path))
            {
                returnParameter = new SerializeHelperReturnParameter(false, new FileNotFoundException().ToString());
                return defaultValue;
            }

            // The file stays open while the list is built and is closed when the call returns.
            using (var stream = File.Open(path, FileMode.Open, FileAccess.Read))
            {
                return OpenListFromXmlStreamGeneric<T>(stream, out returnParameter, options, defaultValue);
            }
        }

        public static List<T> OpenListFromXmlStreamGeneric<T>(Stream stream, out SerializeHelperReturnParameter returnParameter,
            GenericDeserializeOptions options = null, List<T> defaultValue = null) where T : new()
        {
            // Length and Position are used, so the stream must support seeking. An empty stream
            // returns defaultValue with a failure message.
            if (stream == null || stream.Length == 0)
            {
                returnParameter = new SerializeHelperReturnParameter(false, new Exception("Ungültiger Stream").Message);
                return defaultValue;
            }

            // Rewinds so that a stream already read from or written to is parsed from its start.
            stream.Position = 0;
            var retVal = new List<T>();
            try
            {
                var xDocument = XDocument.Load(stream);
                // FirstNode is the root element unless a comment or processing instruction
                // precedes it, so each direct child of the root becomes one list item. For
                // example, <Items><Item>..</Item><Item>..</Item></Items> gives two items.
                foreach (var xElement in
                    xDocument.Descendants().Where(x => x.Parent == xDocument.FirstNode).ToList())
                    try
                    {
                        // Each child is turned back into text and read by the single-object
                        // reader, which catches its own property errors. A child therefore still
                        // adds an object even when some of its properties could not be read, and
                        // the shared result is overwritten on each call.
                        var value = OpenObjectFromXmlStreamGeneric<T>(GenerateStreamFromString(xElement.ToString()), out returnParameter,
                            options, default);
                        retVal.Add(value);
                    }
                    catch (Exception ex)
                    {
                        continue;
                    }

                // The per-item results are discarded and a fresh success result is returned.
                returnParameter = new SerializeHelperReturnParameter();
                return retVal;
            }
            catch (Exception ex)
            {
                returnParameter = new SerializeHelperReturnParameter(false, ex.Message, ex);
                return defaultValue;
            }
        }

        public static List<T> OpenListFromXmlStringGeneric<T>(string xmlString, out SerializeHelperReturnParameter returnParameter,
            GenericDeserializeOptions options = null, List<T> defaultValue = null)
            where T : new()
        {
            // Null or whitespace input returns defaultValue with a failure message.
            if (string.IsNullOrWhiteSpace(xmlString))
            {
                returnParameter = new SerializeHelperReturnParameter(false, new Exception("Ungültiger String").Message);
                return defaultValue;
            }

            return OpenListFromXmlStreamGeneric<T>(GenerateStreamFromString(xmlString), out returnParameter, options, defaultValue);
        }

        /// <summary>
        ///     Simply Deserializer an Xml-File from a generic Type
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="path"></param>
        /// <param name="returnParameter"></param>
        /// <param name="options"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static T OpenObjectFromXmlGeneric<T>(string path, out SerializeHelperReturnParameter returnParameter, GenericDeserializeOptions options = null, T defaultValue = default)
            where T : new()
        {
            // Null, blank or missing paths return defaultValue with a file-not-found message.
            if (string.IsNullOrWhiteSpace(path) || !File.Exists(path))
            {
                returnParameter = new SerializeHelperReturnParameter(false, new FileNotFoundException().Message);
                return defaultValue;
            }

            using (var stream = File.Open(path, FileMode.Open, FileAccess.Read))
            {
                return OpenObjectFromXmlStreamGeneric<T>(stream, out returnParameter, options, defaultValue);
            }
        }

        /// <summary>
        ///     Simply Deserializer an Xml-Stream into a generic Type
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="stream"></param>
        /// <param name="returnParameter"></param>
        /// <param name="options"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static T OpenObjectFromXmlStreamGeneric<T>(Stream stream, out SerializeHelperReturnParameter returnParameter,
            GenericDeserializeOptions options = null, T defaultValue = default)
            where T : new()
        {
            if (stream == null || stream.Length == 0)
            {
                returnParameter = new SerializeHelperReturnParameter(false, new Exception("Ungültiger Stream").Message);
                return defaultValue;
            }

            // Rewinds so that parsing starts at the first byte.
            stream.Position = 0;
            // Without options, no name mappings apply.
            options ??= new GenericDeserializeOptions();
            // The result starts as a fresh T, so properties with no matching element keep the
            // values set by the constructor.
            var retVal = new T();
            // Non-public properties are included, so private ones can be filled too.
            var propertieFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            var allProperties = typeof(T).GetProperties(propertieFlags);
            try
            {
                var xDocument = XDocument.Load(stream);
                // Only direct children of the root are matched; deeper elements are read only as
                // part of a complex property.
                foreach (var xElement in
                    xDocument.Descendants().Where(x => x.Parent == xDocument.Root).ToList())
                {
                    foreach (var propertyInfo in allProperties)
                    {
                        // A mapping key matches the property name case-insensitively, and its
                        // value names the XML element. For example, a mapping from CustomerName to
                        // Name fills CustomerName from <Name>; with no mapping, the property's own
                        // name is used.
                        var mapping = options.PropertyMappings.FirstOrDefault(x => x.Key.ToLower() == propertyInfo.Name.ToLower());
                        var propertyName = !string.IsNullOrWhiteSpace(mapping.Value) ? mapping.Value : propertyInfo.Name;
                        // Element and property names compare case-insensitively, so <name> fills
                        // Name.
                        if (xElement.Name.LocalName.ToLower() != propertyName.ToLower()) continue;
                        try
                        {
                            // An element with child elements is read by XmlSerializer for the
                            // property type, using the element's own name as the root.
                            if (xElement.HasElements)
                            {
                                var serializer = new XmlSerializer(propertyInfo.PropertyType, new XmlRootAttribute(xElement.Name.LocalName));
                                using TextReader reader = new StringReader(xElement.ToString());
                                var value = serializer.Deserialize(reader);
                                propertyInfo.SetValue(retVal, value);
                            }
                            else
                            {
                                // A leaf element's text goes through the type's converter; for
                                // example, "42" becomes 42 for an int property. Text the converter
                                // rejects throws into the catch below.
                                var value = TypeDescriptor.GetConverter(propertyInfo.PropertyType).ConvertFrom(xElement.Value);
                                propertyInfo.SetValue(retVal, value);
                            }

                            // Each element fills at most one property, and a later element with
                            // the same name overwrites the earlier value.
                            break;
                        }
                        catch (Exception ex)
                        {
                            // A failing element is skipped and the property keeps its value; the
                            // error is not reported in the result.
                            break;
                        }
                    }
                }

                returnParameter = new SerializeHelperReturnParameter();
                return retVal;
            }
            catch (Exception ex)
            {
                returnParameter = new SerializeHelperReturnParameter(false, ex.Message, ex);
                return defaultValue;
            }
        }

        /// <summary>
        ///     Simply Deserializer an Xml-String into a generic Type
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="xmlString"></param>
        /// <param name="returnParameter"></param>
        /// <param name="options"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static T OpenObjectFromXmlStringGeneric<T>(string xmlString, out SerializeHelperReturnParameter returnParameter,
            GenericDeserializeOptions options = null, T defaultValue = default) where T : new()
        {
            if (string.IsNullOrWhiteSpace(xmlString))
            {
                returnParameter = new SerializeHelperReturnParameter(false, new Exception("Ungültiger String").Message);
                return defaultValue;
            }

            return OpenObjectFromXmlStreamGeneric<T>(GenerateStreamFromString(xmlString), out returnParameter, options, defaultValue);
        }

        private static Stream GenerateStreamFromString(string s)
        {
            var stream = new MemoryStream();
            // The StreamWriter encodes as UTF-8. It is not disposed, because that would also close
            // the stream handed back.
            var writer = new StreamWriter(stream);
            writer.Write(s);
            writer.Flush();
            // Rewinds so that the reader starts at the first byte.
            stream.Position = 0;
            return stream;
        }
    }
}
