/*
 * Builds the whole game scene in memory, then drives it from typed text commands instead of an
 * engine and real input. Build creates the scene, tables, puck, players and every menu panel, and
 * wires their fields. It also wires each button to a target object and a message name. Build must
 * run first, because it clears the global object list and touches, resets time scale and the quit
 * flag, and finally starts PlayerLoop with PlayerPhysic and Scene. Run then feeds each input line
 * to Command, which taps buttons or toggles, moves or lifts fingers, sets sliders and labels, or
 * prints state. Frames and Run stop as soon as Application.hasQuit is set.
 */
using System;
using System.IO;
using System.Linq;
using TouchScript;
using UnityEngine;

/// <summary>
/// The host's part: what the engine and the scene file would do. Builds the scene, wakes and
/// starts it, runs frames and reads the player's typed taps, keys and fingers.
/// </summary>
public static class Host
{
    public static Scene Build()
    {
        // Clears objects, fingers and the quit flag left by an earlier build and restores a time
        // scale of 1, so a second Build starts from nothing.
        GameObject.all.Clear();
        TouchManager.Instance.ActiveTouches.Clear();
        Time.timeScale = 1;
        Application.hasQuit = false;
        // The Scene component lives on its own object; buttons given that object as target have
        // their message handled by Scene.
        Scene scene = new GameObject("Scene").AddComponent<Scene>();
        scene.audioSource = scene.gameObject.AddComponent<AudioSource>();
        MenuController menu = Add<MenuController>(null, "UI Root");
        // s and m are the two usual button targets: a tap runs target.SendMessage(message), so s
        // reaches Scene's handlers and m reaches MenuController's.
        GameObject s = scene.gameObject, m = menu.gameObject;
        scene.menuController = menu;
        scene.playerHitEffect = new AudioClip { name = "paddle hit" };
        scene.wallHitEffect = new AudioClip { name = "wall hit" };
        scene.goalEffect = new AudioClip { name = "goal" };
        scene.hornEffect = new AudioClip { name = "horn" };

        // The two tables sit 20 units apart along x; the cameras and the puck start under the
        // first one.
        scene.tables = new[] { NewTable("table1", 0), NewTable("table2", 20) };
        scene.cameras = Enumerable.Range(0, 4).Select(i => Add<CameraController>(scene.tables[0], "Camera" + i)).ToArray();
        scene.followCamera = Add<FollowCamera>(null, "Main Camera");
        // The holder is made inactive, and the paddle types go under it: a one-material mesh and a
        // two-material mesh.
        GameObject prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        scene.paddles = new[] { Mesh(prefabs.transform, "Paddle", 1), Mesh(prefabs.transform, "TwoColorPaddle", 2) };
        // Eight colours; each paddle colour select later gets one swatch per colour, in this
        // order.
        scene.paddleColors = new[] { new Color(1, 0, 0), new Color(0, 0, 1), new Color(0, 1, 0), new Color(1, 1, 0), new Color(1, 0.5f, 0), new Color(0.5f, 0, 1), new Color(1, 1, 1), new Color(0, 0, 0) };
        scene.ball = Add<Ball>(scene.tables[0], "Puck");
        scene.ball.gameObject.AddComponent<Rigidbody2D>();
        // The puck's radius of 0.35 is the margin Ball keeps from the table sides before bouncing.
        scene.ball.gameObject.AddComponent<Collider2D>().radius = 0.35f;
        for (int i = 0; i < 2; i++)
        {
            // Each player gets its index, a body, a collider and a one-material mesh child.
            scene.players[i] = Add<PlayerPhysic>(scene.tables[0], "Player" + i);
            scene.players[i].playerIndex = i;
            scene.players[i].gameObject.AddComponent<Rigidbody2D>();
            scene.players[i].gameObject.AddComponent<Collider2D>();
            Mesh(scene.players[i].transform, "PlayerMesh", 1);
        }
        // Each player links to the other, so HumanController can skip the finger the other paddle
        // already follows.
        scene.players[0].otherPlayer = scene.players[1];
        scene.players[1].otherPlayer = scene.players[0];
        scene.menuBackgroundController = Add<MenuBackgroundController>(null, "MenuBackground");
        scene.cup = new GameObject("Cup");

        // Children are added in tap order; a Spare is a plain sprite with no Button, so tapping
        // its name finds nothing.
        UIPanelController p = scene.mainMenu = Panel("MainMenu");
        Btn(p, "OnePlayer", s, "ClickPlayer1");
        Btn(p, "TwoPlayers", s, "ClickPlayer2");
        Btn(p, "Championship", s, "ClickChampionship");
        Add<UISprite>(p, "Spare");
        Btn(p, "Exit", m, "ClickExit");

        // The panel stores the scene object with its show and hide message names.
        p = scene.gameMenu = Panel("GameMenu", s, "OnShowGameMenu", "OnHideGameMenu");
        menu.goalCountProgressBar = Slider(p, "GoalCount", menu.OnGoalCountChange);
        scene.aiWindow = new GameObject("AIWindow");
        scene.aiWindow.transform.parent = p.transform;
        TweenHeight difficulty = Add<TweenHeight>(scene.aiWindow.transform, "Difficulty");
        // All five difficulty toggles share group 1 and each calls scene.OnChangeAIDifficulty; a
        // tap on a group toggle always sets it on rather than flipping it.
        menu.aiToggles = new[] { "AIEasy", "AIMedium", "AIHard", "AIExpert", "AICustom" }.Select(n => Toggle(difficulty, n, 1, scene.OnChangeAIDifficulty)).ToArray();
        Btn(p, "Table", m, "ClickTableSelect");
        Btn(p, "Paddle1", m, "ClickPaddleSelect1");
        Btn(p, "Paddle2", m, "ClickPaddleSelect2");
        Btn(p, "Pin", s, "ClickPin");
        Add<UISprite>(p, "Spare");
        Btn(p, "Play", s, "ClickPlay");
        Btn(p, "Back", s, "ClickMainMenu");

        p = scene.customAI = Panel("CustomAI", s, "OnShowCustomAI");
        menu.aiSpeedProgressBar = Slider(p, "AISpeed", menu.OnAISpeedChange);
        menu.aiAccuracyProgressBar = Slider(p, "AIAccuracy", menu.OnAIAccuracyChange);
        menu.aiDefenseProgressBar = Slider(p, "AIDefense", menu.OnAIDefenseChange);

        p = scene.tableSelectMenu = Panel("TableSelectMenu");
        scene.tableNameLabel = Add<UILabel>(p, "TableName");
        Btn(p, "PrevTable", m, "ClickPrevTable");
        Btn(p, "NextTable", m, "ClickNextTable");
        Btn(p, "Back", m, "ClickTableSelectBack");

        p = scene.paddleSelectMenu = Panel("PaddleSelectMenu");
        Btn(p, "PrevPaddle", m, "ClickPrevPaddle");
        Btn(p, "NextPaddle", m, "ClickNextPaddle");
        // Two colour selects, one per colour slot, each inside its own container widget.
        menu.paddleColorSelects = new PaddleColorSelectScrollView[2];
        for (int i = 0; i < 2; i++)
        {
            // A select's children are its swatches Swatch0 to Swatch7, so the center command's
            // index picks a colour by position.
            PaddleColorSelectScrollView colors = Add<PaddleColorSelectScrollView>(Add<UIWidget>(p, "Container" + (i + 1)), "Colour" + (i + 1));
            colors.gameObject.AddComponent<UICenterOnChild>();
            (colors.colorIndex, colors.scene, colors.menuController) = (i, scene, menu);
            for (int k = 0; k < scene.paddleColors.Length; k++)
            {
                Add<UISprite>(colors, "Swatch" + k);
            }
            menu.paddleColorSelects[i] = colors;
        }
        Btn(p, "Back", m, "ClickPaddleSelectBack");

        p = scene.pinMenu = Panel("PinMenu");
        // The pin menu's handlers sit on the panel's own object, so its Yes and No buttons target
        // that object.
        PinMenuEvents pin = p.gameObject.AddComponent<PinMenuEvents>();
        pin.pinSettingsNameLabel = Add<UILabel>(p, "PinName");
        pin.pinYesButton = Btn(p, "Yes", pin.gameObject, "ClickPinYes");
        Btn(p, "No", pin.gameObject, "ClickPinNo");

        p = scene.startGameMenu = Panel("StartGameMenu");
        menu.startGamePlayer1 = Add<UILabel>(p, "Player1Name");
        menu.startGameController1 = Add<UISprite>(p, "Player1Controller");
        menu.startGamePlayer2 = Add<UILabel>(p, "Player2Name");
        menu.startGameController2 = Add<UISprite>(p, "Player2Controller");
        Btn(p, "Play", m, "ClickStartGamePlay");

        p = scene.hud = Panel("HUD");
        Btn(p, "Pause", m, "ClickPause");
        Btn(p, "Camera", s, "SelectNextCamera");

        p = scene.pauseMenu = Panel("PauseMenu");
        Btn(p, "Resume", m, "ClickOnResume");
        Add<UISprite>(p, "Spare");
        Btn(p, "MainMenu", m, "ClickPauseMenuMainMenu");

        p = scene.endGameMenu = Panel("EndGameMenu");
        menu.endGameTeamLabel1 = Add<UILabel>(p, "Team1");
        menu.endGameGoalLabel1 = Add<UILabel>(p, "Goals1");
        menu.endGameTeamLabel2 = Add<UILabel>(p, "Team2");
        menu.endGameGoalLabel2 = Add<UILabel>(p, "Goals2");
        Btn(p, "MainMenu", m, "ClickEndGameMenuMainMenu");

        p = scene.quitGameMenu = Panel("QuitMenu");
        // The banner is made without a target, then given its own object, because the
        // QuitBannerMenu that receives OnClickBanner is added there.
        Button banner = Btn(p, "Banner", null, "OnClickBanner");
        banner.target = banner.gameObject;
        banner.gameObject.AddComponent<QuitBannerMenu>().banner = banner.GetComponent<UISprite>();
        Btn(p, "Yes", m, "ClickQuitMenuYes");
        Btn(p, "No", m, "ClickQuitMenuNo");

        p = scene.tournamentSettingsMenu = Panel("TournamentSettingsMenu", m, "OnShowTournamentSettings");
        menu.teamCountSlider = Slider(p, "TeamCount", menu.OnTournamentSettingsChange);
        menu.tournamentGoalCountSlider = Slider(p, "GoalCount", menu.OnTournamentSettingsChange);
        menu.tournamentSettingsLabel = Add<UILabel>(p, "Summary");
        Btn(p, "Next", m, "ClickTournamentSettingsNext");
        Btn(p, "Back", s, "ClickMainMenu");

        p = scene.tournamentTeamSettingsMenu = Panel("TeamSettingsMenu", m, "OnShowTeam");
        menu.teamNameLabel = Add<UILabel>(p, "TeamName");
        // Group 0 makes this toggle flip on each tap.
        menu.teamAIToggle = Toggle(p, "AI", 0);
        // The strength slider has no callback; StoreTeam reads its value when the team is stored.
        menu.teamStrengthSlider = Slider(p, "Strength");
        Btn(p, "Paddle", m, "ClickTeamPaddle");
        Btn(p, "NextTeam", m, "ClickNextTeam");
        Btn(p, "Start", m, "ClickTournamentStart");
        Btn(p, "Back", m, "ClickTeamSelectBack");

        p = scene.tournamentStandingMenu = Panel("StandingsMenu", m, "OnShowStandings");
        menu.standingsLabel = Add<UILabel>(p, "Standings");
        Btn(p, "PlayRound", m, "ClickPlayRound");
        Btn(p, "NewTournament", m, "ClickNewTournament");
        Btn(p, "Back", s, "ClickMainMenu");

        p = scene.tournamentRoundMenu = Panel("RoundMenu", m, "OnShowRound");
        menu.roundLabel = Add<UILabel>(p, "Round");
        Btn(p, "PlayMatch", m, "ClickPlayMatch");
        Btn(p, "Back", m, "ClickRoundBack");

        p = scene.tournamentEndMenu = Panel("TournamentEndMenu");
        menu.winnerLabel = Add<UILabel>(p, "Winner");
        Btn(p, "Back", m, "ClickTournamentEndMenuBack");

        p = scene.areYouSureMenu = Panel("AreYouSureMenu");
        Btn(p, "Yes", m, "ClickAreYouSureMenuYes");
        Btn(p, "No", m, "ClickAreYouSureMenuNo");

        p = scene.startupAdWindow = Panel("StartupAdWindow");
        p.gameObject.AddComponent<StartUpAdEvents>();

        // Each panel caches its widget list only after every element exists, so the lists cover
        // everything built above.
        foreach (UIPanelController panel in Panels())
        {
            panel.widgets = panel.GetComponentsInChildren<UIWidget>().ToList();
        }
        // The loop starts only once the scene is complete.
        PlayerLoop.Start(typeof(PlayerPhysic), typeof(Scene));
        return scene;
    }

