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
            System.Text.Encoding encoding = System.Text.Encoding.UTF8;
            var jsonString = string.Empty;
            System.Runtime.Serialization.Json.DataContractJsonSerializer serializer = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(T));
            using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
            {
                serializer.WriteObject(ms, jsonObject);
                jsonString = encoding.GetString(ms.ToArray());
            }
            return jsonString;
        }
        //将JSON字符串反序列化为对象
        public static T JsonToObject<T>(string json)
        {
            System.Text.Encoding encoding = System.Text.Encoding.UTF8;
            T obj = Activator.CreateInstance<T>();
            System.Runtime.Serialization.Json.DataContractJsonSerializer serializer = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(T));
            using (var ms = new System.IO.MemoryStream(encoding.GetBytes(json)))
            {
                obj = (T)serializer.ReadObject(ms);
            }
            return obj;
        }
    }
}
