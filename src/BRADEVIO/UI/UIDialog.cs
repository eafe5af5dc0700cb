/*
 * A container dialog with a title, a content area and buttons added at run time. Showing or hiding
 * it can switch off global input and change world time. AddButton instantiates the prefab under
 * the buttons layout, wires the caller's action and, by default, a listener that hides the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

using BRADEVIO.TimeManagement;
using BRADEVIO.InputManagement;

namespace BRADEVIO.UI
{
    public class UIDialog : UIObjectContainer
    {
        [SerializeField]
        private Text dialogTitle;
        [SerializeField]
        private Transform buttonsLayout;
        [SerializeField]
        private Transform dialogContent;

        [SerializeField]
        private GameObject buttonPrefab;

        [SerializeField]
        private float worldTimeOnShow = 1.0f;

        [SerializeField]
        private bool blockOtherInput = true;

        /// <summary>
        /// DIalog content
        /// </summary>
        public Transform Content { get { return dialogContent; } }

        /// <summary>
        /// Dialogs state
        /// </summary>
        /// <param name="state"></param>
        /// <param name="instant"></param>
        public override void SetState(bool state, bool instant = false)
        {
            // This is a global flag, so showing the dialog disables all InputManager input and
            // hiding it enables input again.
            if (blockOtherInput) {
                InputManager.InputEnabled = !state;
            }

            // At the default of 1 world time is left alone. Otherwise, hiding resets world time
            // rather than restoring whatever value it had before.
            if(worldTimeOnShow != 1.0f)
            {
                if (state)
                {
                    TimeManager.Instance.SetWorldTime(time: worldTimeOnShow);
                }
                else
                {
                    TimeManager.Instance.ResetWorldTime();
                }
            }
            base.SetState(state, instant);
        }

        /// <summary>
        /// Dialog title
        /// </summary>
        public string Title { get { return dialogTitle.text; } set { dialogTitle.text = value; } }

        public void AddButton(string buttonLabel, System.Action onClick, string tooltip = null, bool closeDialog = true)
        {
            GameObject go = Instantiate(buttonPrefab);
            go.GetComponentInChildren<Text>().text = buttonLabel;
            Button btn = go.GetComponent<Button>();

            go.transform.SetParent(buttonsLayout);

            // Listeners run in the order they are added, so the caller's action runs before the
            // dialog hides.
            btn.onClick.AddListener(onClick.Invoke);

            if (closeDialog)
            {
                btn.onClick.AddListener(Hide);
            }
        }

        public void ClearButtons()
        {
            // Destroy takes effect at the end of the frame, so the old buttons remain children of
            // the layout until then.
            foreach (Transform child in buttonsLayout)
            {
                Destroy(child.gameObject);
            }
        }

        private void Hide()
        {
            base.Hide();
        }

    }

}
