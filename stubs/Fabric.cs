// Stand-in for Fabric, the audio plug-in: the event manager keeps the events posted and the last
// value of each (event, parameter); no sound is made.
using System.Collections.Generic;
using UnityEngine;

namespace Fabric
{
    public class EventManager
    {
        public static EventManager Instance = new EventManager();
        public readonly List<string> Posted = new List<string>();
        public readonly Dictionary<(string, string), float> Parameters = new Dictionary<(string, string), float>();

        public bool PostEvent(string eventName)
        {
            Posted.Add(eventName);
            return true;
        }

        public void SetParameter(string eventName, string parameterName, float value, GameObject parentGameObject)
            => Parameters[(eventName, parameterName)] = value;
    }
}
