namespace Cyledex.AX.Email
{
    using System;

    /// <summary>
    /// Options controlling the MIME formatting of outgoing email messages.
    /// </summary>
    public class DocSmtpMessageFormatOptions
    {
        /// <summary>
        /// Default instance of the message format options.
        /// </summary>
        public static readonly DocSmtpMessageFormatOptions Default = new DocSmtpMessageFormatOptions();

        /// <summary>
        /// All options except line length and parameter encoding start at their type defaults:
        /// false for the flags and the zero member of each enum.
        /// </summary>
        private bool _international;
        private bool _allowMixedHeaderCharsets;
        private bool _alwaysQuoteParameterValues;
        private DocSmtpMessageEncodingConstraint _encodingConstraint;
        private DocSmtpMessageNewLineFormat _newLineFormat;
        /// <summary>
        /// Lines longer than 78 characters are wrapped by default.
        /// </summary>
        private int _maxLineLength = 78;
        /// <summary>
        /// Parameter values that cannot be written as plain ASCII are encoded with the RFC 2231
        /// method unless changed.
        /// </summary>
        private DocSmtpMessageParameterEncodingMethod _parameterEncodingMethod = DocSmtpMessageParameterEncodingMethod.Rfc2231;

        /// <summary>
        /// Initializes a new instance of <see cref="Cyledex.AX.Email.DocSmtpMessageFormatOptions">DocSmtpMessageFormatOptions</see> with the adapted default parameters for system operating system.
        /// </summary>
        public DocSmtpMessageFormatOptions()
        {
            // A one-character Environment.NewLine ("\n") selects Unix line endings, and the
            // two-character "\r\n" selects Dos, so the default follows the host platform.
            NewLineFormat = Environment.NewLine.Length == 1 ? DocSmtpMessageNewLineFormat.Unix : DocSmtpMessageNewLineFormat.Dos;
        }

        /// <summary>
        /// Whether international (non-ascii) headers are allowed.
        /// </summary>
        public bool International
        {
            get => _international;
            set => _international = value;
        }

        /// <summary>
        /// Whether to allow mixed encoded word charsets in the header.
        /// </summary>
        public bool AllowMixedHeaderCharsets
        {
            get => _allowMixedHeaderCharsets;
            set => _allowMixedHeaderCharsets = value;
        }

        /// <summary>
        /// Whether we should always quote parameters.
        /// <para>By default it is false.</para>
        /// </summary>
        public bool AlwaysQuoteParameterValues
        {
            get => _alwaysQuoteParameterValues;
            set => _alwaysQuoteParameterValues = value;
        }

        /// <summary>
        /// The maximum length a line can be without being wrapped.
        /// </summary>
        public int MaxLineLength
        {
            get => _maxLineLength;
            set => _maxLineLength = value;
        }

        /// <summary>
        /// A way of encoding non-ascii characters.
        /// </summary>
        public DocSmtpMessageEncodingConstraint EncodingConstraint
        {
            get => _encodingConstraint;
            set => _encodingConstraint = value;
        }

        /// <summary>
        /// The new line format.
        /// <para>By default it is detected from the operating system.</para>
        /// </summary>
        public DocSmtpMessageNewLineFormat NewLineFormat
        {
            get => _newLineFormat;
            set => _newLineFormat = value;
        }

        /// <summary>
        /// Specifies how to encode parameter values when it is impossible to use ASCII encoding directly.
        /// </summary>
        public DocSmtpMessageParameterEncodingMethod ParameterEncodingMethod
        {
            get => _parameterEncodingMethod;
            set => _parameterEncodingMethod = value;
        }
        
        /// <summary>
        /// Copies every option into the service contract object. An option added to this class must
        /// also be added here, or it never reaches the formatter.
        /// </summary>
        internal global::Cyledex.AX.Services.Contracts.Email.SmtpMessageFormatOptions ToDsiMessageFormatOptions() => new Services.Contracts.Email.SmtpMessageFormatOptions
        {
            International = International,
            AllowMixedHeaderCharsets = AllowMixedHeaderCharsets,
            AlwaysQuoteParameterValues = AlwaysQuoteParameterValues,
            MaxLineLength = MaxLineLength,
            EncodingConstraint = (Services.Contracts.Email.SmtpMessageEncodingConstraint)EncodingConstraint,
            NewLineFormat = (Services.Contracts.Email.SmtpMessageNewLineFormat)NewLineFormat,
            ParameterEncodingMethod = (Services.Contracts.Email.SmtpMessageParameterEncodingMethod)ParameterEncodingMethod
        };
    }
}
