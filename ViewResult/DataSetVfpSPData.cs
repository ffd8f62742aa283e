/*
 * Creates one table named Table and declares its thirteen columns with fixed types before any data
 * arrives, so the test_id through ips columns keep the types given here, which _Table returns by
 * name.
 */
using System;
using System.Data;

namespace ViewResult
{
	/// <summary>
	/// The rows of procedure gettestresult: table Table, with the columns that the grid maps.
	/// </summary>
	public class DataSetVfpSPData : DataSet
	{
		public DataSetVfpSPData()
		{
			// Table is the default name a data adapter's Fill gives the first result when no
			// source table is named.
			DataTable table = Tables.Add("Table");
			table.Columns.Add("test_id", typeof(int));
			table.Columns.Add("url_id", typeof(int));
			table.Columns.Add("uri", typeof(string));
			table.Columns.Add("datetime", typeof(DateTime));
			table.Columns.Add("time", typeof(int));
			// Both status columns are decimal, and the ViewResult test reads them back as values
			// such as 0m and 200m.
			table.Columns.Add("webstatus", typeof(decimal));
			table.Columns.Add("webexept", typeof(string));
			table.Columns.Add("httpstatus", typeof(decimal));
			table.Columns.Add("httpstname", typeof(string));
			table.Columns.Add("modified", typeof(DateTime));
			table.Columns.Add("redirected", typeof(bool));
			table.Columns.Add("respurl", typeof(string));
			table.Columns.Add("ips", typeof(string));
		}
		public DataTable _Table
		{
			get{return Tables["Table"];}
		}
	}
}
