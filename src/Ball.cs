using UnityEngine;

/// <summary>
/// The puck: bounces off the table's sides and the paddles, and scores when it passes a goal line
/// inside the goal mouth. Player 0 defends negative y and scores at positive y.
/// </summary>
public class Ball : MonoBehaviour
{
    public float maxSpeed = 20;
    Table table;

    public void SetTableSettings()
    {
        table = Scene.scene.GetCurrentTable();
        transform.parent = table.transform;
        Reset(0);
    }

    /// <summary>Side 0 puts the puck at the centre; side 1 or 2 (the scorer plus one) on the half
    /// of the player who let the goal in.</summary>
    public void Reset(int side)
    {
        rigidbody2D.velocity = Vector2.zero;
        float y = side == 0 ? 0 : (side == 1 ? 1 : -1) * table.halfLength / 2;
        transform.localPosition = new Vector3(0, y, table.planeZ);
    }

    void FixedUpdate()
    {
        Vector3 pos = transform.localPosition;
        Vector2 v = rigidbody2D.velocity;
        float r = collider2D.radius;
        if (Mathf.Abs(pos.x) > table.halfWidth - r && pos.x * v.x > 0)
        {
            v.x = -v.x;
            Scene.scene.PlaySound(Scene.scene.wallHitEffect);
        }
        if (Mathf.Abs(pos.y) > table.halfLength - r && pos.y * v.y > 0)
        {
            if (Mathf.Abs(pos.x) < table.goalHalfWidth)
            {
                if (Mathf.Abs(pos.y) > table.halfLength)
                {
                    v = Vector2.zero;
                    Scene.scene.Goal(pos.y > 0 ? 0 : 1);
                }
            }
            else
            {
                v.y = -v.y;
                Scene.scene.PlaySound(Scene.scene.wallHitEffect);
            }
        }
        rigidbody2D.velocity = Vector2.ClampMagnitude(v, maxSpeed);
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        PlayerPhysic player = collision.contacts[0].collider.GetComponent<PlayerPhysic>();
        if (player == null)
        {
            return;
        }
        // Bounce off the paddle's edge and take on its own motion.
        Vector2 v = rigidbody2D.velocity;
        Vector2 paddleVelocity = player.rigidbody2D.velocity;
        Vector2 normal = transform.position - player.transform.position;
        if (normal.magnitude < 0.001f)
        {
            normal = paddleVelocity - v;
        }
        normal = normal / normal.magnitude;
        float along = Vector2.Dot(v - paddleVelocity, normal);
        if (along < 0)
        {
            v = v - normal * (2 * along);
        }
        rigidbody2D.velocity = v + paddleVelocity * 0.5f;
        transform.position = (Vector3)((Vector2)player.transform.position + normal * (collider2D.radius + player.collider2D.radius)) + new Vector3(0, 0, transform.position.z);
        Scene.scene.PlaySound(Scene.scene.playerHitEffect);
    }
}
