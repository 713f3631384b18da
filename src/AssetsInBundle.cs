/*
 * Value type for one asset's bundle entry: package tag, bundle name, asset path and md5. It turns
 * arrays into text with one tab-separated line per entry and parses that text back. It can also
 * build a lookup keyed by path without extension.
 */
using System.Collections.Generic;

//abInfo.txt中assetsPath的数据类型
public struct AssetsInBundle
{
    public string packge;
    public string abName;
    public string path;
    public string md5;
    public AssetsInBundle(string _packge, string _abName, string _path, string _md5 = "")
    {
        packge = _packge;
        abName = _abName;
        path = _path;
        md5 = _md5;
    }

    /// <summary>
    /// Writes four tab-joined fields per entry, each line ending in a newline; a field containing a
    /// tab or newline would not parse back the same.
    /// </summary>
    public static string Serialize(AssetsInBundle[] abi)
    {
        string str = "";
        for(int i = 0; i < abi.Length; i++)
        {
            str += abi[i].packge + "\t" +
                abi[i].abName + "\t" +
                abi[i].path + "\t" +
                abi[i].md5 + "\n";
        }
        return str;
    }
    public static AssetsInBundle[] Deserialize(string str)
    {
        List<AssetsInBundle> list = new List<AssetsInBundle>();
        string[] strs = GameUtils.Split(str, "\n");
        foreach(var a in strs)
        {
            string[] fields = GameUtils.Split(a, "\t");
            // Lines that do not split into exactly four fields are skipped.
            if (fields.Length == 4)
            {
                list.Add(new AssetsInBundle(fields[0],fields[1],fields[2],fields[3]));
            }
        }

        return list.ToArray();
    }

    /// <summary>
    /// 把abInfo.txt存储的依赖关系中的每一条反序列化成AssetsInBundle格式的数据中储存
    /// </summary>
    /// <param name="str">abInfo.txt文件的字符串内容</param>
    /// <returns></returns>
    public static Dictionary<string, AssetsInBundle> GetAssetsInBundle(string str)
    {
        Dictionary<string, AssetsInBundle> dic = new Dictionary<string, AssetsInBundle>();
        string[] strs = GameUtils.Split(str, "\n");
        foreach (var a in strs)
        {
            string[] fields = GameUtils.Split(a, "\t");
            if (fields.Length == 4)
            {
                int idx = fields[2].LastIndexOf(".");
                string noSuffix = idx > 0 ? fields[2].Substring(0, idx) : fields[2];
                // The first entry with a given stem takes the suffix-free key and later ones fall
                // back to their full path, e.g. "ui/a.png" then "ui/a.prefab" give keys "ui/a" and
                // "ui/a.prefab".
                dic[dic.ContainsKey(noSuffix) ? fields[2] : noSuffix] = new AssetsInBundle(fields[0], fields[1], fields[2], fields[3]);
            }
        }
        return dic;
    }
}
