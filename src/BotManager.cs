/*
 * Keeps bots spawned around the player for each configured BotArea. On Start, every area gets a
 * child container under a shared root and a first batch of bots. After that, two endless
 * coroutines work against each other. One refills free spawn points that lie in a distance ring
 * around the player, spread over frames. The other walks each area's bots in slices once a second
 * and destroys or deactivates those that drift too far. The two sides share each area's
 * spawnedBots and spawnedTransforms lists, and RemoveBot is what gives a point back.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BotManager : MonoBehaviour {
    private static BotManager instance;

    /// <summary>
    /// Lazily finds the scene's BotManager on first access and caches it, so BotArea.Initialize can
    /// reach areasContainer through it.
    /// </summary>
    public static BotManager Instance {
        get {
            if (instance == null)
                instance = FindObjectOfType<BotManager>();

            return instance;
        }
    }

    public List<BotArea> botAreas;

    public Transform allysPointsContainer;

    [HideInInspector] public Transform[] allysPoints;

    Transform player;
    Transform areasContainer;
    /// <summary>
    /// Cached so the check loop does not allocate a new wait object each second.
    /// </summary>
    YieldInstruction checkInterval = new WaitForSeconds(1f);

    void Awake () {
       allysPoints = allysPointsContainer.Childs();
    }


    // Use this for initialization
    void Start () {
        // Must exist before Initialize, because each BotArea.Initialize parents its container
        // under this object through Instance.
        areasContainer = new GameObject("BotAreasContainer").transform;

        player = Player.Instance.transform;
        Initialize();
        StartCoroutine(InstantiateBotsCoroutine());
        StartCoroutine(CheckBotAreasCoroutine());
    }

    IEnumerator CheckBotAreasCoroutine () {
        while (true) {
            yield return checkInterval;
            foreach (var botArea in botAreas) {
                botArea.Update();
            }
        }
    }

    void Initialize () {
        foreach (var botArea in botAreas) {
            botArea.Initialize();
        }
    }
    
    /// <summary>
    /// Endless loop over all areas. Each pass copies the area's points, strikes out the occupied
    /// ones, then tries random free points until maxActiveBots is reached or no candidates are
    /// left. Yielding inside keeps a large refill from stalling a single frame.
    /// </summary>
    IEnumerator InstantiateBotsCoroutine () {
        while (true) {
            foreach (var botArea in botAreas) {
                var botPoints = new List<Transform>(botArea.points);

                for (int pointIndex = 0; pointIndex < botArea.spawnedTransforms.Count; pointIndex++)
                {
                    botPoints.Remove(botArea.spawnedTransforms[pointIndex]);

                    // Yields one frame after pointIndex 0, 3, 6 and so on, so removing 9 occupied
                    // points spans 3 frames.
                    if (pointIndex % 3 == 0)
                        yield return 0;
                }


                int spawnedCount = botArea.spawnedTransforms.Count;

                int triesSinceYield = 0;

                while (spawnedCount < botArea.maxActiveBots && botPoints.Count > 0)
                {
                    var randomIndex = Random.Range(0, botPoints.Count);
                    var randomPoint = botPoints[randomIndex];
                    var sqrDistance = (player.position - randomPoint.position).sqrMagnitude;

                    // Squared distances skip the square root. With the defaults 100 and 150, a
                    // point 120 units away (14400) is accepted, and one 90 units away (8100) is
                    // not.
                    if (sqrDistance > botArea.sqrMinBotDistance && sqrDistance < botArea.sqrMaxBotDistance)
                    {
                        var bot = Instantiate(botArea.botsPrefabs.RandomItem(), randomPoint.position, QuaternionExtensions.RandomYRotation(), botArea.botContainer);
                        bot.spawnArea = botArea;
                        botArea.spawnedBots.Add(bot);

                        bot.spawnPoint = randomPoint;
                        botArea.spawnedTransforms.Add(randomPoint);

                        spawnedCount++;
                    }

                    // Each tried point is dropped whether or not a bot spawned there, so every
                    // free point is tried at most once per pass and the loop always ends.
                    botPoints.RemoveAt(randomIndex);

                    triesSinceYield++;

                    // Uses a strict comparison, so with respawnSpeed 10 the coroutine yields after
                    // every 11 tries.
                    if (triesSinceYield > botArea.respawnSpeed)
                    {
                        triesSinceYield = 0;
                        yield return 0;
                    }
                }

                // One frame per area even when nothing was spawned, so the outer endless loop
                // cannot spin within a single frame.
                yield return 0;
            }
        }
    }

    public void RemoveBot (Bot bot) {
        if (bot != null && bot.spawnArea != null) {
            bot.spawnArea.RemoveBot(bot);
        }
    }

    /// <summary>
    /// Prefers a random point from the bot's own area. A bot with no area, or whose area has no
    /// points, gets a random point from a random area instead.
    /// </summary>
    public Transform GetTargetPoint (Bot bot) {
        if (bot != null && bot.spawnArea != null && bot.spawnArea.points != null && bot.spawnArea.points.Length > 0)
        {
            return bot.spawnArea.points.RandomItem();
        }

        return botAreas.RandomItem().points.RandomItem();
    }

    /// <summary>
    /// Per-area settings and runtime state. The squared distances and lists are empty until
    /// Initialize runs.
    /// </summary>
    [System.Serializable]
    public class BotArea {
        public string name;
        public Transform pointsContainer;
        [HideInInspector] public Transform[] points;

        [Header("Удалять ли ботов на расстоянии. Выключает их, если false")]
        public bool destroyBotsOnDistance = true;
        public float minBotSpawnDistance = 100;
        public float maxBotSpawnDistance = 150;
        public int maxActiveBots = 30;
        /// <summary>
        /// Number of spawn tries, plus one, that the refill coroutine makes before yielding a
        /// frame.
        /// </summary>
        public int respawnSpeed = 10;

        public Bot[] botsPrefabs;

        internal List<Bot> spawnedBots;
        internal float sqrMaxBotDistance, sqrMinBotDistance;
        internal Transform botContainer;

        internal int currentStep;
        /// <summary>
        /// Number of bots checked per one-second tick.
        /// </summary>
        internal int botCheckStep = 10;

        /// <summary>
        /// Spawn points currently taken by live bots, kept in step with spawnedBots.
        /// </summary>
        internal List<Transform> spawnedTransforms;

        public void Initialize () {
            spawnedBots = new List<Bot>();

            spawnedTransforms = new List<Transform>();

            botContainer = new GameObject(name).transform;
            botContainer.SetParent(BotManager.Instance.areasContainer);
            sqrMaxBotDistance = maxBotSpawnDistance * maxBotSpawnDistance;

            sqrMinBotDistance = minBotSpawnDistance * minBotSpawnDistance;

            points = pointsContainer.Childs();

            var botPoints = new List<Transform>(points);

            int spawnedCount = 0;
            while (spawnedCount < maxActiveBots && botPoints.Count > 0)
            {
                var randomIndex = Random.Range(0, botPoints.Count);
                var randomPoint = botPoints[randomIndex];
                var sqrDistance = (Player.Instance.transform.position - randomPoint.position).sqrMagnitude;

                // When bots are only deactivated rather than destroyed, the first fill ignores the
                // distance ring and can populate every point up to maxActiveBots.
                if (destroyBotsOnDistance == false || (sqrDistance > sqrMinBotDistance && sqrDistance < sqrMaxBotDistance))
                {
                    var bot = Instantiate(botsPrefabs.RandomItem(), randomPoint.position, QuaternionExtensions.RandomYRotation(), botContainer);
                    bot.spawnArea = this;
                    spawnedBots.Add(bot);

                    bot.spawnPoint = randomPoint;
                    spawnedTransforms.Add(randomPoint);

                    spawnedCount++;
                }

                botPoints.RemoveAt(randomIndex);
            }
        }

        /// <summary>
        /// Checks one slice of botCheckStep bots per call. With 25 bots, calls check 0–9, 10–19 and
        /// 20–24. currentStep then reaches 3, 30 exceeds 25, and the cycle restarts at 0.
        /// </summary>
        public void Update () {
            var beginIndex = currentStep * botCheckStep;

            for (int i = beginIndex; i < beginIndex + botCheckStep && i < spawnedBots.Count; i++) {
                CheckBot(spawnedBots[i]);
            }

            currentStep++;

            if (currentStep * botCheckStep > spawnedBots.Count) {
                currentStep = 0;
            }
        }

        void CheckBot (Bot bot) {
            CheckBot(bot.gameObject);
        }

        /// <summary>
        /// Beyond the max distance a bot is destroyed or hidden. Inside it, a hidden bot is shown
        /// again only in the deactivate mode.
        /// </summary>
        void CheckBot (GameObject bot) {
            var sqrDistance = (Player.Instance.transform.position - bot.transform.position).sqrMagnitude;
            if (sqrDistance > sqrMaxBotDistance) {
                if (destroyBotsOnDistance) {
                    UnityEngine.Object.Destroy(bot);
                } else {
                    bot.SetActive(false);
                }
            } else if (destroyBotsOnDistance == false) {
                bot.SetActive(true);
            }
        }

        /// <summary>
        /// Freeing the spawn point lets the refill coroutine pick it again on its next pass over
        /// this area.
        /// </summary>
        public void RemoveBot (Bot bot) {
            if (bot != null && bot.spawnArea != null) {
                if (bot.spawnPoint != null)
                    spawnedTransforms.Remove(bot.spawnPoint);

                if (spawnedBots != null)
                {
                    spawnedBots.Remove(bot);
                }
            }
        }
    }

}
