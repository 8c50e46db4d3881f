/*
 * Runs one table game and its menus from a single object, reachable through the static
 * Scene.scene. Play is gated by State together with Time.timeScale: PauseGame freezes time, and
 * StartGame resumes it at once or after a delay counted in unscaled time. Goal increments a score
 * and starts a one-second goal delay. When that delay expires, Update either ends the match or
 * calls Reset with the scorer's side. Matches start through PlayMatch, which resets, pauses and
 * shows the start menu. Demo mode is simply both paddles under AI control, and Escape walks back
 * through whichever menu is showing.
 */
using UnityEngine;
using TouchScript;

public class Scene : MonoBehaviour
{
    public Table[] tables;

    public GameObject[] paddles;
    public Color[]  paddleColors;
    public CameraController[] cameras;

    /// <summary>
    /// Index 0 and index 1 are the two paddles. Scores, keeper sides and goal bookkeeping all use
    /// the same indices.
    /// </summary>
    public PlayerPhysic[] players = new PlayerPhysic[2];
    public Ball ball;

    /// <summary>
    /// Filled from the current table's TextMesh children. RefreshScoreGUI writes to its first two
    /// entries.
    /// </summary>
    TextMesh[] scoreLabel;

    /// <summary>
    /// Both start at -1, so the first SelectCamera call and the first SelectTable call are never
    /// skipped as repeats.
    /// </summary>
    private int currentCamera = -1;
    private int currentTable = -1;

    public static Scene scene;
    public AudioSource audioSource;

    public AudioClip playerHitEffect;
    public AudioClip wallHitEffect;
    public AudioClip goalEffect;
    public AudioClip hornEffect;

    public MenuController menuController;
	public UIPanelController mainMenu;
	public UIPanelController hud;
	public UIPanelController gameMenu;
	public UIPanelController tableSelectMenu;
	public UIPanelController tournamentSettingsMenu;
	public UIPanelController tournamentTeamSettingsMenu;
	public UIPanelController tournamentStandingMenu;
	public UIPanelController tournamentRoundMenu;
	public UIPanelController customAI;
	public UIPanelController paddleSelectMenu;
	public UIPanelController pauseMenu;
	public UIPanelController endGameMenu;
	public UIPanelController startGameMenu;
	public UIPanelController quitGameMenu;
	public UIPanelController tournamentEndMenu;
	public UIPanelController areYouSureMenu;
	public UIPanelController pinMenu;
    public UIPanelController startupAdWindow;

    public bool smaatoAdIsTapped;
    public int[] scores = new int[2];
    /// <summary>
    /// The index of the player who scored last, or -1 after Reset. Update reads it only after Goal
    /// has set it.
    /// </summary>
    private int lastPlayerGoal = -1;

    /// <summary>
    /// A countdown in unscaled seconds. When it reaches zero, Update switches to ST_GAME and
    /// restores timeScale to 1.
    /// </summary>
    public float startGameDelay;
    /// <summary>
    /// Seconds left in the pause after a goal. Any positive value makes IsGoal true, which stops
    /// Goal from counting again.
    /// </summary>
    public float goalDelay;

    public GameObject cup;
    public GameObject aiWindow;

    public string player1Name;
    public string player2Name;
    public UILabel tableNameLabel;
    public int selectedPlayerCount;
    public int currentRoundIndex;
    public int currentMatchIndex;
    public FollowCamera followCamera;
    public MenuBackgroundController menuBackgroundController;

    public Championships championships;

    public enum State
    {
        ST_GAME,
        ST_PAUSE
    }

    public struct AIStrength {
        public float m_speed;
        public float m_xRandom;
        public float m_ballSpeed;
        public float m_keeperDist;
        public AIStrength(float speed, float xRandom, float ballSpeed, float keeperDist)
        {
            m_speed = speed;
            m_xRandom = xRandom;
            m_ballSpeed = ballSpeed;
            m_keeperDist = keeperDist;

        }
    };

