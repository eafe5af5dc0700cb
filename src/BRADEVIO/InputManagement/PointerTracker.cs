/*
 * Abstract base for pointer input that turns a subclass's screen position and button trackers into
 * drag state and scene queries. Subclasses must fill buttons, because Reset and Update loop over
 * it and the drag logic reads buttons[0]. Update is meant to run every frame: it updates each
 * button first, then UpdateDragging reads the first button's event to start, continue or end a
 * drag. The query methods cast a ray from Camera.main through GetPosition into 3D physics, 2D
 * physics or a plane. All object queries except GetPointedObject return null when the EventSystem
 * reports the pointer over UI.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using BRADEVIO.TimeManagement;

namespace BRADEVIO.InputManagement {
    /// <summary>
    /// PointerTracker type
    /// </summary>
    public abstract class PointerTracker
    {
        /// <summary>
        /// Buttons of pointer
        /// </summary>
        protected KeyTracker[] buttons;

        /// <summary>
        /// Screen position captured when button 0 goes down or starts holding; it is the origin for
        /// the drag threshold test and is zeroed when a drag ends.
        /// </summary>
        private Vector3 startHoldPosition = Vector3.zero;
        /// <summary>
        /// Position from the previous drag frame. deltaDrag is previous minus current, so it points
        /// against the pointer's motion: last (100,50,0) and current (110,50,0) give (-10,0,0).
        /// </summary>
        private Vector3 lastDragPosition = Vector3.zero;
        private Vector3 deltaDrag = Vector3.zero;

        /// <summary>
        /// dragging becomes true only once the pointer moves far enough; mayDrag is true from press
        /// until release.
        /// </summary>
        private bool dragging = false;
        private bool mayDrag = false;

        /// <summary>
        /// Get pointer position
        /// </summary>
        /// <returns></returns>
        public abstract Vector3 GetPosition();

        /// <summary>
        /// Returns the array instance itself, so callers see the same KeyTracker objects that
        /// Update advances.
        /// </summary>
        public KeyTracker[] Buttons { get { return buttons; } }

        /// <summary>
        /// Delta drag
        /// </summary>
        public Vector3 DeltaDrag { get { return deltaDrag; } }

        /// <summary>
        /// Drag start position
        /// </summary>
        public Vector3 StartDragPosition { get { return startHoldPosition; } }

        /// <summary>
        /// Is dragging
        /// </summary>
        public bool Dragging { get { return dragging; } }

        //Retrieve objects being pointed in 3D space
        public List<GameObject> GetPointedObjects3D(float distance = Mathf.Infinity, int layerMask = Physics.DefaultRaycastLayers)
        {
            //Check if pointer is not over UI first
            if (EventSystem.current.IsPointerOverGameObject())
                return null;

            // Callers get an empty list when nothing is hit, but null when the pointer is over UI.
            List<GameObject> firedObjs = new List<GameObject>();

            // The list follows the order RaycastAll returns, which is not sorted by distance.
            RaycastHit[] hits = Physics.RaycastAll(Camera.main.ScreenPointToRay(GetPosition()), distance, layerMask);

            foreach (RaycastHit hit in hits)
            {
                firedObjs.Add(hit.collider.gameObject);
            }

            return firedObjs;
        }

        /// <summary>
        /// Get pointed object in 3D space
        /// </summary>
        /// <param name="distance"></param>
        /// <param name="layerMask"></param>
        /// <returns></returns>
        public GameObject GetPointedObject3D(float distance = Mathf.Infinity, int layerMask = Physics.DefaultRaycastLayers)
        {
            //Check if pointer is not over UI first
            if (EventSystem.current.IsPointerOverGameObject())
                return null;

            RaycastHit hit;

            // Physics.Raycast reports only the nearest collider along the ray.
            if (Physics.Raycast(Camera.main.ScreenPointToRay(GetPosition()), out hit, distance, layerMask))
            {
                return hit.collider.gameObject;
            }

            return null;
        }

        //Retrieve objects being pointed in 2D space
        public List<GameObject> GetPointedObjects2D(float distance = Mathf.Infinity, int layerMask = Physics.DefaultRaycastLayers)
        {
            //Check if pointer is not over UI first
            if (EventSystem.current.IsPointerOverGameObject())
                return null;
            List<GameObject> firedObjs = new List<GameObject>();

            RaycastHit2D[] hits = Physics2D.GetRayIntersectionAll(Camera.main.ScreenPointToRay(GetPosition()), distance, layerMask);

            foreach (RaycastHit2D hit in hits)
            {
                firedObjs.Add(hit.collider.gameObject);
            }

            return firedObjs;
        }

        /// <summary>
        /// Get pointed object 2D
        /// </summary>
        /// <param name="distance"></param>
        /// <returns></returns>
        public GameObject GetPointedObject2D(float distance = Mathf.Infinity, int layerMask = Physics.DefaultRaycastLayers)
        {
            //Check if pointer is not over UI first
            if (EventSystem.current.IsPointerOverGameObject())
                return null;

            // RaycastHit2D is a struct, so a miss is detected by a null collider rather than a
            // null result.
            RaycastHit2D hit = Physics2D.GetRayIntersection(Camera.main.ScreenPointToRay(GetPosition()), distance, layerMask);

            if (hit.collider != null)
            {
                return hit.collider.gameObject;
            }

            return null;
        }

        //Retrieve objects being pointed in 3D and 2D space
        public List<GameObject> GetPointedObjects(float distance = Mathf.Infinity, int layerMask3D = Physics.DefaultRaycastLayers, int layerMask2D = Physics.DefaultRaycastLayers)
        {
            //Check if pointer is not over UI first
            if (EventSystem.current.IsPointerOverGameObject())
                return null;

            List<GameObject> firedObjs = new List<GameObject>();

            // 3D hits are added first and 2D hits are appended after them; an object hit by both
            // casts would appear twice.
            RaycastHit[] hits = Physics.RaycastAll(Camera.main.ScreenPointToRay(GetPosition()), distance, layerMask3D);

            foreach (RaycastHit hit in hits)
            {
                firedObjs.Add(hit.collider.gameObject);
            }

            RaycastHit2D[] hits2D = Physics2D.GetRayIntersectionAll(Camera.main.ScreenPointToRay(GetPosition()), distance, layerMask2D);

            foreach (RaycastHit2D hit in hits2D)
            {
                firedObjs.Add(hit.collider.gameObject);
            }

            return firedObjs;
        }
        /// <summary>
        /// Get pointed object in 3D and 2D space, give precedence to 3D objects
        /// </summary>
        /// <param name="distance"></param>
        /// <param name="layerMask3D"></param>
        /// <param name="layerMask2D"></param>
        /// <returns></returns>
        public GameObject GetPointedObject(float distance = Mathf.Infinity, int layerMask3D = Physics.DefaultRaycastLayers,
                                           int layerMask2D = Physics.DefaultRaycastLayers)
        {
            // There is no UI check here, so an object behind a UI element is still returned.
            RaycastHit hit;

            // A 3D hit returns at once and the 2D cast is skipped, even if a 2D collider lies
            // nearer to the camera.
            if (Physics.Raycast(Camera.main.ScreenPointToRay(GetPosition()), out hit, distance, layerMask3D))
            {
                return hit.collider.gameObject;
            }

            RaycastHit2D hit2D = Physics2D.GetRayIntersection(Camera.main.ScreenPointToRay(GetPosition()), distance, layerMask2D);

            if (hit2D.collider != null)
            {
                return hit2D.collider.gameObject;
            }

            return null;
        }

        /// <summary>
        /// Will cast to an arbitrary plane
        /// </summary>
        /// <param name="normal"></param>
        /// <param name="center"></param>
        /// <param name="point"></param>
        /// <returns></returns>
        public bool CastToPlane(Vector3 normal, Vector3 center, out Vector3 point)
        {
            // The plane is built to pass through center with the given normal.
            Plane arbitraryPlane = new Plane(normal, center);
            Ray ray = Camera.main.ScreenPointToRay(GetPosition());

            float dist;

            // Plane.Raycast fails when the ray is parallel to the plane or the plane lies behind
            // the camera; point is then set to zero and false is returned.
            if (arbitraryPlane.Raycast(ray, out dist))
            {
                point = ray.GetPoint(dist);
                return true;
            }
            else
            {
                point = Vector3.zero;
                return false;
            }

        }

        /// <summary>
        /// Reset pointer
        /// </summary>
        public void Reset()
        {
            dragging = false;
            mayDrag = false;

            lastDragPosition = Vector3.zero;
            startHoldPosition = Vector3.zero;
            deltaDrag = Vector3.zero;

            // buttons must be set before Reset is called, or this loop throws.
            foreach (KeyTracker button in buttons)
            {
                button.Reset();
            }
        }

        private void UpdateDragging()
        {
            // With two or more touches, dragging is cancelled every frame, so pinch gestures never
            // count as drags; startHoldPosition is kept.
            if(Input.touches.Length > 1)
            {
                dragging = false;
                mayDrag = false;
                deltaDrag = Vector3.zero;
                return;
            }

            // The start point is only recorded while not dragging, so a repeated press event
            // during a drag does not move the origin.
            if (!dragging && (buttons[0].CurrentEvent == KeyEvent.HoldStart || buttons[0].CurrentEvent == KeyEvent.Down))
            {
                startHoldPosition = GetPosition();
                mayDrag = true;
            }

            // Either release event ends the drag and clears all drag vectors, so DeltaDrag reads
            // zero after release.
            if (buttons[0].CurrentEvent == KeyEvent.HoldEnd || buttons[0].CurrentEvent == KeyEvent.Pressed)
            {
                mayDrag = false;

                if (dragging)
                {
                    dragging = false;

                    //Reset control variables
                    lastDragPosition = Vector3.zero;
                    startHoldPosition = Vector3.zero;
                    deltaDrag = Vector3.zero;
                }
            }

            if (mayDrag)
            {
                Vector3 currentPosition = GetPosition();

                if (!dragging)
                {
                    // Compares MathTools.SqrDistance of the start and current positions with the
                    // squared threshold. A move from (100,100) to (103,104) gives 9+16=25 and
                    // starts a drag when MIN_DRAG_SQRDELTA is at most 25.
                    if (MathTools.SqrDistance(startHoldPosition, currentPosition) >= InputManager.MIN_DRAG_SQRDELTA)
                    {
                        dragging = true;
                        // On the first drag frame, the delta covers the whole move since the
                        // press, not just one frame.
                        deltaDrag = startHoldPosition - currentPosition;
                        lastDragPosition = currentPosition;
                    }
                }
                else
                {
                    // After the first frame, the delta is per frame, measured from the last
                    // position.
                    deltaDrag = lastDragPosition - currentPosition;
                    lastDragPosition = currentPosition;
                }

            }
        }

        /// <summary>
        /// Update pointer
        /// </summary>
        public void Update()
        {
            //update buttons
            foreach (KeyTracker button in buttons)
            {
                button.Update();
            }

            // Runs after the buttons update, so it sees this frame's button events.
            UpdateDragging();
        }

    }

}
