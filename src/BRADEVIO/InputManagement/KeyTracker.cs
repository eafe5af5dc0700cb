/*
 * Turns one key into a per-frame event and a set of C# events, using a four-state machine driven
 * by Update. A press moves None to WaitingUp and starts a hold timer that has StartHolding as its
 * callback. Releasing in WaitingUp gives Pressed. StartHolding moves to StartedHolding, then
 * Holding, where held time builds up until release gives HoldEnd. GetUp and GetDown are virtual so
 * subclasses can read another input source.
 */
using System;
using UnityEngine;

namespace BRADEVIO.InputManagement
{
	/// <summary>
	/// Tracker that detects key press and holding inputs
	/// </summary>
	[System.Serializable]
	public class KeyTracker : InputTracker
	{
		/// <summary>
		/// StartedHolding lasts until the next Update, which turns it into Holding.
		/// </summary>
		public enum InputState
		{
			None,
			StartedHolding,
			Holding,
			WaitingUp
		}
		
		[HideInInspector]
		protected KeyEvent currentEvent;
		[SerializeField]
		protected KeyCode keyCode;
		protected InputState currentState;
		protected Timer holdStartTimer;
		/// <summary>
		/// Seconds spent holding, counted from the Update after the hold starts; the delay before
		/// it is not included.
		/// </summary>
		protected float holdedTime = 0;

		public event Action OnPressed;
		public event Action OnDown;
		public event Action OnHoldStart;
		public event Action OnHoldEnd;

		public KeyEvent CurrentEvent { get => currentEvent; set => currentEvent = value; }
		public KeyCode KeyCode => keyCode;

		public float HoldedTime => holdedTime;

		protected virtual bool GetUp()
        {
            return Input.GetKeyUp(keyCode);
        }

        protected virtual bool GetDown()
        {
            return Input.GetKeyDown(keyCode);
        }

        public KeyTracker(string name, KeyCode keyCode) : base(name)
        {
            this.keyCode = keyCode;
            holdStartTimer = new Timer(InputManager.HOLD_DELAY, StartHolding);
        }

        /// <summary>
        /// Maps holdedTime linearly from 0..maxHoldedTime onto rangeStart..rangeEnd without
        /// clamping. With 0, 10 and 2, one second gives 5 and three seconds give 15.
        /// </summary>
        public float GetHoldedTimeMapped(float rangeStart, float rangeEnd, float maxHoldedTime = 2f)
        {
            // y = start + x * ((end - start) / maxHoldedTime)
            return rangeStart + holdedTime * ((rangeEnd - rangeStart) / maxHoldedTime);
        }

        public override void Update()
        {
	        switch (currentState)
	        {
		        case InputState.None:
			        UpdateNone();
			        break;
		        case InputState.WaitingUp:
			        UpdateWaitingUp();
			        break;
		        // CurrentEvent shows HoldStart from the StartHolding call until this Update
		        // replaces it with Hold.
		        case InputState.StartedHolding:
			        currentState = InputState.Holding;
			        currentEvent = KeyEvent.Hold;
			        UpdateHolding();
			        break;
		        case InputState.Holding:
			        UpdateHolding();
			        break;
	        }
        }

        protected void UpdateNone()
        {
            // A short press fires OnDown then OnPressed. A long one fires OnDown, OnHoldStart and
            // OnHoldEnd, but never OnPressed.
            if (GetDown())
            {
                currentState = InputState.WaitingUp;
                currentEvent = KeyEvent.Down;
                if (holdStartTimer == null)
                    holdStartTimer = new Timer(InputManager.HOLD_DELAY, StartHolding);
                holdStartTimer.Start();
                OnDown?.Invoke();
                return;
            }
            // Each idle frame clears the event and rearms the timer and hold time, so nothing
            // carries over from the last press.
            currentEvent = KeyEvent.None;
            if (holdStartTimer == null)
                holdStartTimer = new Timer(InputManager.HOLD_DELAY, StartHolding);
            holdStartTimer.Reset();
            holdedTime = 0;
        }

        protected void UpdateWaitingUp()
        {
            if (GetUp())
            {
                currentState = InputState.None;
                currentEvent = KeyEvent.Pressed;
                OnPressed?.Invoke();
                return;
            }
            // The event is cleared before Tick so that, if the tick invokes StartHolding, its
            // HoldStart is not overwritten this frame.
            currentEvent = KeyEvent.None;
            if (holdStartTimer == null)
                holdStartTimer = new Timer(InputManager.HOLD_DELAY, StartHolding);
            holdStartTimer.Tick();
        }

        protected void UpdateHolding()
        {
            // holdedTime keeps its value after HoldEnd until the next idle Update zeroes it, so
            // OnHoldEnd handlers can still read it.
            if (GetUp())
            {
                currentState = InputState.None;
                currentEvent = KeyEvent.HoldEnd;
                OnHoldEnd?.Invoke();
                return;
            }

            if (currentEvent == KeyEvent.HoldStart)
            {
                currentEvent = KeyEvent.Hold;
            }

            holdedTime += Time.deltaTime;
        }

        protected void StartHolding()
        {
            currentState = InputState.StartedHolding;
            currentEvent = KeyEvent.HoldStart;
            OnHoldStart?.Invoke();
        }

        /// <summary>
        /// Returns to idle at once without raising any event.
        /// </summary>
        public override void Reset()
        {
            currentState = InputState.None;
            currentEvent = KeyEvent.None;
            holdStartTimer.Reset();
            holdedTime = 0;
        }
    }
}
