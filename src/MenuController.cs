/*
 * Receives the menus' button messages, slider and toggle callbacks and panel show messages, and
 * moves between panels mostly through Switch. The sliders map a 0 to 1 value onto whole-number
 * settings kept in Settings. teamIndex decides whether the paddle select edits a player's paddle
 * or a tournament team's. A tournament goes from its settings through each team's setup to
 * Championships.Start. The standings and round menus follow, and ClickPlayMatch plays or simulates
 * the next unplayed match. RecordMatch and AfterMatch then store goals, advance and save the
 * round, and show the cup when the last round ends.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The menus' tap and Back handlers, the game menu's sliders, table and paddle select, and the
/// tournament from its settings to the cup.
/// </summary>
public class MenuController : MonoBehaviour
{
    public UILabel endGameGoalLabel1;
    public UILabel endGameGoalLabel2;
    public UILabel endGameTeamLabel1;
    public UILabel endGameTeamLabel2;
    public UILabel startGamePlayer1;
    public UILabel startGamePlayer2;
    public UISprite startGameController1;
    public UISprite startGameController2;
    public UISlider goalCountProgressBar;
    public UISlider aiSpeedProgressBar;
    public UISlider aiAccuracyProgressBar;
    public UISlider aiDefenseProgressBar;
    public UIToggle[] aiToggles;
    public PaddleColorSelectScrollView[] paddleColorSelects;
    /// <summary>
    /// Which player's paddle the paddle select edits and reskins; team editing always uses 0.
    /// </summary>
    public int playerIndex;
    // -1 while the paddle select edits a player's paddle, else the team being edited.
    public int teamIndex = -1;

    public UISlider teamCountSlider;
    public UISlider tournamentGoalCountSlider;
    public UILabel tournamentSettingsLabel;
    public UILabel teamNameLabel;
    public UIToggle teamAIToggle;
    public UISlider teamStrengthSlider;
    public UILabel standingsLabel;
    public UILabel roundLabel;
    public UILabel winnerLabel;
    int teamCount = 4;
    /// <summary>
    /// One strength per possible team, default 5; only the first teamCount go to the tournament.
    /// </summary>
    int[] teamStrengths = Enumerable.Repeat(5, Scene.maxTournamentTeams).ToArray();

    Scene scene
    {
        get { return Scene.scene; }
    }

    /// <summary>Hides one menu and opens another after half a second.</summary>
    void Switch(UIPanelController from, UIPanelController to)
    {
        // The old menu hides at once and the new one opens after half a second.
        from.Hide();
        to.ShowDelay(0.5f);
    }

    public void ClickExit()
    {
        Switch(scene.mainMenu, scene.quitGameMenu);
    }

    public void ClickQuitMenuYes()
    {
        Application.Quit();
    }

    public void ClickQuitMenuNo()
    {
        Switch(scene.quitGameMenu, scene.mainMenu);
    }

    public void OnGoalCountChange()
    {
        // Maps 0 to 1 onto 1 to 9 goals, e.g. 0.5 gives round(4) + 1 = 5.
        Settings.goalCount = Mathf.RoundToInt(goalCountProgressBar.value * 8) + 1;
    }

    public void OnAISpeedChange()
    {
        // Maps 0 to 1 onto 1 to 10, e.g. 0.25 gives round(2.25) + 1 = 3.
        Settings.customAISpeed = Mathf.RoundToInt(aiSpeedProgressBar.value * 9) + 1;
    }

    public void OnAIAccuracyChange()
    {
        Settings.customAIAccuracy = Mathf.RoundToInt(aiAccuracyProgressBar.value * 9) + 1;
    }

    public void OnAIDefenseChange()
    {
        Settings.customAIDefense = Mathf.RoundToInt(aiDefenseProgressBar.value * 9) + 1;
    }

    public void ClickTableSelect()
    {
        Switch(scene.gameMenu, scene.tableSelectMenu);
    }

    public void ClickTableSelectBack()
    {
        Switch(scene.tableSelectMenu, scene.gameMenu);
    }

    public void ClickPrevTable()
    {
        // Adding the length keeps the index from going negative: with 2 tables, 0 becomes (0 + 2 -
        // 1) % 2 = 1.
        Settings.table = (Settings.table + scene.tables.Length - 1) % scene.tables.Length;
        scene.SelectTable(Settings.table);
    }

    public void ClickNextTable()
    {
        // Wraps to the first table after the last, e.g. 1 becomes 0 with two tables.
        Settings.table = (Settings.table + 1) % scene.tables.Length;
        scene.SelectTable(Settings.table);
    }

    public void ClickPaddleSelect1()
    {
        OpenPaddleSelect(0, scene.gameMenu);
    }

    public void ClickPaddleSelect2()
    {
        OpenPaddleSelect(1, scene.gameMenu);
    }

    void OpenPaddleSelect(int player, UIPanelController from)
    {
        playerIndex = player;
        // A step of 0 keeps the type but shows the current skin and refreshes both colour selects.
        ChangePaddle(0);
        Switch(from, scene.paddleSelectMenu);
    }

    public void ClickPaddleSelectBack()
    {
        // Settings are saved first; the menu returns to team setup while a team is being edited.
        Settings.Save();
        Switch(scene.paddleSelectMenu, teamIndex < 0 ? scene.gameMenu : scene.tournamentTeamSettingsMenu);
    }

    public void ClickPrevPaddle()
    {
        // A step of length - 1 is one step back: with 2 paddles, type 0 becomes (0 + 1) % 2 = 1.
        ChangePaddle(scene.paddles.Length - 1);
    }

    public void ClickNextPaddle()
    {
        ChangePaddle(1);
    }

    /// <summary>Steps the edited paddle's type by step and reskins the paddle.</summary>
    void ChangePaddle(int step)
    {
        // Picks the player's paddle or, while a team is edited, that team's.
        Settings.PaddleSettings paddle = teamIndex < 0 ? Settings.paddles[playerIndex] : Settings.teams[teamIndex].paddleSettings;
        paddle.type = (paddle.type + step) % scene.paddles.Length;
        scene.players[playerIndex].ChangeSkin(paddle.type, paddle.color1, paddle.color2);
        foreach (PaddleColorSelectScrollView colorSelect in paddleColorSelects)
        {
            colorSelect.OnChangePaddle();
        }
    }

    public void ClickStartGamePlay()
    {
        scene.startGameMenu.Hide();
        scene.menuBackgroundController.Hide();
        scene.hud.ShowDelay(0);
        // Resume takes this same path: HUD at once, then StartGame.
        scene.StartGame(3);
    }

    public void ClickPause()
    {
        scene.PauseGame();
        scene.hud.Hide();
        scene.pauseMenu.ShowDelay(0.01f);
    }

    public void ClickOnResume()
    {
        scene.pauseMenu.Hide();
        scene.hud.ShowDelay(0);
        scene.StartGame(3);
    }

    public void ClickPauseMenuMainMenu()
    {
        scene.pauseMenu.Hide();
        // The start game menu is hidden too, in case it is still open.
        scene.startGameMenu.Hide();
        scene.ClickMenu();
    }

    public void ClickEndGameMenuMainMenu()
    {
        scene.endGameMenu.Hide();
        // A championship match records its result and goes on in the tournament instead.
        if (scene.IsChampionshipMatch())
        {
            RecordMatch();
            return;
        }
        scene.ClickMenu();
    }

    /// <summary>Gives the played match's goals to its teams, in the three cases that
    /// Scene.PlayMatch names: team 1 is on players[0] only when it is human and players[1] is the
    /// AI.</summary>
    void RecordMatch()
    {
        Championships.Match match = scene.championships.rounds[scene.currentRoundIndex].matches[scene.currentMatchIndex];
        // players[1] is the AI only against a human team; e.g. human team 0 against AI team 1 sets
        // team 0 on players[0], while two human teams put team 0 on players[1].
        bool team1OnPlayer0 = !scene.players[1].IsHuman() && !Settings.teams[match.teams[0]].isAI;
        match.goals[0] = scene.scores[team1OnPlayer0 ? 0 : 1];
        match.goals[1] = scene.scores[team1OnPlayer0 ? 1 : 0];
        // Points are counted before the match's round index is set to -1.
        scene.CalculatePoints(scene.currentRoundIndex, scene.currentMatchIndex);
        scene.currentRoundIndex = -1;
        scene.ClickMenu();
        // ClickMenu is followed by hiding the main menu, leaving AfterMatch to choose the
        // tournament menu to open.
        scene.mainMenu.Hide();
        AfterMatch();
    }

    /// <summary>Moves on to the next round once every match of this one has goals, and ends the
    /// tournament with the cup after the last round.</summary>
    void AfterMatch()
    {
        Championships championships = scene.championships;
        // A match is played once goals[0] is no longer -1.
        bool roundDone = championships.rounds[championships.currentRound].matches.All(m => m.goals[0] >= 0);
        if (roundDone)
        {
            championships.currentRound++;
        }
        championships.Save();
        scene.tournamentRoundMenu.Hide();
        // After the last round currentRound equals the round count, e.g. 3 after three rounds.
        if (championships.currentRound == championships.rounds.Length)
        {
            // Standings()[0] is the leader.
            winnerLabel.text = Settings.teams[Standings()[0]].name;
            scene.cup.SetActive(true);
            scene.tournamentEndMenu.ShowDelay(0.5f);
        }
        else
        {
            (roundDone ? scene.tournamentStandingMenu : scene.tournamentRoundMenu).ShowDelay(0.5f);
        }
    }

    int[] Standings()
    {
        Championships.Team[] teams = scene.championships.teams;
        // Most points first; goal difference breaks ties, and teams still equal keep their index
        // order, since LINQ ordering is stable.
        return Enumerable.Range(0, teams.Length).OrderByDescending(i => teams[i].points).ThenByDescending(i => teams[i].lottGol - teams[i].kapottGoal).ToArray();
    }

    public void ClickTournamentEndMenuBack()
    {
        scene.cup.SetActive(false);
        // With no teams, Save writes an empty string, so Load later finds no tournament.
        scene.championships.teams = null;
        scene.championships.Save();
        scene.tournamentEndMenu.Hide();
        scene.ClickMainMenu();
    }

    public void OnShowTournamentSettings()
    {
        // Inverse of the change handler: 5 goals gives (5 - 1) / 8 = 0.5.
        tournamentGoalCountSlider.value = (Settings.tournamentGoalCount - 1) / 8f;
        teamCountSlider.value = (teamCount - 2) / (Scene.maxTournamentTeams - 2f);
    }

    public void OnTournamentSettingsChange()
    {
        // 0 gives 2 teams and 1 gives maxTournamentTeams.
        teamCount = 2 + Mathf.RoundToInt(teamCountSlider.value * (Scene.maxTournamentTeams - 2));
        Settings.tournamentGoalCount = 1 + Mathf.RoundToInt(tournamentGoalCountSlider.value * 8);
        tournamentSettingsLabel.text = teamCount + " teams, " + Settings.tournamentGoalCount + " goals";
    }

    public void ClickTournamentSettingsNext()
    {
        // Team setup starts with the first team.
        teamIndex = 0;
        Switch(scene.tournamentSettingsMenu, scene.tournamentTeamSettingsMenu);
    }

    public void OnShowTeam()
    {
        teamNameLabel.text = Settings.teams[teamIndex].name;
        teamAIToggle.value = Settings.teams[teamIndex].isAI;
        // Strengths 0 to 9 shown as 0 to 1; StoreTeam maps back, e.g. 5 becomes 5 / 9 and round(5)
        // returns 5.
        teamStrengthSlider.value = teamStrengths[teamIndex] / 9f;
    }

    void StoreTeam()
    {
        Settings.teams[teamIndex].name = teamNameLabel.text;
        Settings.teams[teamIndex].isAI = teamAIToggle.value;
        teamStrengths[teamIndex] = Mathf.RoundToInt(teamStrengthSlider.value * 9);
    }

    public void ClickNextTeam()
    {
        StoreTeam();
        // Wraps to the first team after the last of teamCount.
        teamIndex = (teamIndex + 1) % teamCount;
        OnShowTeam();
    }

    public void ClickTeamPaddle()
    {
        StoreTeam();
        // teamIndex stays set, so the paddle select edits this team's paddle and previews it on
        // players[0].
        OpenPaddleSelect(0, scene.tournamentTeamSettingsMenu);
    }

    public void ClickTeamSelectBack()
    {
        // Clearing teamIndex returns the paddle select to player mode.
        teamIndex = -1;
        Switch(scene.tournamentTeamSettingsMenu, scene.tournamentSettingsMenu);
    }

    public void ClickTournamentStart()
    {
        // The shown team is stored first so its last edits count.
        StoreTeam();
        teamIndex = -1;
        scene.championships.Start(teamStrengths.Take(teamCount).ToArray());
        scene.championships.Save();
        Settings.Save();
        Switch(scene.tournamentTeamSettingsMenu, scene.tournamentStandingMenu);
    }

    public void OnShowStandings()
    {
        Championships championships = scene.championships;
        // Min keeps the count at rounds.Length after the final round instead of one past it.
        standingsLabel.text = "Round " + Math.Min(championships.currentRound + 1, championships.rounds.Length) + "/" + championships.rounds.Length;
        int place = 1;
        foreach (int i in Standings())
        {
            Championships.Team team = championships.teams[i];
            standingsLabel.text += "\n" + place++ + ". " + Settings.teams[i].name + "  " + team.matchCount + " played  " + team.lottGol + ":" + team.kapottGoal + "  " + team.points + " points";
        }
    }

    public void ClickNewTournament()
    {
        Switch(scene.tournamentStandingMenu, scene.areYouSureMenu);
    }

    public void ClickAreYouSureMenuYes()
    {
        scene.championships.teams = null;
        scene.championships.Save();
        Switch(scene.areYouSureMenu, scene.tournamentSettingsMenu);
    }

    public void ClickAreYouSureMenuNo()
    {
        Switch(scene.areYouSureMenu, scene.tournamentStandingMenu);
    }

    public void ClickPlayRound()
    {
        Switch(scene.tournamentStandingMenu, scene.tournamentRoundMenu);
    }

    public void ClickRoundBack()
    {
        Switch(scene.tournamentRoundMenu, scene.tournamentStandingMenu);
    }

    public void OnShowRound()
    {
        Championships championships = scene.championships;
        roundLabel.text = "Round " + (championships.currentRound + 1);
        foreach (Championships.Match match in championships.rounds[championships.currentRound].matches)
        {
            // Goals are shown only for played matches.
            roundLabel.text += "\n" + Settings.teams[match.teams[0]].name + " - " + Settings.teams[match.teams[1]].name + (match.goals[0] < 0 ? "" : "  " + match.goals[0] + ":" + match.goals[1]);
        }
    }

    /// <summary>Plays the round's next match: on the table when a team is human, the AI side on
    /// players[1] as PlayMatch's names assume; simulated when both teams are AI.</summary>
    public void ClickPlayMatch()
    {
        Championships championships = scene.championships;
        // The first match whose goals are still -1 is played next.
        int matchIndex = Array.FindIndex(championships.rounds[championships.currentRound].matches, m => m.goals[0] < 0);
        int[] teams = championships.rounds[championships.currentRound].matches[matchIndex].teams;
        if (Settings.teams[teams[0]].isAI && Settings.teams[teams[1]].isAI)
        {
            // Two AI teams are simulated, and the result is handled at once with no table play.
            scene.PlayAIMatch(championships.currentRound, matchIndex);
            AfterMatch();
            return;
        }
        // The AI team goes to players[1] when it is team 1; otherwise team 0 does. onPlayer0 is
        // the other team, e.g. teams 2 and 5 with onPlayer1 = 5 give 2.
        int onPlayer1 = Settings.teams[teams[1]].isAI && !Settings.teams[teams[0]].isAI ? teams[1] : teams[0];
        int onPlayer0 = teams[0] + teams[1] - onPlayer1;
        scene.players[0].SetHumanController();
        if (Settings.teams[onPlayer1].isAI)
        {
            // The team's stored strength picks the AI's speed, aim, puck speed and keeper distance
            // from scene.aiStrengths.
            Scene.AIStrength strength = scene.aiStrengths[championships.teams[onPlayer1].aiStrength];
            scene.players[1].SetAIController(strength.m_speed, strength.m_xRandom, strength.m_ballSpeed, strength.m_keeperDist);
        }
        else
        {
            scene.players[1].SetHumanController();
        }
        for (int i = 0; i < 2; i++)
        {
            // Each player wears its own team's paddle.
            Settings.PaddleSettings paddle = Settings.teams[i == 0 ? onPlayer0 : onPlayer1].paddleSettings;
            scene.players[i].ChangeSkin(paddle.type, paddle.color1, paddle.color2);
        }
        scene.tournamentRoundMenu.Hide();
        scene.PlayMatch(championships.currentRound, matchIndex);
    }
}
