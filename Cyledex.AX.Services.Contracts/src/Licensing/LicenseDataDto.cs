/*
 * Serializable, init-only carrier for license details: a signature-validity flag, license type,
 * seat counts, identifying strings, issue, validity and subscription dates, holder data and the
 * list of license parts. Values are set once through an object initializer and cannot change
 * afterwards.
 */
using System;

namespace Cyledex.AX.Services.Contracts.Licensing
{
    [Serializable]
    internal sealed class LicenseDataDto
    {
        public bool IsSignatureValid { get; init; }
        public LicenseType Type { get; init; }
        public int ServersCount { get; init; }
        public int DesignersCount { get; init; }
        public string? Version { get; init; }
        public string? LicenseKey { get; init; }
        public string? Id { get; init; }
        public string? Code { get; init; }
        public string? Name { get; init; }
        public string? Details { get; init; }
        public DateTime IssuedDate { get; init; }
        public DateTime? ValidStartDate { get; init; }
        public DateTime? ValidEndDate { get; init; }
        public bool IsTemporary { get; init; }
        public int? DaysToExpire { get; init; }
        public DateTime SubscriptionStartDate { get; init; }
        public DateTime SubscriptionEndDate { get; init; }
        public string? ProductId { get; init; }
        public string? HolderId { get; init; }
        public string? HolderName { get; init; }
        public string? HolderAddress { get; init; }
        /// <summary>
        /// Defaults to an empty array, so a reader gets zero parts instead of null when the
        /// initializer leaves it out.
        /// </summary>
        public LicensePartDto[] LicenseParts { get; init; } = Array.Empty<LicensePartDto>();
    }
}
