/*
 * Abstract base for named trackers; subclasses implement Update and Reset for their own state.
 */
using UnityEngine;

namespace BRADEVIO.InputManagement
{
	[System.Serializable]
	public abstract class InputTracker
	{
		[SerializeField] private string name;
		public abstract void Reset();
		public abstract void Update();
		public string Name => name;

		public InputTracker(string name)
		{
			this.name = name;
		}
	}
}
