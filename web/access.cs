/*
 * Static helpers that run SQL against the database named by the ConnectionString app setting. The
 * two GDS overloads fill and return a DataSet from a query, with or without parameters. Dsql
 * executes a statement that returns no rows.
 */
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
public class access
{

	public access()
	{
	}
	/// <summary>
	/// 信息系统名
	/// </summary>
	public static string web_name="示例新闻系统ASP.NET版（ASP2.0+SQL2005）";
	/// <summary>
	/// 连接字符
	/// </summary>
	public static string  connstring=ConfigurationManager.AppSettings["ConnectionString"];
	/// <summary>
	/// 得到数据集
	/// </summary>
	/// <param name="sql">sql语句</param>
	/// <returns>返回数据集</returns>
	public static DataSet GDS(string sql)
	{
		// The adapter opens and closes its own connection during Fill, so no explicit connection
		// is managed here.
		SqlDataAdapter da = new SqlDataAdapter(sql, connstring);
		DataSet ds = new DataSet();
		da.Fill(ds);
		return ds;	
	}

	/// <summary>
	/// 得到数据集（带参数）
	/// </summary>
	/// <param name="sql">sql语句</param>
	/// <param name="parameters">参数</param>
	/// <returns>返回数据集</returns>
	public static DataSet GDS(string sql, params SqlParameter[] parameters)
	{
		SqlDataAdapter da = new SqlDataAdapter(sql, connstring);
		// Calling with no extra arguments passes an empty array rather than null, so this check
		// only matters when null is passed explicitly.
		if (parameters != null)
		{
			da.SelectCommand.Parameters.AddRange(parameters);
		}
		DataSet ds = new DataSet();
		da.Fill(ds);
		return ds;
	}

    public static void Dsql(string  sql)
    {
        // The using block disposes the connection even if ExecuteNonQuery throws. The affected-row
        // count it returns is discarded.
        using (SqlConnection conn = new SqlConnection())
        {
            conn.ConnectionString = connstring;
            conn.Open();
            SqlCommand cmd = new SqlCommand(sql, conn);
            cmd.ExecuteNonQuery();
            conn.Close();
        }

    }





}
