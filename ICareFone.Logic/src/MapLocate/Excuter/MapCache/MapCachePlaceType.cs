namespace iCareFone.Logic.MapLocate.Excuter.MapCache
{
    /// <summary>
    /// CBS服务端数据库存储地名类型
    /// </summary>
    public enum MapCachePlaceType : short
    {
        /// <summary>
        /// 国家
        /// </summary>
        country = 1,
        /// <summary>
        /// 地区
        /// </summary>
        region = 2,
        /// <summary>
        /// 位置
        /// </summary>
        place = 3,
        /// <summary>
        /// 地方
        /// </summary>
        locality = 4
    }
}
