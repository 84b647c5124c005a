/*
 * Property bags for rows of the System_Log, shopCart and detailCart tables. BLBase.Add writes each
 * public property to the column of the same name, so property names and column names must match.
 */
namespace mttShopBL
{
    /// <summary>
    /// 系统日志
    /// </summary>
    public class Md_System_Log
    {
        public string LogContent { get; set; }
        public string LogFileName { get; set; }
        /// <summary>1为登录日志;0为操作日志</summary>
        public int Logtype { get; set; }
        public int UserId { get; set; }
        public string UserName { get; set; }
    }

    /// <summary>
    /// 购物车
    /// </summary>
    public class Md_shopCart
    {
        public string shopNo { get; set; }
        public string UserName { get; set; }
        public int UserId { get; set; }
        public string shopStatus { get; set; }
    }

    /// <summary>
    /// 购物车明细
    /// </summary>
    public class Md_detailCart
    {
        public int ProId { get; set; }
        public int shopId { get; set; }
        /// <summary>
        /// Add writes this value with Convert.ToString, so its text follows the current culture.
        /// </summary>
        public double buyPrice { get; set; }
        public string ProTitle { get; set; }
    }
}
