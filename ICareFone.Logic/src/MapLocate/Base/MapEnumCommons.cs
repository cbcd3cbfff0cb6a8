namespace iCareFone.Logic.MapLocate.Base
{
    #region 操作状态

    /// <summary>
    /// 操作状态
    /// </summary>
    public enum MapOperateStatus
    {
        /// <summary>
        /// 成功
        /// </summary>
        Success = 0,
        /// <summary>
        /// 被取消
        /// </summary>
        Canceled = 1,
        /// <summary>
        /// 经度错误
        /// </summary>
        LongitudeError = 2,
        /// <summary>
        /// 纬度错误
        /// </summary>
        LatitudeError = 3,
        /// <summary>
        /// 参数错误
        /// </summary>
        ParamsError = 4,
        /// <summary>
        /// 在线服务未查询到
        /// </summary>
        FindNoneFromService = 5,
        /// <summary>
        /// 此处为海洋或非陆地区域
        /// </summary>
        PlaceInvalid = 6,
        /// <summary>
        /// token为空
        /// </summary>
        TokenIsEmpty = 7,
        /// <summary>
        /// token无效
        /// </summary>
        TokenInvalid = 8,
        /// <summary>
        /// 连接失败
        /// </summary>
        ConnectFailure = 9,
        /// <summary>
        /// 其它网络异常
        /// </summary>
        OtherWebException = 10,
        /// <summary>
        /// 反序列化Json异常
        /// </summary>
        JsonParseException = 11,
        /// <summary>
        /// 序列化Json异常
        /// </summary>
        JsonCodingException = 12,
        /// <summary>
        /// CBS服务上传失败
        /// </summary>
        CbsUploadFailure = 13,
        /// <summary>
        /// CBS服务下载失败
        /// </summary>
        CbsDownloadFailure = 14,
        /// <summary>
        /// CBS服务执行结果报错
        /// </summary>
        CbsExcuteError = 15,
        /// <summary>
        /// 加载缓存失败
        /// </summary>
        LoadCacheFailure = 16,
        /// <summary>
        /// 更新缓存失败
        /// </summary>
        UpdateCacheFailure = 17,
        /// <summary>
        /// 未知错误
        /// </summary>
        UnknowException = 18
    }

    #endregion

    #region 语言类型

    /// <summary>
    /// 定位数据对应的语言类型
    /// </summary>
    public enum MapLanguageType
    {
        /// <summary>
        /// Names stand as language codes without separators; their order fixes the implicit numbers
        /// 0 to 12.
        /// </summary>
        en,
        ar,
        zhcn,
        zhtw,
        ko,
        ja,
        fr,
        de,
        nl,
        es,
        pt,
        ru,
        it
    }

    #endregion

    #region 执行器类型

    /// <summary>
    /// 执行器类型
    /// </summary>
    public enum MapExcuterType
    {
        /// <summary>
        /// Mapbox服务
        /// </summary>
        Mapbox,
        /// <summary>
        /// CBS缓存服务
        /// </summary>
        CbsCache,
        /// <summary>
        /// 原生缓存
        /// </summary>
        NativeCache
    }

    #endregion
}
