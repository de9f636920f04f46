using System;
using System.Collections;
using System.Globalization;
using com.bravoro.zendetro.email.mime.encoders;

namespace com.bravoro.zendetro.email.mime {
    /// <summary>
    /// Summary description for MessageBodyEncoding.
    /// </summary>
    public sealed class MessageBodyEncoding {
        private static Hashtable encoders;
        private static MessageBodyEncoding instance;
        /// <summary>
        /// The constructor resets the shared static table, so the two default encoders always exist
        /// after any instance is created.
        /// </summary>
        private MessageBodyEncoding() {
            encoders = new Hashtable();

            encoders.Add("base64", new Base64Encoder());
            encoders.Add("quoted-printable", new QuotedPrintableEncoder());
        }

        /// <summary>
        /// The lazy creation has no lock, so concurrent first calls may each build an instance.
        /// </summary>
        public static MessageBodyEncoding GetInstance() {
            if (instance == null) {
                instance = new MessageBodyEncoding();
            }
            return instance;
        }

        /// <summary>
        /// Register a new Body Encoding
        /// </summary>
        /// <param name="encoder"></param>
        public void Register(IEncoder encoder) {
            CultureInfo culture = new CultureInfo("en-US");

            if (instance == null) {
                instance = new MessageBodyEncoding();
            }

            // Names are lowercased in the en-US culture, so registering the same name again
            // replaces the earlier encoder instead of throwing.
            if (encoders.ContainsKey(encoder.EncodingName.ToLower(culture))) {
                encoders[encoder.EncodingName.ToLower(culture)] = encoder;
                return;
            }

            encoders.Add(encoder.EncodingName.ToLower(culture), encoder);
        }

        /// <summary>
        /// Un Register a Body Encoder. This can not un register the default
        /// Encoding encoders "base64" and "quoted-printable"
        /// </summary>
        /// <param name="encodingName"></param>
        public void Unregister(string encodingName) {
            CultureInfo culture = new CultureInfo("en-US");

            // The two built-in encoders can't be removed. The call just returns without reporting
            // it.
            if (encodingName.ToLower(culture) == "base64" ||
                encodingName.ToLower(culture) == "quoted-printable") {
                return;
            }

            if (instance == null) {
                instance = new MessageBodyEncoding();
            }

            if (encoders.ContainsKey(encodingName.ToLower(culture))) {
                encoders.Remove(encodingName.ToLower(culture));
            }
        }

        /// <summary>
        /// Gets the encoder associated with a certain encoding name (ItemKeyed by the encodingName param.)
        /// </summary>
        /// <param name="encodingName"></param>
        /// <returns></returns>
        public IEncoder GetEncoder(string encodingName) {
            // Lookup lowercases in the current culture, while Register uses en-US, so names can
            // fail to match under some cultures.
            if (encoders.ContainsKey(encodingName.ToLower())) {
                return (IEncoder)encoders[encodingName.ToLower()];
            }
            return null;
        }
    }
}
