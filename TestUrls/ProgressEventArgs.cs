/*
 * Carries one progress report from WorkerThread to its listeners: the status text, the done
 * fraction and the state.
 */
using System;

namespace TestUrls
{
	/// <summary>
	/// ProgressEventArgs 的摘要说明。
	/// </summary>
	public class ProgressEventArgs : EventArgs
	{
		public ProgressEventArgs(string strCurStatus, double nCurProc, WorkerThread.ProgressState curState)
		{
			m_strCurStatus = strCurStatus;
			m_nCurProc = nCurProc;
			m_curState = curState;
		}
		public WorkerThread.ProgressState State
		{
			get{return m_curState;}
		}
		public string Status
		{
			get{return m_strCurStatus;}
		}
		/// <summary>
		/// A fraction from 0 to 1: rows done over total rows, or 1 on a successful end.
		/// </summary>
		public double Proc
		{
			get{return m_nCurProc;}
		}
		#region Fields
		private WorkerThread.ProgressState m_curState;
		private string m_strCurStatus;
		private double m_nCurProc;
		#endregion
	}
}
