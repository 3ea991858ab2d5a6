/*
 * Serializable record of one machine's ID, location, timeout settings in seconds, last ping and a
 * list of log lines.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    [System.Serializable]
    public class MachineInfo
    {
        public string DeviceID;
        public string DeviceLocation;
        public int LaunchTimeoutSeconds;
        public int CloseGameIdleTimeSeconds;
        public string LastPing;

        public List<string> Log = new List<string>();
    }
}
