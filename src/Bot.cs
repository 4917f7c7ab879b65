/*
 * An Animal that gives itself a map mark by role once its abilities have started, and unregisters
 * from BotManager when destroyed. An ally gets a Child mark when its ChildAbility has a parent and
 * a PetBot mark otherwise, and a boss gets a Boss mark. Marks go through the legend controller
 * when one exists, or else are a coloured instance of the shared mark prefab.
 */
using UnityEngine;
using GameCore;

#region
public class Bot : Animal
{
    #region
    [HideInInspector]
    public BotType botType = BotType.Custom;
    private PathFindAbility pathFindAbility;
    public bool mustLookOnTarget = false;
    internal BotManager.BotArea spawnArea = null;
    internal Transform spawnPoint = null;
    private Health health;
    #endregion

    protected override void Start()
    {
        base.Start();
        pathFindAbility = GetAbility<PathFindAbility>();
        CreateMark();
        health = GetAbility<Health>();
    }

    #region
    private void CreateMark()
    {
        // Ally takes precedence over boss, and a bot with neither gets no mark at all.
        if (GetAbility<AllyAbility>())
        {
            var childAbility = GetAbility<ChildAbility>();
            var isExistingChild = childAbility != null && childAbility.parent != null;
            if (MapLegendController.Instance != null)
            {
                MapLegendController.Instance.CreateMapMark(isExistingChild ? LegendPointType.Child : LegendPointType.PetBot, transform, MapController.Instance.cameraHeight - 50);
            }
            else
            {
                Color markColor = isExistingChild ? Color.green : Color.yellow;
                GameObject mapMarkPrefab = GamePrefabs.Prefabs.mapMark;
                // Fallback ally marks sit 5 below the map camera height and boss marks 50 below;
                // only the boss offset matches the legend path's offset.
                mapMark = Instantiate(mapMarkPrefab, transform.position.XZ(MapController.Instance.cameraHeight - 5), mapMarkPrefab.transform.rotation);
                mapMark.transform.SetParent(GameManager.Instance.mapMarksContainer);
                var renderer = mapMark.GetComponentInChildren<Renderer>();
                // Renderer.material gives this mark its own material instance, so setting the
                // colour does not touch the prefab or other marks.
                var material = renderer.material;
                material.color = markColor;
            }
        }
        else if (GetAbility<BossAbility>())
        {
            if (MapLegendController.Instance != null)
            {
                MapLegendController.Instance.CreateMapMark(LegendPointType.Boss, transform, MapController.Instance.cameraHeight - 50);
            }
            else
            {
                GameObject mapMarkPrefab = GamePrefabs.Prefabs.mapMark;
                mapMark = Instantiate(mapMarkPrefab, transform.position.XZ(MapController.Instance.cameraHeight - 50), mapMarkPrefab.transform.rotation);
                mapMark.transform.parent = GameManager.Instance.mapMarksContainer;
                var renderer = mapMark.GetComponentInChildren<Renderer>();
                var material = renderer.material;
                material.color = Color.red;
            }
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Skipped when no BotManager instance exists.
        if (BotManager.Instance != null)
        {
            BotManager.Instance.RemoveBot(this);
        }
    }
    #endregion

    public enum BotType
    {
        Custom,
        Peaceful,
        Passive,
        Agressive,
        Boss
    }
}
#endregion
