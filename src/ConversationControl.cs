using System;
using System.Collections;
using System.Collections.Generic;

public class ConversationControl : BRADEVIO.MonoSingleton<ConversationControl>
{
    public static event Action OnConversationStarted;
    public static event Action OnConversationEnded;
    public static event Action OnActionEnded;

    Dictionary<String, Conversation> activeConversations = new Dictionary<string, Conversation>();

    Conversation currentConversation;

    public List<string> Options
    {
        get { return currentConversation.Options; }
    }

    public void Initialize<T>() where T : Conversation, new()
    {
        if (currentConversation != null)
            return;

        if (OnConversationStarted != null)
            OnConversationStarted();

        activeConversations.TryGetValue(typeof(T).ToString(), out currentConversation);

        if (currentConversation == null)
        {
            Conversation conv = new T();
            conv.Initialize(DataControl.DB.GetConversationData<T>());

            activeConversations[typeof(T).ToString()] = conv;
            currentConversation = conv;
        }

        StartCoroutine(RunAction());
    }

    public void SelectOption(int index)
    {
        currentConversation.SelectOption(index);
        StartCoroutine(RunAction());
    }

    IEnumerator RunAction()
    {
        InputControl.Interactive = false;

        yield return StartCoroutine(currentConversation.Action.GetEnumerator());

        InputControl.Interactive = true;

        if (OnActionEnded != null)
            OnActionEnded();

        if (Options.Count == 0)
        {

            currentConversation.Reset();
            currentConversation = null;

            if (OnConversationEnded != null)
                OnConversationEnded();
        }
    }

    private void OnDestroy()
    {
        if (OnConversationStarted != null)
            foreach (Action convStartedCallBack in OnConversationStarted.GetInvocationList())
                OnConversationStarted -= convStartedCallBack;

        if (OnConversationEnded != null)
            foreach (Action convEndedCallBack in OnConversationEnded.GetInvocationList())
                OnConversationEnded -= convEndedCallBack;

        if (OnActionEnded != null)
            foreach (Action actionCompletedCallback in OnActionEnded.GetInvocationList())
                OnActionEnded -= actionCompletedCallback;
    }
}
