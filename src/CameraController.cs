using UnityEngine;

/// <summary>
/// A view that the follow camera can take.
/// </summary>
public class CameraController : MonoBehaviour
{
}
