using UnityEngine;
using UnityEngine.EventSystems;

namespace BRADEVIO.InputManagement
{

    /// <summary>
    /// Touch pointer tracking class
    /// </summary>
    public class TouchPointerTracker : PointerTracker
    {
        /// <summary>
        /// Touch button key tracker
        /// </summary>
        public class TouchTracker : KeyTracker
        {
            private int index;
            private bool isDown;
            private Vector3 lastTouchPos = Vector3.zero;

            /// <summary>
            /// Touch tracker constructor with index
            /// </summary>
            /// <param name="index"></param>
            public TouchTracker(int index) : base("Touch" + index, KeyCode.None)
            {
                this.index = index;
            }

            /// <summary>
            /// Return touch position
            /// </summary>
            /// <returns></returns>
            public Vector3 GetPosition()
            {
                if (Input.touchCount > index) lastTouchPos = Input.GetTouch(index).position;
                return lastTouchPos;
            }

            //Override up/down methods
            protected override bool GetDown()
            {
                if (!isDown && EventSystem.current != null && !EventSystem.current.IsPointerOverGameObject(index) && Input.touchCount > index)
                {
                    Debug.Log("IsDown");
                    isDown = true;
                    return true;
                }
                return false;
            }

            protected override bool GetUp()
            {
                if (isDown && Input.touchCount <= index)
                {
                    Debug.Log("IsUp");
                    isDown = false;
                    return true;
                }
                return false;
            }

        }

        /// <summary>
        /// Constructor
        /// </summary>
        public TouchPointerTracker()
        {
            //Fill buttons with touch button
            buttons = new KeyTracker[1]
            {
                new TouchTracker(index:0),
            };
        }

        /// <summary>
        /// Returns pointer position
        /// </summary>
        /// <returns></returns>
        public override Vector3 GetPosition()
        {
            return ((TouchTracker)(buttons[0])).GetPosition();
        }
    }

}
