/*
 * Forwards each callback label lookup to the wrapped label provider; deriving from
 * MarshalByRefObject lets another AppDomain call it by proxy instead of getting a copy.
 */
using System;

using Cyledex.AX.Services.Contracts.Documents;

namespace Cyledex.AX.Reporting;

/// <summary>
/// MarshalByRefObject that implements
/// <see cref="ILabelProviderCallback"/> for cross-AppDomain marshalling.
/// </summary>
internal sealed class LabelProviderCallbackBridge : MarshalByRefObject, ILabelProviderCallback
{
    private readonly ILabelProvider _labelProvider;

    public LabelProviderCallbackBridge(ILabelProvider labelProvider)
    {
        _labelProvider = labelProvider;
    }

    /// <summary>
    /// Returns null rather than throwing when the bridge was built with a null provider.
    /// </summary>
    public string ProvideLabel(string labelId) => _labelProvider?.ProvideLabel(labelId);
}
