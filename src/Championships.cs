using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The running tournament: each team's record and the rounds of matches, kept in PlayerPrefs so
/// that it survives a restart. teams is null while no tournament runs.
/// </summary>
public class Championships
{
    public class Team
    {
        public int matchCount;
        public int lottGol;
        public int kapottGoal;
        public int points;
        public int aiStrength;
    }

    public class Match
    {
        // Indexes into Settings.teams, and each side's goals: -1 until the match is played.
        public int[] teams = new int[2];
        public int[] goals = { -1, -1 };
    }

    public class Round
    {
        public Match[] matches;
    }

    public Team[] teams;
    public Round[] rounds;
    public int currentRound;

    /// <summary>Every team meets every other once: each round the circle of teams turns by one,
    /// and a team paired with the empty seat of an odd count rests.</summary>
    public void Start(int[] aiStrengths)
    {
        int count = aiStrengths.Length;
        teams = aiStrengths.Select(s => new Team { aiStrength = s }).ToArray();
        int seats = count + count % 2;
        rounds = new Round[seats - 1];
        for (int r = 0; r < rounds.Length; r++)
        {
            List<Match> matches = new List<Match>();
            for (int i = 0; i < seats / 2; i++)
            {
                int a = i == 0 ? 0 : (r + i - 1) % (seats - 1) + 1;
                int b = (r + seats - 2 - i) % (seats - 1) + 1;
                if (a < count && b < count)
                {
                    matches.Add(new Match { teams = new[] { a, b } });
                }
            }
            rounds[r] = new Round { matches = matches.ToArray() };
        }
        currentRound = 0;
    }

    public void Save()
    {
        List<int> data = new List<int>();
        if (teams != null)
        {
            data.AddRange(new[] { teams.Length, rounds.Length, currentRound });
            foreach (Team t in teams)
            {
                data.AddRange(new[] { t.matchCount, t.lottGol, t.kapottGoal, t.points, t.aiStrength });
            }
            foreach (Round r in rounds)
            {
                data.Add(r.matches.Length);
                data.AddRange(r.matches.SelectMany(m => m.teams.Concat(m.goals)));
            }
        }
        PlayerPrefs.SetString("championships", string.Join(",", data));
        PlayerPrefs.Save();
    }

    public void Load()
    {
        string saved = PlayerPrefs.GetString("championships", "");
        teams = null;
        if (saved == "")
        {
            return;
        }
        Queue<int> data = new Queue<int>(saved.Split(',').Select(int.Parse));
        teams = new Team[data.Dequeue()];
        rounds = new Round[data.Dequeue()];
        currentRound = data.Dequeue();
        for (int i = 0; i < teams.Length; i++)
        {
            teams[i] = new Team { matchCount = data.Dequeue(), lottGol = data.Dequeue(), kapottGoal = data.Dequeue(), points = data.Dequeue(), aiStrength = data.Dequeue() };
        }
        for (int r = 0; r < rounds.Length; r++)
        {
            rounds[r] = new Round { matches = new Match[data.Dequeue()] };
            for (int m = 0; m < rounds[r].matches.Length; m++)
            {
                rounds[r].matches[m] = new Match { teams = new[] { data.Dequeue(), data.Dequeue() }, goals = new[] { data.Dequeue(), data.Dequeue() } };
            }
        }
    }
}
