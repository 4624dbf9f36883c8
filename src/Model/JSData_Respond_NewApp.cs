/*
 * Data contracts for a JSON reply that describes a newer app release. The outer object carries
 * status fields, two pairs of error fields under different key styles, request metadata and the
 * release itself in content. The DataMember Name values, not the property names, must match the
 * JSON keys. Dates, sizes and the version are kept as strings exactly as received.
 */
using System.Runtime.Serialization;

namespace Installer.Model
{
    [DataContract]
    sealed class JSData_Respond_NewApp
    {
        [DataMember(Name = "message")]
        public string Message { get; set; }
        [DataMember(Name = "statusCode")]
        public long StatusCode { get; set; }
        [DataMember(Name = "errorCode")]
        public long ErrorCode { get; set; }

        [DataMember(Name = "errorInfo")]
        public string ErrorInfo { get; set; }
        /// <summary>
        /// These are snake_case twins of errorCode and errorInfo. Whichever keys a reply lacks stay
        /// at 0 or null, so a caller has to check both forms.
        /// </summary>
        [DataMember(Name = "error_code")]
        public long Error_code { get; set; }
        [DataMember(Name = "error_info")]
        public string Error_info { get; set; }
        /// <summary>
        /// Null when the reply has no content key.
        /// </summary>
        [DataMember(Name = "content")]
        public JSData_NewAppInfo Content { get; set; }

        [DataMember(Name = "request")]
        public string Request { get; set; }

        [DataMember(Name = "timestamp")]
        public string Timestamp { get; set; }

        [DataMember(Name = "date")]
        public string Date { get; set; }

    }
    /// <summary>
    /// Public, unlike the outer reply type; it is read through the same DataMember key names, and
    /// its flag fields hold 0 or 1 as ints.
    /// </summary>
    [DataContract]
    public sealed class JSData_NewAppInfo
    {
        [DataMember(Name = "id")]
        public int ID { get; set; }
        /// <summary>
        /// 应用名称
        /// </summary>
        [DataMember(Name = "name")]
        public string Name { get; set; }
        /// <summary>
        /// 下载路径
        /// </summary>
        [DataMember(Name = "path")]
        public string Path { get; set; }
        /// <summary>
        /// 应用种类（android，ios， xiaomi....）
        /// </summary>
        [DataMember(Name = "species")]
        public string Species { get; set; }
        /// <summary>
        /// 文件大小 (MB)
        /// </summary>
        [DataMember(Name = "fileSize")]
        public string FileSize { get; set; }
        /// <summary>
        /// 应用版本号 例（1.0.3.201）
        /// </summary>
        [DataMember(Name = "version")]
        public string Version { get; set; }
        /// <summary>
        /// 更新内容
        /// </summary>
        [DataMember(Name = "updateContent")]
        public string UpdateContent { get; set; }
        /// <summary>
        /// 发布日期
        /// </summary>
        [DataMember(Name = "releaseDate")]
        public string ReleaseDate { get; set; }
        /// <summary>
        /// 创建日期
        /// </summary>
        [DataMember(Name = "createDate")]
        public string CreateDate { get; set; }
        /// <summary>
        /// 创建者
        /// </summary>
        [DataMember(Name = "createUser")]
        public string CreateUser { get; set; }
        /// <summary>
        /// 是否是强制更新 0否 1是
        /// </summary>
        [DataMember(Name = "isForceUpdate")]
        public int IsForceUpdate { get; set; }
        /// <summary>
        /// Carried as received; nothing in this type checks or parses it.
        /// </summary>
        [DataMember(Name = "md5")]
        public string MD5 { get; set; }
        /// <summary>
        /// 渠道号
        /// </summary>
        [DataMember(Name = "channels")]
        public string Channels { get; set; }
        /// <summary>
        /// 是否指定渠道升级 0 否 1是
        /// </summary>
        [DataMember(Name = "isUserGroupUpgrade")]
        public int IsUserGroupUpgrade { get; set; }
    }
}
