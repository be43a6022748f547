/*
 * Serializable value wrapper around a Guid, compared by its wrapped value.
 */
using System;

namespace Cyledex.AX.Services.Contracts.Email
{
    [Serializable]
    internal readonly record struct SmtpClientHandle(Guid Value);
}
