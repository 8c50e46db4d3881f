using UnityEngine;

/// <summary>
/// A tappable button: a tap sends its message to its target, unless the button is disabled, when
/// it is greyed and ignores taps.
/// </summary>
public class Button : MonoBehaviour
{
    public GameObject target;
    public string message;
    bool disabled;

    public void Disabled(bool value)
    {
        disabled = value;
        GetComponent<UISprite>().color = value ? Color.gray : Color.white;
    }

    public void OnClick()
    {
        if (!disabled)
        {
            target.SendMessage(message);
        }
    }
}
