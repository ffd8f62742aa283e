/*
 * Seeds two testurl rows directly in the database, opens FrmViewResult and checks the rows and
 * values its DataGrid shows. It also checks that the grid resizes with the form.
 */
using System;
using System.Windows.Forms;
using ViewResult;
using Xunit;

namespace Tests
{
	public class ViewResultTests
	{
		[Fact]
		public void ListsRecordedResults()
		{
			TestDb.Clear();
			int ok = TestDb.AddUrl("http://127.0.0.1/ok", true);
			// This URL is only stored and never contacted.
			int refused = TestDb.AddUrl("http://127.0.0.1:9/", true);
			string insert = "INSERT INTO testurl (url_id, datetime, `time`, httpstatus, webstatus, modified, ip, redirected, respuri) VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?)";
			DateTime when = new DateTime(2024, 5, 6, 7, 8, 9);
			TestDb.Exec(insert, ok, when, 12, 200, 0, when.AddDays(-1), "127.0.0.1", true, "http://127.0.0.1/moved");
			// The null modified value comes back in the grid as DBNull.Value.
			TestDb.Exec(insert, refused, when, 3, 404, 2, null, "127.0.0.1", false, "");

			using(FrmViewResult form = new FrmViewResult())
			{
				form.Show();
				// The grid is expected to be the form's first control.
				DataGrid grid = (DataGrid)form.Controls[0];
				// Columns as the grid maps them: test_id, url_id, uri, datetime, time, webstatus,
				// webexept, httpstatus, httpstname, modified, redirected, respurl, ips.
				Assert.Equal(2, ((System.Data.DataView)grid.DataSource).Count);
				// Text columns such as Success and OK appear next to the stored codes 0 and 200.
				Assert.Equal(new object[] {ok, "http://127.0.0.1/ok", when, 12, 0m, "Success", 200m, "OK", when.AddDays(-1), true, "http://127.0.0.1/moved", "127.0.0.1"},
					Row(grid, 0));
				Assert.Equal(new object[] {refused, "http://127.0.0.1:9/", when, 3, 2m, "ConnectFailure", 404m, "NotFound", DBNull.Value, false, "", "127.0.0.1"},
					Row(grid, 1));

				form.Size = new System.Drawing.Size(900, 500);
				// The grid keeps a 20 by 40 margin: 900 − 880 and 500 − 460.
				Assert.Equal(new System.Drawing.Size(880, 460), grid.Size);
			}
		}

		private static object[] Row(DataGrid grid, int row)
		{
			// Column 0, test_id, is generated by the database, so only columns 1 to 12 are
			// compared.
			object[] cells = new object[12];
			for(int col = 1; col <= 12; col++)
				cells[col - 1] = grid[row, col];
			return cells;
		}
	}
}
