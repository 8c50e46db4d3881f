/*
 * Drives a scrolling strip of color swatches that picks one of a paddle's two colors. Awake tints
 * the child objects from the scene's color list and spaces them out. OnShow flags Update to center
 * the strip on the stored color once. After that, whenever the centered child changes, Update
 * writes its index back into player or team settings and reskins the paddle.
 */
using UnityEngine;

public class PaddleColorSelectScrollView : MonoBehaviour
{
    public GameObject colorButtonPrefab;
    /// <summary>
    /// 0 selects color1 and any other value selects color2; a value of 1 also enables the
    /// repositioning in OnChangePaddle.
    /// </summary>
    public int colorIndex = 0;
    public Scene scene;
    UICenterOnChild centerOnChild;
    public MenuController menuController;

    /// <summary>
    /// Holds the swatches in child order, so an array index is also an index into
    /// scene.paddleColors.
    /// </summary>
    GameObject[] colorObjects;
    /// <summary>
    /// The last centered object Update saw; comparing against it skips frames where the selection
    /// has not moved.
    /// </summary>
    GameObject centerGameObject;
    /// <summary>
    /// Set by OnShow and cleared after one centering pass, so the strip snaps to the saved color
    /// once per showing.
    /// </summary>
    bool onShow = false;

    void Awake()
    {
        centerOnChild = GetComponent<UICenterOnChild>();
        colorObjects = new GameObject[scene.paddleColors.Length];
        for (int i = 0; i < gameObject.transform.childCount; i++)
        {
            GameObject o = gameObject.transform.GetChild(i).gameObject;
            // Spaces swatches 64 units apart along x; for example, child 3 sits at x = 192.
            o.transform.localPosition = new Vector3(i * 64, 0, 0);
            UISprite s = o.GetComponent<UISprite>();
            s.color = scene.paddleColors[i];
            colorObjects[i] = o;
        }
    }

    public void OnShow()
    {
        onShow = true;
    }

    public void OnChangePaddle()
    {
        // Only the second-color picker reacts: its parent moves to y -300 when the current paddle
        // mesh has more than one material, and to y 1000 when it has one.
        if (colorIndex == 1)
        {
            bool paddleHasSecondColor = Scene.scene.players[menuController.playerIndex].currentMesh.renderer.materials.Length > 1;
            Transform animatedContainer = transform.parent;
            if (paddleHasSecondColor)
            {           
                animatedContainer.localPosition = new Vector3(0, -300, 0);
            }
            else
            {
                animatedContainer.localPosition = new Vector3(0, 1000, 0);
            }
        }
    }

    void Update()
    {
        if (onShow)
        {
            // A negative teamIndex means the player's own paddle settings are used; otherwise the
            // selected team's are used.
            if (menuController.teamIndex < 0)
            {
                if (colorIndex == 0)
                {
                    centerOnChild.CenterOn(colorObjects[Settings.paddles[menuController.playerIndex].color1].transform);
                }
                else
                {
                    centerOnChild.CenterOn(colorObjects[Settings.paddles[menuController.playerIndex].color2].transform);
                }
            }
            else
            {
                if (colorIndex == 0)
                {
                    centerOnChild.CenterOn(colorObjects[Settings.teams[menuController.teamIndex].paddleSettings.color1].transform);
                }
                else
                {
                    centerOnChild.CenterOn(colorObjects[Settings.teams[menuController.teamIndex].paddleSettings.color2].transform);
                }
            }
            onShow = false;
        }

        if (centerGameObject == centerOnChild.centeredObject)
        {
            return;
        }
        centerGameObject = centerOnChild.centeredObject;

        // Stays -1 when nothing is centered or the centered object is not a swatch, and then no
        // setting changes.
        int index = -1;
        for (int i = 0; i < colorObjects.Length; i++)
        {
            if (colorObjects[i] == centerGameObject)
            {
                index = i;
            }
        }
        if (index != -1)
        {
            if (menuController.teamIndex < 0)
            {
                if (colorIndex == 0)
                {
                    Settings.paddles[menuController.playerIndex].color1 = index;
                }
                else
                {
                    Settings.paddles[menuController.playerIndex].color2 = index;
                }
                // Reapplies the skin with both updated colors, then re-checks whether the
                // second-color picker fits this mesh.
                Scene.scene.players[menuController.playerIndex].ChangeSkin(Settings.paddles[menuController.playerIndex].type, Settings.paddles[menuController.playerIndex].color1, Settings.paddles[menuController.playerIndex].color2);
                OnChangePaddle();
            }
            else
            {
                if (colorIndex == 0)
                {
                    Settings.teams[menuController.teamIndex].paddleSettings.color1 = index;
                }
                else
                {
                    Settings.teams[menuController.teamIndex].paddleSettings.color2 = index;
                }
                // Team colors are still applied to the player at playerIndex.
                Scene.scene.players[menuController.playerIndex].ChangeSkin(Settings.teams[menuController.teamIndex].paddleSettings.type, Settings.teams[menuController.teamIndex].paddleSettings.color1, Settings.teams[menuController.teamIndex].paddleSettings.color2);
                OnChangePaddle();
            }
        }
    }
}
