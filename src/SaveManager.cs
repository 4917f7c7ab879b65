/*
 * Keeps one SaveManager that survives scene loads and holds the game's SaveCell. It reads the
 * SaveCell from data.json in the persistent data path at startup and writes it back as JSON on
 * request. Instance looks the object up in the scene on first use. Awake keeps the first copy and
 * loads its data, while later copies are destroyed. ClearData resets the cell, wipes PlayerPrefs
 * and rewrites the file. AnimalKind is a serializable record of one kind's skins and flags.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[System.Serializable]
public class SaveManager : MonoBehaviour {
    private static SaveManager _instance;
    public SaveCell saveCell;
	public Dictionary<string, Kind> animalKindsDictionary;
    #region Singleton
    public static SaveManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<SaveManager>();
            }

            return _instance;
        }
    }

    void Awake()
    {
        if (_instance != null && _instance != this)
        {
            // A duplicate is only removed after five seconds, so it stays active until then.
            Destroy(gameObject, 5f);
        }
        else
        {
            LoadData();
            DontDestroyOnLoad(this);
        }
    }
	#endregion
	/// <summary>
	/// Читает информацию из файла data.json или создаёт его, если файла нет
	/// </summary>
	public void LoadData()
    {
        string path = Path.Combine(Application.persistentDataPath, "data.json");
        // With no file yet, the current saveCell is written out, which creates data.json.
        if (File.Exists(path))
        {
            saveCell = Load(path);
        }
        else
        {
            SaveData();
        }
    }
    /// <summary>
    /// Записывает информацию в файл data.json
    /// </summary>
    public void SaveData()
    {
        Save(Path.Combine(Application.persistentDataPath, "data.json"));
    }
	public void DeleteData()
    {
        File.Delete(Path.Combine(Application.persistentDataPath, "data.json"));
	}
	/// <summary>
	/// Обнуление данных
	/// </summary>
	public void ClearData()
    {
        if (saveCell == null)
            return;
        saveCell.MONEY = saveCell.CURRENT_ANIMAL = 0;
        if (saveCell.Animals != null && saveCell.Animals.Count > 0)
            saveCell.Animals.Clear();
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
        // This relative path under Assets is separate from the persistent data.json, which
        // SaveData below overwrites with the reset values.
        string json_data = Path.Combine("Assets/", "data.json");
        if (File.Exists(json_data))
            File.Delete(json_data);
        SaveData();
	}
	/// <summary>
	/// Записывает информацию в файл path
	/// </summary>
	/// <param name="path">Path.</param>
	void Save(string path)
    {
        File.WriteAllText(path, JsonUtility.ToJson(saveCell));
    }
    /// <summary>
	/// Читает информацию из файла path
	/// </summary>
	SaveCell Load(string path)
    {
        if (File.Exists(path))
        {
            // Fills the fields of the object saveCell already refers to instead of creating a new
            // one.
            JsonUtility.FromJsonOverwrite(File.ReadAllText(path), saveCell);
        }
        return saveCell;
    }
}
[System.Serializable]
public class AnimalKind {
	public string name = string.Empty;
	public int currentSkin;
	public bool isHunter;
	public AnimalTemplate animal;
	public List<SkinTemplate> skinsList;
}
