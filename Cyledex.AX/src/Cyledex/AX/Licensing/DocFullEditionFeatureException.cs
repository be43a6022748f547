/*
 * Exception recording which DocFullEditionFeature it concerns, beside the usual message and
 * optional inner exception, so a catch block can read the feature back from Feature.
 */
using System;

namespace Cyledex.AX.Licensing
{
    public class DocFullEditionFeatureException : Exception
    {
        public DocFullEditionFeatureException(DocFullEditionFeature feature, string message)
            : base(message)
        {
            Feature = feature;
        }

        public DocFullEditionFeatureException(DocFullEditionFeature feature, string message, Exception innerException)
            : base(message, innerException)
        {
            Feature = feature;
        }

        public DocFullEditionFeature Feature { get; }
    }
}
