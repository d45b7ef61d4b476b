using System.Security.Cryptography;

namespace SocialKit.LightRest.OAuth
{
    /// <summary>
    /// Class to determine the OAuth signature (based on various implementation agorithms)
    /// </summary>
    public interface ISignatureProvider
    {
        /// <summary>
        /// Compute a signature based on the current parameter values
        /// </summary>
        /// <param name="signatureBaseString">string containing the parameters ready to be hashed</param>
        /// <param name="consumerSecret">OAuth consumer secret</param>
        /// <param name="tokenSecret">OAuth token secret, or null</param>
        /// <returns>OAuth signature value</returns>
        string ComputeSignature(string signatureBaseString, string consumerSecret, string tokenSecret);

        /// <summary>
        /// Gets the name for the hashing enacpsulated by this class
        /// </summary>
        string SignatureMethod { get; }
    }

    /// <summary>
    /// Some global strings related to OAuth
    /// </summary>
    public static class OAuthStrings
    {
        /// <summary>
        /// Used when retrieveing the request token to determine the response to the parent app
        /// </summary>
        public const string OutOfBandCallback = "oob";

        /// <summary>
        /// Use HMAC-SHA1 to encrypt the signature base
        /// </summary>
        public const string HMACSHA1SignatureMethod = "HMAC-SHA1";

        /// <summary>
        /// Send a plaintext representation of the signature
        /// </summary>
        public const string PLAINTEXTSignatureMethod = "PLAINTEXT";

        /// <summary>
        /// Use RSA-SHA1 to encrypt the signature base
        /// </summary>
        public const string RSASHA1SignatureMethod = "RSA-SHA1";

        /// <summary>
        /// key exchanged for the OAuth callback
        /// </summary>
        public const string OAuthCallbackKey = "oauth_callback";

        /// <summary>
        /// key exchanged for the OAuth consumer
        /// </summary>
        public const string OAuthConsumerKeyKey = "oauth_consumer_key";

        /// <summary>
        /// A key of OAuth nonce
        /// </summary>
        public const string OAuthNonceKey = "oauth_nonce";
        
        /// <summary>
        /// A key of OAuth signature
        /// </summary>
        public const string OAuthSignatureKey = "oauth_signature";
        
        /// <summary>
        /// A key of OAuth signature method
        /// </summary>
        public const string OAuthSignatureMethodKey = "oauth_signature_method";
        
        /// <summary>
        /// A key of OAuth timestamp
        /// </summary>
        public const string OAuthTimestampKey = "oauth_timestamp";

        /// <summary>
        /// Key for token exchanged in OAuth
        /// </summary>
        public const string OAuthTokenKey = "oauth_token";

        /// <summary>
        /// key for the token secret in OAuth
        /// </summary>
        public const string OAuthTokenSecretKey = "oauth_token_secret";

        /// <summary>
        /// Indentifier for verify token in OAuth
        /// </summary>
        public const string OAuthVerifierKey = "oauth_verifier";

        /// <summary>
        /// Protocol version indicator
        /// </summary>
        public const string OAuthVersionKey = "oauth_version";
    }
}
