// Stand-in for the TouchScript touch library: the fingers now on the screen, fed by the host, with
// their positions already on the table's plane.
using System.Collections.Generic;
using UnityEngine;

namespace TouchScript
{
    public class TouchPoint
    {
        public int Id;
        public Vector2 Position;
    }

    public class TouchManager
    {
        public static TouchManager Instance = new TouchManager();
        public List<TouchPoint> ActiveTouches = new List<TouchPoint>();
    }
}