    /// <summary>
    /// Ten rows, 0 to 9. ClickPlay picks each AI parameter from its own row, and PlayDemo uses row
    /// 5 for both paddles.
    /// </summary>
    public AIStrength[] aiStrengths = new AIStrength[] {
        new AIStrength(8, 10, 15, 2),
        new AIStrength(8.5f, 9, 14, 2),
        new AIStrength(9, 7, 13, 1),
        new AIStrength(10, 5, 12, 1),
        new AIStrength(11, 4.5f, 11, 1),
        new AIStrength(12, 4, 10, 0.5f),
        new AIStrength(12.9f, 3.5f, 8, 0.5f),
        new AIStrength(15, 3, 7, 0),
        new AIStrength(16.4f, 2.5f, 6, 0),
        new AIStrength(17.5f, 2, 5, 0),
    };


    private State state;
    public static int maxTournamentTeams = 24;

    void Awake()
    {
        Screen.orientation = ScreenOrientation.Portrait;
        scores = new int[2];

		// Each widget is destroyed and then removed from its list by the same index, so later
		// indices in that list shift down by one.
		Destroy(pauseMenu.widgets[1].gameObject);
		pauseMenu.widgets.RemoveAt(1);

		Destroy(mainMenu.widgets[3].gameObject);
		mainMenu.widgets.RemoveAt(3);

		Destroy(gameMenu.widgets[4].gameObject);
		gameMenu.widgets.RemoveAt(4);

        championships = new Championships();
        championships.Load();

        // The static instance is assigned before SelectTable(0) runs. PlayerPhysic.ChangeSkin
        // reads Scene.scene later.
        scene = this;
        SelectTable(0);

        // Settings load after the first table selection. Start then re-selects Settings.table with
        // force set, so the saved table is applied even when it is table 0.
        Settings.Load();
    }

    void Start()
    {
        cup.SetActive(false);
        menuBackgroundController.Show();
        if (StartUpAdController.singleton != null && StartUpAdController.singleton.IsAvailable())
        {
            startupAdWindow.ShowDelay(0.5f);
        }
        else
        {
            mainMenu.ShowDelay(0.01f);
        }
        SelectCamera(3);
        scene.SelectTable(Settings.table, true);
        // The menu background shows an AI-against-AI demo game that starts immediately.
        PlayDemo();
    }

	public void HideAllMenu()
	{
		gameMenu.Hide();
		customAI.Hide();
		mainMenu.Hide();
		hud.Hide();
		tableSelectMenu.Hide();
		tournamentSettingsMenu.Hide();
		tournamentTeamSettingsMenu.Hide();
		tournamentStandingMenu.Hide();
		tournamentRoundMenu.Hide();
		paddleSelectMenu.Hide();
		pauseMenu.Hide();
		endGameMenu.Hide();
		startGameMenu.Hide();
		quitGameMenu.Hide();
		tournamentEndMenu.Hide();
		areYouSureMenu.Hide();
		pinMenu.Hide();
	}

