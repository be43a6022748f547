/*
 * Session-based XPath contract: CreateSession returns a handle that Evaluate, TryEvaluate,
 * Validate and GetDataSectionSchema act on, and DisposeSession ends the session.
 */
using Cyledex.IsolatedServices;

namespace Cyledex.AX.Services.Contracts.Documents.Legacy;

[ServiceContract(ServiceLifetime.Singleton)]
internal interface IXPathService
{
    XPathSessionHandle CreateSession(string ddspXml, string cultureCode, XPathLabelCallback labelCallback);

    string Evaluate(XPathSessionHandle session, string dataSectionName, string xPathExpression);

    /// <summary>
    /// Reports success as a bool, with the value and the error text in out parameters.
    /// </summary>
    bool TryEvaluate(XPathSessionHandle session, string dataSectionName, string xPathExpression, out string result,
        out string errMsg);

    bool Validate(XPathSessionHandle session);

    string GetDataSectionSchema(XPathSessionHandle session, string dataSectionName);

    void DisposeSession(XPathSessionHandle session);
}
