/*
 * Callback that returns the label text for a given label identifier.
 */
namespace Cyledex.AX.Services.Contracts.Documents;

internal interface ILabelProviderCallback
{
    string ProvideLabel(string labelId);
}
