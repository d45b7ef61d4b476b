using System.IO;

namespace SocialKit.LightRest
{
    /// <summary>
    /// Represents a file held in a <see cref="HttpMultipartMimeForm"/>.
    /// </summary>
    public class HttpFormFile
    {
        const string DefaultContentType = "application/octet-stream";

        /// <summary>
        /// Initializes a new instance of the <see cref="HttpFormFile"/> class from a file on disk.
        /// </summary>
        /// <param name="name">The name of the field.</param>
        /// <param name="file">The path of the file.</param>
        public HttpFormFile(string name, string file)
            : this(name, file, DefaultContentType)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HttpFormFile"/> class from a file on disk.
        /// </summary>
        /// <param name="name">The name of the field.</param>
        /// <param name="file">The path of the file.</param>
        /// <param name="fileContentType">The content type of the file.</param>
        public HttpFormFile(string name, string file, string fileContentType)
            : this(name, Path.GetFileName(file), fileContentType, File.ReadAllBytes(file))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HttpFormFile"/> class.
        /// </summary>
        /// <param name="name">The name of the field.</param>
        /// <param name="file">The name of the file.</param>
        /// <param name="fileContent">The contents of the file, read from its current position to its end.</param>
        public HttpFormFile(string name, string file, Stream fileContent)
            : this(name, file, DefaultContentType, fileContent)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HttpFormFile"/> class.
        /// </summary>
        /// <param name="name">The name of the field.</param>
        /// <param name="file">The name of the file.</param>
        /// <param name="fileContent">The contents of the file.</param>
        public HttpFormFile(string name, string file, byte[] fileContent)
            : this(name, file, DefaultContentType, fileContent)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HttpFormFile"/> class.
        /// </summary>
        /// <param name="name">The name of the field.</param>
        /// <param name="file">The name of the file.</param>
        /// <param name="fileContentType">The content type of the file.</param>
        /// <param name="fileContent">The contents of the file, read from its current position to its end.</param>
        public HttpFormFile(string name, string file, string fileContentType, Stream fileContent)
            : this(name, file, fileContentType, ReadToEnd(fileContent))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HttpFormFile"/> class.
        /// </summary>
        /// <param name="name">The name of the field.</param>
        /// <param name="file">The name of the file.</param>
        /// <param name="fileContentType">The content type of the file.</param>
        /// <param name="fileContent">The contents of the file.</param>
        public HttpFormFile(string name, string file, string fileContentType, byte[] fileContent)
        {
            Name = name;
            FileName = file;
            FileContentType = fileContentType;
            FileContent = fileContent;
        }

        /// <summary>
        /// Gets the name of the field.
        /// </summary>
        /// <value>The name of the field.</value>
        public string Name { get; }

        /// <summary>
        /// Gets the name of the file, as sent in the filename of the part.
        /// </summary>
        /// <value>The name of the file.</value>
        public string FileName { get; }

        /// <summary>
        /// Gets the content type of the file.
        /// </summary>
        /// <value>The content type of the file.</value>
        public string FileContentType { get; }

        /// <summary>
        /// Gets the contents of the file.
        /// </summary>
        /// <value>The contents of the file.</value>
        public byte[] FileContent { get; }

        static byte[] ReadToEnd(Stream stream)
        {
            MemoryStream content = new MemoryStream();
            stream.CopyTo(content);
            return content.ToArray();
        }
    }
}
