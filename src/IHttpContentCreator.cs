using System;
using System.Text;

namespace SocialKit.LightRest
{
    /// <summary>
    /// An interface to manage MIME Content.
    /// </summary>
    public interface IHttpContentCreator
    {
        /// <summary>
        /// Gets or sets the encoding used in the content creation process.
        /// This may be ignored by the actual implementation but is included for reference.
        /// </summary>
        /// <value>The content encoding used when creating the content.</value>
        /// <returns>
        /// <see cref="T:System.Text.Encoding" />
        /// </returns>
        Encoding ContentEncoding { get; set; }

        /// <summary>
        /// Gets the content type, this will be set on the request's type before it is sent.
        /// </summary>
        /// <value>The type of the content.</value>
        /// <returns>
        /// <see cref="T:System.String" />
        /// </returns>
        string ContentType { get; }

        /// <summary>
        /// Creates the content to be sent..
        /// </summary>
        /// <returns>An array of bytes representing the contents.</returns>
        byte[] CreateContent();
    }
}
