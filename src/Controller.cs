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
        bool bottom = player.playerIndex == 0;
        min = new Vector2(-table.halfWidth + r, bottom ? -table.halfLength + r : r);
        max = new Vector2(table.halfWidth - r, bottom ? -r : table.halfLength - r);
    }

    /// <summary>Moves the paddle toward target by its velocity, at most maxStep units this step,
    /// and never out of its area.</summary>
    protected void MoveTo(Vector2 target, float maxStep)
    {
        Vector2 step = Vector2.ClampMagnitude(InArea(target) - (Vector2)player.transform.localPosition, maxStep);
        player.rigidbody2D.velocity = step / Time.fixedDeltaTime;
    }

    protected Vector2 InArea(Vector2 point)
    {
        return new Vector2(Mathf.Clamp(point.x, min.x, max.x), Mathf.Clamp(point.y, min.y, max.y));
    }
}
