using UnityEngine;

/// <summary>
/// The startup ad window: Back closes it and opens the main menu.
/// </summary>
public class StartUpAdEvents : MonoBehaviour
{
    public void OnClickBack()
    {
        Scene.scene.startupAdWindow.Hide();
        Scene.scene.mainMenu.ShowDelay(0.5f);
    }
}
