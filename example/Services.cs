using GameCore;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What both scenes hold: the save, the game manager with its settings, the shared prefabs (kept
/// under a sleeping holder), and the canvas with money, info and the shop. The save data reader
/// comes last, so it wakes after everything it sets up.
/// </summary>
public class Services
{
    public SaveManager save;
    public GameManager game;
    public GamePrefabs prefabs;
    public GameObject holder;
    public Transform canvas;
    public ShopController shop;

    private Assets assets;

    public static Services Build(Assets assets)
    {
        Services services = new Services { assets = assets };
        services.save = Kit.Obj("SaveManager", null).AddComponent<SaveManager>();
        services.save.saveCell = ScriptableObject.CreateInstance<SaveCell>();
        services.save.saveCell.Animals = new List<AnimalKind>();
        services.game = Kit.Obj("GameManager", null).AddComponent<GameManager>();
        services.game.settings = assets.settings;
        services.game.mapMarksContainer = Kit.Obj("MapMarks", null).transform;

        services.holder = Kit.Template("Prefabs");
        services.prefabs = Kit.Obj("GamePrefabs", null).AddComponent<GamePrefabs>();
        GameObject camera = Kit.Obj("MannequinCamera", services.holder, typeof(Camera));
        camera.GetComponent<Camera>().fieldOfView = 22.8f;
        Kit.Obj("Target", camera).At(0f, 0f, 15f);
        services.prefabs.mannequinCamera = camera;
        services.prefabs.allies = new Animal[0];
        services.prefabs.carPoints = new Transform[0];

        GameObject canvas = Kit.Obj("Canvas", null, typeof(RectTransform), typeof(Canvas));
        canvas.AddComponent<CanvasScaler>().referenceResolution = new Vector2(1920f, 1080f);
        services.canvas = canvas.transform;
        services.game.moneyText = Kit.Label("Money", canvas);
        services.game.infoText = Kit.Label("Info", canvas);
        services.game.infoText.gameObject.SetActive(false);
        services.shop = ShopBuilder.Build(services.canvas, assets);
        return services;
    }

    public SaveManagerDataReader Reader()
    {
        SaveManagerDataReader reader = Kit.Obj("SaveManagerDataReader", null).AddComponent<SaveManagerDataReader>();
        reader.Kinds = assets.kinds;
        reader.shopController = shop;
        return reader;
    }
}
