using System.Collections.Generic;
using System.Drawing;
using iCareFone.Logic.MapLocate.Base;

namespace iCareFone.Logic.MapLocate.Excuter.Base
{
    /// <summary>
    /// 地图服务器定位信息的加载与存储接口
    /// </summary>
    public interface IMapExcuter
    {
        /// <summary>
        /// 加载位置服务，返回包含坐标信息的位置结果
        /// </summary>
        /// <param name="mapLanguage">服务加载的数据语言</param>
        /// <param name="points">需要查询的坐标列表</param>
        /// <param name="token">用于验证服务的合法性，为空时使用默认token</param>
        /// <returns>包含坐标信息的位置结果</returns>
        MapLoadResult LoadData(MapLanguageType mapLanguage, List<PointF> points, string token = "");
        /// <summary>
        /// 保存CBS信息
        /// </summary>
        /// <param name="mapLanguage">保存的数据语言类型</param>
        /// <param name="mapLocations">保存的定位信息</param>
        /// <returns>执行结果</returns>
        MapOperateStatus SaveData(MapLanguageType mapLanguage, List<MapLocationInfo> mapLocations);
        /// <summary>
        /// 获取当前token
        /// </summary>
        /// <returns>token</returns>
        string GetToken();
        /// <summary>
        /// 停止加载数据
        /// </summary>
        /// <returns>是否已Aborted</returns>
        bool StopLoad(int msTimeout = 0);
        /// <summary>
        /// 停止保存数据
        /// </summary>
        /// <returns>是否已Aborted</returns>
        bool StopSave(int msTimeout = 0);
    }
}
