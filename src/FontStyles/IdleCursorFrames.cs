/*
 * Supplies the idle cursor animation: each call builds a new list holding one frame name, so
 * callers can change it freely.
 */
using System.Collections.Generic;
using UnityEngine;

namespace FontStyles
{
    public static class IdleCursorFrames
    {
        public static List<string> GetFrames()
        {
            return new List<string>()
            {
                "cursor0_idle0",
            };
        }
    }
}
