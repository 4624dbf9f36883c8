using System;

namespace Installer.Attributes
{
    /// <summary>
    /// 安装包渠道号; Constants falls back to its defaults when the assembly doesn't carry it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class AssemblyChannelAttribute : Attribute
    {
        public string Channel { get; set; }
        public string ArmChannel { get; set; }
    }
}
