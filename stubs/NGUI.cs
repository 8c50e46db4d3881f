// Stand-in for the NGUI menu kit: the widgets, toggles, sliders, centring, tweens and localization
// that the game calls. Nothing is drawn; the host reads and sets their values.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
}

public class UISprite : UIWidget
{
    public string spriteName;
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UISlider : MonoBehaviour
{
    public List<Action> onChange = new List<Action>();
    float sliderValue;

    public float value
    {
        get => sliderValue;
        set
        {
            sliderValue = Mathf.Clamp(value, 0, 1);
            onChange.ForEach(a => a());
        }
    }
}

/// <summary>Switching a toggle on switches the others of its group off; each change notifies the
/// listeners with current set to the toggle that changed.</summary>
public class UIToggle : MonoBehaviour
{
    public static UIToggle current;
    public int group;
    public List<Action> onChange = new List<Action>();
    bool toggleValue;

    public bool value
    {
        get => toggleValue;
        set
        {
            if (toggleValue == value)
            {
                return;
            }
            if (value && group != 0)
            {
                foreach (UIToggle other in GameObject.all.SelectMany(o => o.components).OfType<UIToggle>().Where(t => t != this && t.group == group))
                {
                    other.value = false;
                }
            }
            toggleValue = value;
            current = this;
            onChange.ForEach(a => a());
            current = null;
        }
    }
}

public class UICenterOnChild : MonoBehaviour
{
    public GameObject centeredObject;
    public void CenterOn(Transform target) => centeredObject = target.gameObject;
}

public class TweenHeight : MonoBehaviour
{
    public float delay;
    public bool forward;
    public void PlayForward() => forward = true;
    public void PlayReverse() => forward = false;
}

public static class Localization
{
    static Dictionary<string, string> words;

    public static string Get(string key)
    {
        words ??= File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "Localization.txt")).Select(l => l.Split(',', 2)).ToDictionary(p => p[0], p => p[1]);
        return words.GetValueOrDefault(key, key);
    }
}

public static class RealTime
{
    // Frames last one fixed step of unscaled time.
    public static float deltaTime => Time.fixedDeltaTime;
}
