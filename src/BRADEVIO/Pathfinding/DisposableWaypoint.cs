namespace BRADEVIO.Pathfinding
{
	/// <summary>
	///     Transient waypoint that unlinks itself from its neighbours when destroyed.
	/// </summary>
	public class DisposableWaypoint : Waypoint
	{
		private void OnDestroy()
		{
			foreach( Waypoint wp in Neighbors )
			{
				if( wp != null )
				{
					wp.Neighbors.Remove( this );
				}
			}
		}
	}
}
