/*
 * Networked 2D player controller built on Mirror that handles horizontal movement, buffered double
 * jumps, a ground box cast and a name tag that follows the player. Input callbacks act only on the
 * owning client and pass through Commands to the server, which relays ClientRpcs to every client.
 * Rpc_Move then reads input only on the owner, while Rpc_Jump applies its impulse on every copy.
 * Update runs the jump logic and the name-tag move each frame, and FixedUpdate applies velocity.
 * On client start the owner sends its chosen color and name, and SyncVar hooks push them to the
 * sprite and the name tag on all clients.
 */
using Mirror;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public class Movements : NetworkBehaviour
{
    #region Am OWer of me

    [Header("PlayerNetwork")]
    Rigidbody2D _rigidbody2D;
    #endregion

    #region Movement Scrips

    [Header("Move")]
    [SerializeField] private float v_MovementSpeed;
    /// <summary>
    /// Written only by Rpc_Move on the owning client from the Move action's current value.
    /// </summary>
    [SerializeField] private Vector2 MovementDirection;
    #endregion

    #region Jump Scripts


    [Header("Jump")]
    [SerializeField] private float JumpPower;
    [SerializeField] private bool ValidJumpRequest;
    /// <summary>
    /// How long a jump press stays buffered; re_RequestTime counts this down.
    /// </summary>
    [SerializeField] float RequestTime;
    float re_RequestTime;
    /// <summary>
    /// Jumps left before landing; resetting to 2 gives one ground jump and one air jump.
    /// </summary>
    [SerializeField] private int Jumps = 2;
    /// <summary>
    /// IsAboutTojump marks a jump fired while grounded; IsJumping is set once the player has left
    /// the ground after that jump.
    /// </summary>
    [SerializeField] bool IsJumping;
    [SerializeField] bool IsAboutTojump;

    #endregion

    #region Grounding Scripts

    [Header("Grounding Check")]
    [SerializeField] private float CheckerRaduis;
    /// <summary>
    /// The ground box is cast from position minus this offset, BoxSize in extent, Dis units
    /// downward against layerMask.
    /// </summary>
    [SerializeField] private Vector3 ChekerOffset;
    [SerializeField] private Vector2 BoxSize;
    [SerializeField] private float Dis;
    [SerializeField] private bool IsGrounded;
    [SerializeField] private LayerMask layerMask;

    #endregion

    #region Color & Name

    [Header("Color and name ")]
    [SerializeField, SyncVar(hook = "ApplyChangeColor")] Color32 color;
    [SerializeField, SyncVar(hook = "ApplyChangeName")] string playername;

    #endregion

    #region Atack

    [Header("Attack")]
    [SerializeField] GameObject Bullet;
    [SerializeField] Transform BulletINSTPosition;

    #endregion

    #region Apply Change UI Follower

    [Header("Follower")]
    [SerializeField] Transform NameUITransform;
    [SerializeField] Vector3 Offset;
    /// <summary>
    /// Set by the server with the color and name, so the tag follows only after those are assigned.
    /// </summary>
    [SerializeField, SyncVar] bool AllowToFollow;
    #endregion

    #region Input Sys


    PlayerInputActions inputActions;
    #endregion
    void Awake()
    {
        _rigidbody2D = GetComponent<Rigidbody2D>();
        inputActions = new PlayerInputActions();
        // Enabled here because movement reads the Move action's current value, not the callback
        // context.
        inputActions.Enable();
        // Copies the inspector buffer time so the countdown can later be reset to it.
        re_RequestTime = RequestTime;
    }
    private void Update()
    {
        // Only the owning client runs jump logic and sends name-tag moves.
        if (!hasAuthority)
        {
            return;
        }

        JumpExec();
        cmd_UINameMove();
    }
    private void FixedUpdate()
    {
        // Runs on every copy, but MovementDirection is written only on the owner.
        Move();
       
    }
    #region Movement
    void Move()
    {
        // Speed is scaled by the fixed timestep; direction 1, speed 500 and step 0.02 give 10
        // units per second, and vertical velocity is kept for gravity and jumps.
        _rigidbody2D.velocity = new Vector2(MovementDirection.x * v_MovementSpeed * Time.deltaTime, _rigidbody2D.velocity.y);
    }
    public void OnMove(InputAction.CallbackContext context)
    {
        if (!hasAuthority)
        {
            return;

        }
        // The context value is ignored; the round trip back to the owner reads the action's
        // current value.
        Cmd_Move();
    }
    [Command]
    void Cmd_Move()
    {
        Rpc_Move();
    }

    [ClientRpc]
    public void Rpc_Move()
    {
        // Every client receives this RPC, but only the owner has the input to read.
        if (!hasAuthority)
        {
            return;

        }
        MovementDirection = inputActions.NormalPlayerControlls.Move.ReadValue<Vector2>();
    }

    #endregion
    #region jump
    public void OnJump(InputAction.CallbackContext context)
    {
        if (!hasAuthority)
        {
            return;
        }
        // Only the start of a press buffers a jump; hold and release phases are ignored.
        if (context.started)
        {
            ValidJumpRequest = true;
        }

    }

    void JumpExec()
    {
        IsGrounded = isGrounded();
        // First frame off the ground after a ground jump: the jump is now airborne.
        if (!IsGrounded&&IsAboutTojump)
        {
            IsJumping = true;
            IsAboutTojump = false;
        }
        // Landing after an airborne jump restores both jumps.
        if (IsJumping && isGrounded())
        {
            IsJumping = false;
            Jumps = 2;

        }
        if(isGrounded())
        {
          // Grounded with no jump pending, such as after landing from walking off a ledge, also
          // restores the jumps.
          if( Jumps!=2 && !IsJumping&&!IsAboutTojump)
            {
                Jumps = 2;
            }
        }
        #region RequestTime
        // A press stays valid for RequestTime seconds; with 0.2, pressing just before landing
        // still jumps if the landing comes within 0.2 s, otherwise it expires.
        if (ValidJumpRequest == true)
        {
            if (re_RequestTime > 0)
            {
                re_RequestTime -= Time.deltaTime;
            }
            else
            {
                re_RequestTime = RequestTime;
                ValidJumpRequest = false;

            }


        }
        #endregion
        #region Initialize Jump
        if (ValidJumpRequest == true)
        {

            // Ground jump: uses one jump and marks it pending so the airborne transition above can
            // fire next frames.
            if (IsGrounded == true && Jumps > 0)
            {

                Cmd_Jump();
                IsAboutTojump = true;
                Jumps--;
                ValidJumpRequest = false;
                re_RequestTime = RequestTime;
                return;

            }
            // Air jump: vertical speed is zeroed first, so the impulse gives the same lift whether
            // rising or falling.
            if (Jumps > 0)
            {
                _rigidbody2D.velocity = new Vector2(_rigidbody2D.velocity.x, 0);
                Cmd_Jump();
                Jumps--;
                ValidJumpRequest = false;
                re_RequestTime = RequestTime;
            }


        }
        #endregion
    }

    [Command]
    void Cmd_Jump()
    {
        Rpc_Jump();
    }

    [ClientRpc]
    void Rpc_Jump()
    {
        // The impulse is applied to the body on every client that receives the RPC.
        _rigidbody2D.AddForce(Vector3.up * JumpPower, ForceMode2D.Impulse);

    }
    #endregion
    #region Start 


    public override void OnStartClient()
    {
        base.OnStartClient();
        // The condition holds on every client, so each copy detaches its name tag from the
        // player's transform and clears its rotation.
        if(hasAuthority||!hasAuthority)
        {
            rpc_FreeNameTransform();
        }
       

        if (hasAuthority)
        {
            transform.tag = "Player";
          
            // The owner sends the color and name held by ColorHolder.Instance to the server.
            cmd_Color(ColorHolder.Instance._Color,ColorHolder.Instance.name);
        }
        if (hasAuthority)
        {
            Debug.LogError("hello I am " + this.playername + " and YES, I HAVE AUTH");
        }

        else
        {
            Debug.LogError("hello I am " + this.playername + " and NOPE, I DON'T HAVE AUTH");
            // Copies owned by other players get a separate tag from the local player.
            transform.tag = "FriendPlayer";
        }
    }
    [Client]
    public override void OnStopClient()
    {
        base.OnStopClient();
        // The name tag was detached in OnStartClient, so it is destroyed here to avoid outliving
        // the player.
        Destroy(NameUITransform.gameObject);
    }
    [Command]
  void  cmd_destroyobjects()
    {
    }

    [ClientRpc]
    void rpc_destroyobjects()
    {

    }

    [Client]
   void rpc_FreeNameTransform()
    {
        NameUITransform.parent = null;
        NameUITransform.eulerAngles = Vector3.zero;
    }
    #endregion
    #region Color and Name Change

    [Command]
  void  cmd_Color(Color32 color,string playername)
    {
        // Assigning SyncVars on the server replicates them and triggers the hooks on clients.
        this.color = color;
        this.playername = playername;
        AllowToFollow = true;
    }

    void ApplyChangeColor(Color32 oldcolor,Color32 newcolor)
    {
        // Expects the player's sprite on the first child and a playername component on the name
        // tag.
        transform.GetChild(0).GetComponent<SpriteRenderer>().color = newcolor;
        NameUITransform.GetComponent<playername>().colorimage.color = newcolor;


    }
    void ApplyChangeName(string oldName ,string newName)
    {
        NameUITransform.GetComponent<playername>().textname.SetText(newName);

    }
    #endregion
    #region UI Name MOVE
    /// <summary>
    /// Sent every owner frame; the server relays it so every client moves its own copy of the tag.
    /// </summary>
    [Command]
   void cmd_UINameMove()
    {
        Rpc_UINameMove();
    }

    [ClientRpc]
    void Rpc_UINameMove()
    {
        if (NameUITransform&& AllowToFollow)
        {
            // The tag sits at the player position minus Offset; an Offset of (0,-1,0) places it
            // one unit above.
            NameUITransform.transform.position = transform.position-Offset;
        }
    }
    #endregion
    #region Grounding
    private bool isGrounded()
    {


       // Casts a zero-angle box Dis units down and returns true when any collider on layerMask is
       // hit.
       return Physics2D.BoxCast(transform.position-ChekerOffset,BoxSize,0,Vector2.down, Dis,layerMask);
    }
    #endregion
    #region Colldier Ground Check
    /// <summary>
    /// Draws the starting box and the box at full cast distance, green when grounded and red
    /// otherwise, joined by grey corner lines.
    /// </summary>
    private void OnDrawGizmos()
    {
        Vector2 origin = new Vector2(transform.position.x - ChekerOffset.x, transform.position.y - ChekerOffset.y);
        Vector2 topLeft, topRight, bottomRight, bottomLeft;
        float width = BoxSize.x * .5f;
        float height = BoxSize.y * .5f;

        topLeft = new Vector2(-width, height);
        topRight = new Vector2(width, height);
        bottomRight = new Vector2(width, -height);
        bottomLeft = new Vector2(-width, -height);

        // A 0-degree rotation leaves the corners unchanged, matching the zero angle used in the
        // box cast.
        Quaternion boxAngle = Quaternion.AngleAxis(0, new Vector3(0, 0, 1f));
        topLeft = boxAngle * topLeft;
        topRight = boxAngle * topRight;
        bottomRight = boxAngle * bottomRight;
        bottomLeft = boxAngle * bottomLeft;
        topLeft += origin;
        topRight += origin;
        bottomRight += origin;
        bottomLeft += origin;
        Vector2 downOrigin = Vector2.down.normalized * Dis;
        Vector2 castTopLeft = topLeft + downOrigin;
        Vector2 castTopRight = topRight + downOrigin;
        Vector2 castBottomRight = bottomRight + downOrigin;
        Vector2 castBottomLeft = bottomLeft + downOrigin;

        //collider
        Color drawColor = !isGrounded() ? Color.red : Color.green;


        Debug.DrawLine(topLeft, topRight, drawColor);
        Debug.DrawLine(topRight, bottomRight, drawColor);
        Debug.DrawLine(bottomRight, bottomLeft, drawColor);
        Debug.DrawLine(bottomLeft, topLeft, drawColor);

        Debug.DrawLine(castTopLeft, castTopRight, drawColor);
        Debug.DrawLine(castTopRight, castBottomRight, drawColor);
        Debug.DrawLine(castBottomRight, castBottomLeft, drawColor);
        Debug.DrawLine(castBottomLeft, castTopLeft, drawColor);

        Debug.DrawLine(topLeft, castTopLeft, Color.grey);
        Debug.DrawLine(topRight, castTopRight, Color.grey);
        Debug.DrawLine(bottomRight, castBottomRight, Color.grey);
        Debug.DrawLine(bottomLeft, castBottomLeft, Color.grey);
    }

    #region Debug
    public GameObject GetNameUIGameObject()
    {
        return NameUITransform.gameObject;
    }
    #endregion
    #endregion
}
