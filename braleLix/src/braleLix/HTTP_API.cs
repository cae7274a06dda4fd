/*
 * Wraps one HttpClient for GET and POST calls. Each call returns a ROVER_RESULT and hands over the
 * body as a Stream or an XDocument only when the status is the expected one. Each call resets the
 * shared _roverRet to UNKNOWN_ERROR, translates the status, logs the call details when the status
 * is not expected, and records START and END timer entries. Exceptions are caught and logged
 * inside each method, so the returned result and a null out value are the only ways a caller
 * learns of a failure. The certificate callback that CheckConnection registers also writes
 * _roverRet, so one instance's calls must not overlap.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.Net.Sockets;


using Microsoft.Http;
namespace braleLix
{
    public class HTTP_API
    {
        /// <summary>
        /// The last result, shared by every request method and by the certificate callback.
        /// </summary>
        private ROVER_RESULT _roverRet = ROVER_RESULT.UNKNOWN_ERROR;
        // Declare a client.
        HttpClient _httpClient = new HttpClient();


        /// <summary>
        /// Returns false when no network interface is up or when the host name can't be resolved.
        /// The certificate callback is registered only after both checks pass.
        /// </summary>
        public bool CheckConnection()
        {
            bool retVal = true;
            try
            {
                if (!NetworkInterface.GetIsNetworkAvailable())
                {
                    return false;
                }
                try
                {
                    // A DNS lookup of a public host name serves as the internet reachability test.
                    // Any failure returns false without logging it.
                    Dns.GetHostEntry("www.google.com");
                }
                catch
                {
                    return false;
                }
                // ServicePointManager is process-wide, so this handler applies to HTTPS requests
                // from every instance but writes this instance's _roverRet. Because += is used and
                // nothing is removed, each passing call adds one more handler.
                ServicePointManager.ServerCertificateValidationCallback
                    += new System.Net.Security.RemoteCertificateValidationCallback(ValidateRemoteCertificate);
            }
            catch (Exception e)
            {
                Utilities.LogException("CheckConnection()", e);
                retVal = false;
            }
            return retVal;
        }

        /// <summary>
        /// Accepts a certificate only when there are no policy errors. If a request then throws
        /// after a rejection, the catch returns BAD_CERTIFICATE, because the status translation
        /// never ran.
        /// </summary>
        private bool ValidateRemoteCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors policyErrors)
        {
            if (policyErrors == SslPolicyErrors.None)
            {
                _roverRet = ROVER_RESULT.OK;
            }
            else
            {
                Utilities.LogException("Certificate Validaton Error when calling rover");
                _roverRet = ROVER_RESULT.BAD_CERTIFICATE;
            }
            return policyErrors == SslPolicyErrors.None;
        }

        /// <summary>
        /// Wrapper around Rover Get that returns a a status and a Stream
        /// </summary>
        /// <param name="URL"></param>
        /// <param name="retStream"></param>
        /// <returns></returns>

        public ROVER_RESULT HTTP_Get(string URL, out Stream retStream)
        {

            retStream = null;
            // The reset means that when Get throws before any translation, the method returns
            // UNKNOWN_ERROR, or whatever the certificate callback set meanwhile.
            _roverRet = ROVER_RESULT.UNKNOWN_ERROR;

            HttpResponseMessage httpResponse;

            try
            {
                SolteLor.record("START  : Perform RoverAPI_Get URL=[" + URL + "]");
                httpResponse = _httpClient.Get(URL);
                _roverRet = _roverRet.TranslateErrorCode(httpResponse);
                // Only 200 counts as success here, so even a 204 is logged as an error and
                // retStream stays null.
                if (_roverRet == ROVER_RESULT.OK)
                {
                    // The stream is handed to the caller to read.
                    retStream = httpResponse.Content.ReadAsStream();
                }
                else
                {
                    string strErrDetails = _roverRet.formatError(httpResponse , URL);
     
                    Utilities.LogException(strErrDetails);
                }
                SolteLor.record("END  : Perform RoverAPI_Get ");

            }

            catch (Exception e)
            {
                Utilities.LogException("XXX_RoverAPI_Get =>" + URL, e);
            }

            return _roverRet;
        }

        /// <summary>
        /// Reads the whole body as a string and parses it. If the XML is malformed, the parse
        /// throws after the result was set to OK, so the method returns OK with xdocument still
        /// null.
        /// </summary>
        public ROVER_RESULT HTTP_Get(string URL, out XDocument xdocument)
        {
            xdocument = null;
            string strPayload = "";

            _roverRet = ROVER_RESULT.UNKNOWN_ERROR;
            try
            {
                SolteLor.record("START  : Perform RoverAPI_Get URL=[" + URL + "]");
                HttpResponseMessage httpResponse = _httpClient.Get(URL);
                _roverRet = _roverRet.TranslateErrorCode(httpResponse);
                if (_roverRet == ROVER_RESULT.OK)
                {
                    strPayload = httpResponse.Content.ReadAsString();
                    StringReader stream = new StringReader(strPayload);
                    xdocument = XDocument.Load(stream);
                }
                else
                {
                    string strErrDetails = _roverRet.formatError(httpResponse, URL); 
                    
                    Utilities.LogException(strErrDetails);
                }
                SolteLor.record("END  : Perform RoverAPI_Get");

            }

            catch (Exception e)
            {
                Utilities.LogException("XXX_RoverAPI_Get =>" + URL, e);
            }

            return _roverRet;
        }

        /// <summary>
        /// Succeeds when the translated result is expectedRoverResult or
        /// AlternativeExpectedRoverStatus. Translation never yields null, so the default null
        /// alternative never matches. For example, with expected OK and alternative NO_CONTENT, a
        /// 204 reply returns NO_CONTENT, leaves retStream null and logs nothing.
        /// </summary>
        public ROVER_RESULT HTTP_Post(string URL, string postXmlcontent, out Stream retStream, ROVER_RESULT expectedRoverResult, ROVER_RESULT AlternativeExpectedRoverStatus = null)
        {
            retStream = null;
            _roverRet = ROVER_RESULT.UNKNOWN_ERROR;
            try
            {
                SolteLor.record("START  : Perform ROVER_API_POST URL=[" + URL + "]");
                HttpResponseMessage httpResponse = new HttpResponseMessage();
                // The body is sent as application/xml. A null postXmlcontent throws
                // NullReferenceException, which the catch logs, and the method returns
                // UNKNOWN_ERROR.
                httpResponse = _httpClient.Post(URL, "application/xml", HttpContent.Create(postXmlcontent.ToString()));
                _roverRet = _roverRet.TranslateErrorCode(httpResponse);
                if (_roverRet == expectedRoverResult ||
                    _roverRet == AlternativeExpectedRoverStatus)
                {
                    //This is to prevent excpetion being thrown when server returns "No Content"
                    if (_roverRet != ROVER_RESULT.NO_CONTENT)
                    {
                        retStream = httpResponse.Content.ReadAsStream();
                    }
                }
                else
                {

                    // The error log includes the posted XML as well as the URL.
                    string strErrDetails = _roverRet.formatError(httpResponse, URL, postXmlcontent);

                    Utilities.LogException("RoverAPI_Post : " + strErrDetails);

                }
                SolteLor.record("END  : Perform ROVER_API_POST URL=[" + URL + "]");
            }

            catch (Exception e)
            {
                Utilities.LogException("RoverAPI_Post", e);
            }

            return _roverRet;
        }

        /// <summary>
        /// Wrappter around HTTP_post that returns status and an Xdocument
        /// This method converts the stream returned from HTTP_posr to an Xdocument
        /// </summary>
        /// <param name="URL"></param>
        /// <param name="postXmlcontent"></param>
        /// <param name="xdocument"></param>
        /// <param name="expectedRoverResult"></param>
        /// <returns></returns>
        public ROVER_RESULT HTTP_Post(string URL, string postXmlcontent, out XDocument xdocument, ROVER_RESULT expectedRoverResult, ROVER_RESULT AlternativeExpectedRoverStatus=null)
        {
            xdocument = null;
            _roverRet = ROVER_RESULT.UNKNOWN_ERROR;
            try
            {
                SolteLor.record("START  : Perform ROVER_API_POST URL=[" + URL + "]");
                HttpResponseMessage httpResponse = _httpClient.Post(URL, "application/xml", HttpContent.Create(postXmlcontent.ToString()));
                _roverRet = _roverRet.TranslateErrorCode(httpResponse);
                if (_roverRet == expectedRoverResult ||
                    _roverRet == AlternativeExpectedRoverStatus)
                {
                    //This is to prevent excpetion being thrown when server returns "No Content"
                    if (_roverRet != ROVER_RESULT.NO_CONTENT)
                    {
                        string strPayload = httpResponse.Content.ReadAsString();
                        StringReader stream = new StringReader(strPayload);
                        xdocument = XDocument.Load(stream);
                    }
                }
                else
                {
                    string strErrDetails = _roverRet.formatError(httpResponse, URL, postXmlcontent);

                    Utilities.LogException("RoverAPI_Post : Error=" + strErrDetails);
                }
                SolteLor.record("END  : Perform ROVER_API_POST URL=[" + URL + "]");
            }
            catch (Exception e)
            {
                Utilities.LogException("RoverAPI_Post", e);
            }
            return _roverRet;
        }

        /// <summary>
        /// Parses any response body without checking its status. A null response, unreadable
        /// content or malformed XML returns null, logged under the "RoverAPI_Post" label.
        /// </summary>
        public static XDocument GetXDocFromResponseMessage(HttpResponseMessage httpResponse)
        {
            XDocument xdocument = null;

            try
            {
                string strPayload = httpResponse.Content.ReadAsString();
                StringReader stream = new StringReader(strPayload);
                xdocument = XDocument.Load(stream);
            }
            catch (Exception e)
            {
                Utilities.LogException("RoverAPI_Post", e);
             }
            return xdocument;
        }
    }
}
