/*
 * Wraps a BindingSource over one DataSet table and reads, writes, adds and removes rows by their
 * position in the binding source, so positions follow its filter and sort, not the table's row
 * order. Row reads and writes, deletes and filtering catch their errors. Deletes return false,
 * while setValue, getValue and Filter show a message box instead of throwing, and getValue then
 * returns null. The SQL text and update settings are only stored and returned.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Plat.PlatControl;
namespace Plat.PlatControl
{
	public class WebDataModel
	{
		private DataTable dt;
		private BindingSource bds;
		/// <summary>
		/// 查询语句中的where语句
		/// </summary>
		private String p_whereSql;
		private String filterString;  // 负责dataView过滤
		private DataView dv;          // dataView
		private String p_updatetableName = "";
		private String p_updateColStr = "";
		private bool p_singleTableFlag = true;
		private String dataTableSql = "";
		private String dataTableName = "";

		/// <summary>
		/// Leaves the binding source and table null; setBindingSource must be called before the row
		/// methods.
		/// </summary>
		public WebDataModel()
		{
		}

		/// <summary>
		/// DataSource must be a DataSet, or the cast throws; the table is picked by the trimmed
		/// name, so " item " finds item.
		/// </summary>
		public WebDataModel(BindingSource bdSource, String sql, String tabName)
		{
			dataTableSql = sql;
			dataTableName = tabName.Trim();
			bds = bdSource;
			dt = ((DataSet)bds.DataSource).Tables[dataTableName];
			dataTableName = bds.DataMember;
		}

		public string updateTableName
		{
			get
			{
				return p_updatetableName;
			}
			set
			{
				p_updatetableName = value;
			}
		}

		public string updateColStr
		{
			get
			{
				return p_updateColStr;
			}
			set
			{
				p_updateColStr = value;
			}
		}

		public bool singleTableFlag
		{
			get { return p_singleTableFlag; }
			set { p_singleTableFlag = value; }
		}
		public string whereSql
		{
			get { return p_whereSql; }
			set { p_whereSql = value; }
		}

		public DataTable getDataTable()
		{
			return dt;
		}

		public void setTableSql(String sql)
		{
			dataTableSql = sql;
		}

		public String getTableSql()
		{
			return dataTableSql;
		}

		public DataRowView addRow()
		{

			// AddNew appends a pending row and makes it current; the row reaches the table once
			// the binding source ends the edit.
			DataRowView drv = (DataRowView)bds.AddNew();

			return drv;
		}

		public bool deleteRow(int row)
		{
			// row is a position in the binding source; an out-of-range index or any other failure
			// yields false.
			try
			{
				bds.RemoveAt(row);
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		public bool deleteRow()
		{
			try
			{
				bds.RemoveCurrent();
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		public void clearData()
		{

			dt.Clear();

		}
		/**
		* 为行集合设置过滤 
		*
		* @param filterString
		*            过滤条件
		*/
		public void setFilter(Object filterString)
		{
			// Convert.ToString turns null into an empty string, so setFilter(null) followed by
			// Filter() clears the filter.
			this.filterString = Convert.ToString(filterString);
		}

		/**
		* 获得行集合设置过滤条件
		*
		* @return filterString 过滤条件
		*/
		public String getFilter()
		{
			return filterString;
		}

		public void Filter()
		{
			if (bds == null)
			{
				dv.RowFilter = filterString;
			}
			else
			{
				try
				{
					bds.Filter = filterString;
				}
				catch (Exception)
				{
					MessageBox.Show("过滤条件" + filterString + "错误");
				}
			}
		}

		public DataRow getCurDataRow()
		{
			// Current is null when no row is visible, and this method then returns null.
			DataRowView drv = (DataRowView)bds.Current;
			if (drv != null)
			{
				return drv.Row;
			}
			else
			{
				return null;
			}
		}

		public DataRow getDataRow(int row)
		{
			try
			{
				DataRowView drv = (DataRowView)bds[row];
				if (drv != null)
				{
					return drv.Row;
				}
				else
				{
					return null;
				}
			}
			catch (Exception)
			{
				return null;
			}
		}

		public void setBindingSource(BindingSource bindingSrc)
		{
			bds = bindingSrc;
		}

		public BindingSource getBindingSource()
		{
			return bds;
		}

		public void setValue(int row, string colname, Object value)
		{
			try
			{
				DataRowView drv = (DataRowView)bds[row];
				drv[colname] = value;
			}
			catch (Exception e)
			{
				MessageBox.Show("第" + Convert.ToString(row) + "行" + colname+"列付值" + Convert.ToString(value) + "失败" + e.Message);
			}
		}

		public Object getValue(int row, string colname)
		{
			try
			{
				Object obj = null;
				DataRowView drv = (DataRowView)bds[row];
				obj = drv[colname];
				// DBNull comes back as null, so a caller checks only for null; a failed read also
				// returns null, after its message box.
				if (obj is System.DBNull)
				{
					return null;
				}
				return obj;
			}
			catch
			{
				MessageBox.Show("第" + Convert.ToString(row) + "行" + colname + "列的值失败");
				return null;
			}
		}
	}
}