    /// <summary>
    /// The new object hangs under parent's transform, or at the root when parent is null, and the
    /// new component is returned.
    /// </summary>
    static T Add<T>(Component parent, string name) where T : Component, new()
    {
        GameObject o = new GameObject(name);
        o.transform.parent = parent ? parent.transform : null;
        return o.AddComponent<T>();
    }

    /// <summary>
    /// The name key is both the object's name and the table's key; children Score0 and Score1, in
    /// that order, are what Show reads as the score.
    /// </summary>
    static Table NewTable(string nameKey, float x)
    {
        Table table = Add<Table>(null, nameKey);
        table.nameKey = nameKey;
        table.transform.localPosition = new Vector3(x, 0, 0);
        Add<TextMesh>(table, "Score0");
        Add<TextMesh>(table, "Score1");
        return table;
    }

    /// <summary>
    /// materials sets how many fresh materials the renderer gets, e.g. 2 for a two-colour paddle.
    /// </summary>
    static GameObject Mesh(Transform parent, string name, int materials)
    {
        Renderer mesh = Add<Renderer>(parent, name);
        mesh.materials = Enumerable.Range(0, materials).Select(i => new Material()).ToArray();
        return mesh.gameObject;
    }

    /// <summary>
    /// Panels are root objects; receiver and messages stay null when not given.
    /// </summary>
    static UIPanelController Panel(string name, GameObject receiver = null, string showMessage = null, string hideMessage = null)
    {
        UIPanelController panel = Add<UIPanelController>(null, name);
        (panel.eventReceiver, panel.showMessage, panel.hideMessage) = (receiver, showMessage, hideMessage);
        return panel;
    }

