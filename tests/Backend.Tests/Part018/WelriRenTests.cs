/*
 * Checks the HTML blocks appended to task descriptions on status changes, and the byte helpers for
 * compression and hashing. Both status builders encode user text and turn a class name into a
 * background colour. AppendBlock inserts a block before a closing body tag, matched regardless of
 * case, or at the end when the description has no such tag.
 */
using System.Text;
using Taldevan.Shared;
using Taldevan.Shared.Helpers;

namespace Backend.Tests.Part018
{
    public class WelriRenTests
    {
        [Fact]
        public void Legacy_status_block_is_encoded_coloured_and_inserted_before_body_end()
        {
            // The class text-error maps to lightcoral. Names and text are HTML-encoded, and
            // newlines become <br/>.
            string block = TaskDescriptionHtmlAppendHelper.BuildLegacyWebStatusAppendBlock("Ann <A>", "Fixed", "2.1", new DateTime(2024, 2, 1, 13, 5, 0), "line1\nline2 & more", "text-error");

            Assert.Contains("background-color:lightcoral", block);
            Assert.Contains("Ann &lt;A&gt; - Status Fixed - Version 2.1 -", block);
            Assert.Contains("line1<br/>line2 &amp; more</p>", block);
            Assert.Equal("<html><body>x" + block + "</BODY></html>", TaskDescriptionHtmlAppendHelper.AppendBlock("<html><body>x</BODY></html>", block));
            Assert.Equal("x" + block, TaskDescriptionHtmlAppendHelper.AppendBlock("x", block));
            // An empty block leaves the description unchanged.
            Assert.Equal("x", TaskDescriptionHtmlAppendHelper.AppendBlock("x", ""));
        }

        [Fact]
        public void Blazor_status_block_picks_colour_by_whole_class_word()
        {
            // The colour comes from whole words of the class string: warning picks orange even
            // though danger follows. In nosuccess, success is only part of a word, so that block
            // falls back to transparent.
            string block = TaskDescriptionHtmlAppendHelper.BuildBlazorStatusAppendBlock("Done", "Bob", new DateTime(2024, 2, 1, 13, 5, 9), "badge warning danger", "<i>why</i>");

            Assert.StartsWith("<p><br/></p><p style=\"background-color:orange;color:black\"><strong>", block);
            Assert.Contains("01.02.2024 13:05:09    -    Neuer Status Done    -    Bob", block);
            Assert.EndsWith("</p><i>why</i>", block);
            Assert.Contains("transparent", TaskDescriptionHtmlAppendHelper.BuildBlazorStatusAppendBlock("s", "u", DateTime.Now, "nosuccess", null));
        }

        [Fact]
        public void Compress_round_trips_and_hash_is_sha1_base64()
        {
            byte[] data = Encoding.UTF8.GetBytes(string.Concat(Enumerable.Repeat("WelriRen ", 200)));
            byte[] packed = data.Compress();

            Assert.True(packed.Length < data.Length);
            Assert.Equal(data, packed.Decompress());
            Assert.Equal(Convert.ToBase64String(System.Security.Cryptography.SHA1.HashData(data)), data.GenerateHash());
            // Empty input gives null, not the hash of zero bytes.
            Assert.Null(Array.Empty<byte>().GenerateHash());
        }
    }
}
