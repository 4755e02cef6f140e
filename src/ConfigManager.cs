/*
 * Loads each game data table from JSON files under the streaming assets Configs folder into static
 * dictionaries and serves typed lookups from them. Init fills all eleven tables through ReadDict,
 * which reads a file through Read and Json.RestoreFrom. For int-keyed tables it then converts the
 * JSON object's string keys to ints. Every public getter goes through one of two private Get
 * overloads, which return the type's default and log when a key is absent. Init must run before
 * any lookup; until then each getter returns the default without logging.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class ConfigManager
{
	/// <summary>
	/// GetPath appends the table name and CFG_SUFFIX to this root, so "HeroInfo" resolves to the
	/// streaming assets path plus /Configs/HeroInfo.json.
	/// </summary>
	static string CFG_DIR = Application.streamingAssetsPath + "/Configs";
	static string CFG_SUFFIX = ".json";

	static Dictionary<int, HeroInfo> m_HeroCfgs;
	static Dictionary<int, BuildingInfo> m_BuildingCfgs;
	static Dictionary<int, ChapterInfo> m_ChapterCfgs;
	static Dictionary<int, ChapterDetailInfo> m_ChapterDetailCfgs;
	static Dictionary<int, SkillInfo> m_SkillCfgs;
	static Dictionary<int, ItemInfo> m_ItemCfgs;
	static Dictionary<int, EventInfo> m_EventCfgs;
	static Dictionary<int, CityBuildingInfo> m_CityBuildingCfgs;
	static Dictionary<int,AchievementInfo> m_AchievementCfgs;
    /// <summary>
    /// These two tables keep the JSON string keys unchanged, because ReadDict converts keys only
    /// when the requested key type is int.
    /// </summary>
    static Dictionary<string, TechnologyInfo> m_TechnologyCfgs;
    static Dictionary<string, float> m_AnimTimeCfgs;
    //===============================================================
    public static void Init()
	{
		// Calling Init again replaces every table with a fresh read from disk;
		// Global.ExitCombatScene does this to reload configs.
		m_HeroCfgs = ReadDict<int, HeroInfo>("HeroInfo");
		m_BuildingCfgs = ReadDict<int, BuildingInfo>("BuildingInfo");
		m_ChapterCfgs = ReadDict<int, ChapterInfo>("ChapterInfo");
		m_ChapterDetailCfgs = ReadDict<int, ChapterDetailInfo>("ChapterDetailInfo");
		m_SkillCfgs = ReadDict<int, SkillInfo>("SkillInfo");
		m_ItemCfgs = ReadDict<int, ItemInfo>("ItemInfo");
		m_EventCfgs = ReadDict<int, EventInfo>("EventInfo");
		m_CityBuildingCfgs = ReadDict<int, CityBuildingInfo>("CityBuildingInfo");
		m_AchievementCfgs = ReadDict<int, AchievementInfo>("AchievementInfo");
        m_TechnologyCfgs = ReadDict<string, TechnologyInfo>("TechnologyInfo");
        m_AnimTimeCfgs = ReadDict<string, float>("AnimTime");
    }
	//===============================================================
	public static HeroInfo GetHero(int key)
	{
		return Get(key, m_HeroCfgs);
	}

	public static BuildingInfo GetBuilding(int key)
	{
		return Get(key, m_BuildingCfgs);
	}

	public static ChapterInfo GetChapter(int key)
	{
		return Get(key, m_ChapterCfgs);
	}

	public static ChapterDetailInfo GetChapterDetail(int key)
	{
		return Get(key, m_ChapterDetailCfgs);
	}

	public static SkillInfo GetSkill(int key)
	{
		return Get(key, m_SkillCfgs);
	}

	public static ItemInfo GetItem(int key)
	{
		return Get(key, m_ItemCfgs);
	}

	public static EventInfo GetEvent(int key)
	{
		return Get(key, m_EventCfgs);
	}

	public static CityBuildingInfo GetCityBuilding(int key)
	{
		return Get(key, m_CityBuildingCfgs);
	}

	public static AchievementInfo GetAchievement(int key)
	{
		return Get(key, m_AchievementCfgs);
	}
    public static TechnologyInfo GetTechnology(string key)
    {
        return Get(key, m_TechnologyCfgs);
    }
    /// <summary>
    /// Returns 0f for a missing key, since float's default is zero, so a caller can't tell an
    /// absent entry from a stored zero.
    /// </summary>
    public static float GetAnimTime(string key)
    {
        return Get(key, m_AnimTimeCfgs);
    }

    private static T Get<T>(int key, Dictionary<int, T> dict)
	{
		if (dict == null)
			return default(T);

		T val = default(T);
		if (!dict.TryGetValue(key, out val))
		{
			Debug.LogFormat("Fail To Get[{0}]", key);
		}
		return val;
	}
    private static T Get<T>(string key, Dictionary<string, T> dict)
    {
        if (dict == null)
            return default(T);

        T val = default(T);
        if (!dict.TryGetValue(key, out val))
        {
            Debug.LogFormat("Fail To Get[{0}]", key);
        }
        return val;
    }
    //===============================================================
    public static T Read<T>(string path)
	{
		string text = File.ReadAllText(GetPath(path));
		return Json.RestoreFrom<T>(text);
	}

	/// <summary>
	/// Only int and string key types work: int keys are parsed from the JSON object keys, string
	/// keys pass through, and for any other T the as cast yields null. A non-numeric key makes
	/// int.Parse throw, and two keys that parse to the same int, such as "1" and "01", make Add
	/// throw.
	/// </summary>
	public static Dictionary<T, Y> ReadDict<T, Y>(string path)
	{
		Dictionary<string, Y> dict = Read<Dictionary<string, Y>>(path);
		if (typeof(T) == typeof(int))
		{
			Dictionary<int, Y> newDict = new Dictionary<int, Y>(dict.Count);
			foreach (var item in dict)
			{
				newDict.Add(int.Parse(item.Key), item.Value);
			}
			return newDict as Dictionary<T, Y>;
		}
		else
		{
			return dict as Dictionary<T, Y>;
		}
	}

	//===============================================================
	public static void Write(string path, object obj)
	{
		string text = Json.SaveTo(obj);
		File.WriteAllText(GetPath(path), text);
	}
	//===============================================================
	private static string GetPath(string fileName)
	{
		return string.Format("{0}/{1}{2}", CFG_DIR, fileName, CFG_SUFFIX);
	}
}
