using UnityEngine;

/// <summary>
/// Steers one paddle inside its area, its own half of the current table, in the table's
/// coordinates.
/// </summary>
public abstract class Controller
{
    protected PlayerPhysic player;
    public Vector2 min;
    public Vector2 max;

    protected Controller(PlayerPhysic player)
    {
        this.player = player;
    }

    public abstract bool IsHuman();

    public abstract void FixedUpdate();

    public virtual void Reset()
    {
    }

    public void SetMinMax()
    {
        Table table = player.transform.parent.GetComponent<Table>();
        float r = player.collider2D.radius;
        float side = player.playerIndex == 0 ? -1 : 1;
        min = new Vector2(-table.halfWidth + r, side < 0 ? -table.halfLength + r : r);
        max = new Vector2(table.halfWidth - r, side < 0 ? -r : table.halfLength - r);
    }

    /// <summary>Moves the paddle toward target by its velocity, at most maxStep units this step,
    /// and never out of its area.</summary>
    protected void MoveTo(Vector2 target, float maxStep)
    {
        target = new Vector2(Mathf.Clamp(target.x, min.x, max.x), Mathf.Clamp(target.y, min.y, max.y));
        Vector2 step = Vector2.ClampMagnitude(target - (Vector2)player.transform.localPosition, maxStep);
        player.rigidbody2D.velocity = step / Time.fixedDeltaTime;
    }
}
