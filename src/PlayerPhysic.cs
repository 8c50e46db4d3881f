/*
 * Drives one paddle. A controller object, human or AI, moves the rigidbody during fixed steps
 * while the game is running. This component tracks how far the paddle moved each step, carries the
 * ball while the paddle holds it, and raises the paddle above the table plane depending on its
 * state. Two flags control the collider: playerOnBall turns it off so the ball can be dragged, and
 * playerIsUp turns it off while the paddle is lifted. Reset always leaves the paddle in the lifted
 * state.
 */
using UnityEngine;

public class PlayerPhysic : MonoBehaviour
{

    public Scene scene;

    public Ball ball;

    public Vector3 lastPos;

    public Vector2 lastVel;

    public Controller controller;

    public bool playerOnBall;

    public bool playerIsUp;

    public PlayerPhysic otherPlayer;

    public int playerIndex;

    public float keeperPosY = 6;


    public int touchIndex = -1;

    public GameObject currentMesh;

    void Awake()
    {
        scene = GameObject.Find("Scene").GetComponent<Scene>();
        ball = scene.ball;
        SetHumanController();
        currentMesh = transform.FindChild("PlayerMesh").gameObject;
    }

    public bool IsHuman()
    {
        return controller.IsHuman();
    }
    public void ChangeSkin(int type, int color1, int color2)
    {
        Destroy(currentMesh);
        currentMesh = (GameObject)Instantiate(Scene.scene.paddles[type]);
        currentMesh.transform.parent = transform;
        currentMesh.transform.localPosition = Vector3.zero;
        // The quaternion (0,0,0,1) is the identity, used for player 0. For player 1, (0,0,1,0)
        // turns the mesh 180 degrees about Z.
        currentMesh.transform.localRotation = new Quaternion(0,0, playerIndex == 0 ? 0 : 1, playerIndex == 0 ? 1 : 0);
        currentMesh.transform.localScale = new Vector3(1, 1, 1);
        currentMesh.renderer.materials[0].color = Scene.scene.paddleColors[color1];
        // Only meshes with a second material get color2.
        if (currentMesh.renderer.materials.Length > 1) { currentMesh.renderer.materials[1].color = Scene.scene.paddleColors[color2]; }
    }
    public void SetHumanController()
    {
        controller = new HumanController(this);
        rigidbody2D.isKinematic = false;
        controller.SetMinMax();
    }
    public void SetAIController(float speed, float xRandom, float ballSpeed, float keeperDist)
    {
        controller = new AIController(this, speed, xRandom, ballSpeed, keeperDist);
        rigidbody2D.isKinematic = false;
        // AI paddles start down on the table. SetPlayerIsUp(false) clears playerOnBall and turns
        // the collider on.
        SetPlayerIsUp(false);
    }

    public void SetPlayerOnBall(bool onBall)
    {
        playerOnBall = onBall;
        // With the collider off, the paddle cannot collide with the ball that FixedUpdate is
        // dragging.
        collider2D.enabled = !playerOnBall;
    }
    public void SetPlayerIsUp(bool up)
    {
        playerIsUp = up;
        // Putting the paddle down while it holds the ball keeps the on-ball state and leaves the
        // collider off. Every other call drops the ball and sets the collider from the up flag, so
        // a lifted paddle never has a collider.
        if (playerOnBall && !up)
        {
            return;
        }
        else
        {
            playerOnBall = false;
        }

        collider2D.enabled = !playerIsUp;
    }

    void FixedUpdate()
    {
        if (playerOnBall)
        {
            // While carrying, the ball's velocity is zeroed and the ball is moved by exactly the
            // paddle's movement since the previous step. Z is dropped, so the ball stays on its
            // plane.
            Vector3 velocity = rigidbody2D.transform.position - lastPos;
            ball.rigidbody2D.velocity = Vector2.zero;

            velocity.z = 0;
            ball.transform.position = ball.transform.position + velocity;
        }
        // Moving 0.1 units in a 0.02 s step gives 5 units/s. This must be computed before lastPos
        // is overwritten.
        lastVel = new Vector2(rigidbody2D.transform.position.x - lastPos.x, rigidbody2D.transform.position.y - lastPos.y) / Time.fixedDeltaTime;
        lastPos = rigidbody2D.transform.position;
        // Controllers act only in ST_GAME, while lastPos and lastVel keep updating in every state.
        if (scene.GetState() == Scene.State.ST_GAME)
        {
            controller.FixedUpdate();
        }
    }

    void Update()
    {
        // Height above the table plane is +0.5 while lifted, +0.2 while carrying the ball, and 0
        // otherwise. Lifted wins if both flags are set.
        float z = scene.GetCurrentTable().planeZ;
        if (playerIsUp)
        {
            z += 0.5f;
        }
        else if (playerOnBall)
        {
            z += 0.2f;
        }

        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, z);
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        // Haptics fire only for human paddles, once for each contact point that involves the ball.
        if (controller.IsHuman())
        {
            foreach (var contact in collision.contacts)
            {
                if (contact.collider == ball.collider2D || contact.otherCollider == ball.collider2D)
                {
                    Scene.scene.PlayHapticEffect(25);
                }
            }
        }
    }

    public void Reset()
    {
        // A human paddle on the table keeps its position. An AI or lifted paddle moves to X 0 at
        // keeperPosY, whose sign Scene sets for each side.
        if (!IsHuman() || playerIsUp)
        {
            transform.localPosition = new Vector3(0, keeperPosY, scene.GetCurrentTable().planeZ);
        }
        touchIndex = -1;
        controller.Reset();
        // Clearing on-ball first means the next call ends with the paddle lifted and its collider
        // off.
        SetPlayerOnBall(false);
        SetPlayerIsUp(true);

    }
}
