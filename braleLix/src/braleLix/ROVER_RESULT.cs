/*
 * A closed set of result codes: the private constructor means the static instances below are the
 * only values that can exist. The == operator is not overloaded, so results are compared by
 * reference, and each instance's text is used only by ToString for display and logs. HTTP_API
 * calls TranslateErrorCode on its current result to turn a response status into one of these
 * instances, then calls formatError to write a readable log entry when the status was not the one
 * it expected. ShouldRetry sorts results into ones worth retrying and ones that are not.
 */
using System;
using System.Net;
using Microsoft.Http;

namespace braleLix
{
    public class ROVER_RESULT
    {
        /// <summary>
        /// The only constructor always overwrites this, so "UNDEFINED" never appears on a created
        /// instance.
        /// </summary>
        private string _Result = "UNDEFINED";

        private ROVER_RESULT(string result)
        {
            _Result = result;
        }

        /// <summary>
        /// Callers compare against these exact instances, so a result from TranslateErrorCode
        /// matches a field with == only because it returns the field itself.
        /// </summary>
        public static ROVER_RESULT BAD_CERTIFICATE = new ROVER_RESULT("BAD_CERTIFICATE");
        public static ROVER_RESULT NO_NETWORK = new ROVER_RESULT("NO_NETWORK");
        public static ROVER_RESULT OK = new ROVER_RESULT("200:OK");
        public static ROVER_RESULT ACCEPTED = new ROVER_RESULT("202:ACCEPTED : { Accepted indicates that the request has been accepted for further processing.}");
        public static ROVER_RESULT NON_AUTHORATIVE_INFORMATION = new ROVER_RESULT("203:Non-Authoritative (partial) Information : { The returned metainformation in the entity-header is not the definitive set as available from the origin server, but is gathered from a local or a third-party copy.}");
        public static ROVER_RESULT NO_CONTENT = new ROVER_RESULT("204:NO_CONTENT :  NoContent indicates that the request has been successfully processed and that the response is intentionally blank");
        public static ROVER_RESULT USE_PROXY = new ROVER_RESULT("305:USE_PROXY :{UseProxy indicates that the request should use the proxy server at the URI specified in the Location header.}");
        public static ROVER_RESULT BAD_WEB_REQUEST = new ROVER_RESULT("400:BadRequest :{BadRequest indicates that the request could not be understood by the server. BadRequest is sent when no other error is applicable, or if the exact error is unknown or does not have its own error code}");
        public static ROVER_RESULT NETWORK_AUTHENTICATION_REQUIRED = new ROVER_RESULT("401 Unauthorized :{Unauthorized indicates that the requested resource requires authentication. The WWW-Authenticate header contains the details of how to perform the authentication}");
        public static ROVER_RESULT WEB_RESOURCE_NOT_FOUND = new ROVER_RESULT("404 NotFound :{NotFound indicates that the requested resource does not exist on the server.}");
        public static ROVER_RESULT POS_GET_METHOD_NOT_ALLOWED = new ROVER_RESULT("405 MethodNotAllowed :{MethodNotAllowed indicates that the request method (POST or GET) is not allowed on the requested resource.}");
        public static ROVER_RESULT PROXY_AUTHENTICATION_REQUIRED = new ROVER_RESULT("407 ProxyAuthenticationRequire :{ProxyAuthenticationRequired indicates that the requested proxy requires authentication. The Proxy-authenticate header contains the details of how to perform the authentication.}");
        public static ROVER_RESULT REQUEST_TIMEOUT = new ROVER_RESULT("408 RequestTimeout :{requestTimeout indicates that the client did not send a request within the time the server was expecting the request}");
        public static ROVER_RESULT INTERNAL_SERVER_ERROR = new ROVER_RESULT("500 InternalServerError :{ InternalServerError indicates that a generic error has occurred on the server.}");
        public static ROVER_RESULT WEB_RESOURCE_NOT_IMPLEMENTED = new ROVER_RESULT("501 NotImplemented :{NotImplemented indicates that the server does not support the requested function.}");
        public static ROVER_RESULT SERVER_TEMPORARILY_UNAVAILABLE = new ROVER_RESULT("503 ServiceUnavailable :{ServiceUnavailable indicates that the server is temporarily unavailable, usually due to high load or maintenance}");
        public static ROVER_RESULT GATEWAY_TIMEOUT = new ROVER_RESULT("504 GatewayTimeout :{GatewayTimeout indicates that an intermediate proxy server timed out while waiting for a response from another proxy or the origin server}");
        public static ROVER_RESULT UNKNOWN_ERROR = new ROVER_RESULT("UNKNOWN_ERROR");

    
        public override string ToString()
        {
            return _Result;
        }

