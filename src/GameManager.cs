/*
 * Runs the arena match. Players are added through RegisterPlayer, and on each fixed step
 * FixedUpdate marks anyone farther than ArenaRadius from ArenaCentre as dead, revives players who
 * come back inside, and gives one point to the last player standing. Player-on-player collisions
 * reported through RegisterPlayerCollision are queued and resolved once per step into a shock
 * wave: it pushes nearby bodies, spawns pooled particles, plays an impact sound and briefly slows
 * time. Scores and session counters are static, so they persist across scene loads. When one
 * player or none remain, the stage cover moves, and its StageHidden event loads the next scene and
 * clears per-match state.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GameManager : Singleton<GameManager>
{
    public Vector3 ArenaCentre;

    public float ArenaRadius = 10f;

    public float ShockWaveForce = 500f;

    /// <summary>
    /// Sets how long slow motion lasts, in real seconds, looked up by the summed speed of the two
    /// colliding bodies. The default curve runs from 0.1 at speed 0 to 1 at speed 1.
    /// </summary>
    public AnimationCurve ImpactFreezeTime = AnimationCurve.Linear(0f, 0.1f, 1f, 1f);

    /// <summary>
    /// Sets the shock wave radius from the contact's relative speed. With the default curve, a
    /// relative speed of 0.5 gives a radius of 2.5.
    /// </summary>
    public AnimationCurve ShockWaveRadius = AnimationCurve.Linear(0f, 0f, 1f, 5f);

    public AnimationCurve ShockWaveSoundVolume = AnimationCurve.Linear(0f, 0.1f, 1f, 1f);

    [SerializeField]
    protected Canvas canvas;

    [SerializeField]
    protected StageCover stageCover;

    [SerializeField]
    protected AutoDespawnParticles shockWaveParticlesPrefab;

    [SerializeField]
    private PlayerController[] playersPrefabs;

    [SerializeField]
    private AudioTool.AudioBankField fightAudioBank = new AudioTool.AudioBankField();

    protected List<PlayerController> players = new List<PlayerController>();

    protected List<Collision2D> playerCollisions = new List<Collision2D>();

    protected PrefabPool<AutoDespawnParticles> shockWaveParticlesPool;

    /// <summary>
    /// Keyed by input player ID. It is static, so it outlives this instance and the scene, and only
    /// ResetPlayerScores clears it.
    /// </summary>
    private static Dictionary<int, int> scoreByPlayer = new Dictionary<int, int>();

    /// <summary>
    /// Stays -1 until the main menu sets a player count.
    /// </summary>
    public static int PlayersCount = -1;

    public static int ScoreToReach;

    public static int HighestScore;

    public static int PlayedMatchesCount;

    /// <summary>
    /// Holds the unscaled physics step, captured in Start and restored when slow motion ends.
    /// </summary>
    private float fixedDeltaTime;

    /// <summary>
    /// Real seconds of slow motion left. Once it drops below zero, FixedUpdate stops counting it
    /// down.
    /// </summary>
    private float impactFreezeTimer;

    public static PlayerController Winner { get; private set; }

    /// <summary>
    /// Paused means a time scale of zero. Setting this to false forces a scale of 1, which also
    /// ends any slow motion in progress.
    /// </summary>
    public static bool IsGamePaused
    {
        get
        {
            return YMath.Approximately(Time.timeScale, 0f);
        }
        set
        {
            Time.timeScale = (value ? 0f : 1f);
        }
    }

    public static int PlayersInScene
    {
        get
        {
            return Instance.players.Count;
        }
    }

    public static Canvas Canvas
    {
        get
        {
            return Instance.canvas;
        }
    }

    public static StageCover StageCover
    {
        get
        {
            return Instance.stageCover;
        }
    }

    protected override void OnAwake()
    {
        base.OnAwake();
        // Scene setup runs only in play mode.
        if (Application.isPlaying)
        {
            AudioTool.AudioManager.Initialise(10);
            if (canvas == null)
            {
                canvas = FindObjectOfType<Canvas>();
            }
            if (stageCover == null)
            {
                // Falls back to a child named StageCover under the canvas.
                stageCover = canvas.transform.FindChild("StageCover").GetComponent<StageCover>();
            }
            // StageHidden is a static event, so the handler is removed again in OnDestroy to keep
            // a destroyed manager from being called later.
            StageCover.StageHidden += OnStageHidden;
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        StageCover.StageHidden -= OnStageHidden;
    }

    protected void Start()
    {
        if (!Application.isPlaying)
        {
            return;
        }
        fixedDeltaTime = Time.fixedDeltaTime;
        if (shockWaveParticlesPrefab == null)
        {
            return;
        }
        // If there is no particle prefab or no pool collection, shockWaveParticlesPool stays null.
        PoolsCollection poolsCollection = GamePools.GetPoolsCollection("Pool", true);
        if (poolsCollection != null)
        {
            shockWaveParticlesPool = poolsCollection.GetPrefabPool(shockWaveParticlesPrefab);
        }
    }

    protected void FixedUpdate()
    {
        if (impactFreezeTimer >= 0f)
        {
            // Dividing by timeScale turns the scaled step back into real time. For example, a 0.02
            // step slowed to 0.1 makes fixedDeltaTime 0.002, and 0.002 / 0.1 counts down 0.02 per
            // step.
            impactFreezeTimer -= Time.fixedDeltaTime / Time.timeScale;
            if (impactFreezeTimer <= 0f)
            {
                Time.timeScale = 1f;
                Time.fixedDeltaTime = fixedDeltaTime;
            }
        }
        // Counts survivors for this step. A player who has just crossed the edge is skipped by
        // continue and is not counted.
        int aliveCount = 0;
        PlayerController lastAlive = null;
        for (int i = 0; i < players.Count; i++)
        {
            PlayerController player = players[i];
            bool isOutside = (player.transform.position - ArenaCentre).magnitude > ArenaRadius;
            if (player.IsAlive)
            {
                if (isOutside)
                {
                    player.IsAlive = false;
                    // Applause plays only while the stage is fully shown.
                    if (StageCover.StageCurrentVisibility == global::StageCover.StageVisibility.Shown)
                    {
                        Instance.fightAudioBank.AudioBank.PlayEvent("Applause");
                    }
                    continue;
                }
                aliveCount++;
                lastAlive = player;
            }
            else if (!isOutside && !player.DoNotResurrect)
            {
                // A dead player who is back inside the arena is revived unless DoNotResurrect is
                // set.
                player.IsAlive = true;
            }
        }
        // Winner is set once per match: the first step with exactly one survivor adds one point,
        // and later steps skip this until OnStageHidden clears Winner. For example, with three
        // players, knocking out the second one leaves aliveCount at 1 and scores the third.
        if (Winner == null && aliveCount == 1 && lastAlive != null)
        {
            Winner = lastAlive;
            SetPlayerScore(lastAlive.InputPlayerID, GetPlayerScore(lastAlive.InputPlayerID) + 1);
        }
        // Collisions queued since the last step are resolved after the alive check.
        ResolvePlayerCollisions();
    }

    protected void OnDrawGizmosSelected()
    {
        Gizmos.DrawWireSphere(ArenaCentre, ArenaRadius);
    }

    /// <summary>
    /// Handles each queued collision pair once, then empties the queue. Both bodies can report the
    /// same contact, so an entry is skipped when the same two colliders, in either order, appear
    /// later in the list; only the last copy is used.
    /// </summary>
    private void ResolvePlayerCollisions()
    {
        for (int i = 0; i < playerCollisions.Count; i++)
        {
            Collision2D c = playerCollisions[i];
            bool isDuplicate = false;
            for (int j = i + 1; j < playerCollisions.Count; j++)
            {
                Collision2D c2 = playerCollisions[j];
                if (((c.collider == c2.collider) && (c.otherCollider == c2.otherCollider)) || ((c.collider == c2.otherCollider) && (c.otherCollider == c2.collider)))
                {
                    isDuplicate = true;
                    break;
                }
            }
            if (isDuplicate)
            {
                continue;
            }
            // The radius comes from the relative impact speed, while the freeze time and volume
            // below come from the summed speeds of the two bodies.
            float radius = ShockWaveRadius.Evaluate(c.contacts[0].relativeVelocity.magnitude);
            Vector2 point = c.contacts[0].point;
            Collider2D[] colliders = Physics2D.OverlapCircleAll(point, radius);
            foreach (Collider2D collider2D in colliders)
            {
                // The two colliding bodies and colliders without a rigidbody are not pushed.
                if ((collider2D != c.collider) && (collider2D != c.otherCollider) && (collider2D.attachedRigidbody != null))
                {
                    Vector2 offset = collider2D.transform.position.XY() - point;
                    float force = (c.otherRigidbody.velocity.magnitude + c.rigidbody.velocity.magnitude + collider2D.attachedRigidbody.velocity.magnitude) * ShockWaveForce;
                    // The impulse grows with distance from the contact: offset.magnitude / radius
                    // is 0 at the point and 1 at the edge. A body at half the radius therefore
                    // gets half the push of one at the rim, scaled by the three speeds times
                    // ShockWaveForce.
                    collider2D.attachedRigidbody.AddForce(offset.normalized * (offset.magnitude / radius) * force, ForceMode2D.Impulse);
                }
            }
            // Tiny waves spawn no particles. Particle start speed is ten times the radius, so a
            // radius of 2 gives a start speed of 20.
            if (radius > 0.1f)
            {
                AutoDespawnParticles autoDespawnParticles = shockWaveParticlesPool.Spawn(point);
                autoDespawnParticles.Initialise(shockWaveParticlesPool);
                ParticleSystem.MainModule main = autoDespawnParticles.ParticleSystem.main;
                main.startSpeed = new ParticleSystem.MinMaxCurve(radius * 10f);
            }
            // Shrinks the physics step with the time scale so the simulation keeps its resolution
            // in slow motion. FixedUpdate restores both values when impactFreezeTimer runs out,
            // and a later pair in this loop overwrites the timer.
            Time.timeScale = 0.1f;
            Time.fixedDeltaTime = fixedDeltaTime * Time.timeScale;
            float magnitude = c.rigidbody.velocity.magnitude + c.otherRigidbody.velocity.magnitude;
            // Negative curve values are clamped to zero.
            impactFreezeTimer = YMath.ZeroIfNegative(ImpactFreezeTime.Evaluate(magnitude));
            if (fightAudioBank != null)
            {
                fightAudioBank.AudioBank.SetEventVolumeScaler("Impact", YMath.ZeroIfNegative(ShockWaveSoundVolume.Evaluate(magnitude)));
                fightAudioBank.AudioBank.PlayEvent("Impact");
            }
        }
        // Clearing here means each collision affects only the step in which it was reported.
        playerCollisions.Clear();
    }

    public static void RegisterPlayer(PlayerController player)
    {
        Instance.players.Add(player);
    }

    /// <summary>
    /// When one player or none remain, the match ends: HighestScore takes the best score among IDs
    /// 0 to 3, the match count rises and the stage cover moves, and its StageHidden leads to
    /// OnStageHidden.
    /// </summary>
    public static void DeregisterPlayer(PlayerController player)
    {
        Instance.players.Remove(player);
        if (PlayersInScene <= 1)
        {
            HighestScore = Mathf.Max(GetPlayerScore(0), GetPlayerScore(1), GetPlayerScore(2), GetPlayerScore(3));
            PlayedMatchesCount++;
            StageCover.Move();
        }
    }

    public static void RegisterPlayerCollision(Collision2D collision)
    {
        Instance.playerCollisions.Add(collision);
    }

    /// <summary>
    /// Returns the closest other registered player, or null if there is none. The first candidate
    /// seeds nearestDistance, so its float.MinValue starting value is never compared.
    /// </summary>
    public static PlayerController GetNearestPlayerTo(PlayerController playerController)
    {
        PlayerController result = null;
        float nearestDistance = float.MinValue;
        for (int i = 0; i < Instance.players.Count; i++)
        {
            PlayerController other = Instance.players[i];
            if (other != playerController)
            {
                float magnitude = (other.transform.position - playerController.transform.position).magnitude;
                if (result == null)
                {
                    result = other;
                    nearestDistance = magnitude;
                }
                else if (magnitude < nearestDistance)
                {
                    nearestDistance = magnitude;
                    result = other;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Instantiates one copy of each prefab in array order; nothing is added to players here.
    /// </summary>
    public static void RespawnPlayers()
    {
        if (Instance.playersPrefabs != null)
        {
            for (int i = 0; i < Instance.playersPrefabs.Length; i++)
            {
                Instantiate(Instance.playersPrefabs[i]);
            }
        }
    }

    /// <summary>
    /// Loads the next scene and resets per-match state; scores are kept.
    /// </summary>
    private void OnStageHidden()
    {
        SceneLoader.Instance.LoadNextScene();
        playerCollisions.Clear();
        players.Clear();
        Winner = null;
    }

    public static void SetPlayerScore(int playerID, int score)
    {
        if (!scoreByPlayer.ContainsKey(playerID))
        {
            scoreByPlayer.Add(playerID, score);
        }
        else
        {
            scoreByPlayer[playerID] = score;
        }
    }

    /// <summary>
    /// An unknown ID reads as 0.
    /// </summary>
    public static int GetPlayerScore(int playerID)
    {
        int value;
        scoreByPlayer.TryGetValue(playerID, out value);
        return value;
    }

    public static void ResetPlayerScores()
    {
        scoreByPlayer.Clear();
    }

    /// <summary>
    /// Returns the first registered player with that input ID, or null.
    /// </summary>
    public static PlayerController GetPlayer(int playerID)
    {
        return Instance.players.FirstOrDefault((PlayerController p) => p.InputPlayerID == playerID);
    }
}
