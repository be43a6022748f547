/*
 * Serializable, init-only license entry: id, name, quantity and a feature flag.
 */
using System;

namespace Cyledex.AX.Services.Contracts.Licensing
{
    [Serializable]
    internal sealed class LicensePartDto
    {
        public string Id { get; init; }
        public string Name { get; init; }
        public int Quantity { get; init; }
        public bool IsFeature { get; init; }
    }
}
