/*
 * Central input hub whose static members forward to a single instance. Input is grouped into named
 * contexts. Each Register or Get call finds a context by name and delegates to it. Update forwards
 * to every enabled context once per frame while input is enabled. DoAwake makes sure a context
 * named Default exists, which the overloads without a context name rely on, and picks the pointer
 * kind once.
 */
using System;
using System.Collections.Generic;
using BRADEVIO.InputManagement.Internal;
using UnityEngine;

namespace BRADEVIO.InputManagement
{
	public class InputManager : MonoSingleton<InputManager>
	{
		#region MEMBERS

        /// <summary>
        /// Master switch: while false, Update skips every context and OnAny.
        /// </summary>
        private bool inputEnabled = true;
		[SerializeField] private bool simulateMouseWithTouches = false;
		[SerializeField] private bool forceTouch = false;
		
		/// <summary>
		/// Serialized so contexts can be set up in the inspector; lookups use the first context
		/// whose name matches.
		/// </summary>
		[SerializeField]
		List<InputContext> inputContexts = new List<InputContext>();
		
		/// <summary>
		/// Delay given to each KeyTracker's hold timer before a held key becomes a hold.
		/// </summary>
		public const float HOLD_DELAY = .5f;
		public const float MIN_DRAG_SQRDELTA = 5f;

		private bool pointerEnabled = true;

		PointerType pointerType;

		/// <summary>
		/// Makes each generated name unique, giving SpecialContext0, then SpecialContext1, and so
		/// on.
		/// </summary>
		private int specialContextNextNumber = 0;

		#endregion

		#region PROPERTIES

		public static bool InputEnabled { get => Instance.inputEnabled; set => Instance.inputEnabled = value; }

		public static PointerType PointerType => Instance.pointerType;

		/// <summary>
		/// Shared flag that PinchTracker also writes, clearing it while exactly two touches are
		/// down.
		/// </summary>
		public static bool PointerEnabled { get => Instance.pointerEnabled; set => Instance.pointerEnabled = value; }

		#endregion

		#region PUBLIC METHODS

		/// <summary>
		/// Raised on every enabled frame where Input.anyKey is true, which means each frame a key
		/// or mouse button stays held, not only the first.
		/// </summary>
		public static event Action OnAny;

		/// <summary>
		/// Returns without change when the name already exists, so an existing context keeps its
		/// enabled state.
		/// </summary>
		public static void DefineContext(string contextName, bool enabled = true)
		{
			if (Instance.inputContexts.Exists(c => c.name == contextName))
				return;
			
			InputContext context = new InputContext(contextName, enabled);
			Instance.inputContexts.Add(context);
		}

		/// <summary>
		/// Unlike DefineContext, this defaults to disabled; the caller keeps the returned name to
		/// enable the context and register trackers into it.
		/// </summary>
		public static string DefineSpecialContext(bool enabled = false)
		{
			string contextName = "SpecialContext" + Instance.specialContextNextNumber;
			Instance.specialContextNextNumber++;
			
			InputContext context = new InputContext(contextName, enabled);
			Instance.inputContexts.Add(context);

			return contextName;
		}

		/// <summary>
		/// Every lookup by name requires the context to be defined first. Find returns null for an
		/// unknown name, and the chained member access then throws NullReferenceException.
		/// </summary>
		public static void EnableContext(string contextName) {
			Instance.inputContexts.Find(ic => ic.name == contextName).Enabled = true; 
		}

		public static void DisableContext(string contextName) {
			Instance.inputContexts.Find(ic => ic.name == contextName).Enabled = false; 
		}

		public static PointerTracker RegisterPointer()
		{
			// Uses the Default context that DoAwake guarantees.
			return RegisterPointer("Default");
		}

		public static PointerTracker RegisterPointer(string context) {
			return Instance.inputContexts.Find(ic => ic.name == context).RegisterPointerTracker();
		}

		public static PointerTracker GetPointer(string context) {
			return Instance.inputContexts.Find(ic => ic.name == context).GetPointer();
        }

        public static KeyTracker RegisterKey(string trackerName, KeyCode key)
        {
            return RegisterKey("Default", trackerName, key);
		}

		public static KeyTracker RegisterKey(string contextName, string trackerName, KeyCode key) {
			return Instance.inputContexts.Find(ic => ic.name == contextName).RegisterKey(trackerName, key); 
		}

		public static KeyTracker GetKey(string name) {
			return GetKey("Default", name); 
		}

		public static KeyTracker GetKey(string contextName, string trackerName) {
			return Instance.inputContexts.Find(ic => ic.name == contextName).GetKey(trackerName); 
		}

		public static AxisTracker RegisterAxis(string contextName, string axisName, float sensitivity,
			float gravity, KeyCode positive, KeyCode negative)
		{
			return Instance.inputContexts.Find(ic => ic.name == contextName)
				.RegisterAxis(axisName, sensitivity, gravity, positive, negative);
		}

		public static AxisTracker RegisterMouseWheel(string contextName, string axisName, float sensitivity,
			float gravity)
		{
			return Instance.inputContexts.Find(ic => ic.name == contextName)
				.RegisterWheel(axisName, sensitivity, gravity);
		}

		public static AxisTracker GetAxis(string name)
		{
			return GetAxis("Default", name);
		}

		public static AxisTracker GetAxis(string contextName, string name)
		{
			return Instance.inputContexts.Find(ic => ic.name == contextName).GetAxis(name);
		}
		
		public static T RegisterSpecialTracker<T>(string contextName, string trackerName) where T : InputTracker
		{
			return Instance.inputContexts.Find(ic => ic.name == contextName).RegisterSpecialTracker<T>(trackerName);
		}		
		
		public static T GetSpecialTracker<T>(string contextName, string name) where T : InputTracker
		{
			return Instance.inputContexts.Find(ic => ic.name == contextName).GetSpecialTracker<T>(name);
		}

		#endregion
		
		#region INNER MECHANICS

		/// <summary>
		/// Ensures Default exists before any overload needs it, then picks pointerType in priority
		/// order: forceTouch, then a present mouse, then touch support.
		/// </summary>
		protected override void DoAwake()
        {
            if (Instance.inputContexts.Find(ic => ic.name == "Default") == null)
            {
                DefineContext("Default");
            }

            Input.simulateMouseWithTouches = simulateMouseWithTouches;

			if (forceTouch)
			{
				pointerType = PointerType.Touch;
				return;
			}
			
			if (Input.mousePresent)
			{
				pointerType = PointerType.Mouse;
				return;
			}
			
			// If none of the checks match, pointerType keeps its field default.
			if (Input.touchSupported)
			{
				// With simulation on, touches arrive as mouse input, and the pointer kind reflects
				// that.
				pointerType = (simulateMouseWithTouches ? PointerType.SimulatedMouse : PointerType.Touch);
				return;
			}
		}
		
		private void Update() 
        {
            if (!inputEnabled)
                return;
			
            // Contexts update in list order, so trackers in earlier contexts handle the frame
            // first.
            foreach (var ctx in inputContexts)
			{
                if (!ctx.Enabled) continue;
				ctx.Update();
			}

            if (Input.anyKey)
                OnAny?.Invoke();
		}

		#endregion
	}
}
