/*
 * Runs a branching dialog tree: subclasses build the nodes in Content, and Initialize then applies
 * saved visibility flags. Options lists the visible children of the current node. SelectOption
 * maps a choice among those visible entries to a child and exposes that child's Action.
 * MakeVisible updates the saved data at once but queues the change to the tree until the next
 * SelectOption or Reset.
 */
using System.Collections;
using System.Collections.Generic;


public abstract class Conversation
{
	public List<string> Options
	{
		get
		{
			List<string> choices = new List<string>();
			foreach (DialogNode node in currentNode.Children)
			{
				if (node.Visible)
				{
					choices.Add(node.Option);
				}
			}

			return choices;
		}
	}


	public IEnumerable Action
	{
		get;
		private set;
	}


	protected DialogNode root;
	protected const string ROOT_ID = "root";
	/// <summary>
	/// Visibility changes queued by MakeVisible, which UpdateNodesVisibility applies and then
	/// empties.
	/// </summary>
	private Dictionary<string, bool> updateVisibility = new Dictionary<string, bool>();
	private ConversationData data;
	private DialogNode currentNode;


	public void Initialize(ConversationData data)
	{
		root = new DialogNode(string.Empty, ROOT_ID, true);

		Content();

		// Its necessary to reinitialize since abstract method Content could change it.
		currentNode = root;
		Action = root.Action;

		this.data = data;
		foreach (StringPair entry in data.nodeVisibility)
		{
			// Each saved key must name a node marked during Content, or the dictionary lookup
			// throws.
			root[entry.Key].Visible = bool.Parse(entry.Value);
		}
	}


	public void SelectOption(int index)
	{
		// We need to remap the index choosen by the user since we allow visibility of nodes
		int adjustedIndex = index;
		List<DialogNode> nodes = currentNode.Children;

		// The chosen index counts only visible children; for example, with visibility [true,
		// false, true] and index 1, the loop ends at i = 2.
		for (int i = 0; i < nodes.Count; i++)
		{
			if (nodes[i].Visible)
			{
				adjustedIndex--;
			}

			if (adjustedIndex == -1)
			{
				adjustedIndex = i;
				break;
			}
		}

		currentNode = currentNode.Children[adjustedIndex];
		Action = currentNode.Action;

		UpdateNodesVisibility();
	}


	protected abstract void Content();


	protected void MakeVisible(string id, bool value)
	{
		bool isKeyInList = false;
		// Updates an existing saved entry in place or else appends one, so no duplicate entry is
		// added for the id.
		foreach (StringPair entry in data.nodeVisibility)
		{
			if (entry.Key == id)
			{
				entry.Value = value.ToString();
				isKeyInList = true;
				break;
			}
		}

		if (!isKeyInList)
		{
			data.nodeVisibility.Add(new StringPair(id, value.ToString()));
		}

		updateVisibility[id] = value;
	}


	public void Reset()
	{
		currentNode = root;
		Action = root.Action;

		UpdateNodesVisibility();
	}


	private void UpdateNodesVisibility()
	{
		foreach (KeyValuePair<string, bool> iterator in updateVisibility)
		{
			root[iterator.Key].Visible = iterator.Value;
		}

		updateVisibility.Clear();
	}


	protected class DialogNode
	{
		public const string ROOT_ID = "root";
		private DialogNode root;
		/// <summary>
		/// Filled only on the root, and every node reaches it through its root field, so ids are
		/// shared across the whole tree and a repeated id replaces the earlier node.
		/// </summary>
		private Dictionary<string, DialogNode> markedNodes;
		private List<DialogNode> children = new List<DialogNode>();

		public List<DialogNode> Children
		{
			// Returns a copy, so callers cannot alter the tree through it.
			get { return new List<DialogNode>(children); }
		}

		public string Id
		{
			get;
			private set;
		}

		public string Option
		{
			get;
			private set;
		}

		public bool Visible
		{
			get;
			set;
		}

		public IEnumerable Action
		{
			get;
			set;
		}

		public DialogNode this[int key]
		{
			get { return children[key]; }
		}

		public DialogNode this[string id]
		{
			get { return root.markedNodes[id]; }
		}

		private DialogNode(DialogNode root, string option, string id, bool visible)
		{
			Option = option;
			Id = id;
			Visible = visible;
			this.root = root;
		}

		public DialogNode(string option, string id, bool visible)
		{
			Option = option;
			Id = id;
			Visible = visible;
			this.root = this;
			markedNodes = new Dictionary<string, DialogNode>();
			markedNodes[ROOT_ID] = root;
		}

		public void AddOption(string option, string id = "", bool visible = true)
		{
			DialogNode node = new DialogNode(root, option, id, visible);
			children.Add(node);

			if (id != string.Empty)
			{
				root.markedNodes[id] = node;
			}
		}

		public void ConnectWith(string id)
		{
			// Copies the target's children as they are now; options added to the target later are
			// not shared.
			children.AddRange(root.markedNodes[id].children);
		}
	}
}
