/*
 * Checks each URL in a table from DataEngine and stores the results, reporting progress through an
 * event. WorkerProc reads the table and runs CheckUrl's two tests on each row. It writes the
 * timing, status and redirect data back with InsertUrlInfo. Progress is raised on the thread
 * running WorkerProc, with beginState first and exactly one final state at the end. Terminate only
 * sets a flag, which the row loop reads.
 */
using System;
using System.Threading;
using System.Net;


namespace TestUrls
{
	/// <summary>
	/// Class WorkerThread 的摘要说明。
	/// </summary>
	public class WorkerThread
	{
		/// <summary>
		/// endState is zero, so it is also the state before any run.
		/// </summary>
		public enum ProgressState{endState=0, beginState, progressState, terminatedState, errorState};
		
		public WorkerThread()
		{
		}

		public event ProgressEventHandler OnProgressEventHandler;
		/// <summary>
		/// 当进度更改时发生。
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnProgress(ProgressEventArgs e)
		{
			if(OnProgressEventHandler != null)
				OnProgressEventHandler(this, e);
		}
		/// <summary>
		/// WorkerProc 的委托方法，通知启动者进度再更改。
		/// </summary>
		/// <param name="strStatus"></param>
		/// <param name="nProc"></param>
		/// <param name="state"></param>
		protected virtual void NotifyProgress(string strStatus, double nProc, ProgressState state)
		{
			ProgressEventArgs e = new ProgressEventArgs(strStatus, nProc, state);
			OnProgress(e);
		}
		public void Terminate()
		{
			m_bTerminated = true;
		}
		public bool IsTerminate
		{
			get{return m_bTerminated;}
		}
		public bool IsError
		{
			get{return m_bIsError;}
		}
		public string ErrorMsg
		{
			get{return m_strError;}
		}
		public ProgressState CurState
		{
			get{return m_curState;}
		}

		public void WorkerProc()
		{
			// Flags are reset at the start, so the same instance can run again after a stop or an
			// error.
			m_bTerminated = false;
			m_bIsError = false;
			m_strError = "";
			int nTotal =-1;
			int nCur = 0;
			double nProc = 0.0;

			//通知启动者进度开始
			m_curState = ProgressState.beginState;
			NotifyProgress("Begine", nProc, m_curState);

			try
			{
				string strUrl = null;
				int url_id = -1;
				if(m_dataEngine == null)
					m_dataEngine = new DataEngine();
				System.Data.DataTable table = m_dataEngine.GetUrlTable();
				nTotal = table.Rows.Count;
				foreach(System.Data.DataRow row in table.Rows)
				{
					nCur++;
					// Checked after nCur is counted but before nProc is updated, so a stop keeps
					// the last reported fraction: with 4 rows and a stop during row 1, the loop
					// breaks at nCur 2 and terminatedState reports 0.25.
					if(m_bTerminated)
					{
						//通知启动者取消进度
						break;
					}
					url_id = Convert.ToInt32(row["url_id"]);
					strUrl = row["url"].ToString();
					//通知启动者进度
					nProc =(double)nCur/(double)nTotal;
					m_curState = ProgressState.progressState;
					// The text after ';' is the URL, which the form shows on its own line.
					this.NotifyProgress("Step: " + nCur.ToString() +  "/" + nTotal.ToString() + ";" + strUrl, nProc, m_curState);
					Thread.Sleep(0);
					
					//获取信息
					DateTime start = DateTime.Now;
					string strIP = CheckUrl.TestIPUrl(strUrl);
					if(strIP ==null)
						strIP = String.Empty;
					DateTime modifytime;
					bool bRedirect;
					string strRedirectUrl;
					HttpStatusCode httpStatusCode;
					WebExceptionStatus webExceptionStatus;
					httpStatusCode = CheckUrl.TestUrl(strUrl, out modifytime, out bRedirect, out strRedirectUrl, out webExceptionStatus);
					DateTime end = DateTime.Now;
					// The elapsed time covers both the IP lookup and the HTTP test.
					TimeSpan ts = end.Subtract(start);
					m_dataEngine.InsertUrlInfo(url_id, DateTime.Now, (int)ts.TotalMilliseconds, (int)httpStatusCode, (int)webExceptionStatus, modifytime, strIP, bRedirect, strRedirectUrl);
				}
			}
			catch(Exception ex)
			{
				m_bIsError = true;
				m_strError = ex.Message;
			}
			finally
			{
				// The engine is disconnected and dropped after each run, so the next run makes a
				// new one.
				if(m_dataEngine != null)
				{
					m_dataEngine.DisConnect();
					m_dataEngine = null;
				}
				//通知启动者进度结束
				if(m_bIsError)
				{
					m_curState = ProgressState.errorState;
					NotifyProgress("Error occurred.", nProc, m_curState);
				}
				else if(m_bTerminated == false)
				{
					m_curState = ProgressState.endState;
					NotifyProgress("Successful end!", 1, m_curState);
				}
				else
				{
					m_curState = ProgressState.terminatedState;
					NotifyProgress("Process terminated.", nProc, m_curState);
				}
			}
		}

		//事件委托
		public delegate void ProgressEventHandler(object sender, ProgressEventArgs e);

		#region Fields

		private DataEngine m_dataEngine =null;
		private ProgressState m_curState = ProgressState.endState;
		private bool m_bTerminated =false;
		private bool m_bIsError =false;
		private string m_strError = "";
		#endregion
	}
}