    public void SetVisiblePlayersAndPuck(bool visible)
    {
        players[0].gameObject.SetActive(visible);
        players[1].gameObject.SetActive(visible);
        ball.gameObject.SetActive(visible);

    }
    void Update()
    {
        if (startGameDelay > 0)
        {
            // RealTime.deltaTime is used because PauseGame sets timeScale to 0, and scaled time
            // would never count down this delay.
            startGameDelay -= RealTime.deltaTime;
            if (startGameDelay <= 0)
            {
                state = State.ST_GAME;
                Time.timeScale = 1;
                startGameDelay = 0;
            }
        }
        if (goalDelay > 0)
        {
            // The goal pause advances only while the paddles are active, in scaled time.
            if (players[0].gameObject.activeInHierarchy)
            {
                goalDelay -= Time.deltaTime;
            }
            if (goalDelay <= 0)
            {
                int winscores = Settings.goalCount;
                // A currentRoundIndex of 0 or more marks a championship match, which uses the
                // tournament goal target.
                if (currentRoundIndex >= 0)
                {
                    winscores = Settings.tournamentGoalCount;
                }
                 // Demo games never end. They keep resetting after every goal.
                 if (!IsDemo() && scores[lastPlayerGoal] >= winscores)
                {
                    if (currentRoundIndex >= 0)
                    {
                        int team1Index = championships.rounds[currentRoundIndex].matches[currentMatchIndex].teams[0];
                        if (players[1].IsHuman())
                        {
                            // Label 1 shows scores[1] and label 2 shows scores[0]. This pairing
                            // matches PlayMatch, where player1Name and the first controller icon
                            // refer to players[1].
                            menuController.endGameGoalLabel1.text = scores[1].ToString();
                            menuController.endGameGoalLabel2.text = scores[0].ToString();
                        }
                        else if (!Settings.teams[team1Index].isAI)
                        {
                            menuController.endGameGoalLabel1.text = scores[1].ToString();
                            menuController.endGameGoalLabel2.text = scores[0].ToString();
                        }
                        else
                        {
                            menuController.endGameGoalLabel1.text = scores[1].ToString();
                            menuController.endGameGoalLabel2.text = scores[0].ToString();
                        }
                    }
                    else
                    {
                        menuController.endGameGoalLabel1.text = scores[1].ToString();
                        menuController.endGameGoalLabel2.text = scores[0].ToString();
                    }
                    scene.menuBackgroundController.Show();

                    hud.Hide();
                    PauseGame();
                    endGameMenu.ShowDelay(0.5f);
                }
                else
                {
                    // The next serve side is the scorer's index plus one. For example, a goal by
                    // player 0 passes 1 to Ball.Reset.
                    Reset(false, lastPlayerGoal+1);
                }
                // Zeroing the delay makes IsGoal false again, so the next goal can register.
                goalDelay = 0;
            }
        }
        // Only the first matching branch runs. A tapped-ad flag or a visible external ad view
        // consumes the key first. Then each open menu gets its own back action. The final branch
        // pauses a running non-demo match.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if(smaatoAdIsTapped) {
                smaatoAdIsTapped = false;
                return;
            }
            if(ChartboostSDK.CBExternal.isAnyViewVisible()) {
                ChartboostSDK.CBExternal.onBackPressed();
                return;
            }
            if (mainMenu.IsShowed())
            {
                menuController.ClickExit();
            }
            else if (quitGameMenu.IsShowed())
            {
                menuController.ClickQuitMenuNo();
            }
            else if(startupAdWindow.IsShowed()) {
            startupAdWindow.GetComponent<StartUpAdEvents>().OnClickBack();
            }
            else if (pinMenu.IsShowed())
            {
                pinMenu.GetComponent<PinMenuEvents>().ClickPinNo();
            }
            else if (areYouSureMenu.IsShowed())
            {
                menuController.ClickAreYouSureMenuNo();
            }
            else if (gameMenu.IsShowed())
            {
                ClickMainMenu();
            }

