using UnityEngine;

using BRADEVIO.Internal;

namespace BRADEVIO.UI
{
    /// <summary>
    /// Ui object.
    /// This MonBehaviour can be inherited, see UIConsole, or use as standalone.
    /// It connects with it's Animator and uses 2 main states: Show & Hide.
    /// Hiding completes on the 'OnHide' animation event.
    /// </summary>
    public class UIObject : MonoBehaviour
    {
        [SerializeField]
        protected Animator uiAnimator;

        [SerializeField]
        private bool register = false;
        [SerializeField]
        private bool hideOnAwake = false;

        public virtual void Awake()
        {
            // Replaces any Animator assigned in the inspector. If the GameObject has none this is
            // null, and every state change is then instant.
            uiAnimator = GetComponent<Animator>();

            if (register)
                UIManager.RegisterUIObject(this);

            // Registration runs first, so an object hidden on Awake can still be shown by name. An
            // instant hide deactivates it at once.
            if (hideOnAwake)
                Hide(true);
        }

        /// <summary>
        /// Set state of UIObject
        /// </summary>
        /// <param name="state"></param>
        /// <param name="instant"></param>
        public virtual void SetState(bool state, bool instant = false)
        {
            if (uiAnimator != null && !instant)
            {
                // Activate before triggering, because the Animator of an inactive object does not
                // play the Show transition.
                if(state)
                    gameObject.SetActive(true);    

                uiAnimator.SetTrigger(state ? "Show" : "Hide");

                //Set event handler
                if (!state)
                {
                    // Remove before adding so repeated hides keep a single handler. The GameObject
                    // stays active until the animation raises OnHide, and an
                    // AnimationEventListener must sit on the Animator's object.
                    uiAnimator.GetComponent<AnimationEventListener>().OnAnimationEvent -= OnHide;
                    uiAnimator.GetComponent<AnimationEventListener>().OnAnimationEvent += OnHide;            
                }
            }
            else
            {
                gameObject.SetActive(state);
            }
        }

        /// <summary>
        /// Hide event handler
        /// </summary>
        /// <param name="evt"></param>
        public virtual void OnHide(string evt)
        {
            //only OnHide event
            if (evt != "OnHide")
                return;

            gameObject.SetActive(false);
        }

        /// <summary>
        /// Util method to set state to "Show"
        /// </summary>
        /// <param name="instant"></param>
        public virtual void Show(bool instant = false)
        {
            SetState(true, instant);
        }

        /// <summary>
        /// Util method to set state to "Hide"
        /// </summary>
        /// <param name="instant"></param>
        public virtual void Hide(bool instant = false)
        {
            SetState(false, instant);
        }

        /// <summary>
        /// UITriggers
        /// </summary>
        public void Toggle()
        {
            // While a hide animation plays the object is still active, so Toggle hides again
            // rather than showing.
            SetState(!gameObject.activeSelf);
        }
    }
}
