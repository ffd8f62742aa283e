/*
 * Reads and writes a database through one OleDb connection whose connection string comes from the
 * application setting "oleDbVfpCnt.ConnectionString". GetUrlTable loads the rows of table url with
 * exist = 1 into a typed dataset. InsertUrlInfo writes one testurl row through a parameterized
 * insert and opens the shared connection if needed. DisConnect closes that connection, and Dispose
 * calls it.
 */
using System;
using System.Data;
using System.ComponentModel;

namespace TestUrls
{
	/// <summary>
	/// Summary description for DataEngine.
	/// </summary>
	public class DataEngine : System.ComponentModel.Component
	{
		private System.Data.OleDb.OleDbConnection oleDbVfpCnt;
		private System.Data.OleDb.OleDbDataAdapter oleDbDaUrl;
		private System.Data.OleDb.OleDbCommand oleDbSelectCommand1;
		private System.Data.OleDb.OleDbDataAdapter oleDbDaTestUrl;
		private System.Data.OleDb.OleDbCommand oleDbInsertCommand1;
		private System.Data.OleDb.OleDbCommand oleDbCommand1;
		/// <summary>
		/// Each GetUrlTable call fills this same dataset, so callers all get the same url table
		/// instance.
		/// </summary>
		private DataSet1 dataSet11;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public DataEngine(System.ComponentModel.IContainer container)
		{
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			container.Add(this);
			InitializeComponent();
		}

		public DataEngine()
		{
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// отсоединяемся от БД
			DisConnect();
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Configuration.AppSettingsReader configurationAppSettings = new System.Configuration.AppSettingsReader();
			this.oleDbVfpCnt = new System.Data.OleDb.OleDbConnection();
			this.oleDbDaUrl = new System.Data.OleDb.OleDbDataAdapter();
			this.oleDbSelectCommand1 = new System.Data.OleDb.OleDbCommand();
			this.oleDbDaTestUrl = new System.Data.OleDb.OleDbDataAdapter();
			this.oleDbInsertCommand1 = new System.Data.OleDb.OleDbCommand();
			this.oleDbCommand1 = new System.Data.OleDb.OleDbCommand();
			this.dataSet11 = new TestUrls.DataSet1();
			((System.ComponentModel.ISupportInitialize)(this.dataSet11)).BeginInit();
			// 
			// oleDbVfpCnt
			// 
			this.oleDbVfpCnt.ConnectionString = ((string)(configurationAppSettings.GetValue("oleDbVfpCnt.ConnectionString", typeof(string))));
			// 
			// oleDbDaUrl
			// 
			this.oleDbDaUrl.SelectCommand = this.oleDbSelectCommand1;
			this.oleDbDaUrl.TableMappings.AddRange(new System.Data.Common.DataTableMapping[] {
																								 new System.Data.Common.DataTableMapping("Table", "url", new System.Data.Common.DataColumnMapping[] {
                                                                                                             new System.Data.Common.DataColumnMapping("url_id", "url_id"),
                                                                                                             new System.Data.Common.DataColumnMapping("url", "url")})});
			// 
			// oleDbSelectCommand1
			// 
			this.oleDbSelectCommand1.CommandText = "SELECT url_id, url FROM url WHERE (exist = 1)";
			this.oleDbSelectCommand1.Connection = this.oleDbVfpCnt;
			// 
			// oleDbDaTestUrl
			// 
			this.oleDbDaTestUrl.InsertCommand = this.oleDbInsertCommand1;
			this.oleDbDaTestUrl.SelectCommand = this.oleDbCommand1;
			this.oleDbDaTestUrl.TableMappings.AddRange(new System.Data.Common.DataTableMapping[] {
																									 new System.Data.Common.DataTableMapping("Table", "testurl", new System.Data.Common.DataColumnMapping[] {
																																													 new System.Data.Common.DataColumnMapping("test_id", "test_id"),
																																													 new System.Data.Common.DataColumnMapping("url_id", "url_id"),
																																													 new System.Data.Common.DataColumnMapping("datetime", "datetime"),
																																													 new System.Data.Common.DataColumnMapping("time", "time"),
																																													 new System.Data.Common.DataColumnMapping("status", "status"),
																																													 new System.Data.Common.DataColumnMapping("modified", "modified"),
																																													 new System.Data.Common.DataColumnMapping("ip", "ip"),
																																													 new System.Data.Common.DataColumnMapping("redirected", "redirected"),
																																													 new System.Data.Common.DataColumnMapping("respuri", "respuri")})});
			// 
			// oleDbInsertCommand1
			// 
			this.oleDbInsertCommand1.CommandText = "INSERT INTO testurl (url_id, datetime, `time`, httpstatus, webstatus, modified, i" +
				"p, redirected, respuri) VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?)";
			this.oleDbInsertCommand1.Connection = this.oleDbVfpCnt;
			this.oleDbInsertCommand1.Parameters.Add(new System.Data.OleDb.OleDbParameter("url_id", System.Data.OleDb.OleDbType.Integer, 0, "url_id"));
			this.oleDbInsertCommand1.Parameters.Add(new System.Data.OleDb.OleDbParameter("datetime", System.Data.OleDb.OleDbType.DBTimeStamp, 0, "datetime"));
			this.oleDbInsertCommand1.Parameters.Add(new System.Data.OleDb.OleDbParameter("time", System.Data.OleDb.OleDbType.Integer, 0, "time"));
			this.oleDbInsertCommand1.Parameters.Add(new System.Data.OleDb.OleDbParameter("httpstatus", System.Data.OleDb.OleDbType.Decimal, 0, System.Data.ParameterDirection.Input, false, ((System.Byte)(3)), ((System.Byte)(0)), "httpstatus", System.Data.DataRowVersion.Current, null));
			this.oleDbInsertCommand1.Parameters.Add(new System.Data.OleDb.OleDbParameter("webstatus", System.Data.OleDb.OleDbType.Decimal, 0, System.Data.ParameterDirection.Input, false, ((System.Byte)(2)), ((System.Byte)(0)), "webstatus", System.Data.DataRowVersion.Current, null));
			this.oleDbInsertCommand1.Parameters.Add(new System.Data.OleDb.OleDbParameter("modified", System.Data.OleDb.OleDbType.DBTimeStamp, 0, "modified"));
			this.oleDbInsertCommand1.Parameters.Add(new System.Data.OleDb.OleDbParameter("ip", System.Data.OleDb.OleDbType.VarChar, 2147483647, "ip"));
			this.oleDbInsertCommand1.Parameters.Add(new System.Data.OleDb.OleDbParameter("redirected", System.Data.OleDb.OleDbType.Boolean, 0, "redirected"));
			this.oleDbInsertCommand1.Parameters.Add(new System.Data.OleDb.OleDbParameter("respuri", System.Data.OleDb.OleDbType.VarChar, 2147483647, "respuri"));
			// 
			// oleDbCommand1
			// 
			this.oleDbCommand1.CommandText = "SELECT test_id, url_id, datetime, `time`, httpstatus, webstatus, modified, ip, re" +
				"directed, respuri FROM testurl";
			this.oleDbCommand1.Connection = this.oleDbVfpCnt;
			// 
			// dataSet11
			// 
			this.dataSet11.DataSetName = "DataSet1";
			this.dataSet11.Locale = new System.Globalization.CultureInfo("ru-RU");
			((System.ComponentModel.ISupportInitialize)(this.dataSet11)).EndInit();

		}
		#endregion

