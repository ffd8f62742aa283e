/*
 * Runs SimpTest.exe under mono as a separate process, once per URL, and checks what it prints for
 * pages on a fresh LocalServer. The cases are a plain page, a redirect, a server error, a refused
 * connection, no arguments and a malformed URL.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Tests
{
	public class SimpTestTests : IDisposable
	{
		/// <summary>
		/// xUnit builds a new instance for each test, so each test gets its own server.
		/// </summary>
		private readonly LocalServer m_server = new LocalServer();

		public void Dispose()
		{
			m_server.Dispose();
		}

		// Runs SimpTest.exe as a user runs it and returns what it prints.
		private static string Run(params string[] args)
		{
			// The exe path is quoted, but the arguments are joined with spaces unquoted.
			ProcessStartInfo psi = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SimpTest.exe") + "\" " + string.Join(" ", args));
			psi.UseShellExecute = false;
			psi.RedirectStandardOutput = true;
			using(Process p = Process.Start(psi))
			{
				// Output is read to the end before WaitForExit, so a full pipe can't block the
				// child.
				string output = p.StandardOutput.ReadToEnd();
				p.WaitForExit();
				return output;
			}
		}

		[Fact]
		public void ChecksPageAndRedirect()
		{
			string ok = Run(m_server.Root + "ok");
			Assert.Contains("Url: " + m_server.Root + "ok", ok);
			Assert.Contains("IP: 127.0.0.1", ok);
			Assert.Contains("HttpStatusCode: (200) OK", ok);
			// The header's GMT time is expected in the machine's local time.
			Assert.Contains("LastModified: " + new DateTime(2021, 6, 1, 10, 20, 30, DateTimeKind.Utc).ToLocalTime(), ok);
			// Without a redirect, no ResponseUri line is printed.
			Assert.DoesNotContain("ResponseUri", ok);

			string moved = Run(m_server.Root + "moved");
			Assert.Contains("HttpStatusCode: (200) OK", moved);
			Assert.Contains("ResponseUri: " + m_server.Root + "ok", moved);
		}

		[Fact]
		public void ReportsErrorsAndUsage()
		{
			Assert.Contains("HttpStatusCode: (500) InternalServerError", Run(m_server.Root + "fail"));
			// Nothing listens on a freshly released port, so the request fails with ConnectFailure
			// and no HTTP status is printed.
			string refused = Run("http://127.0.0.1:" + LocalServer.FreePort() + "/");
			Assert.Contains("WebExceptionStatus: (2) ConnectFailure", refused);
			Assert.DoesNotContain("HttpStatusCode", refused);
			Assert.StartsWith("Usage: SimpTest.exe UrlToTest", Run());
			Assert.StartsWith("Error: ", Run("http//bad"));
		}
	}
}
