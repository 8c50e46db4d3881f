using UnityEngine;

/// <summary>
/// One playing table: its surface, size and goal mouths. Its TextMesh children are the score
/// labels.
/// </summary>
public class Table : MonoBehaviour
{
    public string nameKey;
    public float planeZ;
    public float keeperPosY = 5;
    public float halfWidth = 3;
    // The goal lines lie at plus and minus halfLength.
    public float halfLength = 6;
    public float goalHalfWidth = 1.2f;

    public string GetName()
    {
        return nameKey;
    }

    public void Goal(int playerIndex)
    {
        Scene.scene.PlaySound(Scene.scene.goalEffect);
    }
}
