using TouchScript;
using UnityEngine;

/// <summary>
/// Follows the finger that touched the paddle's half. The paddle is down while touched, carries
/// the puck when it is put down on it, and is raised when the finger lifts; a carried puck then
/// leaves with the paddle's last velocity.
/// </summary>
public class HumanController : Controller
{
    public HumanController(PlayerPhysic player) : base(player)
    {
    }

    public override bool IsHuman()
    {
        return true;
    }

    public override void FixedUpdate()
    {
        TouchPoint touch = TouchManager.Instance.ActiveTouches.Find(t => t.Id == player.touchIndex);
        if (touch == null && player.touchIndex >= 0)
        {
            if (player.playerOnBall)
            {
                player.ball.rigidbody2D.velocity = player.lastVel;
            }
            player.SetPlayerIsUp(true);
            player.touchIndex = -1;
        }
        if (touch == null)
        {
            touch = TouchManager.Instance.ActiveTouches.Find(t => t.Id != player.otherPlayer.touchIndex && (t.Position.y < 0) == (player.playerIndex == 0));
            if (touch == null)
            {
                player.rigidbody2D.velocity = Vector2.zero;
                return;
            }
            player.touchIndex = touch.Id;
            Vector2 down = InArea(touch.Position);
            player.transform.localPosition = new Vector3(down.x, down.y, player.transform.localPosition.z);
            player.lastPos = player.transform.position;
            player.SetPlayerIsUp(false);
            Vector2 toBall = player.ball.transform.localPosition - player.transform.localPosition;
            if (toBall.magnitude < player.collider2D.radius)
            {
                player.SetPlayerOnBall(true);
            }
        }
        MoveTo(touch.Position, float.MaxValue);
    }
}
