/*
 * Drives the URL checker's WorkerThread in-process against LocalServer and the test database, then
 * reads back the rows it wrote to testurl. A recording handler keeps every progress state and the
 * last status text. The error case runs in a separate AppDomain so it can load a different config.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using TestUrls;
using Xunit;

namespace Tests
{
	public class TestUrlsTests : IDisposable
	{
		private readonly LocalServer m_server = new LocalServer();
		/// <summary>
		/// Each progress event's state is kept in order, so the tests can count how many per-URL
		/// steps were reported.
		/// </summary>
		private readonly List<WorkerThread.ProgressState> m_states = new List<WorkerThread.ProgressState>();
		private string m_lastStatus;

		public TestUrlsTests()
		{
			// Runs before each test because xUnit makes a new instance per test, so each test
			// starts with empty tables.
			TestDb.Clear();
		}

		public void Dispose()
		{
			m_server.Dispose();
		}

		// Runs the worker on this thread, as FrmTestUrls' thread runs it.
		private WorkerThread Run(WorkerThread.ProgressEventHandler onProgress)
		{
			WorkerThread worker = new WorkerThread();
			worker.OnProgressEventHandler += delegate(object sender, ProgressEventArgs e)
			{
				m_states.Add(e.State);
				m_lastStatus = e.Status;
			};
			// The extra handler is added after the recorder, so each event is recorded before the
			// extra handler acts on it.
			if(onProgress != null)
				worker.OnProgressEventHandler += onProgress;
			// Runs synchronously, so every event has fired by the time the asserts run.
			worker.WorkerProc();
			return worker;
		}

		private static object[] Result(int urlId)
		{
			// The column order here matches the order of the expected arrays below.
			return TestDb.Row("SELECT httpstatus, webstatus, ip, redirected, respuri, modified FROM testurl WHERE url_id = ?", urlId);
		}

		[Fact]
		public void RecordsEachActiveUrl()
		{
			int ok = TestDb.AddUrl(m_server.Root + "ok", true);
			int missing = TestDb.AddUrl(m_server.Root + "missing", true);
			int moved = TestDb.AddUrl(m_server.Root + "moved", true);
			int refused = TestDb.AddUrl("http://127.0.0.1:" + LocalServer.FreePort() + "/", true);
			// A URL with exist false gets no testurl row, so there are four rows and four progress
			// steps, not five.
			TestDb.AddUrl(m_server.Root + "off", false);

			WorkerThread worker = Run(null);

			Assert.Equal(WorkerThread.ProgressState.endState, worker.CurState);
			Assert.Equal("Successful end!", m_lastStatus);
			Assert.Equal(4, m_states.FindAll(s => s == WorkerThread.ProgressState.progressState).Count);
			// COUNT(*) comes back as a long, hence 4L.
			Assert.Equal(4L, TestDb.Exec("SELECT COUNT(*) FROM testurl"));
			Assert.Equal(new object[] {200m, 0m, "127.0.0.1", false, "", new DateTime(2021, 6, 1, 10, 20, 30, DateTimeKind.Utc).ToLocalTime()}, Result(ok));
			// /missing sends no Last-Modified, so modified is stored as NULL.
			Assert.Equal(new object[] {404m, 0m, "127.0.0.1", false, "", DBNull.Value}, Result(missing));
			Assert.Equal(new object[] {200m, 0m, "127.0.0.1", true, m_server.Root + "ok", new DateTime(2021, 6, 1, 10, 20, 30, DateTimeKind.Utc).ToLocalTime()}, Result(moved));
			// A refused connection records webstatus 2, httpstatus 404 and an empty respuri.
			Assert.Equal(new object[] {404m, 2m, "127.0.0.1", false, "", DBNull.Value}, Result(refused));
		}

		[Fact]
		public void TerminateStopsAfterCurrentUrl()
		{
			TestDb.AddUrl(m_server.Root + "ok", true);
			TestDb.AddUrl(m_server.Root + "missing", true);

			WorkerThread worker = Run(delegate(object sender, ProgressEventArgs e)
			{
				// Asks to stop at the first per-URL progress. The single row asserted below shows
				// the stop is honoured only after that URL's result has been written.
				if(e.State == WorkerThread.ProgressState.progressState)
					((WorkerThread)sender).Terminate();
			});

			Assert.Equal(WorkerThread.ProgressState.terminatedState, worker.CurState);
			Assert.Equal("Process terminated.", m_lastStatus);
			Assert.Equal(1L, TestDb.Exec("SELECT COUNT(*) FROM testurl"));
		}

		[Fact]
		public void UnreachableDatabaseEndsInError()
		{
			// The settings are read once per domain, so the run goes in a domain of its own whose
			// config names a port where no server listens.
			string config = Path.GetTempFileName();
			// The active connection string is swapped for one that points at a port with no
			// server.
			File.WriteAllText(config, File.ReadAllText(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile).Replace(
				ConfigurationManager.AppSettings[TestDb.Key], "Server=127.0.0.1;Port=" + LocalServer.FreePort() + ";User ID=testurls;Password=testurls"));
			AppDomainSetup setup = new AppDomainSetup();
			setup.ApplicationBase = AppDomain.CurrentDomain.BaseDirectory;
			setup.ConfigurationFile = config;
			AppDomain domain = AppDomain.CreateDomain("unreachable", null, setup);
			try
			{
				// RunInDomain is static, so no instance of this class has to cross into the other
				// domain.
				domain.DoCallBack(RunInDomain);
				// Results come back through the domain's data slots because the worker lives only
				// inside that domain.
				Assert.Equal(WorkerThread.ProgressState.errorState, domain.GetData("state"));
				Assert.Equal("Error occurred.", domain.GetData("status"));
				Assert.NotEqual("", domain.GetData("error"));
			}
			finally
			{
				AppDomain.Unload(domain);
				File.Delete(config);
			}
		}

		private static void RunInDomain()
		{
			WorkerThread worker = new WorkerThread();
			worker.OnProgressEventHandler += delegate(object sender, ProgressEventArgs e)
			{
				// Each event overwrites the slot, so only the last status remains.
				AppDomain.CurrentDomain.SetData("status", e.Status);
			};
			worker.WorkerProc();
			AppDomain.CurrentDomain.SetData("state", worker.CurState);
			AppDomain.CurrentDomain.SetData("error", worker.ErrorMsg);
		}
	}
}
