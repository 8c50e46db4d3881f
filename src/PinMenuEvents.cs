/*
 * Disables Yes while the name label is empty, and both Yes and No hide the pin menu and reopen the
 * game menu after a 0.5 delay.
 */
using UnityEngine;

public class PinMenuEvents : MonoBehaviour
{
    public UILabel pinSettingsNameLabel;
    public Button pinYesButton;

    void Start()
    {
    }

    void Update()
    {
        pinYesButton.Disabled(pinSettingsNameLabel.text.Length < 1);
    }

    public void ClickPinYes()
    {
        Scene.scene.pinMenu.Hide();
        Scene.scene.gameMenu.ShowDelay(.5f, null);
    }

    public void ClickPinNo()
    {
        Scene.scene.pinMenu.Hide();
        Scene.scene.gameMenu.ShowDelay(.5f, null);
    }
}