		// отсоединяемся от БД
		public void DisConnect()
		{
			// отсоединяемся от БД
			if (this.oleDbVfpCnt != null)  {
				try {
					// Close is called only when the connection is not already closed, and any
					// error while closing is swallowed so that Dispose can still go on.
					if (this.oleDbVfpCnt.State != ConnectionState.Closed)
						this.oleDbVfpCnt.Close();
				}
				catch  {
				}
			}
		}

		// получить таблицу для коллекции Url
		public DataTable GetUrlTable()
		{
			DataTable table = null;
			// Fill opens the connection itself if it is closed and returns it to its previous
			// state; the mapping renames the source table "Table" to "url".
			this.oleDbDaUrl.Fill(this.dataSet11, "url");
			table = this.dataSet11.url;
			return table;
		}
		
		// добавляем запись в таблицу testurl
		public bool InsertUrlInfo(int UrlID, DateTime DateTime, int time, 
			int httpstatus, int webstatus, DateTime modified, string IpList, 
			bool redirected, string respuri) 
		{
			bool bResult = false;

			if (this.oleDbInsertCommand1.Connection != null) {
				// The insert uses positional ? markers, so the order of the parameter Add calls in
				// InitializeComponent decides which column gets each value, not these names.
				this.oleDbInsertCommand1.Parameters["url_id"].Value = UrlID;
				this.oleDbInsertCommand1.Parameters["datetime"].Value = DateTime;
				this.oleDbInsertCommand1.Parameters["time"].Value = time;
				this.oleDbInsertCommand1.Parameters["httpstatus"].Value = httpstatus;
				this.oleDbInsertCommand1.Parameters["webstatus"].Value = webstatus;
				// DateTime.MinValue marks an unknown date and is stored as a database null.
				if (modified != DateTime.MinValue)
					this.oleDbInsertCommand1.Parameters["modified"].Value = modified;
				else
					this.oleDbInsertCommand1.Parameters["modified"].Value = DBNull.Value;
				this.oleDbInsertCommand1.Parameters["ip"].Value = IpList;
				this.oleDbInsertCommand1.Parameters["redirected"].Value = redirected;
				this.oleDbInsertCommand1.Parameters["respuri"].Value = respuri;

				// The connection stays open after the insert for later calls until DisConnect or
				// Dispose closes it.
				if (this.oleDbInsertCommand1.Connection.State != ConnectionState.Open) 
					this.oleDbInsertCommand1.Connection.Open();
				// The result is true only when at least one row was written, and false when the
				// connection could not be opened.
				if (this.oleDbInsertCommand1.Connection.State == ConnectionState.Open) 
					bResult = this.oleDbInsertCommand1.ExecuteNonQuery() > 0;
			}
			return bResult;
		}
	}
}
