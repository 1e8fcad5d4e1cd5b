using System;

namespace PAShell.WinForms
{
    /// <summary>
    /// Decodes base64 text, such as the thumbnail stream of a document file; white space between
    /// the characters is skipped.
    /// </summary>
    public class Base64Decoder
    {
        private readonly char[] _source;

        public Base64Decoder(char[] source)
        {
            _source = source;
        }

        public byte[] GetDecoded()
        {
            return Convert.FromBase64CharArray(_source, 0, _source.Length);
        }
    }
}
