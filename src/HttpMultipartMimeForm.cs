using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Collections.ObjectModel;

namespace SocialKit.LightRest
{
    /// <summary>
    /// Represents a HTTP form that can be used to post either files or text.
    /// </summary>
    public class HttpMultipartMimeForm : IHttpContentCreator
    {
        const string CRLF = "\r\n";

        Collection<KeyValuePair<string, string>> values;
        Collection<HttpFormFile> files;
        readonly string boundary;
        Encoding contentEncoding;

        /// <summary>
        /// Gets a <see cref="T:System.Collections.ObjectModel.Collection`1" /> of form values.
        /// </summary>
        /// <value>The form values.</value>
        /// <returns>
        /// <see cref="T:System.Collections.ObjectModel.Collection`1" />
        /// </returns>
        public Collection<KeyValuePair<string, string>> Values
        {
            get
            {
                // The collections are created on first access, so Values and Files never return
                // null. CreateContent can read them even when nothing was added.
                if (values == null)
                {
                    values = new Collection<KeyValuePair<string, string>>();
                }
                return values;
            }
        }

        /// <summary>
        /// Gets a <see cref="T:System.Collections.ObjectModel.Collection`1" /> of files held in the form.
        /// </summary>
        /// <value>The files.</value>
        /// <returns>
        /// <see cref="T:System.Collections.ObjectModel.Collection`1" />
        /// </returns>
        public Collection<HttpFormFile> Files
        {
            get
            {
                if (files == null)
                {
                    files = new Collection<HttpFormFile>();
                }
                return files;
            }
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="HttpMultipartMimeForm"/> class with an auto generated separator.
        /// </summary>
        public HttpMultipartMimeForm()
        {
            // The boundary is a run of dashes plus the current tick count in hex. Two forms made
            // within the same tick get the same boundary. The boundary must not occur in any value
            // or file content, and nothing checks for this.
            boundary = "---------------------------" + DateTime.Now.Ticks.ToString("x", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Adds a value to the form.
        /// </summary>
        /// <param name="name">The value name.</param>
        /// <param name="value">The value.</param>
        public void AddValue(string name, string value)
        {
            Values.Add(new KeyValuePair<string, string>(name, value));
        }

        /// <summary>
        /// Adds a value to the form and then returns the form to allow fluent usage.
        /// </summary>
        /// <param name="name">The value name.</param>
        /// <param name="value">The value.</param>
        public HttpMultipartMimeForm AppendValue(string name, string value)
        {
            AddValue(name, value);
            return this;
        }

        /// <summary>
        /// Adds a file to the form.
        /// </summary>
        /// <param name="name">The name of the field.</param>
        /// <param name="file">The name of the file.</param>
        public void AddFile(string name, string file)
        {
            Files.Add(new HttpFormFile(name, file));
        }

        /// <summary>
        /// Adds a file to the form.
        /// </summary>
        /// <param name="name">The name of the field.</param>
        /// <param name="file">The name of the file.</param>
        /// <param name="fileContentType">The content type of the file.</param>
        public void AddFile(string name, string file, string fileContentType)
        {
            Files.Add(new HttpFormFile(name, file, fileContentType));
        }

        /// <summary>
        /// Adds a file to the form.
        /// </summary>
        /// <param name="name">The name of the field.</param>
        /// <param name="file">The name of the file.</param>
        /// <param name="fileContent">The contents of the file.</param>
        public void AddFile(string name, string file, Stream fileContent)
        {
            Files.Add(new HttpFormFile(name, file, fileContent));
        }

        /// <summary>
        /// Adds a file to the form.
        /// </summary>
        /// <param name="name">The name of the field.</param>
        /// <param name="file">The name of the file.</param>
        /// <param name="fileContent">The contents of the file.</param>
        public void AddFile(string name, string file, byte[] fileContent)
        {
            Files.Add(new HttpFormFile(name, file, fileContent));
        }

        /// <summary>
        /// Adds a file to the form.
        /// </summary>
        /// <param name="name">The name of the field.</param>
        /// <param name="file">The name of the file.</param>
        /// <param name="fileContentType">The content type of the file.</param>
        /// <param name="fileContent">The contents of the file.</param>
        public void AddFile(string name, string file, string fileContentType, Stream fileContent)
        {
            Files.Add(new HttpFormFile(name, file, fileContentType, fileContent));
        }

        /// <summary>
        /// Adds a file to the form.
        /// </summary>
        /// <param name="name">The name of the field.</param>
        /// <param name="file">The name of the file.</param>
        /// <param name="fileContentType">The content type of the file.</param>
        /// <param name="fileContent">The contents of the file.</param>
        public void AddFile(string name, string file, string fileContentType, byte[] fileContent)
        {
            Files.Add(new HttpFormFile(name, file, fileContentType, fileContent));
        }

        /// <summary>
        /// Adds a file to the form and then returns the form to allow fluent usage.
        /// </summary>
        /// <param name="name">The name of the field.</param>
        /// <param name="file">The name of the file.</param>
        public HttpMultipartMimeForm AppendFile(string name, string file)
        {
            AddFile(name, file);
            return this;
        }

        /// <summary>
        /// Adds a file to the form and then returns the form to allow fluent usage.
        /// </summary>
        /// <param name="name">The name of the field.</param>
        /// <param name="file">The name of the file.</param>
        /// <param name="fileContentType">The content type of the file.</param>
        public HttpMultipartMimeForm AppendFile(string name, string file, string fileContentType)
        {
            AddFile(name, file, fileContentType);
            return this;
        }

        /// <summary>
        /// Adds a file to the form and then returns the form to allow fluent usage.
        /// </summary>
        /// <param name="name">The name of the field.</param>
        /// <param name="file">The name of the file.</param>
        /// <param name="fileContent">The contents of the file.</param>
        public HttpMultipartMimeForm AppendFile(string name, string file, byte[] fileContent)
        {
            AddFile(name, file, fileContent);
            return this;
        }

        /// <summary>
        /// Adds a file to the form and then returns the form to allow fluent usage.
        /// </summary>
        /// <param name="name">The name of the field.</param>
        /// <param name="file">The name of the file.</param>
        /// <param name="fileContent">The contents of the file.</param>
        public HttpMultipartMimeForm AppendFile(string name, string file, Stream fileContent)
        {
            AddFile(name, file, fileContent);
            return this;
        }

        /// <summary>
        /// Adds a file to the form and then returns the form to allow fluent usage.
        /// </summary>
        /// <param name="name">The name of the field.</param>
        /// <param name="file">The name of the file.</param>
        /// <param name="fileContentType">The content type of the file.</param>
        /// <param name="fileContent">The contents of the file.</param>
        public HttpMultipartMimeForm AppendFile(string name, string file, string fileContentType, Stream fileContent)
        {
            AddFile(name, file, fileContentType, fileContent);
            return this;
        }

        /// <summary>
        /// Adds a file to the form and then returns the form to allow fluent usage.
        /// </summary>
        /// <param name="name">The name of the field.</param>
        /// <param name="file">The name of the file.</param>
        /// <param name="fileContentType">The content type of the file.</param>
        /// <param name="fileContent">The contents of the file.</param>
        public HttpMultipartMimeForm AppendFile(string name, string file, string fileContentType, byte[] fileContent)
        {
            AddFile(name, file, fileContentType, fileContent);
            return this;
        }

        #region IHttpContentCreator Members


        /// <summary>
        /// Gets or sets the content encoding used when creating the form data.
        /// </summary>
        /// <value>The content encoding used when creating the form data.</value>
        /// <returns>
        /// <see cref="T:Encoding" />
        /// </returns>
        public Encoding ContentEncoding
        {
            get
            {
                // A null value, whether never set or assigned later, falls back to UTF-8. This
                // getter therefore never returns null.
                if (contentEncoding == null)
                {
                    contentEncoding = Encoding.UTF8;
                }

                return contentEncoding;
            }
            set
            {
                contentEncoding = value;
            }
        }

        /// <summary>
        /// Gets the content type of the form (multipart/form-data;boundary=...) to be used when posting.
        /// You will need to set this on the request object along with ContentLength
        /// </summary>
        /// <value>The content type of the form data.</value>
        /// <returns>
        /// <see cref="T:System.String" />
        /// </returns>
        public string ContentType
        {
            get
            {
                // This must be sent as the request's Content-Type so the receiver can find the
                // same boundary that CreateContent writes into the body.
                return "multipart/form-data; boundary=" + boundary;
            }
        }


        /// <summary>
        /// Creates the content to send.
        /// You will need to set ContentType and ContentLength on the request object.
        /// </summary>
        /// <returns>
        /// An array of bytes representing the form contents
        /// </returns>
        public byte[] CreateContent()
        {
            // The whole body, including every file, is held in memory twice: once in the stream
            // and once in the returned array. Large uploads cost memory in proportion to their
            // size.
            MemoryStream postStream = new MemoryStream();

            // Each separator starts with CRLF, so it also ends the body of the part before it. A
            // file part's headers follow it directly, since this separator already ends in its own
            // CRLF.
            byte[] boundaryInBytes = ContentEncoding.GetBytes(CRLF + "--" + boundary + CRLF);

            // The closing separator has two trailing dashes and ends the whole body. It must be
            // written exactly once, after the last part, whether that part is a value or a file.
            byte[] closingBoundaryBytes = ContentEncoding.GetBytes(CRLF + "--" + boundary + "--" + CRLF);

            // A text part is written in full as separator, header, blank line and value. No CRLF
            // comes after the value, because the next separator begins with one. Keys and values
            // are inserted unescaped, so a quote in a name or the boundary text inside a value
            // would break the part framing.
            string postDataFormat = CRLF + "--" + boundary + "\r\nContent-Disposition: form-data; name=\"{0}\"" + "\r\n\r\n{1}";
            foreach (KeyValuePair<string, string> item in Values)
            {
                string postData = String.Format(postDataFormat, item.Key, item.Value);
                byte[] postDataInBytes = ContentEncoding.GetBytes(postData);
                postStream.Write(postDataInBytes, 0, postDataInBytes.Length);
            }

            // With no files the closing separator follows the last value straight away. Otherwise
            // an opening separator comes first, which the file loop does not write for its first
            // file. If Values and Files are both empty, the body is only the closing separator.
            if (Files.Count == 0)
            {
                postStream.Write(closingBoundaryBytes, 0, closingBoundaryBytes.Length);
            }
            else
            {
                postStream.Write(boundaryInBytes, 0, boundaryInBytes.Length);
            }

            // Each file part gets its field name, file name and content type. Quotes in the names
            // are not escaped.
            const string headerMimeTemplate = "Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"" + "\r\nContent-Type: {2}\r\n\r\n";

            for (int i = 0; i < Files.Count; i++)
            {
                HttpFormFile formfile = Files[i];

                // Only these headers pass through ContentEncoding. The file bytes below are copied
                // raw, so binary content is never re-encoded.
                string headerMime = String.Format(headerMimeTemplate, formfile.Name, formfile.FileName, formfile.FileContentType);

                byte[] headerMimeInBytes = ContentEncoding.GetBytes(headerMime);

                postStream.Write(headerMimeInBytes, 0, headerMimeInBytes.Length);

                postStream.Write(formfile.FileContent, 0, formfile.FileContent.Length);

                // The loop writes a plain separator between files and the closing separator after
                // the last one. That keeps exactly one closing separator in the body.
                if (i < Files.Count - 1)
                {
                    postStream.Write(boundaryInBytes, 0, boundaryInBytes.Length);
                }
                else
                {
                    postStream.Write(closingBoundaryBytes, 0, closingBoundaryBytes.Length);
                }
            }

            return postStream.ToArray();
        }

        #endregion
    }
}
