/*
 * Tests check the bytes that HttpMultipartMimeForm.CreateContent returns: the order and layout of
 * parts, a single closing delimiter, raw file bytes beside encoded headers, streams copied when
 * added, and a missing disk file. Each test builds a form with chained Append calls and compares
 * the body with text or bytes assembled by hand. The two helpers read the boundary out of
 * ContentType and count substrings, so no test has to know the boundary in advance.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace SocialKit.LightRest.Tests
{
    public class HttpMultipartMimeFormTests
    {
        static string Boundary(HttpMultipartMimeForm form)
        {
            // Takes everything after "boundary=", so a ContentType ending in "boundary=abc" gives
            // "abc"; this holds only while the boundary is the last parameter.
            return form.ContentType.Substring(form.ContentType.IndexOf("boundary=") + "boundary=".Length);
        }

        static int Count(string text, string part)
        {
            // Split yields one more piece than there are matches: splitting "x-y-z" on "-" gives 3
            // pieces, so 2.
            return text.Split(part).Length - 1;
        }

        [Fact]
        public void FormWithValuesAndFilesGivesMultipartBody()
        {
            // A real temp file lets AppendFile(name, path) read known content from disk.
            string path = Path.GetTempFileName();
            File.WriteAllBytes(path, Encoding.UTF8.GetBytes("from disk"));
            try
            {
                HttpMultipartMimeForm form = new HttpMultipartMimeForm()
                    .AppendValue("title", "Hello")
                    .AppendValue("note", "World")
                    .AppendFile("doc", path)
                    .AppendFile("pic", "pic.png", "image/png", Encoding.UTF8.GetBytes("png bytes"));
                // The delimiter line of each part is "--" plus the boundary.
                string b = "--" + Boundary(form);

                // Every part begins with CRLF and a delimiter, so the body begins with CRLF. Plain
                // values carry no Content-Type, and the disk file's filename is only the last
                // segment of the path.
                string expected =
                    "\r\n" + b + "\r\nContent-Disposition: form-data; name=\"title\"\r\n\r\nHello" +
                    "\r\n" + b + "\r\nContent-Disposition: form-data; name=\"note\"\r\n\r\nWorld" +
                    "\r\n" + b + "\r\nContent-Disposition: form-data; name=\"doc\"; filename=\"" + Path.GetFileName(path) + "\"" +
                    "\r\nContent-Type: application/octet-stream\r\n\r\nfrom disk" +
                    "\r\n" + b + "\r\nContent-Disposition: form-data; name=\"pic\"; filename=\"pic.png\"" +
                    "\r\nContent-Type: image/png\r\n\r\npng bytes" +
                    "\r\n" + b + "--\r\n";
                Assert.Equal(expected, Encoding.UTF8.GetString(form.CreateContent()));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void ClosingSeparatorIsWrittenOnceAfterTheLastPart()
        {
            HttpMultipartMimeForm valuesOnly = new HttpMultipartMimeForm().AppendValue("a", "1");
            string closing = "\r\n--" + Boundary(valuesOnly) + "--\r\n";
            Assert.EndsWith("\r\n\r\n1" + closing, Encoding.UTF8.GetString(valuesOnly.CreateContent()));

            HttpMultipartMimeForm empty = new HttpMultipartMimeForm();
            // An empty form still yields the closing delimiter.
            Assert.Equal("\r\n--" + Boundary(empty) + "--\r\n", Encoding.UTF8.GetString(empty.CreateContent()));

            HttpMultipartMimeForm filesOnly = new HttpMultipartMimeForm()
                .AppendFile("a", "a.txt", new byte[] { 65 })
                .AppendFile("b", "b.txt", new byte[] { 66 })
                .AppendFile("c", "c.txt", new byte[] { 67 });
            string body = Encoding.UTF8.GetString(filesOnly.CreateContent());
            string b = "--" + Boundary(filesOnly);
            Assert.StartsWith("\r\n" + b + "\r\nContent-Disposition", body);
            // "--" after the boundary never matches boundary plus CRLF, so the two counts cannot
            // overlap.
            Assert.Equal(1, Count(body, b + "--"));
            Assert.Equal(3, Count(body, b + "\r\n"));
            Assert.EndsWith("C\r\n" + b + "--\r\n", body);
        }

        [Fact]
        public void FileBytesStayRawWhileHeadersFollowContentEncoding()
        {
            // 0xFF and 0xFE are never valid UTF-8, so a text round trip would alter them;
            // comparing byte arrays proves they pass through unchanged.
            byte[] binary = { 0xFF, 0x00, 0xC3, 0x80, 0xFE };
            HttpMultipartMimeForm form = new HttpMultipartMimeForm()
                .AppendValue("caf\u00e9", "cr\u00e8me")
                .AppendFile("f\u00e9", "\u00e9.bin", binary);
            string b = "--" + Boundary(form);
            string head = "\r\n" + b + "\r\nContent-Disposition: form-data; name=\"caf\u00e9\"\r\n\r\ncr\u00e8me" +
                "\r\n" + b + "\r\nContent-Disposition: form-data; name=\"f\u00e9\"; filename=\"\u00e9.bin\"" +
                "\r\nContent-Type: application/octet-stream\r\n\r\n";
            string tail = "\r\n" + b + "--\r\n";

            // Null is included to check that the header text then falls back to UTF-8.
            foreach (Encoding encoding in new[] { Encoding.Latin1, null })
            {
                form.ContentEncoding = encoding;
                Encoding used = encoding ?? Encoding.UTF8;
                byte[] expected = used.GetBytes(head).Concat(binary).Concat(used.GetBytes(tail)).ToArray();
                Assert.Equal(expected, form.CreateContent());
            }
        }

        [Fact]
        public void StreamIsReadFromItsPositionWhenAdded()
        {
            MemoryStream stream = new MemoryStream(new byte[] { 1, 2, 3, 4 });
            // Position 2 and Dispose before CreateContent mean the body can only hold bytes 3 and
            // 4 if they were copied when the file was added.
            stream.Position = 2;
            HttpMultipartMimeForm form = new HttpMultipartMimeForm().AppendFile("f", "f.bin", stream);
            stream.Dispose();

            byte[] body = form.CreateContent();
            byte[] head = Encoding.UTF8.GetBytes("\r\nContent-Type: application/octet-stream\r\n\r\n");
            byte[] tail = Encoding.UTF8.GetBytes("\r\n--" + Boundary(form) + "--\r\n");
            // Only the end of the body is compared: head, two content bytes and tail, counted back
            // from the last byte.
            Assert.Equal(head.Concat(new byte[] { 3, 4 }).Concat(tail), body.Skip(body.Length - head.Length - 2 - tail.Length));
        }

        [Fact]
        public void MissingPathThrowsFileNotFound()
        {
            // A fresh GUID name makes the path almost certainly absent.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".missing");
            Assert.Throws<FileNotFoundException>(() => new HttpMultipartMimeForm().AddFile("f", path));
        }
    }
}
