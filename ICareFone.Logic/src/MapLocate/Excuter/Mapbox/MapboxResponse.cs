namespace iCareFone.Logic.MapLocate.Excuter.Mapbox
{
    /// <summary>
    /// Mapbox类型
    /// </summary>
    public enum MapboxFeatureType
    {
        /// <summary>
						/// 点
						/// </summary>
		Point,
        /// <summary>
						/// 多重点
						/// </summary>
		MultiPoint,
        /// <summary>
						/// 线串
						/// </summary>
		LineString,
        /// <summary>
						/// 多重线串
						/// </summary>
		MultiLineString,
        /// <summary>
						/// 多边形
						/// </summary>
		Polygon,
        /// <summary>
						/// 多重多边形
						/// </summary>
		MultiPolygon,
        /// <summary>
						/// 几何图形和空间对象
						/// </summary>
		GeometryCollection,
        /// <summary>
						/// 包含了一组 Feature 列表的集合
						/// </summary>
		FeatureCollection,
        /// <summary>
						/// 几何图形和信息要素对象
						/// </summary>
		Feature
    }

    /// <summary>
    /// Mapbox地名类型
    /// </summary>
    public enum MapboxPlaceType
    {
        /// <summary>
		/// 国家
		/// </summary>
        country,
        /// <summary>
		/// 地区
		/// </summary>
        region,
        /// <summary>
		/// 区
		/// </summary>
        district,
        /// <summary>
		/// 位置
		/// </summary>
        place,
        /// <summary>
		/// 地方
		/// </summary>
        locality,
        /// <summary>
		/// 邮编
		/// </summary>
        postcode,
        /// <summary>
		/// 街道
		/// </summary>
        neighborhood,
        /// <summary>
		/// 地址
		/// </summary>
        address,
        /// <summary>
		/// POI地点
		/// </summary>
        poi
    }
}
