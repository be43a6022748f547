/*
 * Exception that carries a CertificateStatus through serialization: GetObjectData stores the
 * status as an int under the property name, and the private serialization constructor reads that
 * entry back and casts it to the enum.
 */
using System;
using System.Runtime.Serialization;

namespace Cyledex.AX.Services.Contracts.Certificates;

[Serializable]
internal sealed class CertificateVerificationException : Exception
{
    public CertificateVerificationException(CertificateStatus status, string message) : base(message)
    {
        CertificateStatus = status;
    }

    private CertificateVerificationException(SerializationInfo info, StreamingContext context) 
        : base(info, context)
    {
        CertificateStatus = (CertificateStatus)info.GetInt32(nameof(CertificateStatus));
    }

    public CertificateStatus CertificateStatus { get; }

    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        base.GetObjectData(info, context);
        // Added after the base data, so both share one SerializationInfo.
        info.AddValue(nameof(CertificateStatus), (int)CertificateStatus);
    }
}
