/*
 * Converts between total experience and level on a three-tier quadratic curve. LevelToExp gives
 * the total needed to reach a level, ExpToLevel solves those quadratics back for the level, and
 * the other methods combine the two.
 */
using System;
using UnityEngine;

namespace Terraria.Entities.Players
{
    public static class ExperienceCalculator
    {
        /// <summary>
        /// These equal LevelToExp(17) and LevelToExp(32), the totals at which ExpToLevel switches
        /// formula.
        /// </summary>
        private const int TotalExp17 = 394;
        private const int TotalExp32 = 1628;

        public static int ExpToLevel(int exp)
        {
            if (exp < TotalExp17)
            {
                // Example: exp 100 gives floor(-3 + sqrt(109)) = 7, since level 7 needs 91 and
                // level 8 needs 112.
                int level = Mathf.FloorToInt(-3 + Mathf.Sqrt(9 + exp));
                return Mathf.Clamp(level, 0, 16);
            }

            if (exp < TotalExp32)
            {
                int level = Mathf.FloorToInt((40.5f + Mathf.Sqrt(10 * exp - 1959.75f)) / 5);
                return Mathf.Clamp(level, 17, 31);
            }
            return Mathf.FloorToInt((162.5f + Mathf.Sqrt(18L * exp - 13553.75f)) / 9);
        }

        public static int LevelToExp(int level)
        {
            if (level <= 16)
                return level * level + 6 * level;

            if (level <= 31)
                return Mathf.RoundToInt(2.5f * level * level - 40.5f * level + 360);

            return Convert.ToInt32(4.5f * level * level - 162.5f * level + 2220);
        }

        public static int XpToNextLevelFromLevel(int currentLevel)
        {
            // Closed-form gap between consecutive LevelToExp values; level 16 gives 42, which is
            // 394 minus 352.
            if (currentLevel <= 15)
                return 2 * currentLevel + 7;
            if (currentLevel <= 30)
                return 5 * currentLevel - 38;

            return 9 * currentLevel - 158;
        }

        public static int XpToNextLevelFromExp(int exp)
        {
            int currentLvl = ExpToLevel(exp);
            int nextLvlExp = LevelToExp(currentLvl + 1);
            return nextLvlExp - exp;
        }

        /// <summary>
        /// Returns the experience earned inside the current level, so exp 100 gives 100 - 91 = 9.
        /// </summary>
        public static int RequiredLevelToLevelUp(int exp)
        {
            int currentLvl = ExpToLevel(exp);
            int currentLvlExp = LevelToExp(currentLvl);
            return exp - currentLvlExp;
        }
    }
}