            else if (tournamentSettingsMenu.IsShowed())
            {
                ClickMainMenu();
            }
            else if (tournamentStandingMenu.IsShowed())
            {
                ClickMainMenu();
            }
            else if (tournamentRoundMenu.IsShowed())
            {
                menuController.ClickRoundBack();
            }
            else if (tournamentTeamSettingsMenu.IsShowed())
            {
                menuController.ClickTeamSelectBack();
            }
            else if (paddleSelectMenu.IsShowed())
            {
                menuController.ClickPaddleSelectBack();
            }
            else if (tableSelectMenu.IsShowed())
            {
                menuController.ClickTableSelectBack();
            }
            else if (endGameMenu.IsShowed())
            {
                menuController.ClickEndGameMenuMainMenu();
            }
            else if (pauseMenu.IsShowed())
            {
                menuController.ClickOnResume();
            }
            else if (startGameMenu.IsShowed())
            {
                menuController.ClickPauseMenuMainMenu();
            }
            else if (tournamentEndMenu.IsShowed())
            {
                menuController.ClickTournamentEndMenuBack();
            }
			else if (!IsDemo() && !pauseMenu.IsShowed() && !startGameMenu.IsShowed())
			{
				menuController.ClickPause();
			}


        }
    }

    public Table GetCurrentTable()
    {
        return tables[currentTable];
    }


    public void SelectNextCamera()
    {
        // This cycles only between cameras 0 and 1. From 1 the next index is 2, which wraps to 0,
        // and from 3 it also wraps to 0.
        int nextCamera = currentCamera + 1;
        if (nextCamera > 1) { nextCamera = 0; }
        SelectCamera(nextCamera);

    }

    public void SelectCamera(int cameraIndex)
    {
        // Re-selecting the current camera does nothing, so the follow camera is not re-targeted.
        if (currentCamera == cameraIndex) { return; }
        currentCamera = cameraIndex;
        followCamera.SetFollowedCamera(cameras[currentCamera]);
    }

    public void SelectTable(int table, bool force = false)
    {
        if (currentTable == table && !force) { return; }
        currentTable = table;

        CameraController oldCamera = followCamera.m_followedCamera;
        // The follow camera is detached first so that re-parenting the cameras does not drag it
        // along. It is re-attached to the previously followed camera afterwards.
        followCamera.transform.parent = null;
        for (int i = 0; i < cameras.Length; i++)
        {
            // Only cameras that already have a parent are moved to the new table. Their local pose
            // is saved and re-applied, so they keep the same placement relative to whichever table
            // is current.
            if (cameras[i].transform.parent)
            {
                Vector3 pos = cameras[i].transform.localPosition;
                Quaternion quat = cameras[i].transform.localRotation;
                cameras[i].transform.parent = tables[table].gameObject.transform;
                cameras[i].transform.localPosition = pos;
                cameras[i].transform.localRotation = quat;
            }
        }
        if (oldCamera)
        {
            followCamera.transform.parent = oldCamera.transform;
        }

        players[0].transform.parent = GetCurrentTable().gameObject.transform;
        players[1].transform.parent = GetCurrentTable().gameObject.transform;
        scoreLabel = GetCurrentTable().GetComponentsInChildren<TextMesh>();
        tableNameLabel.text = Localization.Get(GetCurrentTable().GetName());
        ball.SetTableSettings();
        // Keeper rows are mirrored: player 0 sits at the negative Y of the table value and player
        // 1 at the positive. SetMinMax runs after this so the controllers pick up the new values.
        players[0].keeperPosY = -GetCurrentTable().keeperPosY;
        players[1].keeperPosY = GetCurrentTable().keeperPosY;
        players[0].controller.SetMinMax();
        players[1].controller.SetMinMax();
        // Switching tables always clears the scores.
        Reset(true);
    }

    public void RefreshScoreGUI()
    {
        scoreLabel[0].text = scores[0].ToString();
        scoreLabel[1].text = scores[1].ToString();

    }

    public void Reset(bool scoreReset, int playerSide = 0)
    {
        // Clearing lastPlayerGoal and goalDelay cancels any pending goal pause. Scores are kept
        // unless scoreReset is true.
        lastPlayerGoal = -1;
        goalDelay = 0;
        ball.Reset(playerSide);
        players[0].Reset();
        players[1].Reset();
        if (scoreReset)
        {
            scores[0] = 0;
            scores[1] = 0;
            RefreshScoreGUI();
        }

    }

    public bool IsGoal()
    {
        return goalDelay > 0;
    }
    public void PauseGame()
    {
        state = State.ST_PAUSE;
        Time.timeScale = 0;
        // Zeroing startGameDelay cancels any countdown that would otherwise resume play.
        startGameDelay = 0;
    }

    public void StartGame(float delay)
    {
        // A delay of zero or less starts play at once. A positive delay leaves the state unchanged
        // until Update counts it down.
        if (delay <= 0)
        {
            state = State.ST_GAME;
            Time.timeScale = 1;

        }
        startGameDelay = delay;
    }

    public State GetState()
    {
        return state;
    }

    public void Goal(int playerIndex)
    {
        // A goal during the pause after another goal is ignored, so one scoring sequence counts
        // only once.
        if (IsGoal()) { return; }

        GetCurrentTable().Goal(playerIndex);

        lastPlayerGoal = playerIndex;
        scores[playerIndex]++;
        RefreshScoreGUI();
        PlaySound(hornEffect);
        goalDelay = 1;

        if (!IsDemo())
        {
            PlayHapticEffect(44);
        }

    }

    public void ClickPlay()
    {
        gameMenu.Hide();
        customAI.Hide();
        players[0].SetHumanController();
        if (selectedPlayerCount > 1)
        {
            players[1].SetHumanController();
        }
        else
        {

            // Difficulties 0 to 3 select rows 0, 3, 6 and 9. Difficulty 4 uses the custom values
            // minus one, so values 1 to 10 map to rows 0 to 9. The keeper distance comes from the
            // same row as the ball speed.
            int speed = Settings.aiDifficulty*3;
            int xrandom = Settings.aiDifficulty*3;
            int ballSpeed = Settings.aiDifficulty*3;
            if (Settings.aiDifficulty == 4)
            {
                speed = Settings.customAISpeed - 1;
                xrandom = Settings.customAIAccuracy - 1;
                ballSpeed = Settings.customAIDefense - 1;
            }
            players[1].SetAIController(aiStrengths[speed].m_speed, aiStrengths[xrandom].m_xRandom, aiStrengths[ballSpeed].m_ballSpeed, aiStrengths[ballSpeed].m_keeperDist);

        }
        Settings.Save();

        // Indices of -1 mark a normal match that is not part of a championship.
        PlayMatch(-1,-1);
    }

    public void PlayMatch(int roundIndex, int matchIndex)
    {
        
        currentRoundIndex = roundIndex;
        currentMatchIndex = matchIndex;
        Reset(true);
        PauseGame();
        if (Is2PlayerGame())
        {
            SelectCamera(1);
        } else
        {
            SelectCamera(Settings.cameraMode);
        }
        menuBackgroundController.Hide();
        // Names are arranged so that player1Name always belongs to players[1]. If players[1] is
        // human, team 1 takes that slot. If team 1 is not AI, team 1 is played by players[0], so
        // the names are swapped.
        if (currentRoundIndex >= 0)
        {
            int team1Index = championships.rounds[currentRoundIndex].matches[currentMatchIndex].teams[0];
            int team2Index = championships.rounds[currentRoundIndex].matches[currentMatchIndex].teams[1];
            if (players[1].IsHuman())
            {
                player1Name = Settings.teams[team1Index].name;
                player2Name = Settings.teams[team2Index].name;
            }
            else if (!Settings.teams[team1Index].isAI)
            {
                player1Name = Settings.teams[team2Index].name;
                player2Name = Settings.teams[team1Index].name;
            }
            else
            {
                player1Name = Settings.teams[team1Index].name;
                player2Name = Settings.teams[team2Index].name;
            }
        }
        else
        {
            // Outside a championship, players[1] is the computer whenever it is not human, which
            // gives the order "computer" then "player".
            if (players[1].IsHuman())
            {
                player1Name = Localization.Get("player1");
                player2Name = Localization.Get("player2");
            }
            else
            {
                player1Name = Localization.Get("computer");
                player2Name = Localization.Get("player");
            }
            
        }

        menuController.endGameTeamLabel1.text = player1Name;
        menuController.endGameTeamLabel2.text = player2Name;
        menuController.startGamePlayer1.text = player1Name;
        menuController.startGamePlayer2.text = player2Name;
        menuController.startGameController1.spriteName = players[1].IsHuman() ? "icon-human" : "icon-ai";
        menuController.startGameController2.spriteName = players[0].IsHuman() ? "icon-human" : "icon-ai";
        menuBackgroundController.Show();
        startGameMenu.ShowDelay(0.5f);
    }

    public void PlaySound(AudioClip clip, float volumeScale = 1f, float pitch = 1f)
    {
        audioSource.pitch = pitch;
        audioSource.PlayOneShot(clip, volumeScale);
    }

   

    public void CalculatePoints(int roundIndex, int matchIndex)
    {
        // The lookup uses championships.currentRound rather than roundIndex. Each team's match
        // count and both goal totals are updated from the stored result.
        int team1Index = championships.rounds[championships.currentRound].matches[matchIndex].teams[0];
        int team2Index = championships.rounds[championships.currentRound].matches[matchIndex].teams[1];
        int team1Goals = championships.rounds[championships.currentRound].matches[matchIndex].goals[0];
        int team2Goals = championships.rounds[championships.currentRound].matches[matchIndex].goals[1];

        championships.teams[team1Index].matchCount++;
        championships.teams[team1Index].lottGol += team1Goals;
        championships.teams[team1Index].kapottGoal += team2Goals;

        championships.teams[team2Index].matchCount++;
        championships.teams[team2Index].lottGol += team2Goals;
        championships.teams[team2Index].kapottGoal += team1Goals;

        // A win gives 2 points and a draw gives 1 point to each team.
        if (team1Goals > team2Goals)
        {
            championships.teams[team1Index].points += 2;
        }
        else if (team2Goals > team1Goals)
        {
            championships.teams[team2Index].points += 2;
        }
        else
        {
            championships.teams[team1Index].points += 1;
            championships.teams[team2Index].points += 1;
        }
    }

    public void PlayAIMatch(int roundIndex, int matchIndex)
    {
        // A negative goal count marks a match as unplayed. Any match with a result already
        // recorded is left alone.
        if (championships.rounds[championships.currentRound].matches[matchIndex].goals[0] >= 0 || championships.rounds[championships.currentRound].matches[matchIndex].goals[1] >= 0)
        {
            return;
        }
        int score1 = 0;
        int score2 = 0;
        // Strength is the team's aiStrength plus one, so a stored 0 still rolls in the range 0 to
        // 9.
        int strength1 = championships.teams[championships.rounds[championships.currentRound].matches[matchIndex].teams[0]].aiStrength+1;
        int strength2 = championships.teams[championships.rounds[championships.currentRound].matches[matchIndex].teams[1]].aiStrength+1;
        // Each pass awards exactly one goal, so the loop stops when one team reaches the target
        // and can never end in a draw. With strengths 1 and 3, team 2 rolls 0 to 29 against 0 to
        // 9, and a tied roll goes to team 1.
        while (score1 < Settings.tournamentGoalCount && score2 < Settings.tournamentGoalCount)
        {
            
            int roll1 = Random.Range(0, strength1*10);
            int roll2 = Random.Range(0, strength2*10);
            if (roll2 > roll1)
            {
                score2++;
            }
            else
            {
                score1++;
            }
        }


        championships.rounds[championships.currentRound].matches[matchIndex].goals[0] = score1;
        championships.rounds[championships.currentRound].matches[matchIndex].goals[1] = score2;
        CalculatePoints(roundIndex, matchIndex);
    }

    public void PlayDemo()
    {
        Reset(true);

        players[0].SetAIController(aiStrengths[5].m_speed, aiStrengths[5].m_xRandom, aiStrengths[5].m_ballSpeed, aiStrengths[5].m_keeperDist);
        players[1].SetAIController(aiStrengths[5].m_speed, aiStrengths[5].m_xRandom, aiStrengths[5].m_ballSpeed, aiStrengths[5].m_keeperDist);
        StartGame(0);

    }
    public bool Is2PlayerGame()
    {
        return players[0].IsHuman() && players[1].IsHuman();
    }

    /// <summary>
    /// A game is a demo only when neither paddle is human.
    /// </summary>
    public bool IsDemo()
    {
        if (players[0].IsHuman())
        {
            return false;
        }
        if (players[1].IsHuman())
        {
            return false;
        }
        return true;
    }

    public bool IsChampionshipMatch()
    {
        return currentRoundIndex >= 0;
    }
    public void ClickPlayer1()
    {
        // Both entry points re-apply the saved table and the paddle skins before the game menu
        // opens. They differ only in the player count, which ClickPlay later reads.
        SelectTable(Settings.table);
        selectedPlayerCount = 1;
        Reset(true);
        scene.players[0].ChangeSkin(Settings.paddles[0].type, Settings.paddles[0].color1, Settings.paddles[0].color2);
        scene.players[1].ChangeSkin(Settings.paddles[1].type, Settings.paddles[1].color1, Settings.paddles[1].color2);


        SelectCamera(2);
        mainMenu.Hide();
        gameMenu.ShowDelay(0.5f);
    }

    public void ClickPlayer2()
    {
        SelectTable(Settings.table);
        selectedPlayerCount = 2;
        Reset(true);
        scene.players[0].ChangeSkin(Settings.paddles[0].type, Settings.paddles[0].color1, Settings.paddles[0].color2);
        scene.players[1].ChangeSkin(Settings.paddles[1].type, Settings.paddles[1].color1, Settings.paddles[1].color2);
        SelectCamera(2);
        mainMenu.Hide();
        gameMenu.ShowDelay(0.5f);
    }

    void OnShowGameMenu()
    {
        aiWindow.SetActive(selectedPlayerCount == 1);
        // Goal counts 1 to 9 map onto the range 0 to 1. For example, 5 gives 0.5.
        menuController.goalCountProgressBar.value = (Settings.goalCount - 1) / 8.0f;
        if (selectedPlayerCount == 1)
        {
            menuController.aiToggles[Settings.aiDifficulty].value = true;
            if (Settings.aiDifficulty == 4)
            {
                customAI.ShowDelay(0.01f);
            }
        }
    }

    public void OnShowCustomAI()
    {
        // Custom values 1 to 10 map onto the range 0 to 1. For example, 10 gives 1.0.
        menuController.aiAccuracyProgressBar.value = (Settings.customAIAccuracy - 1) / 9.0F;
        menuController.aiSpeedProgressBar.value = (Settings.customAISpeed - 1) / 9.0F;
        menuController.aiDefenseProgressBar.value = (Settings.customAIDefense - 1) / 9.0F;
    }

    void OnHideGameMenu()
    {
        customAI.Hide();
    }

    public void ClickChampionship()
    {
        mainMenu.Hide();
        // Existing teams mean a championship is already under way, so the standings open instead
        // of the settings.
        if (championships.teams != null)
        {
            tournamentStandingMenu.ShowDelay(0.5f);
        }
        else
        {
            tournamentSettingsMenu.ShowDelay(0.5f);
        }
    }

    public void ClickMainMenu()
    {
        gameMenu.Hide();
        customAI.Hide();
        tournamentSettingsMenu.Hide();
        tournamentStandingMenu.Hide();
        menuBackgroundController.Show();
        SelectCamera(3);
        mainMenu.ShowDelay(0.5f);
    }

    public void ClickPin()
    {
        gameMenu.Hide();
        pinMenu.ShowDelay(0.5f);
    }

    public void ClickMenu()
    {
        // Returning to the main menu restarts the AI demo behind it.
        PlayDemo();
        SelectCamera(3);
        menuBackgroundController.Show();
        mainMenu.ShowDelay(0.5f);
        hud.Hide();
    }

    public void PlayHapticEffect(int effectID)
    {
        // Playback happens only when haptics are enabled in settings. Stopping is not gated this
        // way.
        if (Settings.hapticOn)
            TouchSense.instance.playBuiltinEffect(effectID);
    }

    public void StopHapticEffect()
    {
        TouchSense.instance.stopPlayingBuiltinEffect();
    }

    public void OnChangeAIDifficulty() {
        // Only the toggle being switched on updates the difficulty. Its position in aiToggles
        // becomes Settings.aiDifficulty.
        if (UIToggle.current != null && UIToggle.current.value)
        {
            for (int i = 0; i < menuController.aiToggles.Length; i++)
            {
                if (menuController.aiToggles[i] == UIToggle.current) { Settings.aiDifficulty = i; break; }
            }
            TweenHeight th = UIToggle.current.transform.parent.gameObject.GetComponent<TweenHeight>();
            if (UIToggle.current.value)
            {
                // The custom entry expands its container without delay and shows the custom panel.
                // Any other entry collapses the container after 0.5 s and hides the panel.
                if (UIToggle.current.name == "AICustom")
                {
                    th.delay = 0;
                    th.PlayForward();

                    customAI.ShowDelay(0.01f);
                }
                else
                {
                    th.delay = 0.5f;
                    th.PlayReverse();

                    customAI.Hide();

                }
            }
        }
    }

    public void OnApplicationPause(bool pausestatus)
    {
        if (!IsDemo())
        {
           // Only a non-demo match seen through camera 0 or 1 is paused, and only when no pause,
           // start or end menu is already showing. Settings are saved on every pause or resume.
           if (currentCamera == 0 || currentCamera == 1)
            {
                if (!pauseMenu.IsShowed() && !startGameMenu.IsShowed() && !endGameMenu.IsShowed())
                {
                    menuController.ClickPause();
                }
            }
        }
            Settings.Save();
    }

    public void OnApplicationQuit()
    {
        // Championship data is saved only here, on quit. Settings are also saved on application
        // pause.
        Settings.Save();
        championships.Save();
        
    }
}
