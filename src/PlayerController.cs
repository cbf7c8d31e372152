/*
 * Drives one player's body from a Rewired input player each physics step. Walking applies a
 * continuous force, while holding and releasing Charge applies an impulse scaled by hold time, and
 * a cooldown follows each charge. The player registers with GameManager in Awake, sets fight
 * sounds and animator flags as input changes, and spawns pooled impact particles when touching
 * another player. When IsAlive is set false, a timer runs out and the player is then either
 * removed or pushed back toward the arena centre. Hiding the stage through StageCover stops all
 * further input handling.
 */
using AudioTool;
using Rewired;
using UnityEngine;

[ReferenceInYObject]
public class PlayerController : YBehaviour
{
    public bool DoNotResurrect = false;
    [SerializeField] private int inputPlayerID = 0;
    [SerializeField] protected Rigidbody2D rigidbody2D;
    [SerializeField] protected Animator spriteAnimator;
    [SerializeField] protected AutoDespawnParticles impactParticlesPrefab;

    [SerializeField] private AudioBankField fightAudioBank = new AudioBankField();

    public float MovementForce = 20.0f;
    public float ChargeCooldown = 1.0f;
    public AnimationCurve ChargeForce = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);
    public float VelocityThresholdToCharge = 20.0f;
    public float ResurrectionTime = 2.0f;

    private bool isAlive = false;
    private AudioEvent chargeAudioEvent = null;
    protected PrefabPool<AutoDespawnParticles> impactParticlesPool = null;
    protected Rewired.Player inputPlayer;
    protected float chargePressTime;
    protected float chargeCooldownTimer;
    protected float resurrectionTimer;
    private bool disableInput = false;

    public bool IsAlive
    {
        get { return isAlive; }

        set
        {
            isAlive = value;
            // Setting false arms the resurrection countdown that FixedUpdate runs down.
            if (value == false)
            {
                resurrectionTimer = ResurrectionTime;
            }
        }
    }

    public int InputPlayerID
    {
        get { return inputPlayerID; }

        set
        {
            inputPlayerID = value;
            // Re-fetches the Rewired player so input follows the new ID at once.
            RefreshInputPlayer();
        }
    }

    protected override void Awake()
    {
        base.Awake();
        RefreshInputPlayer();

        spriteAnimator = GetComponentInChildren<Animator>();

        // A non-negative player count keeps only IDs below it and deactivates the rest; a negative
        // count registers every player and allows resurrection.
        if (GameManager.PlayersCount >= 0)
        {
            if (inputPlayerID < GameManager.PlayersCount)
            {
                GameManager.RegisterPlayer(this);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
        else
        {
            DoNotResurrect = false;
            GameManager.RegisterPlayer(this);
        }

        StageCover.StageHidden += StageCoverOnStageHidden;
        IsAlive = true;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        StageCover.StageHidden -= StageCoverOnStageHidden;
    }

    protected virtual void Start()
    {
        if (impactParticlesPrefab != null)
        {
            impactParticlesPool = GamePools.GetPoolsCollection("Pool", true).GetPrefabPool<AutoDespawnParticles>(impactParticlesPrefab);
        }
    }

    protected void FixedUpdate()
    {
        // Once StageCoverOnStageHidden sets this, nothing in this class clears it, so the player
        // stays frozen.
        if (disableInput)
        {
            return;
        }

        if (!IsAlive)
        {
            resurrectionTimer -= Time.fixedDeltaTime;
            // The timer is not reset, so once it expires the branch below repeats every physics
            // step until IsAlive is set again.
            if (resurrectionTimer <= 0.0f)
            {
                if (DoNotResurrect && GameManager.PlayersInScene > 1)
                {
                    YExtensionMethods.Destroy(gameObject);
                    GameManager.DeregisterPlayer(this);
                }
                else
                {
                    ApplyForceToEnterArena();
                }
            }

            return;
        }

        // Cleared every step and set again only in the walking branch.
        spriteAnimator.SetBool("IsWalking", false);

        Vector2 movementAxis = inputPlayer.GetAxis2D(InputActions.Move_Horizontally, InputActions.Move_Vertically);
        bool moves = !movementAxis.IsZero();
        bool chargePressed = inputPlayer.GetButton(InputActions.Charge);
        bool chargeReleased = inputPlayer.GetButtonUp(InputActions.Charge);

        if (inputPlayer.GetButtonDown(InputActions.Charge))
        {
            if (fightAudioBank != null)
            {
                spriteAnimator.SetBool("IsCharging", true);
                fightAudioBank.AudioBank.PlayEvent("PrepareShot");
                chargeAudioEvent = fightAudioBank.PlayDefaultEvent();
            }
        }
        else if (chargeReleased)
        {
            spriteAnimator.SetBool("IsCharging", false);
            spriteAnimator.SetBool("IsRunning", true);

            if (chargeAudioEvent != null)
            {
                chargeAudioEvent.Stop(true);
            }

            if (moves && fightAudioBank != null)
            {
                fightAudioBank.AudioBank.PlayEvent("Shot");
            }
        }

        // During cooldown all movement and charging is ignored, although the sounds and animator
        // flags above have already run this step.
        if (chargeCooldownTimer > 0.0f)
        {
            chargeCooldownTimer -= Time.fixedDeltaTime;
            chargePressed = false;
            chargeReleased = false;
            moves = false;
        }

        // Do not charge if already moving enough
        if (rigidbody2D.velocity.magnitude > VelocityThresholdToCharge)
        {
            chargeReleased = false;
        }

        if (chargePressed)
        {
            // Stores how long Charge has been held, so on release the last stored hold time drives
            // the impulse.
            chargePressTime = inputPlayer.GetButtonTimePressed(InputActions.Charge);
        }
        else if (chargeReleased)
        {
            if (moves)
            {
                Vector2 direction = movementAxis.normalized;
                transform.rotation = Quaternion.Euler(0.0f, 0.0f, Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg);

                // With the default linear curve, a 0.5 s hold gives an impulse of 0.5 along the
                // stick direction.
                float forceMagnitude = ChargeForce.Evaluate(chargePressTime);
                rigidbody2D.AddForce(movementAxis.normalized * forceMagnitude, ForceMode2D.Impulse);
                chargeCooldownTimer = ChargeCooldown;
            }
        }
        else if (moves)
        {
            // Walking turns the player to face the nearest other player, not the direction of
            // travel.
            PlayerController playerController = GameManager.GetNearestPlayerTo(this);
            if (playerController != null)
            {
                Vector3 direction = (playerController.transform.position - transform.position).normalized;
                transform.rotation = Quaternion.Euler(0.0f, 0.0f, Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg);
            }

            // Normalized times magnitude is the stick vector itself, so half tilt with a
            // MovementForce of 20 gives a force of 10.
            rigidbody2D.AddForce(movementAxis.normalized * movementAxis.magnitude * MovementForce, ForceMode2D.Force);
            spriteAnimator.SetBool("IsWalking", true);
        }

        // IsRunning, which is set when a charge is released, drops once speed falls under the
        // threshold.
        if (rigidbody2D.velocity.magnitude < VelocityThresholdToCharge)
        {
            spriteAnimator.SetBool("IsRunning", false);
        }
    }

    protected void OnCollisionEnter2D(Collision2D collision)
    {
        PlayerController playerController = collision.gameObject.GetComponent<PlayerController>();
        if (playerController != null)
        {
            // Runs on each of the two colliding players, so both report the hit and may spawn
            // particles.
            Vector2 point = collision.contacts[0].point;
            GameManager.RegisterPlayerCollision(collision);

            if (impactParticlesPool != null)
            {
                AutoDespawnParticles particles = impactParticlesPool.Spawn(point);
                particles.Initialise(impactParticlesPool);
                // Turns the particles so their forward axis follows the contact normal.
                particles.transform.rotation = Quaternion.LookRotation(collision.contacts[0].normal, -Vector3.forward);
            }
        }

        if (spriteAnimator.GetBool("IsRunning"))
        {
            spriteAnimator.SetBool("IsRunning", false);
        }
    }

    private void RefreshInputPlayer()
    {
        inputPlayer = ReInput.players.GetPlayer(inputPlayerID);
    }

    private void ApplyForceToEnterArena()
    {
        Vector3 directionToCentre = GameManager.Instance.ArenaCentre - transform.position;
        float distanceFromCentre = directionToCentre.magnitude;
        // Scaling by mass makes the velocity change half the distance per second, so a player 6
        // units away gets a 3 units/s push toward the centre.
        float forceMagnitude = 0.5f * distanceFromCentre * rigidbody2D.mass;

        rigidbody2D.AddForce(directionToCentre.normalized * forceMagnitude, ForceMode2D.Impulse);
    }

    private void StageCoverOnStageHidden()
    {
        if (chargeAudioEvent != null)
        {
            chargeAudioEvent.Stop(false);
        }

        // Freezes input and clears the animator flags, so no walking, charging or running
        // animation stays on.
        disableInput = true;
        spriteAnimator.SetBool("IsWalking", false);
        spriteAnimator.SetBool("IsCharging", false);
        spriteAnimator.SetBool("IsRunning", false);
    }
}
