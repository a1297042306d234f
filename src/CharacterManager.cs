/*
 * Drives one of two pad-controlled players. Each Update applies movement force from the left
 * stick, picks a facing sprite from the right stick and checks the use button. Movement reads the
 * camera's sword-to-shield vector and max-distance flag through Singleton<Toolbox>, so the
 * toolbox's mainCamera must be set before this Update runs. Subclasses override ExecuteSpecial.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
[RequireComponent(typeof(BoxCollider2D))]

public class CharacterManager : MonoBehaviour
{
    public float speed = 1000.0f;
    public PlayerID id; // Sword or shield

    public Sprite spriteUp;
    public Sprite spriteDown;
    public Sprite spriteSide;

    protected Vector2 moveDir;
    protected Directions currentDirection = Directions.Right; //Direction which player is facing
    protected SpriteRenderer spriteRenderer;
    Rigidbody2D rb;


    public virtual void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    public virtual void Update()
    {
        Movement();
        UseButton();
    }

    //Player moves and faces in second joystick direction
    void Movement()
    {
        //Left joystick
        float tempHor = Input.GetAxisRaw("Joy" + ((int)id+1).ToString("G") + "_LeftX");
        // Axis names are built from the player id, so if (int)id is 0 the axes read are Joy1_LeftX
        // and Joy1_LeftY; Y is negated to flip its sign.
        float tempVer = Input.GetAxisRaw("Joy" + ((int)id + 1).ToString("G") + "_LeftY") * -1;

        moveDir = new Vector2(tempHor, tempVer);

        // Atan2 with x first measures the angle clockwise from +Y, then it is moved into 0..360.
        // Stick right gives 90 and stick down gives 180.
        float dirMove = Mathf.Atan2(moveDir.x, moveDir.y) * Mathf.Rad2Deg;
        if (dirMove < 0)
        {
            dirMove = 360 + dirMove;
        }

        //Direction from sword to shield
        Vector3 tempSwordToShield = Singleton<Toolbox>.instance.mainCamera.GetSwordToShieldVec();

		// Negating the vector for the shield player makes dirFromCenter point from this player
		// toward the other one for both ids.
		if (id == PlayerID.Shield) {
            tempSwordToShield *= -1;
		}

        float dirFromCenter = Mathf.Atan2(tempSwordToShield.x, tempSwordToShield.y) * Mathf.Rad2Deg;
        if (dirFromCenter < 0)
        {
            dirFromCenter = 360 + dirFromCenter;
        }

        // Below max distance any push is allowed. At max distance force is applied only when the
        // stick angle is within 90 degrees of the direction to the partner, so players can close
        // the gap but not widen it.
        if (!Singleton<Toolbox>.instance.mainCamera.AtMaxDistance())
        {
            rb.AddForce(moveDir * speed* Time.deltaTime);
        }
        else if (Mathf.Abs(Mathf.DeltaAngle(dirMove, dirFromCenter)) < 90)
        {
            rb.AddForce(moveDir * speed *Time.deltaTime);
        }
        
       
        //Right joystick
        float tempInpX = Input.GetAxis("Joy" + ((int)id+1).ToString("G") + "_RightX");
        float tempInpY = Input.GetAxis("Joy" + ((int)id + 1).ToString("G") + "_RightY") *-1;

        //if right joystick input is empty use input from the left joystick
        if (tempInpX < 0.05 && tempInpX > -0.05)
        {
            // Right-stick values inside ±0.05 count as idle and fall back to the left stick, so
            // facing follows movement when the player is not aiming.
            tempInpX = tempHor;
        }
        if (tempInpY < 0.05 && tempInpY > -0.05)
        {
            tempInpY = tempVer;
        }

        //Takes vertical over horizontal
        if (Mathf.Abs(tempInpY) >= Mathf.Abs(tempInpX))
        {
            //Sprites for up and down
            if (tempInpY > 0.05f)
            {

                spriteRenderer.sprite = spriteUp;
                currentDirection = Directions.Up;
            }
            else if (tempInpY < -0.05f)
            {
                spriteRenderer.sprite = spriteDown;
                currentDirection = Directions.Down;
            }
        }
        else
        {
            //Side sprite for left and right
            spriteRenderer.sprite = spriteSide;

            // Facing right is shown by turning the object 180 degrees about Y, and facing left by
            // resetting it to 0. Input within ±0.01 keeps the last facing.
            if (tempInpX > 0.01f)
            {
                this.transform.eulerAngles = new Vector3(0, 180.0f);
                currentDirection = Directions.Right;
            }
            else if (tempInpX < -0.01f)
            {
                this.transform.eulerAngles = new Vector3(0, 0.0f);
                currentDirection = Directions.Left;
            }
        }



    }

    void UseButton()
    {
        //Special button for both players 
        if (id == PlayerID.Sword)
        {
            if (Input.GetButtonDown("Joy1_UseButton"))
            {
                ExecuteSpecial();
            }
        }
        else if (id == PlayerID.Shield)
        {
            if (Input.GetButtonDown("Joy2_UseButton"))
            {
                ExecuteSpecial();
            }
        }
    }

    public virtual void ExecuteSpecial()
    {
        Debug.Log(id+ " Executes special");
    }

    public Vector3 GetMoveDir()
    {
        return moveDir;
    }

}
