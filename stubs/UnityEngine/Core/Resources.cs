// Stand-in for UnityEngine.Resources and TextAsset: host-registered assets by path, else a text file
// from the shipped resources folder.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Stand-in for Unity's TextAsset.</summary>
    public class TextAsset : Object
    {
        private readonly string m_Text;

        public TextAsset(string text)
        {
            m_Text = text;
        }

        public string text => m_Text;

        public override string ToString() => m_Text;
    }

    /// <summary>Stand-in for Unity's Resources.</summary>
    public static class Resources
    {
        public static Object Load(string path) => Load(path, typeof(Object));

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        /// <summary>The registered asset of that path, else a TextAsset from ResourcesPath/path.(any extension), else null.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (World.Resources.TryGetValue(path, out Object asset) && systemTypeInstance.IsInstanceOfType(asset))
            {
                return asset;
            }
            if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
            {
                return null;
            }
            string dir = Path.Combine(EngineHost.ResourcesPath, Path.GetDirectoryName(path) ?? "");
            string file = Directory.Exists(dir)
                ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault()
                : null;
            if (file == null)
            {
                return null;
            }
            return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
        }
    }
}
