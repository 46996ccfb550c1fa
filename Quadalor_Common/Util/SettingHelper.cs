/*
 * Keeps one settings object read from a JSON file as the Type given to Init; Save serialises
 * whatever setting then holds, indented, to the path Init stored, so Init must run first.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using Serilog;

namespace Quadalor_Common.Util
{
    /// <summary>
    /// 读写 JSON 设置文件；Save 写回最后一次 Init 的文件
    /// </summary>
    public static class SettingHelper
    {
        public static object setting;

        private static string settingPath;

        /// <summary>
        /// 读取设置文件；文件不存在时，create 为 true 则以默认值新建，否则 setting 为 null
        /// </summary>
        public static void Init(string path, Type type, bool create)
        {
            settingPath = path;
            // Cleared first so that a missing file without create never leaves the previous file's
            // object in place.
            setting = null;
            if (File.Exists(path))
            {
                setting = JsonConvert.DeserializeObject(File.ReadAllText(path), type);
            }
            else if (create)
            {
                setting = Activator.CreateInstance(type);
                Save();
            }
            else
            {
                Log.Warning("Setting file {0} not found", path);
            }
        }

        public static void Save()
        {
            File.WriteAllText(settingPath, JsonConvert.SerializeObject(setting, Formatting.Indented));
        }
    }
}
