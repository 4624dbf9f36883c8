/*
 * Helpers for reading a drive's free space and for converting objects to and from UTF-8 JSON with
 * DataContractJsonSerializer.
 */
using System;
using System.Linq;
using System.Text;

namespace Installer.Core
{
    internal class Utils
    {
        public static long GetDiskFreeSpace(string driveName)
        {
            System.IO.DriveInfo[] allDrives = System.IO.DriveInfo.GetDrives();

            foreach (System.IO.DriveInfo d in allDrives)
            {
                // The name must match DriveInfo.Name exactly, including the trailing separator:
                // "C:\" matches but "C:" does not. If no ready drive matches, the method returns
                // -1.
                if (d.IsReady == true && d.Name == driveName)
                {
                    return d.TotalFreeSpace;//返回驱动器的总可用空间
                }
            }
            return -1;
        }
        //将对象序列化为JSON格式的字符串
        public static string ObjectToJson<T>(T jsonObject)
        {
            System.Runtime.Serialization.Json.DataContractJsonSerializer serializer = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(T));
            using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
            {
                serializer.WriteObject(ms, jsonObject);
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }
        //将JSON字符串反序列化为对象
        public static T JsonToObject<T>(string json)
        {
            System.Runtime.Serialization.Json.DataContractJsonSerializer serializer = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(T));
            using (var ms = new System.IO.MemoryStream(Encoding.UTF8.GetBytes(json)))
            {
                // T must be serializable by the data-contract serializer; malformed JSON throws to
                // the caller.
                return (T)serializer.ReadObject(ms);
            }
        }
    }
}
