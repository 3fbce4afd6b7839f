/*
 * Extends a component into a display page that owns its components and touch hot spots, has an
 * optional display-name override, and has flags for whether it may be shown while a game is
 * running or idle.
 */
using System;
using System.Collections.Generic;

namespace NextionCommon.HMI
{
    public class HMIPage : HMIComponent
    {
        public HMIPage()
        {
            Components = new List<HMIComponent>();
            VirtualName = String.Empty;
            // Both flags start true, so a new page is allowed in either state.
            IsInGame = true;
            IsIdle = true;
            HotSpots = new List<HMIHotSpot>();
        }

        public List<HMIComponent> Components { get; set; }
        public string EffectiveName
        {
            get
            {
                // VirtualName wins unless it is null or empty.
                return string.IsNullOrEmpty(VirtualName) ? Name : VirtualName;
            }
        }
        public List<HMIHotSpot> HotSpots { get; set; }
        public bool IsIdle { get; set; }
        public bool IsInGame { get; set; }
        public bool IsSkipped { get; set; }
        public string VirtualName { get; set; }

        /// <summary>
        /// Running checks IsInGame, otherwise IsIdle.
        /// </summary>
        public bool IsAllowed(bool gameRunning)
        {
            return (gameRunning && IsInGame) || (!gameRunning && IsIdle);
        }

    }
}
