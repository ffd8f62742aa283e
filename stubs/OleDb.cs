// Stand-in for System.Data.OleDb, which Mono does not implement and whose original data
// source can't be had here. It holds only the members that TestUrls' DataEngine and
// ViewResult's FrmViewResult call, and hands the work to MySqlConnector against MariaDB.
// Compiled into both programs, where these types take the place of System.Data's.
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using MySqlConnector;

namespace System.Data.OleDb
{
	internal class OleDbConnection : Component
	{
		internal readonly MySqlConnection Inner = new MySqlConnection();

		// The string goes to the inner connection at once, since Fill opens that connection
		// itself.
		public string ConnectionString
		{
			get{return Inner.ConnectionString;}
			set{Inner.ConnectionString = value;}
		}
		public ConnectionState State
		{
			get{return Inner.State;}
		}
		public void Open()
		{
			Inner.Open();
		}
		public void Close()
		{
			Inner.Close();
		}
	}

	internal class OleDbParameter
	{
		public OleDbParameter(string name, OleDbType dbType, int size, string srcColumn)
		{
			ParameterName = name;
		}
		public OleDbParameter(string name, OleDbType dbType, int size, ParameterDirection direction, bool isNullable,
			byte precision, byte scale, string srcColumn, DataRowVersion srcVersion, object value)
		{
			ParameterName = name;
			Value = value;
		}
		public string ParameterName;
		public object Value;
	}

	internal class OleDbParameterCollection : KeyedCollection<string, OleDbParameter>
	{
		protected override string GetKeyForItem(OleDbParameter item)
		{
			return item.ParameterName;
		}
	}

	internal class OleDbCommand : Component
	{
		internal readonly MySqlCommand Inner = new MySqlCommand();
		private OleDbConnection m_connection;

		public string CommandText
		{
			get{return Inner.CommandText;}
			set{Inner.CommandText = value;}
		}
		public CommandType CommandType
		{
			get{return Inner.CommandType;}
			set{Inner.CommandType = value;}
		}
		public UpdateRowSource UpdatedRowSource
		{
			get{return Inner.UpdatedRowSource;}
			set{Inner.UpdatedRowSource = value;}
		}
		public OleDbConnection Connection
		{
			get{return m_connection;}
			set{m_connection = value; Inner.Connection = value == null ? null : value.Inner;}
		}
		public readonly OleDbParameterCollection Parameters = new OleDbParameterCollection();

		// The ? markers take the values by position, in the order the parameters were added.
		// As in OLE DB, a null value counts as unset and DBNull.Value stores NULL.
		internal MySqlCommand Bind()
		{
			Inner.Parameters.Clear();
			foreach(OleDbParameter p in Parameters)
			{
				if(p.Value == null)
					throw new InvalidOperationException("Parameter " + p.ParameterName + " has no default value.");
				Inner.Parameters.Add(new MySqlParameter{Value = p.Value});
			}
			return Inner;
		}
		public int ExecuteNonQuery()
		{
			return Bind().ExecuteNonQuery();
		}
	}

	internal class OleDbDataAdapter : Component
	{
		public OleDbCommand SelectCommand{get;set;}
		public OleDbCommand InsertCommand{get;set;}
		public readonly DataTableMappingCollection TableMappings = new DataTableMappingCollection();

		private MySqlDataAdapter Inner()
		{
			MySqlDataAdapter adapter = new MySqlDataAdapter(SelectCommand.Bind());
			foreach(DataTableMapping mapping in TableMappings)
				adapter.TableMappings.Add(((ICloneable)mapping).Clone());
			return adapter;
		}
		public int Fill(DataSet dataSet)
		{
			return Inner().Fill(dataSet);
		}
		public int Fill(DataSet dataSet, string srcTable)
		{
			return Inner().Fill(dataSet, srcTable);
		}
	}
}
