/*
 * Keeps a table of cooldown values for secondary skills, keyed by lowercased skill name, and
 * serves it through one shared instance. Instance builds that object lazily, but only while one of
 * three named levels is loaded, and otherwise returns whatever instance already exists, possibly
 * null. Destroy drops the shared reference so the next access in a qualifying level builds a fresh
 * table.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.General
{
    public class SecondaryManager
    {
        private Dictionary<string, float> _secondaryCoolDowns;
        private static SecondaryManager instance;

        public SecondaryManager()
        {
            this.Reset();
        }


        public static SecondaryManager Instance
        {
            get
            {
                if (instance == null)
                {
                    if (Application.loadedLevelName == "Level" || Application.loadedLevelName == "Campaign" || Application.loadedLevelName == "Survival")
                    {
                        instance = new SecondaryManager();
                    }
                }

                return instance;
            }
        }

        public void Destroy()
        {
            instance = null;
        }

        /// <summary>
        /// Replaces the whole table. Keys are lowercased so lookups ignore case: "SKILL-EMP" and
        /// "skill-emp" both map to 15.
        /// </summary>
        public void Reset()
        {
            _secondaryCoolDowns = new Dictionary<string, float>();
            _secondaryCoolDowns.Add("Skill-EMP".ToLower(), 15f);
            _secondaryCoolDowns.Add("Skill-Heal".ToLower(), 30f);
            _secondaryCoolDowns.Add("Skill-Shield".ToLower(), 20f);
            _secondaryCoolDowns.Add("Skill-Shockwave".ToLower(), 15f);
            _secondaryCoolDowns.Add("Skill-Mine".ToLower(), 10f);
            _secondaryCoolDowns.Add("Skill-Turret".ToLower(), 30f);
            _secondaryCoolDowns.Add("Skill-HealWave".ToLower(), 20f);
            _secondaryCoolDowns.Add("Skill-SpeedBoost".ToLower(), 15f);
            _secondaryCoolDowns.Add("Skill-Teleport".ToLower(), 15f);
            _secondaryCoolDowns.Add("Skill-Cloak".ToLower(), 30f);
        }

        public float GetSecondaryCoolDown(string secondaryName)
        {
            // Names missing from the table fall back to 10.
            var result = 10f;
            if (_secondaryCoolDowns.ContainsKey(secondaryName.ToLower()))
            {
                    result = _secondaryCoolDowns[secondaryName.ToLower()];
            }
            
            return result;
        }
    }
}
