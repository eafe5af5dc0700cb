using System;
using System.Collections.Generic;
using UnityEngine;

namespace BRADEVIO.Pathfinding
{
	/// <summary>
	///     Class that represents a point where you can walk through.
	/// </summary>
	public class Waypoint : MonoBehaviour, IComparable<Waypoint>
	{
		[SerializeField] [HideInInspector] private float				cost = 1.0f;
		[SerializeField] [HideInInspector] private float				gScore; // used for pathfinding
		[SerializeField] [HideInInspector] private float				fScore; // used for pathfinding
		[SerializeField] [HideInInspector] private bool					isWalkable = true;
		[SerializeField] [HideInInspector] private Waypoint				pathParent;
		[SerializeField] [HideInInspector] private List< Waypoint >	neighbors; // adjacent waypoints

		[SerializeField] private bool drawGizmos;

		public float Cost
		{
			get { return cost; }
			set { cost = value; }
		}

		public float					GScore		{ get { return gScore; } set { gScore = value; } }
		public float					FScore		{ get { return fScore; } set { fScore = value; } }
		public Waypoint				PathParent	    { get { return pathParent; } set { pathParent = value; } }
		public bool						IsWalkable  { get { return isWalkable; } set { isWalkable = value; } }
		public List<Waypoint>	Neighbors
		{
			get { if( neighbors == null ) { neighbors = new List<Waypoint>(); } return neighbors; }
			set { neighbors = value; }
		}

		/// <summary>
		///     Draws a yellow sphere at the transform's position and a white line between that position and each one of
		///     the neighbors
		/// </summary>
		private void OnDrawGizmos()
		{
			if( !drawGizmos )
			{
				return;
			}
			Gizmos.color = Color.yellow;
			Gizmos.DrawSphere( transform.position, 0.025f );

			foreach( Waypoint wpt in Neighbors )
			{
				Gizmos.DrawLine( transform.position, wpt.transform.position );
			}
		}

		/// <summary>
		///     Restores the scores and the path parent to default
		/// </summary>
		public virtual void Reset()
		{
			gScore = 0;
			fScore = 0;
			pathParent = null;
		}

		public int CompareTo( Waypoint other )
		{
			return fScore.CompareTo( other.FScore );
		}
	}
}
