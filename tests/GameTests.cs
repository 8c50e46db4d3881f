/*
 * Runs xUnit tests that drive the game through a text command host. Each test builds a scene with
 * Host.Build, feeds it semicolon-separated commands (taps, touches, sliders, typing, frame steps)
 * through Host.Command, and then checks scene state, PlayerPrefs, saved files and captured console
 * output. Test parallelization is turned off for the assembly because the tests share static
 * state: Application.persistentDataPath, the console writer, Settings and Time.timeScale. Start
 * must run before any helper, since every helper reaches the game through scene.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// Captures everything the game writes to the console once Start redirects it, so logged events
    /// such as paddle hits, the horn and haptic effects can be asserted.
    /// </summary>
    StringWriter output = new StringWriter();
    Scene scene;

    /// <summary>
    /// With fresh set, data goes to a new random temp directory, so nothing saved by earlier tests
    /// is read back. With fresh false, the previous directory is kept, so a restart sees what the
    /// last scene saved. Two frames are then stepped so the scene can start up.
    /// </summary>
    void Start(bool fresh = true)
    {
        if (fresh)
        {
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        }
        Console.SetOut(output);
        scene = Host.Build();
        Do("frames 2");
    }

    /// <summary>
    /// Pieces are passed to Host.Command in order and as is, with no trimming, so scripts carry no
    /// spaces around the semicolons.
    /// </summary>
    static void Do(string script) => script.Split(';').ToList().ForEach(Host.Command);

    /// <summary>
    /// Places the puck in table-local coordinates and gives it a purely vertical velocity, with x
    /// velocity zero.
    /// </summary>
    void Puck(float x, float y, float vy)
    {
        scene.ball.transform.localPosition = new Vector3(x, y, 0);
        scene.ball.rigidbody2D.velocity = new Vector2(0, vy);
    }

    // Player 0 scores at positive y, player 1 at negative y.
    void Score(int player)
    {
        // For example, Score(1) puts the puck at (0, -5.8) moving at -10, then steps five frames
        // for it to travel on.
        Puck(0, player == 0 ? 5.8f : -5.8f, player == 0 ? 10 : -10);
        Do("frames 5");
    }

    void OnePlayerMatch(string difficulty = "AIEasy")
    {
        // Setting the GoalCount slider to 0 makes a single goal end the match, which the end-game
        // test relies on. Play is tapped twice with 30 frames between, and 160 frames follow
        // before the caller takes over.
        Do("tap OnePlayer;frames 30;tap " + difficulty + ";slider GoalCount 0;tap Play;frames 30;tap Play;frames 160");
    }

    [Fact]
    public void OpensOnTheMainMenuWithTheDemoPlaying()
    {
        Start();
        Do("frames 300");
        Assert.True(scene.mainMenu.IsShowed());
        Assert.True(scene.IsDemo());
        Assert.Contains("paddle hit", output.ToString());
    }

    [Fact]
    public void PresetAndCustomDifficultyPickTheirStrengthRows()
    {
        Start();
        Do("tap OnePlayer;frames 30;tap AIHard;tap Play");
        AIController ai = (AIController)scene.players[1].controller;
        // The AIHard preset must use row 6 of the strength table for both speed and keeper
        // distance.
        Assert.Equal((scene.aiStrengths[6].m_speed, scene.aiStrengths[6].m_keeperDist), (ai.speed, ai.keeperDist));
        // The expected rows show that the slider ends map to rows 9 and 0, and that the AIDefense
        // value 0.34 maps to row 3 for both ball speed and keeper distance.
        Do("frames 30;back;frames 30;tap OnePlayer;frames 30;tap AICustom;frames 2;slider AISpeed 1;slider AIAccuracy 0;slider AIDefense 0.34;tap Play");
        ai = (AIController)scene.players[1].controller;
        Assert.Equal((scene.aiStrengths[9].m_speed, scene.aiStrengths[0].m_xRandom, scene.aiStrengths[3].m_ballSpeed, scene.aiStrengths[3].m_keeperDist), (ai.speed, ai.xRandom, ai.ballSpeed, ai.keeperDist));
    }

    [Fact]
    public void TheAIGoesAtASlowPuckOnItsHalfAndStaysThere()
    {
        Start();
        OnePlayerMatch();
        // A resting puck on the AI's half. For 30 frames the AI paddle must stay between y 0.5 and
        // 5.5, and it must hit the puck by the end.
        Puck(2, 2, 0);
        for (int i = 0; i < 30; i++)
        {
            Do("frames 1");
            Assert.InRange(scene.players[1].transform.localPosition.y, 0.5f, 5.5f);
        }
        Assert.NotEqual(Vector2.zero, scene.ball.rigidbody2D.velocity);
        // Once the puck rests on the human half, the AI falls back to keep goal at y = 5 minus the
        // easy row's keeper distance, checked to two decimal places.
        Puck(0, -3, 0);
        Do("frames 100");
        Assert.Equal(5 - scene.aiStrengths[0].m_keeperDist, scene.players[1].transform.localPosition.y, 2);
    }

    [Fact]
    public void TheHumanPaddleFollowsTheFingerCarriesAndHitsThePuck()
    {
        Start();
        OnePlayerMatch();
        Puck(0, -3, 0);
        // Touch id 1 lands on the puck and drags it to (1, -2), so the paddle must be carrying the
        // puck there.
        Do("touch 1 0 -3;frames 2;touch 1 1 -2;frames 2");
        Assert.True(scene.players[0].playerOnBall);
        Assert.Equal("(1.00, -2.00)", ((Vector2)scene.ball.transform.localPosition).ToString());
        // Lifting the finger must release the puck moving upward.
        Do("touch 1 1 -1;frames 1;lift 1;frames 1");
        Assert.True(scene.players[0].playerIsUp);
        Assert.True(scene.ball.rigidbody2D.velocity.y > 0);
        Puck(-2, -2, 0);
        // A second finger sweeps up through the resting puck. The paddle must end under the
        // finger, knock the puck upward and log haptic effect 25.
        Do("touch 2 -2 -4;frames 2;touch 2 -2 -2.5;frames 2");
        Assert.Equal("(-2.00, -2.50)", ((Vector2)scene.players[0].transform.localPosition).ToString());
        Assert.True(scene.ball.rigidbody2D.velocity.y > 0);
        Assert.Contains("haptic: effect 25", output.ToString());
    }

    [Fact]
    public void AGoalCountsOnceAndPlayGoesOnFromTheLosersHalf()
    {
        Start();
        OnePlayerMatch();
        // The static goal count is raised after the match starts, so this goal does not end it.
        Settings.goalCount = 9;
        Score(0);
        // Twenty further frames with the puck still past the line must leave the score at one, not
        // two.
        Do("frames 20");
        Assert.Equal(new[] { 1, 0 }, scene.scores);
        Assert.Equal("1", scene.GetCurrentTable().GetComponentsInChildren<TextMesh>()[0].text);
        // The horn and haptic effect 44 must appear on consecutive output lines.
        Assert.Contains("horn\nhaptic: effect 44", output.ToString());
        Do("frames 30");
        // The restart puts the puck at (0, 3), on the half of player 1, who conceded.
        Assert.Equal("(0.00, 3.00)", ((Vector2)scene.ball.transform.localPosition).ToString());
        Score(1);
        Assert.Equal(new[] { 1, 1 }, scene.scores);
    }

    [Fact]
    public void OnePlayerMatchEndsOnTheEndGameMenuWithTheScore()
    {
        Start();
        OnePlayerMatch();
        Score(0);
        Do("frames 80");
        Assert.True(scene.endGameMenu.IsShowed());
        // The human's name and goal count are expected in the second set of end-game labels.
        Assert.Equal(("Player", "1", "0"), (scene.menuController.endGameTeamLabel2.text, scene.menuController.endGameGoalLabel2.text, scene.menuController.endGameGoalLabel1.text));
        Do("tap MainMenu;frames 30");
        Assert.True(scene.mainMenu.IsShowed() && scene.IsDemo());
    }

    [Fact]
    public void TwoPlayersEachFollowTheirOwnFinger()
    {
        Start();
        Do("tap TwoPlayers;frames 30;tap Play;frames 30;tap Play;frames 160;touch 1 1 -3;touch 2 -1 3;frames 2");
        Assert.True(scene.Is2PlayerGame());
        // Touch 1 on the lower half must move player 0, and touch 2 on the upper half must move
        // player 1.
        Assert.Equal("(1.00, -3.00) (-1.00, 3.00)", string.Join(" ", scene.players.Select(p => (Vector2)p.transform.localPosition)));
    }

    [Fact]
    public void PauseAndResumeFromTheHUDBackAndTheBackground()
    {
        Start();
        OnePlayerMatch();
        // Each of the three pause routes must show the pause menu and freeze time. Resume plus 160
        // frames must bring the game back to ST_GAME.
        foreach (string pause in new[] { "tap Pause", "back", "background" })
        {
            Do(pause + ";frames 2");
            Assert.True(scene.pauseMenu.IsShowed() && Time.timeScale == 0);
            Do("tap Resume;frames 160");
            Assert.Equal(Scene.State.ST_GAME, scene.GetState());
        }
        Do("tap Pause;frames 2;tap MainMenu;frames 30");
        Assert.True(scene.mainMenu.IsShowed() && scene.IsDemo());
    }

    [Fact]
    public void BackFollowsTheRoutingAndTheQuitMenuSavesAndQuits()
    {
        Start();
        // Back leaves table select for the game menu, and a second back leaves that for the main
        // menu.
        Do("tap OnePlayer;frames 30;tap Table;frames 30;back;frames 30");
        Assert.True(scene.gameMenu.IsShowed());
        Do("back;frames 30");
        Assert.True(scene.mainMenu.IsShowed());
        // Back on the main menu opens the quit menu. Its banner opens a market link, and No
        // returns to the main menu.
        Do("back;frames 30;tap Banner;tap No;frames 30");
        Assert.Contains("open link: market://", output.ToString());
        Assert.True(scene.mainMenu.IsShowed());
        // Yes must quit and write prefs.txt to the data directory.
        Do("back;frames 30;tap Yes");
        Assert.True(Application.hasQuit);
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "prefs.txt")));
    }

    [Fact]
    public void TableSelectChangesTheTableAndItsName()
    {
        Start();
        Do("tap OnePlayer;frames 30;tap Table;frames 30;tap NextTable");
        Assert.Equal(scene.tables[1], scene.GetCurrentTable());
        Assert.Equal("Ice", scene.tableNameLabel.text);
        Assert.Equal(scene.tables[1].transform, scene.players[0].transform.parent);
    }

    [Fact]
    public void PaddleTypeAndBothColoursAreChosenAndSaved()
    {
        Start();
        Do("tap OnePlayer;frames 30;tap Paddle2;frames 30;tap NextPaddle;center Colour1 3;center Colour2 5;frames 1;tap Back");
        Assert.Equal(new[] { scene.paddleColors[3], scene.paddleColors[5] }, scene.players[1].currentMesh.renderer.materials.Select(m => m.color));
        // A default of -1 makes a missing key fail the check. Paddle2 edits players[1], so the
        // keys use the "paddle1" prefix.
        Assert.Equal(new[] { 1, 3, 5 }, new[] { "type", "color1", "color2" }.Select(k => PlayerPrefs.GetInt("paddle1" + k, -1)));
    }

    [Fact]
    public void PinYesWaitsForANameAndBothAnswersReturnToTheGameMenu()
    {
        Start();
        // Answering Yes keeps the pin menu open until a name is typed.
        Do("tap OnePlayer;frames 30;tap Pin;frames 30;tap Yes;frames 30");
        Assert.True(scene.pinMenu.IsShowed());
        Do("type PinName Ann;frames 1;tap Yes;frames 30");
        Assert.True(scene.gameMenu.IsShowed());
        Do("tap Pin;frames 30;tap No;frames 30");
        Assert.True(scene.gameMenu.IsShowed());
    }

    [Fact]
    public void TheCameraButtonSwitchesBetweenThePlayViews()
    {
        Start();
        OnePlayerMatch();
        Do("tap Camera");
        Assert.Equal(scene.cameras[1], scene.followCamera.m_followedCamera);
        Do("tap Camera");
        Assert.Equal(scene.cameras[0], scene.followCamera.m_followedCamera);
    }

    /// <summary>
    /// Needs at least three flags, one for each of the first three teams. A TeamCount slider of
    /// 0.05 gives the three-team tournament the tests expect, and the typed name Ann goes to team
    /// 0.
    /// </summary>
    void SetUpTournament(params bool[] ai)
    {
        for (int i = 0; i < 3; i++)
        {
            Settings.teams[i].isAI = ai[i];
        }
        Do("tap Championship;frames 30;slider TeamCount 0.05;slider GoalCount 0;tap Next;frames 30;type TeamName Ann;tap Start;frames 30;tap PlayRound;frames 30");
    }

    /// <summary>
    /// The scorer index picks the side of the single goal. Eighty frames reach the end menu before
    /// MainMenu is tapped.
    /// </summary>
    void PlayMatch(int scorer)
    {
        Do("tap PlayMatch;frames 30;tap Play;frames 160");
        Score(scorer);
        Do("frames 80;tap MainMenu;frames 30");
    }

    [Fact]
    public void ATournamentOfThreeTeamsIsPlayedToTheCup()
    {
        Start();
        SetUpTournament(false, true, true);
        Do("tap PlayMatch;frames 30;tap PlayRound;frames 30");
        PlayMatch(0);
        Do("tap PlayRound;frames 30");
        PlayMatch(0);
        Assert.True(scene.tournamentEndMenu.IsShowed() && scene.cup.activeSelf);
        Assert.Equal("Ann", scene.menuController.winnerLabel.text);
        // Two wins give Ann 4 points, and the remaining teams share the 2 points that one other
        // match gives.
        Assert.Equal(4, scene.championships.teams[0].points);
        Assert.Equal(2, scene.championships.teams.Sum(t => t.points) - 4);
        Do("back;frames 30");
        // Backing out of the end menu must clear the tournament's teams.
        Assert.Null(scene.championships.teams);
    }

    [Fact]
    public void PlayedMatchGoalsGoToTheRightTeamsInEachCase()
    {
        Start();
        SetUpTournament(false, true, false);
        PlayMatch(0);
        Do("tap PlayRound;frames 30");
        PlayMatch(0);
        Do("tap PlayRound;frames 30");
        PlayMatch(1);
        int[][] goals = scene.championships.rounds.Select(r => r.matches[0].goals).ToArray();
        // The expected arrays show that the same scorer index can credit either slot of a match's
        // goals, depending on that round's pairing.
        Assert.Equal(new[] { new[] { 0, 1 }, new[] { 1, 0 }, new[] { 1, 0 } }, goals);
    }

    [Fact]
    public void SettingsAndATournamentSurviveARestart()
    {
        Start();
        // A GoalCount slider value of 0.75 must be saved as 7 goals.
        Do("tap OnePlayer;frames 30;slider GoalCount 0.75;tap Back;frames 30");
        SetUpTournament(false, true, true);
        Do("tap PlayMatch;frames 30;quit");
        // Overwriting the static value proves that 7 is reloaded from storage, not left over in
        // memory.
        Settings.goalCount = 1;
        Start(false);
        Assert.Equal(7, Settings.goalCount);
        Do("tap Championship;frames 30");
        Assert.True(scene.tournamentStandingMenu.IsShowed());
        // Quitting after PlayMatch must keep team 1's one played match.
        Assert.Equal(1, scene.championships.teams[1].matchCount);
        // Going back from NewTournament must return to the standings with the saved tournament
        // kept.
        Do("tap NewTournament;frames 30;back;frames 30");
        Assert.True(scene.tournamentStandingMenu.IsShowed());
    }
}
