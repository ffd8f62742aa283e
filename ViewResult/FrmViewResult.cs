/*
 * Runs the OLE DB stored procedure "gettestresult" and shows its rows read-only in a grid, using a
 * connection string read from the application settings. The adapter's select command uses that
 * connection, and Fill loads the rows into the typed dataset's table. A DataView over that table,
 * with adding, editing and deleting turned off, is the grid's data source. A table style then lays
 * out thirteen read-only columns, matched to the table's columns by name. The Resize handler keeps
 * the grid sized to the window.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Data.OleDb;
 
 
namespace ViewResult
{
	/// <summary>
	/// Summary description for FrmViewResult.
	/// </summary>
	public class FrmViewResult : System.Windows.Forms.Form
	{
		private System.Data.OleDb.OleDbConnection oleDbVfpCnt;
		private System.Data.OleDb.OleDbDataAdapter oleDbDaVfpSPData;
		private System.Data.OleDb.OleDbCommand oleDbSelectCommand1;
		private DataSetVfpSPData dataSetVfpSPData;
		private System.Windows.Forms.DataGrid dataGrid1;
		/// <summary>
		/// The grid is bound to this view, not to the dataset, so the view's Allow flags block
		/// changes from the grid.
		/// </summary>
		private System.Data.DataView dataViewVfpSPData;
		private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn1_test_id;
		private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn2_url_id;
		private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn3_url;
		private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn4_datetime;
		private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn5_time;
		private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn6_webstatus;
		private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn7_webexept;
		private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn8_httpstatus;
		private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn9_httpstname;
		private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn10_modified;
		private System.Windows.Forms.DataGridBoolColumn dataGridBoolColumn11_redirected;
		private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn12_respurl;
		private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn13_ips;
		/// <summary>
		/// Its MappingName has to equal the bound table's name, or the grid ignores these column
		/// styles and shows default columns.
		/// </summary>
		private System.Windows.Forms.DataGridTableStyle dataGridTableStyle1;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
 
		/// <summary>
		/// The procedure's rows are loaded before the window is first shown, so a slow query delays
		/// its appearance.
		/// </summary>
		public FrmViewResult()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			
			try
			{
			// Fill leaves the connection in the state it found it, so once it is opened here the
			// Close below is needed to release it.
			oleDbDaVfpSPData.SelectCommand.Connection.Open();
			oleDbDaVfpSPData.Fill(this.dataSetVfpSPData);
			oleDbDaVfpSPData.SelectCommand.Connection.Close();
			} 
			catch (Exception eSQL)
			{
				// Closing an already closed connection does nothing, so this is harmless when Open
				// itself was what failed.
				oleDbDaVfpSPData.SelectCommand.Connection.Close();
				// Any load failure is only reported, and the form still opens with an empty grid.
				MessageBox.Show(eSQL.Message);
			} 
			
		}
 
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only an explicit Dispose passes true, and only then are the contained components
			// released.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
 
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Configuration.AppSettingsReader configurationAppSettings = new System.Configuration.AppSettingsReader();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FrmViewResult));
			this.oleDbVfpCnt = new System.Data.OleDb.OleDbConnection();
			this.oleDbDaVfpSPData = new System.Data.OleDb.OleDbDataAdapter();
			this.oleDbSelectCommand1 = new System.Data.OleDb.OleDbCommand();
			this.dataSetVfpSPData = new DataSetVfpSPData();
			this.dataGrid1 = new System.Windows.Forms.DataGrid();
			this.dataViewVfpSPData = new System.Data.DataView();
			this.dataGridTableStyle1 = new System.Windows.Forms.DataGridTableStyle();
			this.dataGridTextBoxColumn1_test_id = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTextBoxColumn2_url_id = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTextBoxColumn3_url = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTextBoxColumn4_datetime = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTextBoxColumn5_time = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTextBoxColumn6_webstatus = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTextBoxColumn7_webexept = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTextBoxColumn8_httpstatus = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTextBoxColumn9_httpstname = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTextBoxColumn10_modified = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridBoolColumn11_redirected = new System.Windows.Forms.DataGridBoolColumn();
			this.dataGridTextBoxColumn12_respurl = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTextBoxColumn13_ips = new System.Windows.Forms.DataGridTextBoxColumn();
			((System.ComponentModel.ISupportInitialize)(this.dataSetVfpSPData)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dataGrid1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dataViewVfpSPData)).BeginInit();
			this.SuspendLayout();
			// 
			// oleDbVfpCnt
			// 
			this.oleDbVfpCnt.ConnectionString = ((string)(configurationAppSettings.GetValue("oleDbVfpCnt.ConnectionString", typeof(string))));
			// 
			// oleDbDaVfpSPData
			// 
			this.oleDbDaVfpSPData.SelectCommand = this.oleDbSelectCommand1;
			// 
			// oleDbSelectCommand1
			// 
			this.oleDbSelectCommand1.CommandText = "gettestresult";
			this.oleDbSelectCommand1.CommandType = System.Data.CommandType.StoredProcedure;
			this.oleDbSelectCommand1.Connection = this.oleDbVfpCnt;
			this.oleDbSelectCommand1.UpdatedRowSource = System.Data.UpdateRowSource.None;
			// 
			// dataSetVfpSPData
			// 
			this.dataSetVfpSPData.DataSetName = "DataSetVfpSPData";
			this.dataSetVfpSPData.Locale = new System.Globalization.CultureInfo("ru-RU");
			// 
			// dataGrid1
			// 
			this.dataGrid1.DataMember = "";
			this.dataGrid1.DataSource = this.dataViewVfpSPData;
			this.dataGrid1.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dataGrid1.Location = new System.Drawing.Point(8, 8);
			this.dataGrid1.Name = "dataGrid1";
			this.dataGrid1.Size = new System.Drawing.Size(664, 232);
			this.dataGrid1.TabIndex = 0;
			this.dataGrid1.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
            this.dataGridTableStyle1});
			// 
			// dataViewVfpSPData
			// 
			this.dataViewVfpSPData.AllowDelete = false;
			this.dataViewVfpSPData.AllowEdit = false;
			this.dataViewVfpSPData.AllowNew = false;
			this.dataViewVfpSPData.Table = this.dataSetVfpSPData._Table;
			// 
			// dataGridTableStyle1
			// 
			this.dataGridTableStyle1.DataGrid = this.dataGrid1;
			this.dataGridTableStyle1.GridColumnStyles.AddRange(new System.Windows.Forms.DataGridColumnStyle[] {
            this.dataGridTextBoxColumn1_test_id,
            this.dataGridTextBoxColumn2_url_id,
            this.dataGridTextBoxColumn3_url,
            this.dataGridTextBoxColumn4_datetime,
            this.dataGridTextBoxColumn5_time,
            this.dataGridTextBoxColumn6_webstatus,
            this.dataGridTextBoxColumn7_webexept,
            this.dataGridTextBoxColumn8_httpstatus,
            this.dataGridTextBoxColumn9_httpstname,
            this.dataGridTextBoxColumn10_modified,
            this.dataGridBoolColumn11_redirected,
            this.dataGridTextBoxColumn12_respurl,
            this.dataGridTextBoxColumn13_ips});
			this.dataGridTableStyle1.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dataGridTableStyle1.MappingName = "Table";
			// 
			// dataGridTextBoxColumn1_test_id
			// 
			this.dataGridTextBoxColumn1_test_id.Alignment = System.Windows.Forms.HorizontalAlignment.Center;
			this.dataGridTextBoxColumn1_test_id.Format = "";
			this.dataGridTextBoxColumn1_test_id.FormatInfo = null;
			this.dataGridTextBoxColumn1_test_id.HeaderText = "test_id ";
			this.dataGridTextBoxColumn1_test_id.MappingName = "test_id";
			this.dataGridTextBoxColumn1_test_id.ReadOnly = true;
			this.dataGridTextBoxColumn1_test_id.Width = 40;
			// 
			// dataGridTextBoxColumn2_url_id
			// 
			this.dataGridTextBoxColumn2_url_id.Alignment = System.Windows.Forms.HorizontalAlignment.Center;
			this.dataGridTextBoxColumn2_url_id.Format = "";
			this.dataGridTextBoxColumn2_url_id.FormatInfo = null;
			this.dataGridTextBoxColumn2_url_id.HeaderText = "url_id";
			this.dataGridTextBoxColumn2_url_id.MappingName = "url_id";
			this.dataGridTextBoxColumn2_url_id.ReadOnly = true;
			this.dataGridTextBoxColumn2_url_id.Width = 35;
			// 
			// dataGridTextBoxColumn3_url
			// 
			this.dataGridTextBoxColumn3_url.Format = "";
			this.dataGridTextBoxColumn3_url.FormatInfo = null;
			this.dataGridTextBoxColumn3_url.HeaderText = "uri";
			this.dataGridTextBoxColumn3_url.MappingName = "uri";
			this.dataGridTextBoxColumn3_url.ReadOnly = true;
			this.dataGridTextBoxColumn3_url.Width = 240;
			// 
			// dataGridTextBoxColumn4_datetime
			// 
			this.dataGridTextBoxColumn4_datetime.Format = "";
			this.dataGridTextBoxColumn4_datetime.FormatInfo = null;
			this.dataGridTextBoxColumn4_datetime.HeaderText = "datetime";
			this.dataGridTextBoxColumn4_datetime.MappingName = "datetime";
			this.dataGridTextBoxColumn4_datetime.ReadOnly = true;
			this.dataGridTextBoxColumn4_datetime.Width = 95;
			// 
			// dataGridTextBoxColumn5_time
			// 
			this.dataGridTextBoxColumn5_time.Alignment = System.Windows.Forms.HorizontalAlignment.Center;
			this.dataGridTextBoxColumn5_time.Format = "";
			this.dataGridTextBoxColumn5_time.FormatInfo = null;
			this.dataGridTextBoxColumn5_time.HeaderText = "time";
			this.dataGridTextBoxColumn5_time.MappingName = "time";
			this.dataGridTextBoxColumn5_time.ReadOnly = true;
			this.dataGridTextBoxColumn5_time.Width = 40;
			// 
			// dataGridTextBoxColumn6_webstatus
			// 
			this.dataGridTextBoxColumn6_webstatus.Alignment = System.Windows.Forms.HorizontalAlignment.Center;
			this.dataGridTextBoxColumn6_webstatus.Format = "";
			this.dataGridTextBoxColumn6_webstatus.FormatInfo = null;
			this.dataGridTextBoxColumn6_webstatus.HeaderText = "webstatus";
			this.dataGridTextBoxColumn6_webstatus.MappingName = "webstatus";
			this.dataGridTextBoxColumn6_webstatus.ReadOnly = true;
			this.dataGridTextBoxColumn6_webstatus.Width = 25;
			// 
			// dataGridTextBoxColumn7_webexept
			// 
			this.dataGridTextBoxColumn7_webexept.Format = "";
			this.dataGridTextBoxColumn7_webexept.FormatInfo = null;
			this.dataGridTextBoxColumn7_webexept.HeaderText = "webexept";
			this.dataGridTextBoxColumn7_webexept.MappingName = "webexept";
			this.dataGridTextBoxColumn7_webexept.ReadOnly = true;
			this.dataGridTextBoxColumn7_webexept.Width = 120;
			// 
			// dataGridTextBoxColumn8_httpstatus
			// 
			this.dataGridTextBoxColumn8_httpstatus.Alignment = System.Windows.Forms.HorizontalAlignment.Center;
			this.dataGridTextBoxColumn8_httpstatus.Format = "";
			this.dataGridTextBoxColumn8_httpstatus.FormatInfo = null;
			this.dataGridTextBoxColumn8_httpstatus.HeaderText = "httpstatus";
			this.dataGridTextBoxColumn8_httpstatus.MappingName = "httpstatus";
			this.dataGridTextBoxColumn8_httpstatus.ReadOnly = true;
			this.dataGridTextBoxColumn8_httpstatus.Width = 30;
			// 
			// dataGridTextBoxColumn9_httpstname
			// 
			this.dataGridTextBoxColumn9_httpstname.Format = "";
			this.dataGridTextBoxColumn9_httpstname.FormatInfo = null;
			this.dataGridTextBoxColumn9_httpstname.HeaderText = "httpstname";
			this.dataGridTextBoxColumn9_httpstname.MappingName = "httpstname";
			this.dataGridTextBoxColumn9_httpstname.ReadOnly = true;
			this.dataGridTextBoxColumn9_httpstname.Width = 120;
			// 
			// dataGridTextBoxColumn10_modified
			// 
			this.dataGridTextBoxColumn10_modified.Format = "";
			this.dataGridTextBoxColumn10_modified.FormatInfo = null;
			this.dataGridTextBoxColumn10_modified.HeaderText = "modified";
			this.dataGridTextBoxColumn10_modified.MappingName = "modified";
			this.dataGridTextBoxColumn10_modified.ReadOnly = true;
			this.dataGridTextBoxColumn10_modified.Width = 95;
			// 
			// dataGridBoolColumn11_redirected
			// 
			this.dataGridBoolColumn11_redirected.FalseValue = false;
			this.dataGridBoolColumn11_redirected.HeaderText = "redirected";
			this.dataGridBoolColumn11_redirected.MappingName = "redirected";
			this.dataGridBoolColumn11_redirected.NullValue = resources.GetObject("dataGridBoolColumn11_redirected.NullValue");
			this.dataGridBoolColumn11_redirected.ReadOnly = true;
			this.dataGridBoolColumn11_redirected.TrueValue = true;
			this.dataGridBoolColumn11_redirected.Width = 15;
			// 
			// dataGridTextBoxColumn12_respurl
			// 
			this.dataGridTextBoxColumn12_respurl.Format = "";
			this.dataGridTextBoxColumn12_respurl.FormatInfo = null;
			this.dataGridTextBoxColumn12_respurl.HeaderText = "respurl";
			this.dataGridTextBoxColumn12_respurl.MappingName = "respurl";
			this.dataGridTextBoxColumn12_respurl.ReadOnly = true;
			this.dataGridTextBoxColumn12_respurl.Width = 150;
			// 
			// dataGridTextBoxColumn13_ips
			// 
			this.dataGridTextBoxColumn13_ips.Format = "";
			this.dataGridTextBoxColumn13_ips.FormatInfo = null;
			this.dataGridTextBoxColumn13_ips.HeaderText = "ips";
			this.dataGridTextBoxColumn13_ips.MappingName = "ips";
			this.dataGridTextBoxColumn13_ips.ReadOnly = true;
			this.dataGridTextBoxColumn13_ips.Width = 170;
			// 
			// FrmViewResult
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(680, 245);
			this.Controls.Add(this.dataGrid1);
			this.Name = "FrmViewResult";
			this.Text = "FrmViewResult";
			this.Resize += new System.EventHandler(this.OnFormResize);
			((System.ComponentModel.ISupportInitialize)(this.dataSetVfpSPData)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dataGrid1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dataViewVfpSPData)).EndInit();
			this.ResumeLayout(false);
 
		}
		#endregion
 
		/// <summary>
		/// Windows Forms needs a single-threaded apartment for dialogs, the clipboard and drag and
		/// drop.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			// Run returns only after this form closes, which ends the program.
			Application.Run(new FrmViewResult());
		}
 
		/// <summary>
		/// Keeps the grid filling the window as it resizes; the margins are taken from the outer
		/// window size, borders and title bar included. For example, a window 700 by 300 gives a
		/// grid 680 by 260.
		/// </summary>
		private void OnFormResize(object sender, System.EventArgs e)
		{
			dataGrid1.Width = this.Width - 20;
			dataGrid1.Height = this.Height - 40;
		}
	}
}
