/*
 * Supplies shared fixtures for the end-to-end tests. LocalServer serves fixed responses on a free
 * loopback port from a background thread until it is disposed. TestDb runs raw SQL against the
 * database named in App.config, binding values to ? markers by position, and seeds the url table.
 */
using System;
using System.Configuration;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using MySqlConnector;

namespace Tests
{
	/// <summary>
	/// An HTTP server on 127.0.0.1 for the checks: /ok answers 200 with Last-Modified, /moved
	/// redirects to /ok, /fail answers 500, anything else 404.
	/// </summary>
	public sealed class LocalServer : IDisposable
	{
		private readonly HttpListener m_listener = new HttpListener();
		public readonly string Root;

		public LocalServer()
		{
			// Each instance gets its own port, so servers from different test classes don't
			// collide.
			Root = "http://127.0.0.1:" + FreePort() + "/";
			m_listener.Prefixes.Add(Root);
			m_listener.Start();
			// A background thread does not keep the test process alive if Dispose is never
			// reached.
			new Thread(Serve){IsBackground = true}.Start();
		}

		/// <summary>
		/// Port 0 lets the OS pick an unused port, which is read back and released. The tests also
		/// use such a port as a target where nothing listens, to get a refused connection.
		/// </summary>
		public static int FreePort()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		private void Serve()
		{
			while(m_listener.IsListening)
			{
				HttpListenerContext ctx;
				// Once Dispose closes the listener, the blocked GetContext throws, and returning
				// here ends the thread.
				try { ctx = m_listener.GetContext(); }
				catch(Exception) { return; }
				HttpListenerResponse resp = ctx.Response;
				switch(ctx.Request.Url.AbsolutePath)
				{
					case "/ok":
						resp.AddHeader("Last-Modified", "Tue, 01 Jun 2021 10:20:30 GMT");
						break;
					case "/moved":
						// Redirect sets status 302 and a Location header that points at /ok.
						resp.Redirect(Root + "ok");
						break;
					case "/fail":
						resp.StatusCode = 500;
						break;
					default:
						resp.StatusCode = 404;
						break;
				}
				// Closing sends the status and headers with an empty body, and 200 is the default
				// when no other status was set.
				resp.Close();
			}
		}

		public void Dispose()
		{
			m_listener.Close();
		}
	}

	/// <summary>
	/// The tests' own database, named by the connection string in App.config.
	/// </summary>
	public static class TestDb
	{
		/// <summary>
		/// The same appSettings key serves both programs and the tests.
		/// </summary>
		public const string Key = "oleDbVfpCnt.ConnectionString";

		public static object Exec(string sql, params object[] values)
		{
			object[] row = Row(sql, values);
			// Returns the first column of the first row, or null when the query yields no row.
			return row.Length > 0 ? row[0] : null;
		}

		// The first row of the first result, empty when there is none.
		public static object[] Row(string sql, params object[] values)
		{
			using(MySqlConnection cnt = new MySqlConnection(ConfigurationManager.AppSettings[Key]))
			using(MySqlCommand cmd = new MySqlCommand(sql, cnt))
			{
				foreach(object v in values)
					cmd.Parameters.Add(new MySqlParameter{Value = v});
				cnt.Open();
				using(MySqlDataReader reader = cmd.ExecuteReader())
				{
					if(!reader.Read())
						return new object[0];
					object[] row = new object[reader.FieldCount];
					reader.GetValues(row);
					return row;
				}
			}
		}

		public static void Clear()
		{
			// testurl rows carry a url_id, so they are deleted before the url rows.
			Exec("DELETE FROM testurl");
			Exec("DELETE FROM url");
		}

		public static int AddUrl(string url, bool exist)
		{
			// The INSERT yields no result set, so the reader's first row is the new id. Convert
			// turns whatever integer type the driver returns into an int.
			return Convert.ToInt32(Exec("INSERT INTO url (url, exist) VALUES (?, ?); SELECT LAST_INSERT_ID()", url, exist));
		}
	}
}
