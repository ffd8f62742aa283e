using System;
using System.Data;

namespace TestUrls
{
	/// <summary>
	/// The URLs to check: table url, filled by DataEngine.GetUrlTable.
	/// </summary>
	public class DataSet1 : DataSet
	{
		public DataSet1()
		{
			Tables.Add("url");
		}
		public DataTable url
		{
			get{return Tables["url"];}
		}
	}
}
