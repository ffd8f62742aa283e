using System;
using System.Net;

namespace TestUrls
{
	/// <summary>
	/// Проверка сайта
	/// </summary>
	public class CheckUrl
	{
		/// <summary>
		/// Проверка сайта
		/// </summary>
		public static HttpStatusCode TestUrl(string sUrl, out DateTime lastModified, 
			out bool bRedirected, out string responseUri, out WebExceptionStatus webExceptionStatus) 
		{
			// NotFound stays the result for any scheme other than plain http, and for network
			// failures that bring no server reply.
			HttpStatusCode nResult = HttpStatusCode.NotFound;
			webExceptionStatus = WebExceptionStatus.Success;
			bRedirected = false;
			lastModified = DateTime.MinValue;
			responseUri = string.Empty;
			try {
				// A malformed address throws UriFormatException, which is not a WebException and
				// so reaches the caller.
				Uri uri = new Uri(sUrl);

				// для Http-запроса
				if (uri.Scheme == Uri.UriSchemeHttp) {
					HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);

					// Если используется прокси, то выполняем аутентификацию на прокси
					Uri proxyUri = request.Proxy.GetProxy(uri);
					// GetProxy returns the request address itself when no proxy applies, so
					// credentials go only to a real proxy.
					if (!proxyUri.Equals(uri)) {
						// Сервер должен выполнить аутентификацию
						request.Proxy.Credentials = CredentialCache.DefaultCredentials;
					}

					// Отправляем запрос и получаем ответ удаленного сервера
					HttpWebResponse response = (HttpWebResponse)request.GetResponse();

					nResult = response.StatusCode;
					// The assignment inside the test records whether redirects ended at a
					// different address.
					if ( bRedirected = (!uri.Equals(response.ResponseUri)) ) {
						responseUri = response.ResponseUri.AbsoluteUri;
					}
					// If the date cannot be read it stays DateTime.MinValue, meaning unknown.
					try {
						lastModified = response.LastModified;
					}
					catch  {
					}
					response.Close();
				}
			}
			catch(WebException we)  {
				bool bExeption = false;
				// возвращается при отрицательном ответе
				if (we.Status == WebExceptionStatus.ProtocolError) {
					// A ProtocolError carries the server reply, so a 404 or 500 is returned as an
					// ordinary result.
					HttpWebResponse webResponse = (HttpWebResponse)we.Response;
					if (webResponse != null) {
						nResult = webResponse.StatusCode;
						webResponse.Close();
						bExeption = true;
					}
				}
				if (!bExeption)  {
					// ошибка разрешения имени - выходим в прерывании
					if (webExceptionStatus == WebExceptionStatus.NameResolutionFailure) 
						throw we;

					webExceptionStatus = we.Status;
				}
			}
			return nResult;
		}

		/// <summary>
		/// Получить список IP-адресов для Url
		/// </summary>
		public static string TestIPUrl(string strUrl) 
		{
			string IpList = null;

			Uri uri = new Uri(strUrl);
			IPHostEntry host = GetHostEntry(uri.Host);
			if (host != null && host.AddressList.Length > 0)  {
				string IP = null;
				foreach (IPAddress ip in host.AddressList) {
					IP = ip.ToString().Trim();
					if (IP.Length > 0) IpList += IP + ";";
				}
			}
			if (IpList != null && IpList.Length > 0)  
				IpList = IpList.Substring(0, IpList.Length-1);
			return IpList;
		}

		/// <summary>
		/// Получить для Url-потока таблицу IP-адресов
		/// </summary>
		public static IPHostEntry GetHostEntry(string strUrlServ)
		{
			IPHostEntry host = null;
			// An empty host skips the lookup, and lookup errors are swallowed, so both give null.
			if (strUrlServ.Length > 0)
			{
				try  {
					host = Dns.Resolve(strUrlServ);
				}
				catch (Exception) {
				}
			}
			return host;
		}
	}
}
