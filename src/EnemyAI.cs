/*
 * Drives a 2D enemy that moves in one of three patterns, fires at intervals at a point ahead of
 * the object tagged "Sword", and loses lives when player bullets hit it. Update runs the wait
 * timer for the GoAndWait behaviours, counts down the escape run, and fires when shootTimer
 * reaches ShootFrequency. FixedUpdate either moves the enemy through MovementUpdate or counts out
 * a WaitWhile pause. On a box-cast hit, MovementUpdate switches to a one-second Linear run at
 * MaxSpeed. stopTimer is shared by the Move-to-wait count and the WaitWhile pause and is reset at
 * each switch.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class EnemyAI : MonoBehaviour {
    // Enemies public variables
    public ElementType enemyType; // IMPORTANT: Charge for the enemy
    public MovementPattern MovementPattern; // Movement Pattern of an enemy
    public Behaviour Behaviour = Behaviour.AlwaysGo; // Behaviour of an enemy
    public float DefaultSpeed = 1.00f; // Speed ingame for an enemy
    public float MaxSpeed = 5.00f;
    public float StopWhileTime = 1.00f;
    public float StopTime;
    public bool Shoot;
    public float ShootFrequency; // Time of shooting frequency
    public float SinePeriod = 0.25f;
    public float SineRadius = 0.025f;
    public float SineAngle;

    // Shooting variables
    public float shotForce = 200f;
    public float shotInitDistance = 1.5f;
    
    // Raycast params
    public float raycastLength = 5f; // Area of the colliders
    public LayerMask mask;
    
    // Private variables
    float Speed = 1f;
    Vector3 velocity = new Vector3(0f, 0f, 0f);
    private EnemyTriggerState State;
    private float stopTimer = 0f;
    private float shootTimer = 0f;
    int lives = 3;
    private float degrees = 0f;
    private Vector3 randomDir;
    private float randomMoveTime = 0f;
    private SpriteRenderer spriteRenderer;
    private Transform swordPos;
    private Rigidbody2D rb;
    private bool ActiveParticle = false;
    
    // Use this for initialization
    void Start () {
        // A random start in [0, ShootFrequency] means the first shot comes after a random part of
        // a period, not a full one.
        shootTimer = UnityEngine.Random.Range(0f, ShootFrequency);
        swordPos = GameObject.FindGameObjectWithTag("Sword").transform;
        rb = GetComponent<Rigidbody2D>();
    }

    // Update is called once per frame
    void Update () {
        switch (Behaviour) {
            case Behaviour.AlwaysGo:
                break;
            case Behaviour.GoAndWait:
            case Behaviour.GoAndWaitWhile:
                // Only the Move state counts; after StopWhileTime seconds it becomes Wait for
                // GoAndWait or WaitWhile for GoAndWaitWhile.
                if (State == EnemyTriggerState.Move) {
                    stopTimer += Time.deltaTime;
                    // Handle off wait
                    if (stopTimer >= StopWhileTime) {
                        stopTimer = 0f;
                        if (Behaviour == Behaviour.GoAndWait) {
                            State = EnemyTriggerState.Wait;
                        }
                        else {
                            State = EnemyTriggerState.WaitWhile;
                        }
                    }
                }
                break;
        }

        // Counts down the escape run set in MovementUpdate, then returns to Follow at
        // DefaultSpeed, whatever pattern the enemy started with.
        if (randomMoveTime > 0f) {
            randomMoveTime -= Time.deltaTime;
            if (randomMoveTime < 0f) {
                randomMoveTime = 0f;
                MovementPattern = MovementPattern.Follow;
                Speed = DefaultSpeed;
            }
        }

        shootTimer += Time.deltaTime;
        GameObject swordGO = GameObject.FindWithTag("Sword");
        // Aims 1.5 times the sword's move direction past the sword so shots lead it; with the
        // sword at (4,0) moving (1,0) and the enemy at the origin, the aim point is (5.5,0) and
        // the direction (1,0).
        var shootingDirection = (swordGO.transform.position - transform.position + swordGO.GetComponent<CharacterManager>().GetMoveDir() * 1.5f).normalized;
        if (shootTimer >= ShootFrequency)
        {
            shootTimer = 0f;
            Fire(transform.position + shootingDirection * shotInitDistance, shootingDirection);
        }
    }

    private void FixedUpdate()
    {
        if (State == EnemyTriggerState.Move || State == EnemyTriggerState.Wait)
        {
            MovementUpdate();
        }
        else if (State == EnemyTriggerState.WaitWhile)
        {
            // Inside FixedUpdate, Time.deltaTime gives the fixed timestep, so the pause lasts
            // StopTime seconds before returning to Move.
            stopTimer += Time.deltaTime;
            if (stopTimer >= StopTime)
            {
                stopTimer = 0f;
                State = EnemyTriggerState.Move;
            }
        }


    }

    private void MovementUpdate()
    {
        // Sine builds on this per-axis Speed times deltaTime.
        Vector3 delta = new Vector3(Speed, Speed, Speed) * Time.deltaTime;

        switch (MovementPattern)
        {
            case MovementPattern.Linear:
                {
                    // randomDir is unit length and deltaTime is not applied, so the velocity's
                    // magnitude is exactly Speed.
                    delta = randomDir * Speed;
                    break;
                }
            case MovementPattern.Sine:
                {
                    // Degrees per second: a SinePeriod of 0.25 gives 1440, four full cycles a
                    // second, with SineAngle wrapped into [0, 360).
                    float speed = 360 / SinePeriod;
                    SineAngle = Mathf.Repeat(SineAngle + Time.deltaTime * speed, 360);
                    float radians = SineAngle * Mathf.Deg2Rad;
                    float sine = Mathf.Sin(radians);
                    float sineOffset = SineRadius * Mathf.Cos(radians);
                    // The offset goes on y alone: as a velocity, the cosine traces a sine path.
                    delta.x = (delta.x * transform.right.x);
                    // delta.z still holds Speed times deltaTime here, and the offset swings
                    // between plus and minus SineRadius.
                    delta.y = (delta.z * transform.right.y) + sineOffset;
                    delta.z = (delta.z * transform.right.z);
                    break;
                }
            case MovementPattern.Follow:
                {
                    // swordPos is looked up once in Start.
                    delta = Seek(swordPos.position);
                    break;
                }
                    
        }

        // Atan2(x, y) measures from the +y axis, mapped into [0, 360) for the box's rotation;
        // moving along (1,0) gives 90.
        float deg = Mathf.Atan2(delta.x, delta.y) * Mathf.Rad2Deg;
        if (deg < 0) {
            deg = 360 + deg;
        }
        // Casts a box the size of this collider up to raycastLength along the movement, against
        // the layers in mask only.
        RaycastHit2D hit = Physics2D.BoxCast(transform.position, GetComponent<BoxCollider2D>().bounds.extents * 2, deg, delta.normalized, raycastLength, mask.value);
        if (hit.collider != null)
        {
            var normal = (Vector3) hit.normal.normalized;
            var angle = Mathf.Atan2(normal.y, normal.x) * Mathf.Rad2Deg;
            // The int overload excludes the maximum, giving -90 to 89, so the new direction stays
            // within 90 degrees of the hit surface's normal.
            var r = UnityEngine.Random.Range(-90, 90);
            angle += r;
            angle = angle * Mathf.Deg2Rad;
            var newDir = new Vector3(Mathf.Cos(angle), Mathf.Sin(angle));


            randomDir = newDir;
            randomDir = randomDir.normalized;
            randomMoveTime = 1f;
            MovementPattern = MovementPattern.Linear;
            Speed = MaxSpeed;
        }

        Debug.DrawLine(transform.position, transform.position + delta * raycastLength);

        float sideVelocity = delta.x;
        float upVelocity = delta.y;

        // In the last second before a shot, the warning particles spawn once, and Fire clears the
        // flag. In that frame the facing is not changed.
        if (ShootFrequency - shootTimer < 1f && !ActiveParticle)
        {
            ActiveParticle = true;
            InstantiateParticles();
        }
        else if (sideVelocity > 0.01f) {
            // Yaw 180 faces right and 0 faces left; the ±0.01 dead zone keeps the last facing when
            // horizontal motion is near zero.
            transform.eulerAngles = new Vector3(0, 180);
        } else if (sideVelocity < -0.01f) {
            transform.eulerAngles = new Vector3(0, 0);
        }

        rb.velocity = delta;
    }

    void InstantiateParticles()
    {
        // The prefab is loaded from Resources on every call.
        GameObject particleSystem = Instantiate((GameObject)Resources.Load("PS_BeforeShooting"));
        particleSystem.transform.position = transform.position;
    }


    void Fire(Vector3 pos, Vector3 direction)
    {
        GameObject b = Instantiate(Singleton<Toolbox>.instance.GetBulletFromCharge(enemyType));
        b.layer = 13;
        Toolbox.SetAngle(ref b, direction);
        b.GetComponent<BulletController>().Shoot(pos, direction, enemyType, false);
        // Re-arms the pre-shot particles for the next countdown.
        ActiveParticle = false;

        // Play Shoot Sound
        string dir = string.Empty;
        // Only Fire, Water and Nature have an attack sound; other types leave dir empty and play
        // nothing.
        switch (enemyType)
        {
            case ElementType.Fire:
                dir = "Goblin";
                break;
            case ElementType.Water:
                dir = "Slime";
                break;
            case ElementType.Nature:
                dir = "Plant";
                break;
        }

        if (!string.IsNullOrEmpty(dir))
        {
            AudioManager.PlaySound("Audio/Sounds/SFX005_" + dir + "_Attack", .65f);
        }
    }




    /// <summary>
    /// The velocity field carries over between calls; from rest with Speed 1 and the target to the
    /// right, the desired and steering velocities are both (1,0,0), so the result is (1,0,0) in one
    /// step.
    /// </summary>
    Vector3 Seek(Vector3 Target) {
        Vector3 DesiredVelocity = (Target - transform.position).normalized * Speed; //seek the target at maximum speed
        Vector3 SteeringVelocity = DesiredVelocity - velocity; //the steering velocity is the difference between where you want to be and where you are going

        SteeringVelocity = Vector3.ClampMagnitude(SteeringVelocity, Speed); //limit the steering force to max force
        velocity = Vector3.ClampMagnitude(velocity + SteeringVelocity, Speed); //adjust the velocity by this steering force without exceeding the max speed
        return velocity;
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        var bullet = collision.gameObject.GetComponent<BulletController>();

        if (bullet != null)
        {
            if (bullet.IsFromPlayer())
            {
                var charge = bullet.GetCharge();
                // Damage is 3 minus the interaction result: with 3 lives, a result of 0 kills in
                // one hit and 2 takes three hits.
                lives -= (3 - (int)Toolbox.ChargesInteract(charge, enemyType));
                // Only player bullets are destroyed here; other bullets are left as they are.
                Destroy(collision.gameObject);

                if (lives <= 0)
                {
                    Destroy(gameObject);
                }
            }
        }
    }
    
}
