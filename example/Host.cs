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
        GameObject.all.Clear();
        TouchManager.Instance.ActiveTouches.Clear();
        Time.timeScale = 1;
        Application.hasQuit = false;
        Scene scene = new GameObject("Scene").AddComponent<Scene>();
        scene.audioSource = scene.gameObject.AddComponent<AudioSource>();
        MenuController menu = Add<MenuController>(null, "UI Root");
        GameObject s = scene.gameObject, m = menu.gameObject;
        scene.menuController = menu;
        scene.playerHitEffect = new AudioClip { name = "paddle hit" };
        scene.wallHitEffect = new AudioClip { name = "wall hit" };
        scene.goalEffect = new AudioClip { name = "goal" };
        scene.hornEffect = new AudioClip { name = "horn" };

        scene.tables = new[] { NewTable("table1", 0), NewTable("table2", 20) };
        scene.cameras = Enumerable.Range(0, 4).Select(i => Add<CameraController>(scene.tables[0], "Camera" + i)).ToArray();
        scene.followCamera = Add<FollowCamera>(null, "Main Camera");
        GameObject prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        scene.paddles = new[] { Mesh(prefabs.transform, "Paddle", 1), Mesh(prefabs.transform, "WormPaddle", 2) };
        scene.paddleColors = new[] { new Color(1, 0, 0), new Color(0, 0, 1), new Color(0, 1, 0), new Color(1, 1, 0), new Color(1, 0.5f, 0), new Color(0.5f, 0, 1), new Color(1, 1, 1), new Color(0, 0, 0) };
        scene.ball = Add<Ball>(scene.tables[0], "Puck");
        scene.ball.gameObject.AddComponent<Rigidbody2D>();
        scene.ball.gameObject.AddComponent<Collider2D>().radius = 0.35f;
        for (int i = 0; i < 2; i++)
        {
            scene.players[i] = Add<PlayerPhysic>(scene.tables[0], "Player" + i);
            scene.players[i].playerIndex = i;
            scene.players[i].gameObject.AddComponent<Rigidbody2D>();
            scene.players[i].gameObject.AddComponent<Collider2D>();
            Mesh(scene.players[i].transform, "PlayerMesh", 1);
        }
        scene.players[0].otherPlayer = scene.players[1];
        scene.players[1].otherPlayer = scene.players[0];
        scene.menuBackgroundController = Add<MenuBackgroundController>(null, "MenuBackground");
        scene.cup = new GameObject("Cup");

        scene.mainMenu = Panel("MainMenu");
        Btn(scene.mainMenu, "OnePlayer", s, "ClickPlayer1");
        Btn(scene.mainMenu, "TwoPlayers", s, "ClickPlayer2");
        Btn(scene.mainMenu, "Championship", s, "ClickChampionship");
        Add<UISprite>(scene.mainMenu, "Spare");
        Btn(scene.mainMenu, "Exit", m, "ClickExit");

        scene.gameMenu = Panel("GameMenu", s, "OnShowGameMenu", "OnHideGameMenu");
        menu.goalCountProgressBar = Slider(scene.gameMenu, "GoalCount", menu.OnGoalCountChange);
        scene.aiWindow = new GameObject("AIWindow");
        scene.aiWindow.transform.parent = scene.gameMenu.transform;
        TweenHeight difficulty = Add<TweenHeight>(scene.aiWindow.transform, "Difficulty");
        menu.aiToggles = new[] { "AIEasy", "AIMedium", "AIHard", "AIExpert", "AICustom" }.Select(n => Toggle(difficulty, n, 1, scene.OnChangeAIDifficulty)).ToArray();
        Btn(scene.gameMenu, "Table", m, "ClickTableSelect");
        Btn(scene.gameMenu, "Paddle1", m, "ClickPaddleSelect1");
        Btn(scene.gameMenu, "Paddle2", m, "ClickPaddleSelect2");
        Btn(scene.gameMenu, "Pin", s, "ClickPin");
        Add<UISprite>(scene.gameMenu, "Spare");
        Btn(scene.gameMenu, "Play", s, "ClickPlay");
        Btn(scene.gameMenu, "Back", s, "ClickMainMenu");

        scene.customAI = Panel("CustomAI", s, "OnShowCustomAI");
        menu.aiSpeedProgressBar = Slider(scene.customAI, "AISpeed", menu.OnAISpeedChange);
        menu.aiAccuracyProgressBar = Slider(scene.customAI, "AIAccuracy", menu.OnAIAccuracyChange);
        menu.aiDefenseProgressBar = Slider(scene.customAI, "AIDefense", menu.OnAIDefenseChange);

        scene.tableSelectMenu = Panel("TableSelectMenu");
        scene.tableNameLabel = Add<UILabel>(scene.tableSelectMenu, "TableName");
        Btn(scene.tableSelectMenu, "PrevTable", m, "ClickPrevTable");
        Btn(scene.tableSelectMenu, "NextTable", m, "ClickNextTable");
        Btn(scene.tableSelectMenu, "Back", m, "ClickTableSelectBack");

        scene.paddleSelectMenu = Panel("PaddleSelectMenu");
        Btn(scene.paddleSelectMenu, "PrevPaddle", m, "ClickPrevPaddle");
        Btn(scene.paddleSelectMenu, "NextPaddle", m, "ClickNextPaddle");
        menu.paddleColorSelects = new PaddleColorSelectScrollView[2];
        for (int i = 0; i < 2; i++)
        {
            PaddleColorSelectScrollView colors = Add<PaddleColorSelectScrollView>(Add<UIWidget>(scene.paddleSelectMenu, "Container" + (i + 1)), "Colour" + (i + 1));
            colors.gameObject.AddComponent<UICenterOnChild>();
            (colors.colorIndex, colors.scene, colors.menuController) = (i, scene, menu);
            scene.paddleColors.Select((c, k) => Add<UISprite>(colors, "Swatch" + k)).ToList();
            menu.paddleColorSelects[i] = colors;
        }
        Btn(scene.paddleSelectMenu, "Back", m, "ClickPaddleSelectBack");

        scene.pinMenu = Panel("PinMenu");
        PinMenuEvents pin = scene.pinMenu.gameObject.AddComponent<PinMenuEvents>();
        pin.pinSettingsNameLabel = Add<UILabel>(scene.pinMenu, "PinName");
        pin.pinYesButton = Btn(scene.pinMenu, "Yes", pin.gameObject, "ClickPinYes");
        Btn(scene.pinMenu, "No", pin.gameObject, "ClickPinNo");

        scene.startGameMenu = Panel("StartGameMenu");
        menu.startGamePlayer1 = Add<UILabel>(scene.startGameMenu, "Player1Name");
        menu.startGameController1 = Add<UISprite>(scene.startGameMenu, "Player1Controller");
        menu.startGamePlayer2 = Add<UILabel>(scene.startGameMenu, "Player2Name");
        menu.startGameController2 = Add<UISprite>(scene.startGameMenu, "Player2Controller");
        Btn(scene.startGameMenu, "Play", m, "ClickStartGamePlay");

        scene.hud = Panel("HUD");
        Btn(scene.hud, "Pause", m, "ClickPause");
        Btn(scene.hud, "Camera", s, "SelectNextCamera");

        scene.pauseMenu = Panel("PauseMenu");
        Btn(scene.pauseMenu, "Resume", m, "ClickOnResume");
        Add<UISprite>(scene.pauseMenu, "Spare");
        Btn(scene.pauseMenu, "MainMenu", m, "ClickPauseMenuMainMenu");

        scene.endGameMenu = Panel("EndGameMenu");
        menu.endGameTeamLabel1 = Add<UILabel>(scene.endGameMenu, "Team1");
        menu.endGameGoalLabel1 = Add<UILabel>(scene.endGameMenu, "Goals1");
        menu.endGameTeamLabel2 = Add<UILabel>(scene.endGameMenu, "Team2");
        menu.endGameGoalLabel2 = Add<UILabel>(scene.endGameMenu, "Goals2");
        Btn(scene.endGameMenu, "MainMenu", m, "ClickEndGameMenuMainMenu");

        scene.quitGameMenu = Panel("QuitMenu");
        Button banner = Btn(scene.quitGameMenu, "Banner", null, "OnClickBanner");
        banner.target = banner.gameObject;
        banner.gameObject.AddComponent<QuitBannerMenu>().banner = banner.GetComponent<UISprite>();
        Btn(scene.quitGameMenu, "Yes", m, "ClickQuitMenuYes");
        Btn(scene.quitGameMenu, "No", m, "ClickQuitMenuNo");

        scene.tournamentSettingsMenu = Panel("TournamentSettingsMenu");
        menu.teamCountSlider = Slider(scene.tournamentSettingsMenu, "TeamCount", menu.OnTournamentSettingsChange);
        menu.tournamentGoalCountSlider = Slider(scene.tournamentSettingsMenu, "GoalCount", menu.OnTournamentSettingsChange);
        menu.tournamentSettingsLabel = Add<UILabel>(scene.tournamentSettingsMenu, "Summary");
        Btn(scene.tournamentSettingsMenu, "Next", m, "ClickTournamentSettingsNext");
        Btn(scene.tournamentSettingsMenu, "Back", s, "ClickMainMenu");

        scene.tournamentTeamSettingsMenu = Panel("TeamSettingsMenu", m, "OnShowTeam");
        menu.teamTitleLabel = Add<UILabel>(scene.tournamentTeamSettingsMenu, "Team");
        menu.teamNameLabel = Add<UILabel>(scene.tournamentTeamSettingsMenu, "TeamName");
        menu.teamAIToggle = Toggle(scene.tournamentTeamSettingsMenu, "AI", 0, null);
        menu.teamStrengthSlider = Slider(scene.tournamentTeamSettingsMenu, "Strength", null);
        Btn(scene.tournamentTeamSettingsMenu, "Paddle", m, "ClickTeamPaddle");
        Btn(scene.tournamentTeamSettingsMenu, "PrevTeam", m, "ClickPrevTeam");
        Btn(scene.tournamentTeamSettingsMenu, "NextTeam", m, "ClickNextTeam");
        Btn(scene.tournamentTeamSettingsMenu, "Start", m, "ClickTournamentStart");
        Btn(scene.tournamentTeamSettingsMenu, "Back", m, "ClickTeamSelectBack");

        scene.tournamentStandingMenu = Panel("StandingsMenu", m, "OnShowStandings");
        menu.standingsLabel = Add<UILabel>(scene.tournamentStandingMenu, "Standings");
        Btn(scene.tournamentStandingMenu, "PlayRound", m, "ClickPlayRound");
        Btn(scene.tournamentStandingMenu, "NewTournament", m, "ClickNewTournament");
        Btn(scene.tournamentStandingMenu, "Back", s, "ClickMainMenu");

        scene.tournamentRoundMenu = Panel("RoundMenu", m, "OnShowRound");
        menu.roundLabel = Add<UILabel>(scene.tournamentRoundMenu, "Round");
        Btn(scene.tournamentRoundMenu, "PlayMatch", m, "ClickPlayMatch");
        Btn(scene.tournamentRoundMenu, "Back", m, "ClickRoundBack");

        scene.tournamentEndMenu = Panel("TournamentEndMenu");
        menu.winnerLabel = Add<UILabel>(scene.tournamentEndMenu, "Winner");
        Btn(scene.tournamentEndMenu, "Back", m, "ClickTournamentEndMenuBack");

        scene.areYouSureMenu = Panel("AreYouSureMenu");
        Btn(scene.areYouSureMenu, "Yes", m, "ClickAreYouSureMenuYes");
        Btn(scene.areYouSureMenu, "No", m, "ClickAreYouSureMenuNo");

        scene.startupAdWindow = Panel("StartupAdWindow");
        scene.startupAdWindow.gameObject.AddComponent<StartUpAdEvents>();

        foreach (UIPanelController panel in Panels())
        {
            panel.widgets = panel.GetComponentsInChildren<UIWidget>().ToList();
        }
        PlayerLoop.Start(typeof(PlayerPhysic), typeof(Scene));
        return scene;
    }

    static T Add<T>(Component parent, string name) where T : Component, new()
    {
        GameObject o = new GameObject(name);
        o.transform.parent = parent ? parent.transform : null;
        return o.AddComponent<T>();
    }

    static Table NewTable(string nameKey, float x)
    {
        Table table = Add<Table>(null, nameKey);
        table.nameKey = nameKey;
        table.transform.localPosition = new Vector3(x, 0, 0);
        Add<TextMesh>(table, "Score0");
        Add<TextMesh>(table, "Score1");
        return table;
    }

    static GameObject Mesh(Transform parent, string name, int materials)
    {
        Renderer mesh = Add<Renderer>(parent, name);
        mesh.materials = Enumerable.Range(0, materials).Select(i => new Material()).ToArray();
        return mesh.gameObject;
    }

    static UIPanelController Panel(string name, GameObject receiver = null, string showMessage = null, string hideMessage = null)
    {
        UIPanelController panel = Add<UIPanelController>(null, name);
        (panel.eventReceiver, panel.showMessage, panel.hideMessage) = (receiver, showMessage, hideMessage);
        return panel;
    }

    static Button Btn(Component panel, string name, GameObject target, string message)
    {
        Button button = Add<Button>(panel, name);
        button.gameObject.AddComponent<UISprite>();
        (button.target, button.message) = (target, message);
        return button;
    }

    static UISlider Slider(Component panel, string name, Action onChange)
    {
        UISlider slider = Add<UISlider>(panel, name);
        slider.onChange.AddRange(new[] { onChange }.Where(a => a != null));
        return slider;
    }

    static UIToggle Toggle(Component parent, string name, int group, Action onChange)
    {
        UIToggle toggle = Add<UIToggle>(parent, name);
        toggle.group = group;
        toggle.onChange.AddRange(new[] { onChange }.Where(a => a != null));
        return toggle;
    }

    static UIPanelController[] Panels() => GameObject.all.Select(o => o.GetComponent<UIPanelController>()).Where(p => p).ToArray();

    /// <summary>The named element on an open panel, or null.</summary>
    static T OnScreen<T>(string name) where T : Component => Panels().Where(p => p.IsShowed()).SelectMany(p => p.GetComponentsInChildren<T>()).FirstOrDefault(c => c.name == name && c.gameObject.activeInHierarchy);

    public static void Frames(int count)
    {
        for (int i = 0; i < count && !Application.hasQuit; i++)
        {
            PlayerLoop.Frame();
        }
    }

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
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string arg = w.Length > 1 ? w[1] : "";
        float Number(int i) => float.Parse(w[i], System.Globalization.CultureInfo.InvariantCulture);
        switch (w.FirstOrDefault())
        {
            case null:
                return;
            case "frames":
                Frames(w.Length > 1 ? (int)Number(1) : 1);
                return;
            case "tap":
                Button button = OnScreen<Button>(arg);
                UIToggle toggle = OnScreen<UIToggle>(arg);
                if (button)
                {
                    button.OnClick();
                }
                else if (toggle)
                {
                    toggle.value = toggle.group != 0 || !toggle.value;
                }
                else
                {
                    Console.WriteLine("nothing to tap named " + arg);
                }
                return;
            case "back":
                Input.keysUp.Add(KeyCode.Escape);
                Frames(1);
                return;
            case "touch":
                TouchPoint touch = TouchManager.Instance.ActiveTouches.Find(t => t.Id == (int)Number(1));
                if (touch == null)
                {
                    TouchManager.Instance.ActiveTouches.Add(touch = new TouchPoint { Id = (int)Number(1) });
                }
                touch.Position = new Vector2(Number(2), Number(3));
                return;
            case "lift":
                TouchManager.Instance.ActiveTouches.RemoveAll(t => t.Id == (int)Number(1));
                return;
            case "slider":
                OnScreen<UISlider>(arg).value = Number(2);
                return;
            case "type":
                OnScreen<UILabel>(arg).text = string.Join(" ", w.Skip(2));
                return;
            case "center":
                PaddleColorSelectScrollView colors = OnScreen<PaddleColorSelectScrollView>(arg);
                colors.GetComponent<UICenterOnChild>().CenterOn(colors.transform.GetChild((int)Number(2)));
                return;
            case "background":
            case "foreground":
                PlayerLoop.Send("OnApplicationPause", w[0] == "background");
                return;
            case "quit":
                Application.Quit();
                return;
            case "show":
                Show();
                return;
        }
        Console.WriteLine("commands: frames N, tap NAME, back, touch ID X Y, lift ID, slider NAME VALUE, type NAME TEXT, center NAME INDEX, background, foreground, quit, show");
    }

    static void Show()
    {
        Scene scene = Scene.scene;
        foreach (UIPanelController panel in Panels().Where(p => p.IsShowed()))
        {
            Console.WriteLine(panel.name + ": " + string.Join(" ", panel.GetComponentsInChildren<Button>().Where(b => b.gameObject.activeInHierarchy).Select(b => b.name + (b.GetComponent<UISprite>().color.r < 1 ? "(disabled)" : ""))));
            foreach (Component c in panel.GetComponentsInChildren<Component>().Where(c => c.gameObject.activeInHierarchy))
            {
                string value = c is UILabel l ? l.text : c is UIToggle t ? (t.value ? "on" : "off") : c is UISlider sl ? sl.value.ToString("0.00") : c is PaddleColorSelectScrollView v ? v.GetComponent<UICenterOnChild>().centeredObject?.name : c is UISprite sp && sp.spriteName != null ? sp.spriteName : null;
                if (value != null)
                {
                    Console.WriteLine("  " + c.name + ": " + value.Replace("\n", "\n    "));
                }
            }
        }
        TextMesh[] score = scene.GetCurrentTable().GetComponentsInChildren<TextMesh>();
        Console.WriteLine($"state {scene.GetState()}, table {Localization.Get(scene.GetCurrentTable().GetName())}, camera {scene.followCamera.m_followedCamera.name}, score {score[0].text}:{score[1].text}{(scene.cup.activeSelf ? ", cup" : "")}");
        foreach (PlayerPhysic p in scene.players)
        {
            Console.WriteLine($"{p.name}: {(p.IsHuman() ? "human" : "AI")} at {(Vector2)p.transform.localPosition}{(p.playerIsUp ? " up" : "")}{(p.playerOnBall ? " carrying the puck" : "")}, {p.currentMesh.name} {string.Join("/", p.currentMesh.renderer.materials.Select(x => x.color))}");
        }
        Console.WriteLine($"puck at {(Vector2)scene.ball.transform.localPosition}, velocity {scene.ball.rigidbody2D.velocity}");
    }
}
