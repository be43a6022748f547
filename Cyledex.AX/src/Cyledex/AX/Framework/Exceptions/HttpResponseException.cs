/*
 * Builds an exception whose message is derived from an HTTP status code. The constructor hands the
 * code to a static helper inside its base-constructor call, so the text is fixed when the
 * exception is created. The helper picks a reason sentence from one of two nested switches, chosen
 * by the numeric value of the code, and formats that sentence together with the number. The
 * exception holds no other state, so the status code can be recovered only from the message text.
 */
using System;
using System.Net;

namespace Cyledex.AX.Framework.Exceptions
{
    /// <summary>
    /// Exception raised for an HTTP response whose status code was not expected; builds its message
    /// text from the status code.
    /// </summary>
    public class HttpResponseException : Exception
    {
        /// <summary>
        /// The helper must be static because it runs inside the base-constructor call, before the
        /// instance exists. For example, HttpStatusCode.NotFound produces the message "Received an
        /// unexpected HTTP response (HttpStatusCode: 404; Message: The server has not found
        /// anything matching the Request-URI)."
        /// </summary>
        public HttpResponseException(HttpStatusCode statusCode)
            : base(GetReasonText(statusCode))
        {
        }

        /// <summary>
        /// Maps a status code to a readable reason and wraps it as "Received an unexpected HTTP
        /// response (HttpStatusCode: 404; Message: ...)." Codes with no case still get a message,
        /// with the generic unknown reason.
        /// </summary>
        private static string GetReasonText(HttpStatusCode statusCode)
        {
            // Every switch branch assigns a value, so this initial empty string never reaches the
            // returned message.
            var reason = "";


            // Splits the codes at 206 so 1xx and 2xx are looked up in the lower switch and
            // everything from 207 up in the upper one. A 2xx code above 206 falls into the upper
            // switch and gets the unknown reason.
            switch ((int)statusCode)
            {
                // Relational pattern in a switch case; needs a C# 9 or later language version even
                // on .NET Framework 4.7.2.
                case > 206:
                    // This inner switch matches enum members, but the cases compare numeric
                    // values, so only codes that reach this branch through the numeric test above
                    // can match. A 3xx, 4xx or 5xx code that is listed below gets its own
                    // sentence, and any other code goes to the default.
                    switch (statusCode)
                    {
                        // HttpStatusCode gives some values more than one name, such as Ambiguous
                        // for 300 and Redirect for 302. A code passed under an alias name matches
                        // the same case, because the comparison is by value.
                        case HttpStatusCode.MultipleChoices:
                            reason = "There are multiple options for the resource that the client may follow.";
                            break;
                        case HttpStatusCode.MovedPermanently:
                            reason = "The requested resource has been assigned a new permanent URI.";
                            break;
                        case HttpStatusCode.Found:
                            reason = "The requested resource resides temporarily under a different URI.";
                            break;
                        case HttpStatusCode.SeeOther:
                            reason = "The response to the request can be found under another URI.";
                            break;
                        case HttpStatusCode.NotModified:
                            reason = "The resource has not been modified since the version specified by the request headers.";
                            break;
                        case HttpStatusCode.UseProxy:
                            reason = "The requested resource must be accessed through the proxy given by the location field.";
                            break;
                        // TemporaryRedirect (307) uses the same sentence as Found (302), so the
                        // number in the message is the only thing that tells the two apart.
                        case HttpStatusCode.TemporaryRedirect:
                            reason = "The requested resource resides temporarily under a different URI.";
                            break;
                        case HttpStatusCode.BadRequest:
                            reason = "The request could not be understood by the server due to malformed syntax.";
                            break;
                        case HttpStatusCode.Unauthorized:
                            reason = "The request requires user authentication.";
                            break;
                        case HttpStatusCode.PaymentRequired:
                            reason = "Payment is required and has not been provided.";
                            break;
                        case HttpStatusCode.Forbidden:
                            reason = "The server understood the request, but is refusing to fulfill it.";
                            break;
                        case HttpStatusCode.NotFound:
                            reason = "The server has not found anything matching the Request-URI.";
                            break;
                        case HttpStatusCode.MethodNotAllowed:
                            reason = "The method specified in the Request-Line is not allowed for the resource identified by the Request-URI.";
                            break;
                        case HttpStatusCode.NotAcceptable:
                            reason = "The resource identified by the request is only capable of generating response entities which have content characteristics not acceptable according to the accept headers sent in the request.";
                            break;
                        case HttpStatusCode.ProxyAuthenticationRequired:
                            reason = "The client must first authenticate itself with the proxy.";
                            break;
                        case HttpStatusCode.RequestTimeout:
                            reason = "The client did not produce a request within the time that the server was prepared to wait.";
                            break;
                        case HttpStatusCode.Conflict:
                            reason = "The request could not be completed due to a conflict with the current state of the resource.";
                            break;
                        case HttpStatusCode.Gone:
                            reason = "The requested resource is no longer available at the server and no forwarding address is known.";
                            break;
                        case HttpStatusCode.LengthRequired:
                            reason = "The request did not specify the length of its content, which is required by the requested resource.";
                            break;
                        case HttpStatusCode.PreconditionFailed:
                            reason = "The server does not meet one of the preconditions that the requester put on the request.";
                            break;
                        case HttpStatusCode.RequestEntityTooLarge:
                            reason = "The request is larger than the server is willing or able to process.";
                            break;
                        case HttpStatusCode.RequestUriTooLong:
                            reason = "The URI provided was too long for the server to process.";
                            break;
                        case HttpStatusCode.UnsupportedMediaType:
                            reason = "The server is refusing to service the request because the entity of the request is in a format not supported by the requested resource for the requested method.";
                            break;
                        case HttpStatusCode.RequestedRangeNotSatisfiable:
                            // This case covers 416.
                            reason = "The client has asked for a portion of the file, but the server cannot supply that portion.";
                            break;
                        case HttpStatusCode.ExpectationFailed:
                            reason = "The server cannot meet the requirements of the Expect request-header field.";
                            break;
                        // UpgradeRequired is 426 and is the highest 4xx value handled here. Codes
                        // from 427 to 499, such as 429, reach the default and get the unknown
                        // reason.
                        case HttpStatusCode.UpgradeRequired:
                            reason = "The client should switch to a different protocol.";
                            break;


                        // The 5xx cases run from 500 to 505. Any higher 5xx code falls through to
                        // the default.
                        case HttpStatusCode.InternalServerError:
                            reason = "An internal server error occurred.";
                            break;
                        case HttpStatusCode.NotImplemented:
                            reason = "The server does not support the functionality required to fulfill the request.";
                            break;
                        case HttpStatusCode.BadGateway:
                            reason = "The server received an invalid response from the upstream server.";
                            break;
                        case HttpStatusCode.ServiceUnavailable:
                            reason =
                                "The server is currently unable to handle the request due to temporary overloading or maintenance of the server.";
                            break;
                        case HttpStatusCode.GatewayTimeout:
                            reason = "The server did not receive a timely response from the upstream server.";
                            break;
                        case HttpStatusCode.HttpVersionNotSupported:
                            reason =
                                "The server does not support the HTTP protocol version that was used in the request message.";
                            break;
                        // Covers codes above 206 with no case here, such as 417 siblings not
                        // listed or any code outside the enum.
                        default:
                            // Traced for 418: (int)418 > 206 sends it to this branch, and no case
                            // matches. The message ends "Message: An unknown status code was
                            // received)." because the trailing period of the reason is trimmed.
                            reason = "An unknown status code was received.";
                            break;
                    }
                    // C# forbids falling from one switch section into the next. This break ends
                    // the outer section after the inner switch has set the reason, so control goes
                    // on to the return.
                    break;
                // Handles every value of 206 or less, because the relational case above takes only
                // values greater than 206. This includes the 1xx codes, 200 to 206, and any zero
                // or negative value.
                default:
                    // This switch matches enum members in the same way as the upper one. A 1xx or
                    // 2xx code that is not listed, such as 102, gets the unknown reason.
                    switch (statusCode)
                    {
                        // Continue is 100, the lowest code handled by either switch.
                        case HttpStatusCode.Continue:
                            reason = "Continue with the request.";
                            break;
                        case HttpStatusCode.SwitchingProtocols:
                            reason = "The protocol is being switched.";
                            break;
                        // Traced for 200: the value is not greater than 206, so it lands here. The
                        // message reads "(HttpStatusCode: 200; Message: The request succeeded)."
                        // This exception can therefore be raised for a success code when that code
                        // was not the one expected.
                        case HttpStatusCode.OK:
                            reason = "The request succeeded.";
                            break;
                        case HttpStatusCode.Created:
                            reason =
                                "The request has been fulfilled and resulted in a new resource being created.";
                            break;
                        case HttpStatusCode.Accepted:
                            reason =
                                "The request has been accepted for processing, but the processing has not been completed.";
                            break;
                        case HttpStatusCode.NonAuthoritativeInformation:
                            reason =
                                "The request was successful but the information in the response is from a third party.";
                            break;
                        case HttpStatusCode.NoContent:
                            reason = "The request succeeded but there is no new information to send back.";
                            break;
                        case HttpStatusCode.ResetContent:
                            reason = "The request succeeded; reset the document view.";
                            break;
                        // PartialContent is 206, the boundary value. It is the highest code that
                        // this lower switch handles, and it cannot reach the upper switch.
                        case HttpStatusCode.PartialContent:
                            reason =
                                "The server is delivering only part of the resource due to a range header sent by the client.";
                            break;
                        // Covers codes up to 206 with no case here, including zero and negative
                        // values cast to HttpStatusCode.
                        default:
                            // Uses the same text as the upper default, so an unhandled code
                            // produces an identical message on either side of the 206 split. Only
                            // the number differs.
                            reason = "An unknown status code was received.";
                            break;
                    }
                    // Closes the lower section just as the upper one is closed. Both sections
                    // leave reason assigned, so the return below never sees an unassigned or stale
                    // value.
                    break;
            }
            // The trailing period is trimmed so the reason sits inside the parentheses without
            // doubled punctuation, e.g. "...Message: The request requires user authentication)."
            return $"Received an unexpected HTTP response (HttpStatusCode: {(int)statusCode}; Message: {reason.TrimEnd('.')}).";
        }
    }
}
