/*
 * Takes one URL from the command line, checks through WinINet that a network connection can be
 * attempted, resolves the URL's host to its IP addresses, then sends an HTTP request and prints
 * the outcome. Main calls TestIPUrl, which relies on GetHostEntry for the DNS lookup, and then
 * CheckUrl, which returns the HTTP status and passes back the last-modified time, redirection and
 * any network failure status through out parameters. Exceptions that reach Main, such as a
 * malformed URL or a host name that does not resolve, are printed by message only.
 */
using System;
using System.Net;
using System.Runtime.InteropServices; // DllImport

namespace SimpTest
{
    class TestUrl
    {
        [DllImport("wininet.dll")]
        public extern static uint InternetAttemptConnect(uint dwReserved);

        [System.STAThread()]
        static private void Main( string[] args )
        {
            if ( args.Length != 1 )
            {
                System.Console.WriteLine("Usage: SimpTest.exe UrlToTest" );
                System.Console.WriteLine("[Sample: SimpTest.exe http://microsoft.com/]" );
                return;
            }
            // The reserved argument is passed as 0; any nonzero return is printed as an error
            // code, and the program stops before any DNS lookup or request.
            uint iRc = InternetAttemptConnect( 0 );
            if ( iRc != 0 )
            {
                System.Console.WriteLine("Error in InternetAttemptConnect(), code = {0}", iRc.ToString() );
                return;
            }
            try
            {
                string strUrl = args[0];
                string strIP = TestIPUrl( strUrl );

                DateTime lastModified = DateTime.MinValue;
                bool bRedirected = false;
                string responseUri = string.Empty;
                WebExceptionStatus webExceptionStatus = WebExceptionStatus.Success;
                HttpStatusCode httpStatusCode = CheckUrl(strUrl, out lastModified, out bRedirected, out responseUri, out webExceptionStatus );

                System.Console.WriteLine( "Url: " + strUrl );
                if ( strIP != null && strIP.Length > 0 )
                    System.Console.WriteLine( "IP: {0}", strIP );
                // A network status other than Success means no HTTP status was received, so only
                // one of the two is printed.
                if ( webExceptionStatus != WebExceptionStatus.Success )
                    System.Console.WriteLine( "WebExceptionStatus: ({0}) {1}", (int)webExceptionStatus, webExceptionStatus.ToString() );
                else
                    System.Console.WriteLine( "HttpStatusCode: ({0}) {1}", (int)httpStatusCode, httpStatusCode.ToString() );
                // DateTime.MinValue is the marker for "no Last-Modified value was read", so the
                // line is skipped in that case.
                if ( lastModified != DateTime.MinValue )
                    System.Console.WriteLine( "LastModified: {0}", lastModified.ToString() );
                if ( bRedirected )
                    System.Console.WriteLine( "ResponseUri: " + responseUri );

            }
            catch( System.Exception excpt )
            {
                System.Console.WriteLine( "Error: {0}", excpt.Message );
            }
        }

        public static System.Net.IPHostEntry GetHostEntry( string strUrlServ )
        {
            System.Net.IPHostEntry ihe = null;
            // An empty host skips the lookup. Any exception from Dns.Resolve is swallowed, so a
            // failed lookup also yields null rather than throwing.
            if ( strUrlServ.Length > 0 )
            {
                try
                {
                    ihe = System.Net.Dns.Resolve( strUrlServ );
                }
                catch( System.Exception )
                {
                }
            }
            return ihe;
        }
        public static string TestIPUrl( string strUrl )
        {
            string strIP = null;
            System.Uri uri = new System.Uri( strUrl );
            System.Net.IPHostEntry ihe = GetHostEntry( uri.Host );
            if ( ihe != null && ihe.AddressList.Length > 0 )
            {
                string strIp = null;
                // Each non-empty address is followed by ';'. strIP starts as null, which C#
                // concatenation treats as empty, so two addresses a and b build "a;b;".
                foreach( System.Net.IPAddress ipa in ihe.AddressList )
                {
                    strIp = ipa.ToString().Trim();
                    if ( strIp.Length > 0 )
                        strIP = strIP + strIp + ";";
                }
            }
            // Drops the trailing separator, turning "a;b;" into "a;b". If no address was found,
            // strIP stays null and Main prints no IP line.
            if ( strIP != null && strIP.Length > 0  )
                strIP = strIP.Substring( 0, strIP.Length - 1 );
            return strIP;
        }

        public static HttpStatusCode CheckUrl( string sUrl,
            out DateTime lastModified, out bool bRedirected, out string responseUri,
            out WebExceptionStatus webExceptionStatus )
        {
            // Stays 404 when the request fails with a network status other than ProtocolError or
            // NameResolutionFailure, so callers must check webExceptionStatus first.
            HttpStatusCode httpStatusCode = HttpStatusCode.NotFound; // 404
            webExceptionStatus = WebExceptionStatus.Success;
            bRedirected = false;
            lastModified = DateTime.MinValue;
            responseUri = string.Empty;
        
            try
            {
                System.Uri       httpUri     = new System.Uri( sUrl );
                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(httpUri);

                // GetProxy returns the destination itself when no proxy applies, so default
                // credentials are set only when a separate proxy is used.
                Uri proxyUri = httpWebRequest.Proxy.GetProxy( httpUri );
                if ( ! proxyUri.Equals( httpUri ))
                    httpWebRequest.Proxy.Credentials = CredentialCache.DefaultCredentials;

                HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                httpStatusCode = httpWebResponse.StatusCode;
                // The assignment inside the condition records whether the final response URI
                // differs from the requested one, as after following a redirect, and only then
                // copies its absolute form.
                if ( bRedirected = ! httpUri.Equals( httpWebResponse.ResponseUri ))
                    responseUri = httpWebResponse.ResponseUri.AbsoluteUri;
                try
                {
                    // If reading LastModified throws, the exception is ignored and the value stays
                    // MinValue.
                    lastModified = httpWebResponse.LastModified;
                }
                catch
                {                }
                httpWebResponse.Close();
            }
            catch( WebException webExp )
            {
                bool bRespOK = false;
                // A protocol error means the server answered with an HTTP error status, such as
                // 500. That status is returned instead of 404, and the error response is closed.
                if ( webExp.Status == WebExceptionStatus.ProtocolError ) // ProtocolError = 7
                {
                    HttpWebResponse errResp = (HttpWebResponse)webExp.Response;
                    if ( errResp != null )
                    {
                        httpStatusCode = errResp.StatusCode;
                        errResp.Close();
                        bRespOK = true;
                    }
                }
                // With no usable response, a name that does not resolve is thrown on to Main; any
                // other network status is returned through webExceptionStatus, and the return
                // value stays at 404.
                if ( ! bRespOK  )
                {
                    if ( webExp.Status == WebExceptionStatus.NameResolutionFailure )
                        throw webExp;

                    webExceptionStatus = webExp.Status;
                }
            }

            return httpStatusCode;
        }
    }
}
