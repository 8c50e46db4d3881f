using UnityEngine;

/// <summary>
/// The backdrop behind the menus.
/// </summary>
public class MenuBackgroundController : MonoBehaviour
{
    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
