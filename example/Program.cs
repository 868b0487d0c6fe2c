/*
 * Parses the run length in seconds with invariant culture and loads level 1. For each whole second
 * it records every bot's position, runs the host for one second, sums how far the bots moved and
 * prints the player's stats with money, ally and bot counts. The level shown is Experience.level
 * plus one, and shown counts bots whose objects are active.
 */
using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The host's part: loads level 1 and runs the engine loop for the seconds given (20 by default),
/// printing the player's state once a game second.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 20f;

        Level.Load();
        Console.WriteLine("Level 1 loaded");

        // The whole-second counter is compared with the float: 2.5 gives seconds 1 and 2, and the
        // default 20 prints twenty lines.
        for (int second = 1; second <= seconds; second++)
        {
            var before = BotManager.Instance.bots.ConvertAll(b => b.transform.position);
            Host.Run(1f);
            float moved = 0f;
            // Positions are paired by list index, and only up to the shorter count when the list
            // changed during the run.
            for (int i = 0; i < before.Count && i < BotManager.Instance.bots.Count; i++)
                moved += Vector3.Distance(before[i], BotManager.Instance.bots[i].transform.position);
            Player player = Player.Instance;
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture,
                "t={0,3}s health {1:0.0} satiety {2:0.0} endurance {3:0.0} sleepiness {4:0.0} level {5} xp {6:0} money {7} allies {8} bots {9} (shown {10}, moved {11:0.0} m)",
                second,
                player.GetAbility<Health>().Value,
                player.GetAbility<Satiety>().Value,
                player.GetAbility<Endurance>().Value,
                player.GetAbility<Sleepinness>().Value,
                player.GetAbility<Experience>().level + 1,
                player.GetAbility<Experience>().Value,
                LANRIDOR.GameManager.Instance.money,
                player.GetAbility<GetAllysAbility>().allies.Count,
                BotManager.Instance.bots.Count,
                BotManager.Instance.bots.FindAll(b => b.gameObject.activeSelf).Count,
                moved));
        }
    }
}
