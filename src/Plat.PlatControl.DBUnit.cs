using System; 
using System.Collections;
using System.Data; 
using System.Windows.Forms;
using Plat.PlatControl;
namespace Plat.PlatControl
{
	[Serializable]
	public class DBUnit
	{
		/// <summary>
		/// dataSet 数据集
		/// </summary>
		public DataSet dbset=new System.Data.DataSet();

		/// <summary>
		/// primaryCol table主键，map集合
		/// </summary>
		public ArrayList primaryCol = new System.Collections.ArrayList();

		/// <summary>
		/// table存储数据表名，map集合
		/// </summary>
		public ArrayList updateTable = new System.Collections.ArrayList();

		/// <summary>
		/// viewName 存储数据库中视图的名字，在用户修改过滤条件时，根据此视图名字重新查询，map集合
		/// </summary>
		public ArrayList viewName = new System.Collections.ArrayList();

		/// <summary>
		/// queryColstr 存储select的列名，为空串时为通配符 *
		/// </summary>
		public ArrayList queryColstr = new System.Collections.ArrayList();

		/// <summary>
		/// queryTableStr  存储update时的列名字,没有设置时为空串。根据sql语句解析时根据select的列名得到update的列名（设置全部updateColstr时，使用updateColstr；否则，使用select的列名
		/// </summary>
		public ArrayList updateColStr = new System.Collections.ArrayList();
		
		/// <summary>
		/// generalArrayList 为扩展，一般为空，用户可自行根据需要放置map集合使用
		/// </summary>
		public ArrayList generalArrayList = new System.Collections.ArrayList();

		/// <summary>
		/// extendObject 为扩展，对象，一般为空，无特殊需求时不用设置
		/// </summary>
		public Object extendObject;


		public DBUnit()
		{
		}

        public DataSet getDataSet()
		{
			return  dbset;
		}
		
		public void setDataSet(DataSet dst)
		{
			dbset=dst;
		}
		public Object getExtendObject()
		{
			return extendObject;
		}
		
		public void setExtendObject(Object obj)
		{
			extendObject = obj;
		}
		/// <summary>
		/// 设置primaryColHashtable 数组，按一定顺序保存table主键
		/// </summary>
		/// <param name="pk"></param>
		public void setPrimaryKeyHashtable(ArrayList pk)
		{
            primaryCol = pk;
		}
		
		/// <summary>
		/// 根据顺序获得主键字段
		/// （获得json中primaryColHashtable对象，通过此方法，该对象包含一个ArrayList列表）
		/// </summary>
		/// <returns></returns>
		public string getPrimaryKey(int idx)
		{
			try
			{
				return Convert.ToString(this.primaryCol[idx]);
			}
			catch (Exception)
			{				
				return null;
			}			
		}

		/// <summary>
		/// 设置view名称数组
		/// </summary>
		/// <param name="viewName"></param>
		public void setViewNameHashtable(ArrayList viewName)
		{
			this.viewName = viewName;
		}

		/// <summary>
		/// 根据view序号获得view名字
		/// </summary>
		/// <param name="idx"></param>
		/// <returns></returns>
		public string getViewName(int idx)
		{
			try
			{
				return Convert.ToString(this.viewName[idx]);
			}
			catch (Exception)
			{
				return null;
			}			
		}

		/// <summary>
		/// 设置表集合，用于设置DataWindow可update的表,
		/// （由解析json--》DBUnitBean转换时，调用）
		/// </summary>
		/// <param name="tableName"></param>
		public void setTableHashtable(ArrayList tableName)
		{
			this.updateTable = tableName;
		}

		/// <summary>
		/// 根据表序号查找表名
		/// 编写程序用
		/// </summary>
		/// <param name="idx"></param>
		/// <returns></returns>
		public string getTableName(int idx)
		{
			try
			{
				return Convert.ToString(updateTable[idx]);
			}
			catch (Exception)
			{				
				return null;
			}
		}

		/// <summary>
		/// 设置查询列数组，
		/// （通过json解析时调用）
		/// </summary>
		/// <param name="colStr"></param>
		public void setQryColStrHashtable(ArrayList colStr)
		{
			this.queryColstr = colStr;
			
		}

		/// <summary>
		/// 编写数据库访问程序用
		/// 根据编号查询查询语句的列名
		/// </summary>
		/// <param name="idx"></param>
		/// <returns></returns>
		public string getQueryColStr(int idx)
		{
			try
			{
				return Convert.ToString(queryColstr[idx]);
			}
			catch (Exception)
			{
				return null;
			}
		}
		
		public void setUpdateColStrHashtable(ArrayList colStr)
		{
			this.updateColStr = colStr;
		}

		public string getUpdateColStr(int idx)
		{
			try
			{
				return Convert.ToString(updateColStr[idx]);
			}
			catch (Exception)
			{
				return null;
			}
		}
	}
}
