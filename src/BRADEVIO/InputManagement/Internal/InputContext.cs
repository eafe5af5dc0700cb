using System;
using BRADEVIO.Internal;
using System.Collections.Generic;

using UnityEngine;

namespace BRADEVIO.InputManagement.Internal
{
    /// <summary>
    /// InputContext class.
    /// Stores a Context an all the trackers inside it.
    /// </summary>
    [System.Serializable]
    public class InputContext
    {
        /// <summary>
        /// Context name
        /// </summary>
        public string name;

        [SerializeField]
        private bool enabled = false;

        /// <summary>
        /// Not serialized and created only on the first RegisterSpecialTracker call, so every use
        /// checks it for null.
        /// </summary>
        private List<InputTracker> specialTrackers = null;

        [SerializeField]
        private List<KeyTracker> keyTrackers = new List<KeyTracker>();
        [SerializeField]
        private List<AxisTracker> axisTrackers = new List<AxisTracker>();

        /// <summary>
        /// A context has at most one pointer. It is not serialized and stays null until
        /// RegisterPointerTracker succeeds.
        /// </summary>
        private PointerTracker pointer;

        /// <summary>
        /// Enabled property
        /// </summary>
        public bool Enabled
        {
            get
            {
                return enabled;
            }
            set
            {
                // Enabling only sets the flag; the resets below run only when disabling.
                enabled = value;
                //Clear trackers, avoid jumping on new context
                if (!enabled)
                {
                    if(pointer != null)
                        pointer.Reset();

                    foreach (KeyTracker key in keyTrackers)
                    {
                        key.Reset();
                    }

                    foreach (AxisTracker axis in axisTrackers)
                    {
                        axis.Reset();
                    }

                    if (specialTrackers != null)
                    {
                        foreach (InputTracker tracker in specialTrackers)
                        {
                            tracker.Reset();
                        }
                    }
                }
            }
        }

        public PointerTracker RegisterPointerTracker()
        {
            // Repeated calls return the same tracker. If the pointer type matches no case, pointer
            // stays null, null is returned, and the next call tries again.
            if (pointer != null)
                return pointer;

            switch (InputManager.PointerType)
            {
                case PointerType.Mouse:
                case PointerType.SimulatedMouse:
                    pointer = new MouseTracker();
                    break;

                case PointerType.Touch:
                    pointer = new TouchPointerTracker();
                    break;

                default:
                    break;
            }

            return pointer;
        }

        public PointerTracker GetPointer()
        {
            return pointer;
        }

        /// <summary>
        /// Register a key tracker
        /// </summary>
        /// <param name="trackerName">Tracker name</param>
        /// <param name="key">Trackers key</param>
        /// <returns>Returns the reference to the tracker</returns>
        public KeyTracker RegisterKey(string trackerName, KeyCode key)
        {
            // Names are not checked for uniqueness, so with a duplicate name GetKey still returns
            // the earlier tracker.
            KeyTracker tracker = new KeyTracker(trackerName, key);

            keyTrackers.Add(tracker);

            return tracker;
        }

        /// <summary>
        /// Get a KeyTracker
        /// </summary>
        /// <param name="trackerName">Trackers name</param>
        /// <returns></returns>
        public KeyTracker GetKey(string trackerName)
        {
            // First tracker with a matching name, or null when none matches.
            return keyTrackers.Find(match: (k) => { return k.Name == trackerName; });
        }

        /// <summary>
        /// Get an AxisTracker
        /// </summary>
        /// <param name="trackerName"></param>
        /// <returns></returns>
        public AxisTracker GetAxis(string trackerName)
        {
            return axisTrackers.Find(match:(t)=> { return t.Name == trackerName; });
        }

        /// <summary>
        /// Register an axis tracker
        /// </summary>
        /// <param name="axisName">Name of the tracker</param>
        /// <param name="sensitivity">Sensitivity</param>
        /// <param name="gravity">Gravity</param>
        /// <param name="positive">Positive key</param>
        /// <param name="negative">Negative key</param>
        /// <returns>Returns the reference to the tracker</returns>
        public AxisTracker RegisterAxis(string axisName, float sensitivity, float gravity, KeyCode positive, KeyCode negative)
        {
            AxisTracker tracker = new AxisTracker(axisName, sensitivity, gravity, positive, negative);

            axisTrackers.Add(tracker);

            return tracker;
        }

        /// <summary>
        /// Register an wheel tracker
        /// </summary>
        /// <param name="axisName">Name of the tracker</param>
        /// <param name="sensitivity">Sensitivity</param>
        /// <param name="gravity">Gravity</param>
        /// <returns>Returns the reference to the tracker</returns>
        public AxisTracker RegisterWheel(string axisName, float sensitivity, float gravity)
        {
            AxisTracker tracker = new AxisTracker(axisName, sensitivity, gravity);

            axisTrackers.Add(tracker);

            return tracker;
        }

        /// <summary>
        /// Get a special tracker
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="trackerName"></param>
        /// <returns></returns>
        public T GetSpecialTracker<T>(string trackerName) where T : InputTracker
        {
            // Null when no special tracker was ever registered, the name is not found, or the
            // found tracker is not a T.
            return specialTrackers?.Find(match: (t) => { return t.Name == trackerName; }) as T;
        }

        /// <summary>
        /// Register a special tracker
        /// </summary>
        /// <typeparam name="T">Type of the tracker, has to inherit from <see cref="InputTracker"/></typeparam>
        /// <param name="trackerName">Tracker name</param>
        /// <returns></returns>
        public T RegisterSpecialTracker<T>(string trackerName) where T : InputTracker
        {
            if (specialTrackers == null)
                specialTrackers = new List<InputTracker>();

            // T needs a public constructor taking a single string; without one GetConstructor
            // returns null and the Invoke call throws.
            T tracker = typeof(T).GetConstructor(new Type[] { typeof(string) }).Invoke(new object[] { trackerName }) as T;

            specialTrackers.Add(tracker);

            return tracker;
        }

        /// <summary>
        /// Class constructor
        /// </summary>
        /// <param name="name">Context name</param>
        /// <param name="enabled">Is enabled</param>
        public InputContext(string name, bool enabled)
        {
            this.name = name;
            this.enabled = enabled;        
        }

        /// <summary>
        /// Update trackers
        /// </summary>
        public void Update()
        {
            // While pointers are disabled the pointer is reset every frame instead of updated, so
            // it resumes with no drag and no held button.
            if(pointer != null)
            {
                if(InputManager.PointerEnabled)
                    pointer.Update();
                else
                    pointer.Reset();
            }

            //Update axis and keys
            foreach (KeyTracker key in keyTrackers)
            {
                key.Update();
            }

            foreach (AxisTracker axis in axisTrackers)
            {
                axis.Update();
            }

            //Update special trackers
            if (specialTrackers != null)
            {
                foreach (InputTracker tracker in specialTrackers)
                {
                    tracker.Update();
                }
            }
        }

    }
}
