using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Text.Json;
using System.Xml.Serialization;
using ZENSANIA.SerializeHelper.Model;

namespace ZENSANIA.SerializeHelper
{
    /// <summary>
    /// Writes objects as XML, JSON or binary files in the forms the <see cref="Deserializer"/> reads back.
    /// The target folder is created when it does not exist.
    /// </summary>
    public class Serializer
    {
        /// <summary>
        /// Turns on the BinaryFormatter (System.Runtime.Serialization.Formatters package) for the program that loads this library.
        /// </summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void EnableBinaryFormatter() => AppContext.SetSwitch("System.Runtime.Serialization.EnableUnsafeBinaryFormatterSerialization", true);

        /// <summary>
        /// Writes the object as XML to path/specificFilename (default: type name + ".xml"), UTF-8 unless an
        /// encoding is given.
        /// </summary>
        public SerializeHelperReturnParameter SaveObjectToXml<T>(T obj, string path, string specificFilename = null, Encoding encoding = null)
        {
            try
            {
                var fullPath = PrepareFile(path, specificFilename ?? typeof(T).Name + ".xml");
                using var writer = new StreamWriter(fullPath, false, encoding ?? Encoding.UTF8);
                new XmlSerializer(obj?.GetType() ?? typeof(T)).Serialize(writer, obj);
                return new SerializeHelperReturnParameter { UsedEncoding = writer.Encoding };
            }
            catch (Exception ex)
            {
                return new SerializeHelperReturnParameter(false, ex.Message, ex);
            }
        }

        /// <summary>
        /// Writes the object as JSON to path/specificFilename (default: type name + ".json"), with the reference
        /// handling that <see cref="Deserializer.OpenFromJson{T}(string, out SerializeHelperReturnParameter, T, string, bool)"/> expects.
        /// </summary>
        public SerializeHelperReturnParameter SaveObjectToJson<T>(T obj, string path, string specificFilename = null)
        {
            try
            {
                var fullPath = PrepareFile(path, specificFilename ?? typeof(T).Name + ".json");
                using var fileStream = new FileStream(fullPath, FileMode.Create, FileAccess.Write, FileShare.None);
                JsonSerializer.Serialize(fileStream, obj, new JsonSerializerOptions
                {
                    ReferenceHandler = System.Text.Json.Serialization.ReferenceHandler.Preserve,
                    WriteIndented = true
                });
                return new SerializeHelperReturnParameter();
            }
            catch (Exception ex)
            {
                return new SerializeHelperReturnParameter(false, ex.Message, ex);
            }
        }

        /// <summary>
        /// Writes the object with the BinaryFormatter to path/specificFilename (default: type name + ".bin").
        /// </summary>
        [Obsolete("Please use the new ZENSANIA.Serializers.BinarySerializer")]
        public SerializeHelperReturnParameter SaveObjectToBinary<T>(T obj, string path, string specificFilename = null)
        {
            try
            {
                var fullPath = PrepareFile(path, specificFilename ?? typeof(T).Name + ".bin");
                using var stream = File.Open(fullPath, FileMode.Create, FileAccess.Write, FileShare.None);
                new BinaryFormatter().Serialize(stream, obj);
                return new SerializeHelperReturnParameter();
            }
            catch (Exception ex)
            {
                return new SerializeHelperReturnParameter(false, ex.Message, ex);
            }
        }

        /// <summary>
        /// Serializes the object to an XML string.
        /// </summary>
        public SerializeHelperReturnParameter SerializeObjectToXml<T>(T obj, out string xml)
        {
            try
            {
                using var writer = new StringWriter();
                new XmlSerializer(obj?.GetType() ?? typeof(T)).Serialize(writer, obj);
                xml = writer.ToString();
                return new SerializeHelperReturnParameter();
            }
            catch (Exception ex)
            {
                xml = null;
                return new SerializeHelperReturnParameter(false, ex.Message, ex);
            }
        }

        private static string PrepareFile(string path, string filename)
        {
            if (!string.IsNullOrEmpty(path) && !Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            return Path.Combine(path ?? string.Empty, filename);
        }
    }
}
