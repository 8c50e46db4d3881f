using UnityEngine;

/// <summary>
/// The real camera: it rides on the view that it follows.
/// </summary>
public class FollowCamera : MonoBehaviour
{
    public CameraController m_followedCamera;

    public void SetFollowedCamera(CameraController camera)
    {
        m_followedCamera = camera;
        transform.parent = camera.transform;
        transform.localPosition = Vector3.zero;
    }
}