    /// <summary>
    /// Every button gets a sprite, because Button.Disabled recolours it and Show reads it: gray has
    /// red 0.5, below 1, so the button prints as disabled.
    /// </summary>
    static Button Btn(Component panel, string name, GameObject target, string message)
    {
        Button button = Add<Button>(panel, name);
        button.gameObject.AddComponent<UISprite>();
        (button.target, button.message) = (target, message);
        return button;
    }

    /// <summary>
    /// Every given callback is appended to the slider's change list, in order.
    /// </summary>
    static UISlider Slider(Component panel, string name, params Action[] onChange)
    {
        UISlider slider = Add<UISlider>(panel, name);
        slider.onChange.AddRange(onChange);
        return slider;
    }

    /// <summary>
    /// The group decides how a tap changes the toggle.
    /// </summary>
    static UIToggle Toggle(Component parent, string name, int group, params Action[] onChange)
    {
        UIToggle toggle = Add<UIToggle>(parent, name);
        toggle.group = group;
        toggle.onChange.AddRange(onChange);
        return toggle;
    }

    /// <summary>
    /// Scans every object in GameObject.all and keeps each one that has a panel controller.
    /// </summary>
    static UIPanelController[] Panels() => GameObject.all.Select(o => o.GetComponent<UIPanelController>()).Where(p => p).ToArray();

