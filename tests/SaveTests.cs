/*
 * Checks what the save manager writes to data.json and reads back on later starts. Each test
 * starts on a fresh temp folder, changes money or shop data through clicks or direct calls, then
 * uses Play.Restart on the same folder to act as the next run. The first start builds the save
 * from the sheets served by the test sheet server, and later starts keep what the save holds. One
 * test points the sheet reader at a second server for the rest of that test.
 */
using System;
using System.IO;
using GameCore;
using UnityEngine;
using Xunit;

public class SaveTests
{
    private static string DataFile
    {
        get
        {
            // persistentDataPath is the temp folder Play set for this start, so each test sees
            // only its own file.
            return Path.Combine(Application.persistentDataPath, "data.json");
        }
    }

    [Fact]
    public void ASecondStartFindsWhatTheShopSaved()
    {
        Play.Start();
        // The first start writes the file before anything is bought.
        Assert.True(File.Exists(DataFile));
        GameManager.Instance.AddMoney(1000);
        Play.Type("click ShopButton", "click AnimalsTab", "click BEAR");
        // The bear purchase (1000 − 500) reaches the file at once, before any restart.
        Assert.Contains("\"MONEY\":500", File.ReadAllText(DataFile));

        Play.Restart(Application.persistentDataPath);
        SaveCell save = SaveManager.Instance.saveCell;
        Assert.Equal(500, save.MONEY);
        // Index 1 is the bear in the WOLF, BEAR, MAMMOTH order checked in
        // FirstStartBuildsTheSaveFromTheSheets.
        Assert.Equal(1, save.CURRENT_ANIMAL);
        Assert.True(save.Animals[1].animal.isBought);
        Assert.Equal("500", Play.Get<UnityEngine.UI.Text>("Money").text);

        // A manager that another script's Awake looks up before its own Awake still loads the save.
        Engine.RegisterScene("readerFirst", () =>
        {
            new GameObject("Reader").AddComponent<SaveManagerDataReader>().Kinds = new Kind[0];
            SaveManager manager = new GameObject("Save").AddComponent<SaveManager>();
            // The new SaveCell has an empty Animals list, so the 500 asserted below can only come
            // from reading data.json.
            manager.saveCell = ScriptableObject.CreateInstance<SaveCell>();
            manager.saveCell.Animals = new System.Collections.Generic.List<AnimalKind>();
        });
        // The old manager goes first so that SaveManager.Instance afterwards names the one built
        // by the new scene.
        UnityEngine.Object.DestroyImmediate(SaveManager.Instance.gameObject);
        UnityEngine.SceneManagement.SceneManager.LoadScene("readerFirst");
        // Six seconds leaves time for the new scene's manager to load the save.
        Play.Type("wait 6");
        Assert.Equal(500, SaveManager.Instance.saveCell.MONEY);
    }

    [Fact]
    public void ClearDataAndDeleteDataResetTheSave()
    {
        Play.Start();
        GameManager.Instance.AddMoney(300);
        // A PlayerPrefs key set here shows that ClearData also wipes PlayerPrefs.
        PlayerPrefs.SetInt("levelStars2", 3);
        SaveManager.Instance.ClearData();
        Assert.Equal(0, SaveManager.Instance.saveCell.MONEY);
        Assert.Empty(SaveManager.Instance.saveCell.Animals);
        Assert.False(PlayerPrefs.HasKey("levelStars2"));
        // ClearData writes the emptied state to the file and does not delete it.
        Assert.Contains("\"Animals\":[]", File.ReadAllText(DataFile));

        // The next start builds the shop data again from the sheets.
        Play.Restart(Application.persistentDataPath);
        // An empty Animals list in the file leads the next start to rebuild the three kinds from
        // the sheets.
        Assert.Equal(3, SaveManager.Instance.saveCell.Animals.Count);
        GameManager.Instance.AddMoney(300);
        SaveManager.Instance.DeleteData();
        // DeleteData removes the file; the restart after it writes a fresh one with no money.
        Assert.False(File.Exists(DataFile));
        Play.Restart(Application.persistentDataPath);
        Assert.Equal(0, SaveManager.Instance.saveCell.MONEY);
        Assert.True(File.Exists(DataFile));
    }

