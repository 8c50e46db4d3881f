using UnityEngine;

/// <summary>
/// The player's choices: paddles, tournament teams, goal counts, AI difficulty, table, camera and
/// haptics, kept in PlayerPrefs. A key never saved keeps its default.
/// </summary>
public static class Settings
{
    public class PaddleSettings
    {
        public int type;
        public int color1;
        public int color2;
    }

    public class Team
    {
        public string name;
        public bool isAI;
        public PaddleSettings paddleSettings = new PaddleSettings();
    }

    /// <summary>
    /// Entries stay null until the first Load or Save fills them.
    /// </summary>
    public static PaddleSettings[] paddles = new PaddleSettings[2];
    public static Team[] teams = new Team[Scene.maxTournamentTeams];
    public static int goalCount = 5;
    public static int tournamentGoalCount = 5;
    // 0 to 3 are the presets, 4 is custom.
    public static int aiDifficulty = 1;
    public static int customAISpeed = 5;
    public static int customAIAccuracy = 5;
    public static int customAIDefense = 5;
    public static int table;
    public static int cameraMode;
    public static bool hapticOn = true;

    public static void Load()
    {
        Sync(false);
    }

    public static void Save()
    {
        Sync(true);
        PlayerPrefs.Save();
    }

    static void Sync(bool save)
    {
        goalCount = Int("goalCount", goalCount, save);
        tournamentGoalCount = Int("tournamentGoalCount", tournamentGoalCount, save);
        aiDifficulty = Int("aiDifficulty", aiDifficulty, save);
        customAISpeed = Int("customAISpeed", customAISpeed, save);
        customAIAccuracy = Int("customAIAccuracy", customAIAccuracy, save);
        customAIDefense = Int("customAIDefense", customAIDefense, save);
        table = Int("table", table, save);
        cameraMode = Int("cameraMode", cameraMode, save);
        // Stored as 1 or 0. Any other stored number reads as false.
        hapticOn = Int("hapticOn", hapticOn ? 1 : 0, save) == 1;
        for (int i = 0; i < paddles.Length; i++)
        {
            // Made only once, with default colours: player 0 gets 0 and 1, player 1 gets 2 and 3.
            paddles[i] ??= new PaddleSettings { color1 = i * 2, color2 = i * 2 + 1 };
            SyncPaddle("paddle" + i, paddles[i], save);
        }
        for (int i = 0; i < teams.Length; i++)
        {
            // Team 1 is human by default and the rest are AI.
            teams[i] ??= new Team { name = "Team " + (i + 1), isAI = i > 0, paddleSettings = { color2 = 1 } };
            string key = "team" + i;
            if (save)
            {
                PlayerPrefs.SetString(key + "name", teams[i].name);
            }
            // Read back after the write, so a save keeps the value and a load falls back to the
            // current name.
            teams[i].name = PlayerPrefs.GetString(key + "name", teams[i].name);
            teams[i].isAI = Int(key + "isAI", teams[i].isAI ? 1 : 0, save) == 1;
            SyncPaddle(key, teams[i].paddleSettings, save);
        }
    }

    static void SyncPaddle(string key, PaddleSettings paddle, bool save)
    {
        paddle.type = Int(key + "type", paddle.type, save);
        paddle.color1 = Int(key + "color1", paddle.color1, save);
        paddle.color2 = Int(key + "color2", paddle.color2, save);
    }

    /// <summary>
    /// On load the current value is the default, so a key never saved leaves the field unchanged.
    /// </summary>
    static int Int(string key, int value, bool save)
    {
        if (save)
        {
            PlayerPrefs.SetInt(key, value);
        }
        return PlayerPrefs.GetInt(key, value);
    }
}