    /// <summary>The named element on an open panel, or null.</summary>
    static T OnScreen<T>(string name) where T : Component => Panels().Where(p => p.IsShowed()).SelectMany(p => p.GetComponentsInChildren<T>()).FirstOrDefault(c => c.name == name && c.gameObject.activeInHierarchy);

    /// <summary>
    /// Runs up to count frames and stops early once quitting, e.g. a quit on frame 3 of 10 skips
    /// the last 7.
    /// </summary>
    public static void Frames(int count)
    {
        for (int i = 0; i < count && !Application.hasQuit; i++)
        {
            PlayerLoop.Frame();
        }
    }

    /// <summary>
    /// Ends at end of input or on quit, whichever comes first; each line is trimmed before it is
    /// parsed.
    /// </summary>
    public static void Run(TextReader input)
    {
        string line;
        while (!Application.hasQuit && (line = input.ReadLine()) != null)
        {
            Command(line.Trim());
        }
    }

    /// <summary>One typed command: what the player's tap, key or finger would do.</summary>
    public static void Command(string line)
    {
        // Empty entries are dropped, so repeated spaces don't shift the words; a blank line yields
        // no words and the switch sees null.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string arg = w.Length > 1 ? w[1] : "";
        // Invariant culture makes "0.5" read as a half in any locale; a missing word or a
        // non-number throws.
        float Number(int i) => float.Parse(w[i], System.Globalization.CultureInfo.InvariantCulture);
        switch (w.FirstOrDefault())
        {
            case null:
                return;
            case "frames":
                // With no count it runs one frame; a count of 2.7 runs 2.
                Frames(w.Length > 1 ? (int)Number(1) : 1);
                return;
            case "tap":
                // Both lookups run; if a button and a toggle share a name, the button wins.
                Button button = OnScreen<Button>(arg);
                UIToggle toggle = OnScreen<UIToggle>(arg);
                if (button)
                {
                    button.OnClick();
                }
                else if (toggle)
                {
                    // A group toggle is always set on, while a group 0 toggle flips, e.g. on
                    // becomes off.
                    toggle.value = toggle.group != 0 || !toggle.value;
                }
                else
                {
                    Console.WriteLine("nothing to tap named " + arg);
                }
                return;
            case "back":
                // The Escape key-up is queued, then one frame runs so it is seen.
                Input.keysUp.Add(KeyCode.Escape);
                Frames(1);
                return;
            case "touch":
                // The same ID moves an existing finger, and a new ID adds one; a negative Y is
                // player 0's half, as HumanController reads it.
                TouchPoint touch = TouchManager.Instance.ActiveTouches.Find(t => t.Id == (int)Number(1));
                if (touch == null)
                {
                    TouchManager.Instance.ActiveTouches.Add(touch = new TouchPoint { Id = (int)Number(1) });
                }
                touch.Position = new Vector2(Number(2), Number(3));
                return;
            case "lift":
                // Removing the finger lets HumanController see it gone on its next step and raise
                // the paddle.
                TouchManager.Instance.ActiveTouches.RemoveAll(t => t.Id == (int)Number(1));
                return;
            case "slider":
                OnScreen<UISlider>(arg).value = Number(2);
                return;
            case "type":
                // The text is words from the third on, rejoined with single spaces.
                OnScreen<UILabel>(arg).text = string.Join(" ", w.Skip(2));
                return;
            case "center":
                PaddleColorSelectScrollView colors = OnScreen<PaddleColorSelectScrollView>(arg);
                // Centres the select on its child at INDEX, counted in the order the swatches were
                // added.
                colors.GetComponent<UICenterOnChild>().CenterOn(colors.transform.GetChild((int)Number(2)));
                return;
            case "background":
            case "foreground":
                // Both words send the same message, with true for background and false for
                // foreground.
                PlayerLoop.Send("OnApplicationPause", w[0] == "background");
                return;
            case "quit":
                Application.Quit();
                return;
            case "show":
                Show();
                return;
        }
        // Each known command returns earlier, so only empty-free unknown words reach this usage
        // line.
        Console.WriteLine("commands: frames N, tap NAME, back, touch ID X Y, lift ID, slider NAME VALUE, type NAME TEXT, center NAME INDEX, background, foreground, quit, show");
    }

