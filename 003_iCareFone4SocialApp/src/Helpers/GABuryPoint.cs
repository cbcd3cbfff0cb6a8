using System;

namespace iCareFone4SocialApp.Helpers
{
    /// <summary>
    /// 埋点模型｜埋点 ID，埋点类型，埋点内容
    /// </summary>
    public class GABuryPoint
    {
        public string ID { get; set; }
        public String Category { get; set; }
        public String Action { get; set; }
        /// <summary>
        /// Defaults to true, so callers must set it false explicitly.
        /// </summary>
        public bool IsReplace { get; set; } = true;
    }
}
