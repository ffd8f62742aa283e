/*
 * Runs a URL-checking job on a background thread from a small dialog and shows its progress. Start
 * first calls WinINet's InternetAttemptConnect, then runs WorkerThread.WorkerProc on a new
 * background thread and subscribes OnProgress to its progress event. OnProgress moves the progress
 * bar and splits the status text into a status line and a URL line. On a final state it posts
 * WaitEndProgress to the form's thread with BeginInvoke. WaitEndProgress joins the thread, clears
 * it and restores the Start button. The static thread and flag fields carry the run state between
 * these calls.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text;
using System.Threading;
using System.Runtime.InteropServices;

namespace TestUrls
{
	/// <summary>
	/// Class FrmTestUrls 的摘要说明。
	/// </summary>
	public class FrmTestUrls : System.Windows.Forms.Form
	{
		#region 构造函数

		public FrmTestUrls()
		{
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();

			// Keeps the designer caption so OnFormSizeChanged can restore it after showing the
			// status while minimized.
			m_Caption = this.Text;
			lblStatus.Text = "Wating operation...";
			lblUrl.Text = "(none)";

			m_buffStatus = new System.Text.StringBuilder();
		}

		#endregion

		#region 重载 FrmTestUrls 的 Dispose 以清理组件列表。

		protected override void Dispose(bool disposing)
		{
			// Unsubscribes and drops the worker, aborts a still-running thread and resets the
			// static run state, so a later form starts from no run.
			if(m_workerThread != null)
			{
				if(m_bIsInitEvent)
				{
					m_workerThread.OnProgressEventHandler -= new WorkerThread.ProgressEventHandler(this.OnProgress);
					m_bIsInitEvent = false;
				}
				m_workerThread = null;
			}
			if(m_threadProgress != null)
			{
				if(m_threadProgress.IsAlive)
					m_threadProgress.Abort();
				m_threadProgress = null;
			}
			m_CallWaitEndProgress = null;
			m_bWaitEndProgressCalled = false;

			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Windows 窗体设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器 
		/// 修改此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FrmTestUrls));
			this.btnStart = new System.Windows.Forms.Button();
			this.btnExit = new System.Windows.Forms.Button();
			this.progressBar1 = new System.Windows.Forms.ProgressBar();
			this.lblStatus = new System.Windows.Forms.Label();
			this.lblUrl = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// btnStart
			// 
			this.btnStart.Location = new System.Drawing.Point(48, 112);
			this.btnStart.Name = "btnStart";
			this.btnStart.Size = new System.Drawing.Size(88, 32);
			this.btnStart.TabIndex = 0;
			this.btnStart.Text = "Start";
			this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
			// 
			// btnExit
			// 
			this.btnExit.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnExit.Location = new System.Drawing.Point(144, 112);
			this.btnExit.Name = "btnExit";
			this.btnExit.Size = new System.Drawing.Size(88, 32);
			this.btnExit.TabIndex = 1;
			this.btnExit.Text = "Close";
			this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
			// 
			// progressBar1
			// 
			this.progressBar1.Location = new System.Drawing.Point(16, 80);
			this.progressBar1.Name = "progressBar1";
			this.progressBar1.Size = new System.Drawing.Size(256, 23);
			this.progressBar1.TabIndex = 2;
			// 
			// lblStatus
			// 
			this.lblStatus.Location = new System.Drawing.Point(16, 8);
			this.lblStatus.Name = "lblStatus";
			this.lblStatus.Size = new System.Drawing.Size(256, 23);
			this.lblStatus.TabIndex = 3;
			this.lblStatus.Text = "Status";
			// 
			// lblUrl
			// 
			this.lblUrl.Location = new System.Drawing.Point(8, 32);
			this.lblUrl.Name = "lblUrl";
			this.lblUrl.Size = new System.Drawing.Size(280, 40);
			this.lblUrl.TabIndex = 4;
			this.lblUrl.Text = "Url";
			// 
			// FrmTestUrls
			// 
			this.AcceptButton = this.btnStart;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnExit;
			this.ClientSize = new System.Drawing.Size(292, 151);
			this.Controls.Add(this.lblUrl);
			this.Controls.Add(this.lblStatus);
			this.Controls.Add(this.progressBar1);
			this.Controls.Add(this.btnExit);
			this.Controls.Add(this.btnStart);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "FrmTestUrls";
			this.Text = "Test Urls";
			this.SizeChanged += new System.EventHandler(this.OnFormSizeChanged);
			this.ResumeLayout(false);

		}
		#endregion

		#region 应用程序的主入口点
		/// <summary>
		/// 应用程序的主入口点。
		/// </summary>
		[STAThread]
		static void Main() 
		{
			Application.Run(new FrmTestUrls());
		}
		#endregion

		#region Form controls event
		private void btnExit_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void btnStart_Click(object sender, System.EventArgs e)
		{
			// The button text is the only run flag here: SetExitEnabled sets it to "Stop" when the
			// worker reports beginState and back to "Start" in WaitEndProgress.
			if(btnStart.Text =="Start")
				StartOperation();
			else
				StopOperation();
		}

		#endregion

		#region private method
		[DllImport("wininet.dll")]
		public static extern uint InternetAttemptConnect(uint dwReserved);

		private bool StartOperation()
		{
			bool bRetVal =false;

			uint dwret;

			// WinINet returns zero when the attempt succeeds; any other value is shown as an error
			// and no thread is started.
			dwret = InternetAttemptConnect(0);
			if(dwret != 0)
			{
				MessageBox.Show(this, "Error in InternetAttemptConnect(), ErrorCode=" + dwret.ToString());
				return bRetVal;
			}

			// The worker is kept across runs and the event is attached only once, guarded by
			// m_bIsInitEvent, so repeated runs do not stack handlers.
			if(m_workerThread == null)
				m_workerThread = new WorkerThread();
			// A non-null m_threadProgress means a run is still active or not yet joined, so a
			// second start does nothing and returns false.
			if(m_threadProgress == null && m_workerThread != null)
			{
				try
				{
					if(!m_bIsInitEvent)
					{
						m_workerThread.OnProgressEventHandler += new WorkerThread.ProgressEventHandler(this.OnProgress);
						m_bIsInitEvent = true;
					}
					if(m_bIsInitEvent && m_CallWaitEndProgress == null)
					{
						m_CallWaitEndProgress = new MethodInvoker(this.WaitEndProgress);
						m_bWaitEndProgressCalled = false;
					}
					m_threadProgress = new Thread(new ThreadStart(m_workerThread.WorkerProc));
					if(m_threadProgress != null)
					{
						//begin
						SetWaitCursor(true);
						m_threadProgress.IsBackground = true;
						m_threadProgress.Start();
						// Spins until the new thread has started, so the run counts as started
						// before this method returns, even if it has already ended.
						do
						{
						}while((m_threadProgress.ThreadState & ThreadState.Unstarted) != 0);
						Thread.Sleep(1);
						bRetVal =true;
					}
				}
				catch(Exception ex)
				{
					if(ex.Message.Length >0)
						MessageBox.Show(this, "Exception: " + ex.ToString());
					else
						MessageBox.Show(this, "Unknown exception.");
				}
				finally
				{
					// Clearing the thread on failure lets a later Start try again instead of
					// seeing a run as active.
					if(!bRetVal)
						m_threadProgress = null;
				}
			}
			return bRetVal;
		}
		private void StopOperation()
		{
			if(m_workerThread != null)
			{
				// Only sets the worker's flag; the worker reads it at the top of each row, so the
				// URL being checked is finished first and the run ends through the terminatedState
				// event.
				m_workerThread.Terminate();
				Thread.Sleep(1);
			}
		}
		/// <summary>
		/// Process Event(0%-100%)
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnProgress(object sender, ProgressEventArgs e)
		{
			bool bIsFinalProgress =false;

			switch(e.State)
			{
				case WorkerThread.ProgressState.beginState:
					//Begin
					SetExitEnabled(false);
					progressBar1.Value = 0;
					break;
				case WorkerThread.ProgressState.progressState:
					// Proc is a fraction from 0 to 1, so 3 of 4 rows gives 0.75 and the bar shows
					// 75.
					progressBar1.Value = (int)(e.Proc*100);
					break;
				case WorkerThread.ProgressState.terminatedState:
					progressBar1.Value = (int)(e.Proc*100);
					//Unsuccessful end
					bIsFinalProgress = true;
					break;
				case WorkerThread.ProgressState.errorState:
					progressBar1.Value = (int)(e.Proc*100);
					if(m_workerThread != null && m_workerThread.ErrorMsg.Length >0)
						MessageBox.Show(this, "Exception: " + m_workerThread.ErrorMsg);
					//Error end
					bIsFinalProgress = true;
					break;
				case WorkerThread.ProgressState.endState:
					progressBar1.Value = 100;
					//Successful end
					bIsFinalProgress = true;
					break;
			}
			//SetProgressCursor
			SetWaitCursor(!bIsFinalProgress);
			//SetStatus
			m_buffStatus.Length = 0;
			m_buffStatus.AppendFormat("{0:0.00%} {1}", e.Proc, e.Status);
			string strStatus = m_buffStatus.ToString();
			string[] items = strStatus.Split(m_delim);
			lblStatus.Text = items[0];
			lblUrl.Text	=items.Length >1 ? items[1]:"(none)";
			if(this.WindowState == FormWindowState.Minimized)
				this.Text = lblStatus.Text;

			if(bIsFinalProgress)
			{
				// The flag stops a second final event from posting WaitEndProgress twice before
				// the first post has run.
				if(m_CallWaitEndProgress != null && m_bWaitEndProgressCalled == false)
				{
					base.BeginInvoke(m_CallWaitEndProgress);
					m_bWaitEndProgressCalled = true;
				}
			}
			else
				Thread.Sleep(0);
		}
		/// <summary>
		/// Runs on the form's thread via BeginInvoke; Join waits out the rest of the worker's
		/// finally block, so the thread is gone before Start is offered again.
		/// </summary>
		private void WaitEndProgress()
		{
			//waiting proc ended.
			if(m_threadProgress != null)
			{
				Thread.Sleep(1);
				m_threadProgress.Join();
				m_threadProgress = null;
			}
			m_bWaitEndProgressCalled = false;
			//End
			SetExitEnabled(true);
		}
		private void SetWaitCursor(bool bWait)
		{
			if(bWait)
			{
				if(this.Cursor != Cursors.AppStarting)
					this.Cursor = Cursors.AppStarting;
			}
			else
			{
				if(this.Cursor != Cursors.Default)
					this.Cursor = Cursors.Default;
			}
		}
		private void SetExitEnabled(bool bEnabled)
		{
			if(bEnabled)
			{
				btnExit.Enabled = true;
				btnStart.Text = "Start";
			}
			else
			{
				btnExit.Enabled = false;
				btnStart.Text = "Stop";
			}
		}
		/// <summary>
		/// While a run is active it asks the worker to stop and lets the close go ahead without
		/// calling the base method, so no Closing handlers run in that case.
		/// </summary>
		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			if(m_threadProgress != null)
			{
				StopOperation();
				e.Cancel = false;
			}
			else
				base.OnClosing(e);
		}
		/// <summary>
		/// When minimized during a run the caption mirrors the status; otherwise the saved caption
		/// is restored and the cursor follows whether a run is active.
		/// </summary>
		private void OnFormSizeChanged(object sender, System.EventArgs e)
		{
			if(this.WindowState == FormWindowState.Minimized && m_threadProgress !=null )
				this.Text = lblStatus.Text;
			else
			{
				this.Text = m_Caption;
				SetWaitCursor(m_threadProgress!=null);
			}
		}
		#endregion

		#region Fields

		/// <summary>
		/// Static, so this and the other static fields below are shared by every instance of the
		/// form.
		/// </summary>
		private static Thread m_threadProgress =null;
		private System.Text.StringBuilder m_buffStatus = null;
		private string m_Caption ="";
		private WorkerThread m_workerThread = null;
		/// <summary>
		/// Separates the status text from the URL in the worker's Status strings.
		/// </summary>
		private static char[] m_delim = ";".ToCharArray();
		private static bool m_bIsInitEvent = false;
		private static MethodInvoker m_CallWaitEndProgress = null;
		private static bool m_bWaitEndProgressCalled = false;
		

		#endregion

		private System.Windows.Forms.Button btnStart;
		private System.Windows.Forms.Button btnExit;
		private System.Windows.Forms.ProgressBar progressBar1;
		private System.Windows.Forms.Label lblStatus;
		private System.Windows.Forms.Label lblUrl;
		private System.ComponentModel.Container components = null;

	}

}
