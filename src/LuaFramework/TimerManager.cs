/*
 * Runs one-shot delayed callbacks from Unity's per-frame Update. Add stores a callback with a due
 * time of Time.time plus delay. Each frame, every timer whose due time has passed is removed and
 * then invoked with its stored argument. StopAllTimer drops all pending timers and stops checking
 * until Add or StartAllTimer sets the run flag again.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using UnityEngine;
using LuaInterface;

namespace LuaFramework
{
    public class TimerManager : Base
    {
        public delegate void TaskFunc(System.Object p);

        class CombatTimerData
        {
            public System.Object p { get; set; }
            public TaskFunc f { get; set; }
            public float delay { get; set; }

            /// <summary>
            /// Absolute due time in Time.time seconds; e.g. Add(2) at Time.time 10 gives 12, and
            /// the timer fires on the first frame after 12.
            /// </summary>
            public float rt { get; set; }
        }

        List<CombatTimerData> timers = new List<CombatTimerData>();

        void Update()
        {
            if (!runTime)
                return;

            if (timers.Count > 0)
            {
                // Due timers are copied out and removed before any callback runs, so a callback
                // that calls Add or StopAllTimer does not change the list being enumerated.
                List<CombatTimerData> waitCallback = new List<CombatTimerData>();
                float tm = Time.time;
                foreach (CombatTimerData ctd in timers)
                {
                    if (tm > ctd.rt)
                    {
                        waitCallback.Add(ctd);
                    }
                }
                timers.RemoveAll(delegate(CombatTimerData t)
                {
                    if (tm > t.rt)
                    {
                        return true;
                    }
                    return false;

                });

                foreach (CombatTimerData t in waitCallback)
                {
                    t.f(t.p);
                }
            }
        }

        private bool runTime;
        public int Add(float delay, TaskFunc tf, System.Object p = null)
        {
            runTime = true;

            CombatTimerData data = new CombatTimerData();
            data.delay = delay;
            data.p = p;
            data.f = tf;
            data.rt = Time.time + delay;
            timers.Add(data);

            return 0;
        }

        public void StartAllTimer()
        {
            runTime = true;
        }

        public void StopAllTimer()
        {
            timers.Clear();
            runTime = false;
        }
    }
}