            /// <summary>
            /// The result depends only on the status code, except in the default case, which
            /// returns the instance the method was called on. HTTP_API calls it on UNKNOWN_ERROR,
            /// so an unlisted status such as 201 Created or 302 Found comes back as UNKNOWN_ERROR.
            /// A null response throws NullReferenceException when StatusCode is read.
            /// </summary>
            public ROVER_RESULT TranslateErrorCode(HttpResponseMessage httpRes)
            {
                switch (httpRes.StatusCode)
                {
                    case HttpStatusCode.OK:
                        return (OK);
                    case HttpStatusCode.Accepted:
                        return (ACCEPTED);
                    case HttpStatusCode.NonAuthoritativeInformation:
                        return (NON_AUTHORATIVE_INFORMATION);
                    case HttpStatusCode.NoContent:
                        return (NO_CONTENT);
                    case HttpStatusCode.UseProxy:
                        return (USE_PROXY);
                    case HttpStatusCode.BadRequest:
                        return (BAD_WEB_REQUEST);
                    case HttpStatusCode.Unauthorized:
                        return (NETWORK_AUTHENTICATION_REQUIRED);
                    case HttpStatusCode.NotFound:
                        return (WEB_RESOURCE_NOT_FOUND);
                    case HttpStatusCode.MethodNotAllowed:
                        return (POS_GET_METHOD_NOT_ALLOWED);
                    case HttpStatusCode.ProxyAuthenticationRequired:
                        return (PROXY_AUTHENTICATION_REQUIRED);
                    case HttpStatusCode.RequestTimeout:
                        return (REQUEST_TIMEOUT);
                    case HttpStatusCode.InternalServerError:
                        return (INTERNAL_SERVER_ERROR);
                    case HttpStatusCode.NotImplemented:
                        return (WEB_RESOURCE_NOT_IMPLEMENTED);
                    case HttpStatusCode.ServiceUnavailable:
                        return (SERVER_TEMPORARILY_UNAVAILABLE);
                    case HttpStatusCode.GatewayTimeout:
                        return (GATEWAY_TIMEOUT);
                    default:
                        return (this);
                }

            }

            /// <summary>
            /// Only these four give false. Every other value gives true, including OK, NO_NETWORK
            /// and REQUEST_TIMEOUT, so the answer only means something for a result already known
            /// to be a failure.
            /// </summary>
            public bool ShouldRetry()
            {
                bool retVal = true;
                if (this == BAD_CERTIFICATE ||
                    this == BAD_WEB_REQUEST ||

                    this == NETWORK_AUTHENTICATION_REQUIRED ||
                    this == UNKNOWN_ERROR)
                {
                    retVal = false;
                }
                return retVal;
            }

            /// <summary>
            /// Puts the status name and the response body together with no separator, removes
            /// newlines, and turns escaped result, code and description tags into braces. For
            /// example, BadRequest with body
            /// "&amp;lt;result&amp;gt;&amp;lt;code&amp;gt;5&amp;lt;/code&amp;gt;&amp;lt;/result&amp;gt;"
            /// becomes "BadRequestResult{ code{5}}". The URL and post data are added only when they
            /// are not empty.
            /// </summary>
            public string formatError( HttpResponseMessage httpResponse, string URL="", string postData = "")
            {
             
                // The body is read outside the try, so a failure while reading it is thrown to the
                // caller instead of being swallowed.
                string httpPayload = httpResponse.Content.ReadAsString();

                string retStr ="";
                retStr += httpResponse.StatusCode.ToString();
                try
                {
                    retStr += httpPayload;
                    // Escaped angle brackets are decoded before the tags are replaced, so tags
                    // that arrive escaped are rewritten too.
                    retStr = retStr.Replace("&lt;", "<") ;
                    retStr = retStr.Replace("&gt;" , ">");
                    // Newlines are removed before the call details are added, so the body ends up
                    // on one line while the details below keep their own line breaks.
                    retStr = retStr.Replace(Environment.NewLine, "");
                    retStr = retStr.Replace("<result>", "Result{");
                    retStr = retStr.Replace("</result>", "}");
                    retStr = retStr.Replace("<code>", " code{");
                    retStr = retStr.Replace("</code>", "}");
                    retStr = retStr.Replace("<description>", " Description= {");
                    retStr = retStr.Replace("</description>", "}");
                    if (URL != "")
                    {
                        retStr += Environment.NewLine;
                        retStr += "---HTTP CALL DETAILS---" + Environment.NewLine;
                        retStr += "URL = " + URL + " " + Environment.NewLine;
                    }
                    if (postData != "")
                    {
                        retStr += Environment.NewLine;
                        retStr += "HTTP Post Data = " + Environment.NewLine;
                        // The post data goes between "<!!--" and "-->" markers, each on its own
                        // line.
                        retStr += "<!!--  " + Environment.NewLine + postData + Environment.NewLine + " -->";
                    }
                }
                catch
                {
                }
                return retStr;
            }
    }

}
