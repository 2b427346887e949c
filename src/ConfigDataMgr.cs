using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The game's configuration, read from the JSON files under Resources/config.
/// </summary>
public class ConfigDataMgr
{
    private static ConfigDataMgr instance;

    public SkinData[] skinList;
    public TaskData[] taskList;

    public static ConfigDataMgr getInstance()
    {
        if (instance == null)
        {
            instance = new ConfigDataMgr();
            instance.skinList = load<SkinData[]>("config/skin");
            instance.taskList = load<TaskData[]>("config/task");
            // The id is the index, as ownList1 and the task blocks count them.
            for (int i = 0; i < instance.skinList.Length; i++)
            {
                instance.skinList[i].id = i;
            }
            for (int i = 0; i < instance.taskList.Length; i++)
            {
                instance.taskList[i].id = i;
            }
        }
        return instance;
    }

    private static T load<T>(string path)
    {
        TextAsset text = Resources.Load(path, typeof(TextAsset)) as TextAsset;
        return JsonConvert.DeserializeObject<T>(text.text);
    }
}

public class SkinData
{
    public int id;
    public string name;
    //价格
    public int num;
    //0 在商店出售
    public int lockType;
    public string desc;
}

public class TaskData
{
    public int id;
    //0 通关 1 购买皮肤 2 观看视频
    public int taskType;
    //目标数量
    public int num;
    public string desc;
    public int reward;
}
