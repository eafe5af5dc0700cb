// Engine stand-in: UnityEngine.UI's controls (Button, Toggle, Dropdown, InputField), ScrollRect and layout groups (no layout work).
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public bool interactable = true;

        /// <summary>Interactable itself and in every parent CanvasGroup.</summary>
        public virtual bool IsInteractable()
        {
            return interactable && CanvasGroup.All(transform, g => g.interactable);
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public UnityEvent onClick = new UnityEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // This stub ignores eventData; Unity's Button reacts only to clicks made with the left
            // button.
            if (IsActive() && IsInteractable())
            {
                onClick.Invoke();
            }
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [SerializeField]
        bool m_IsOn;

        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        /// <summary>Setting a new value fires onValueChanged.</summary>
        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn != value)
                {
                    m_IsOn = value;
                    onValueChanged.Invoke(value);
                }
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable())
            {
                isOn = !isOn;
            }
        }
    }

    public class Dropdown : Selectable
    {
        [SerializeField]
        int m_Value;

        public UnityEvent<int> onValueChanged = new UnityEvent<int>();

        /// <summary>Setting a new value fires onValueChanged.</summary>
        public int value
        {
            get => m_Value;
            set
            {
                // This stub stores any value; Unity's Dropdown clamps the value to the range of
                // its options.
                if (m_Value != value)
                {
                    m_Value = value;
                    onValueChanged.Invoke(value);
                }
            }
        }
    }

    public class InputField : Selectable
    {
        public enum ContentType
        {
            Standard,
            Autocorrected,
            IntegerNumber,
            DecimalNumber,
            Alphanumeric,
            Name,
            EmailAddress,
            Password,
            Pin,
            Custom
        }

        public string text = "";
        public int caretPosition;
        public ContentType contentType;
        public UnityEvent<string> onEndEdit = new UnityEvent<string>();

        /// <summary>Gives the field the keyboard focus (there is no typed text to receive here).</summary>
        public void ActivateInputField()
        {
        }
    }

    public class ScrollRect : UIBehaviour
    {
    }

    public abstract class LayoutGroup : UIBehaviour
    {
    }

    public class HorizontalLayoutGroup : LayoutGroup
    {
    }

    public class VerticalLayoutGroup : LayoutGroup
    {
    }

    public class GridLayoutGroup : LayoutGroup
    {
    }
}
