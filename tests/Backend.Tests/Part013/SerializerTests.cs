/*
 * Round-trips one sample object through the library's XML, JSON, binary, legacy and encrypting
 * serializers, each against files in a temporary folder. Every test compares the read-back object
 * with _sample through AssertSame. The failure tests check two things: errors come back as
 * unsuccessful results rather than exceptions, and a failed save leaves the target file unchanged.
 * xUnit builds a new instance per test, so each test gets its own folder, which Dispose removes
 * again.
 */
using ZENSANIA.SerializeHelper;
using ZENSANIA.SerializeHelper.Model;
using ZENSANIA.SerializeHelper.Serializers;

namespace Backend.Tests.Part013
{
    public class SerializerTests : IDisposable
    {
        [Serializable]
        public class Sample
        {
            public string Name { get; set; }
            public int Count { get; set; }
            public List<string> Tags { get; set; } = new();
        }

        /// <summary>
        /// A fresh directory under the system temp path for this instance; Dispose deletes it
        /// recursively.
        /// </summary>
        private readonly string _folder = Directory.CreateTempSubdirectory("serialize").FullName;
        /// <summary>
        /// The non-ASCII first character of Name checks that text encoding survives each round
        /// trip, and two tags check that list order is kept.
        /// </summary>
        private readonly Sample _sample = new() { Name = "Ä name", Count = 7, Tags = { "a", "b" } };

        public void Dispose() => Directory.Delete(_folder, true);

        private void AssertSame(Sample actual)
        {
            Assert.Equal(_sample.Name, actual.Name);
            Assert.Equal(_sample.Count, actual.Count);
            // Assert.Equal on the two lists compares them element by element, so both order and
            // count must match.
            Assert.Equal(_sample.Tags, actual.Tags);
        }

        [Fact]
        public void Xml_json_and_messagepack_files_read_back_equal()
        {
            var xml = Path.Combine(_folder, "s.xml");
            var json = Path.Combine(_folder, "s.json");
            Assert.True(ZENSANIA.SerializeHelper.Serializers.XmlSerializer.SerializeToFile(_sample, xml).Successful);
            Assert.True(ZENSANIA.SerializeHelper.Serializers.JsonSerializer.SerializeToFile(_sample, json).Successful);
            AssertSame(ZENSANIA.SerializeHelper.Serializers.XmlSerializer.Deserialize<Sample>(xml).Value);
            AssertSame(ZENSANIA.SerializeHelper.Serializers.JsonSerializer.Deserialize<Sample>(json).Value);

            // Each binary method writes its own file, named from the enum value, and is read back
            // with the same method it was written with.
            foreach (var method in new[] { BinarySerializeMethod.MessagePackNormal, BinarySerializeMethod.MessagePackLz4, BinarySerializeMethod.GZip, BinarySerializeMethod.Brotli })
            {
                var bin = Path.Combine(_folder, method + ".bin");
                Assert.True(BinarySerializer.SerializeToFile(_sample, bin, method).Successful);
                AssertSame(BinarySerializer.Deserialize<Sample>(bin, method).Value);
            }
        }

        [Fact]
        public void Reading_with_another_method_or_a_missing_file_fails_without_throwing()
        {
            var bin = Path.Combine(_folder, "s.bin");
            // Written with Brotli so that the next read, which uses GZip, gets data in the wrong
            // format.
            BinarySerializer.SerializeToFile(_sample, bin, BinarySerializeMethod.Brotli);

            Assert.False(BinarySerializer.Deserialize<Sample>(bin, BinarySerializeMethod.GZip).Successful);
            // No method is passed here, so the deserializer's default applies; the file does not
            // exist at all.
            Assert.False(BinarySerializer.Deserialize<Sample>(Path.Combine(_folder, "none.bin")).Successful);
        }

        [Fact]
        public void Legacy_serializer_creates_the_folder_and_the_deserializer_reads_it_back()
        {
            // Both folder levels are missing at this point, so the save calls must create them.
            var folder = Path.Combine(_folder, "new", "sub");

            Assert.True(new Serializer().SaveObjectToXml(_sample, folder, "x.xml").Successful);
            Assert.True(new Serializer().SaveObjectToJson(_sample, folder, "x.json").Successful);
            Assert.True(new Serializer().SaveObjectToBinary(_sample, folder, "x.bin").Successful);
            Assert.True(new Serializer().SerializeObjectToXml(_sample, out var text).Successful);

            AssertSame(new Deserializer().OpenFromXml<Sample>(folder, "x.xml", out var xmlResult));
            // Unlike OpenFromXml, these overloads take the out result before the default object
            // and the file name.
            AssertSame(new Deserializer().OpenFromJson<Sample>(folder, out var jsonResult, null, "x.json"));
            AssertSame(new Deserializer().OpenFromBinary<Sample>(folder, out var binaryResult, null, "x.bin"));
            // Reads the XML text returned by SerializeObjectToXml directly, with no file involved.
            AssertSame(new Deserializer().OpenFromXmlString<Sample>(text, out _));
            Assert.True(xmlResult.Successful && jsonResult.Successful && binaryResult.Successful);
        }

        [Fact]
        public void Crypto_helper_gives_back_bytes_and_objects()
        {
            // The 23-byte input is not a multiple of eight, so the round trip covers an input with
            // a partial final block.
            var bytes = System.Text.Encoding.UTF8.GetBytes("not a multiple of eight");

            Assert.True(CryptoHelper.EncryptBytes(bytes, out var encrypted).Successful);
            Assert.True(CryptoHelper.DecryptCryptedBytes(encrypted, out var decrypted).Successful);
            Assert.True(CryptoHelper.SerializeToCryptedBase64String(_sample, out var text).Successful);
            Assert.True(CryptoHelper.DeserializeCryptedBase64String(text, out Sample sample).Successful);

            Assert.Equal(bytes, decrypted);
            AssertSame(sample);
        }

        [Fact]
        public void Missing_legacy_file_gives_the_default_and_says_so()
        {
            var fallback = new Sample { Name = "default" };

            // With saveDefaultObject set, a missing file yields the fallback and also writes it to
            // disk under the requested name.
            var result = new Deserializer().OpenFromXml(_folder, out var returnParameter, fallback, "missing.xml", saveDefaultObject: true);

            // Assert.Same checks reference identity: the fallback instance itself comes back, not
            // a deserialized copy.
            Assert.Same(fallback, result);
            Assert.True(returnParameter.FileDoesNotExist);
            Assert.True(File.Exists(Path.Combine(_folder, "missing.xml")));
        }

        public class Node
        {
            public Node Next { get; set; }
        }

        [Fact]
        public void A_failed_save_leaves_the_existing_file_as_it_was()
        {
            // A node that points at itself forms a cycle, which makes both serializers fail.
            var loop = new Node();
            loop.Next = loop;
            var xml = Path.Combine(_folder, "s.xml");
            var json = Path.Combine(_folder, "s.json");
            // Existing content that must survive the failed saves unchanged.
            File.WriteAllText(xml, "old");
            File.WriteAllText(json, "old");

            Assert.False(ZENSANIA.SerializeHelper.Serializers.XmlSerializer.SerializeToFile(loop, xml).Successful);
            Assert.False(ZENSANIA.SerializeHelper.Serializers.JsonSerializer.SerializeToFile(loop, json).Successful);
            Assert.Equal("old", File.ReadAllText(xml));
            Assert.Equal("old", File.ReadAllText(json));
        }
    }
}