    [Fact]
    public void FirstStartBuildsTheSaveFromTheSheets()
    {
        Play.Start();
        Assert.Equal("balance", GameManager.balanceSheetId);
        // The kinds dictionary is keyed by the upper-case name as the sheet writes it.
        Assert.Equal(1.5f, SaveManager.Instance.animalKindsDictionary["BEAR"].Health);
        SaveCell save = SaveManager.Instance.saveCell;
        AnimalKind bear = save.Animals[1];
        Assert.Equal(new[] { "WOLF", "BEAR", "MAMMOTH" }, save.Animals.ConvertAll(a => a.name).ToArray());
        Assert.True(save.Animals[0].animal.isBought);
        Assert.False(bear.animal.isBought);
        Assert.Equal(500, bear.animal.price);
        Assert.Equal(1.3f, bear.animal.attack);
        // State 1 marks a bought skin; only the first skin starts bought.
        Assert.Equal(new[] { 1, 0, 0 }, bear.skinsList.ConvertAll(s => s.state).ToArray());
        Assert.Equal("Black", bear.skinsList[1].name);
        Assert.Equal(new[] { "ATTACK", "HUNT", "FLIGHTSPEED", "FLIGHTDISTANCE", "GROUP" }, bear.skinsList[2].abilitiesList.ConvertAll(a => a.abilityName).ToArray());
        // Each stat in the third skin's list holds the value 2.
        Assert.Equal(new[] { 2, 2, 2 }, bear.skinsList[2].statsList.ConvertAll(a => a.value).ToArray());
        // The shops read the sheets named after them: prices and names differ from the inspector's.
        Play.Type("click ShopButton", "click AnimalsTab", "click SkinsTab", "click AbilitiesTab");
        // The shop cards read prices from their own sheets: 1500 for the mammoth and 300 for the
        // Black skin.
        Assert.Equal(1500, Play.Get<AnimalsShop>("AnimalsShop").animalData[2].cloudData.price);
        Assert.Equal(300, Play.Get<SkinsShop>("SkinsShop").skins[1].price);
        Assert.Equal("ATTACK", Play.Get<UnityEngine.UI.Text>("AttackRow/Name").text);

        // Later starts keep the saved shop data.
        bear.animal.price = 42;
        // Saved with the changed price, the restart shows 42, so a later start does not overwrite
        // the save from the sheets.
        SaveManager.Instance.SaveData();
        Play.Restart(Application.persistentDataPath);
        Assert.Equal(42, SaveManager.Instance.saveCell.Animals[1].animal.price);

        // A sheet that writes a name in another case still reaches that kind.
        string sheets = Path.Combine(Path.GetTempPath(), "sheets-" + Guid.NewGuid().ToString("N"));
        // Copies the balance sheets into a new folder with "BEAR," rewritten as "Bear,".
        Directory.CreateDirectory(Path.Combine(sheets, "balance"));
        foreach (string file in Directory.GetFiles(Path.Combine(Program.FindSheets(), "balance")))
        {
            File.WriteAllText(Path.Combine(sheets, "balance", Path.GetFileName(file)), File.ReadAllText(file).Replace("BEAR,", "Bear,"));
        }
        using (SheetServer mixed = new SheetServer(sheets))
        {
            // The reader stays pointed at this server until the next Play.Start sets it back.
            CloudSheetReader.AddressFormat = mixed.AddressFormat;
            // A new save folder inside the copy, so this restart takes the first-start path and
            // reads the rewritten sheets.
            Play.Restart(Path.Combine(sheets, "save"));
            Assert.Equal(1.5f, SaveManager.Instance.animalKindsDictionary["BEAR"].Health);
            Assert.True(SaveManager.Instance.saveCell.Animals[1].isHunter);
        }
    }

    [Fact]
    public void AnAnimalReadsItsAbilitiesSheetOrKeepsItsDefaults()
    {
        Play.Start();
        Play.EnterGame();
        // A fresh copy of the first ally prefab fills its per-level damage from the sheet; only
        // the first three entries are compared.
        AttackAbility wolf = UnityEngine.Object.Instantiate(GamePrefabs.Prefabs.allies[0]).GetComponentInChildren<AttackAbility>();
        Assert.Equal(new[] { 10f, 12f, 14f }, wolf.perLevelDamage[..3]);

        // No sheet "DeerAbilities": the deer logs it and keeps its inspector values.
        Bot deerPrefab = Array.Find(UnityEngine.Object.FindObjectOfType<BotManager>().botAreas[0].botsPrefabs, b => b.name == "Deer");
        // The flag is set on the prefab itself, so the copy made below tries to read a sheet that
        // does not exist.
        deerPrefab.useCloudData = true;
        Health deer = null;
        // Output captures the console while the copy is made; the assertion matches the logged
        // message's text.
        Assert.Contains("Ошибка загрузки абилок из облака", Play.Output(() => deer = UnityEngine.Object.Instantiate(deerPrefab).GetAbility<Health>()));
        // The inspector's maximum of 60 is kept.
        Assert.Equal(60f, deer.maxValue);
    }
}