    /// <summary>
    /// Prints each open panel's active buttons and values, then the scene state, both players and
    /// the puck.
    /// </summary>
    static void Show()
    {
        Scene scene = Scene.scene;
        foreach (UIPanelController panel in Panels().Where(p => p.IsShowed()))
        {
            Console.WriteLine(panel.name + ": " + string.Join(" ", panel.GetComponentsInChildren<Button>().Where(b => b.gameObject.activeInHierarchy).Select(b => b.name + (b.GetComponent<UISprite>().color.r < 1 ? "(disabled)" : ""))));
            foreach (Component c in panel.GetComponentsInChildren<Component>().Where(c => c.gameObject.activeInHierarchy))
            {
                // Labels give their text, toggles on or off, sliders two decimals, sprites their
                // name when set; any other component yields null and is skipped.
                string value = c is UILabel l ? l.text : c is UIToggle t ? (t.value ? "on" : "off") : c is UISlider sl ? sl.value.ToString("0.00") : c is UISprite sp && sp.spriteName != null ? sp.spriteName : null;
                if (value != null)
                {
                    // Multi-line text, such as the standings, is indented so its later lines stay
                    // under their element.
                    Console.WriteLine("  " + c.name + ": " + value.Replace("\n", "\n    "));
                }
            }
        }
        TextMesh[] score = scene.GetCurrentTable().GetComponentsInChildren<TextMesh>();
        // The cup note appears only while the cup object is active.
        Console.WriteLine($"state {scene.GetState()}, table {Localization.Get(scene.GetCurrentTable().GetName())}, camera {scene.followCamera.m_followedCamera.name}, score {score[0].text}:{score[1].text}{(scene.cup.activeSelf ? ", cup" : "")}");
        foreach (PlayerPhysic p in scene.players)
        {
            Console.WriteLine($"{p.name}: {(p.IsHuman() ? "human" : "AI")} at {(Vector2)p.transform.localPosition}{(p.playerIsUp ? " up" : "")}{(p.playerOnBall ? " carrying the puck" : "")}, {p.currentMesh.name} {string.Join("/", p.currentMesh.renderer.materials.Select(x => x.color))}");
        }
        Console.WriteLine($"puck at {(Vector2)scene.ball.transform.localPosition}, velocity {scene.ball.rigidbody2D.velocity}");
    }
}
