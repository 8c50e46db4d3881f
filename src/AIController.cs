using UnityEngine;

/// <summary>
/// Steps at most speed units a second. While the puck is on its half and slower than ballSpeed it
/// goes at the puck, aiming off by up to xRandom tenths of a unit; else it goes back to its keeper
/// line, keeperDist in front of it, in line with the puck inside the goal mouth.
/// </summary>
public class AIController : Controller
{
    public float speed;
    public float xRandom;
    public float ballSpeed;
    public float keeperDist;
    float aimOffset;

    public AIController(PlayerPhysic player, float speed, float xRandom, float ballSpeed, float keeperDist) : base(player)
    {
        this.speed = speed;
        this.xRandom = xRandom;
        this.ballSpeed = ballSpeed;
        this.keeperDist = keeperDist;
        SetMinMax();
    }

    public override bool IsHuman()
    {
        return false;
    }

    public override void FixedUpdate()
    {
        if (player.playerIsUp)
        {
            player.SetPlayerIsUp(false);
        }
        Vector2 ball = player.ball.transform.localPosition;
        Vector2 target;
        if (ball.y * player.keeperPosY >= 0 && player.ball.rigidbody2D.velocity.magnitude < ballSpeed)
        {
            target = new Vector2(ball.x + aimOffset, ball.y);
        }
        else
        {
            aimOffset = Random.Range(-xRandom, xRandom) / 10;
            float goalHalfWidth = Scene.scene.GetCurrentTable().goalHalfWidth;
            float forward = player.keeperPosY < 0 ? 1 : -1;
            target = new Vector2(Mathf.Clamp(ball.x, -goalHalfWidth, goalHalfWidth), player.keeperPosY + forward * keeperDist);
        }
        MoveTo(target, speed * Time.fixedDeltaTime);
    }
}
