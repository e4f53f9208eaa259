/*
 * Each frame, tests every registered crashee against every crasher by comparing the x and y
 * overlap of their collider bounds. A crash happens when the overlap on the narrower axis exceeds
 * the crashee's endurance. The crashee is then removed from both lists. If it is the player, the
 * player is killed; otherwise it is deactivated, with its particle spawned if one is set.
 */
using UnityEngine;
using System.Collections;

public class UniversalKillManager : MonoBehaviour 
{
	ArrayList m_crashers = new ArrayList();
	ArrayList m_crashees = new ArrayList();

	public void Add(UniversalKillTag obj)
	{
		// One object can sit in both lists.
		if (obj.m_crasher) m_crashers.Add(obj);
		if (obj.m_crashee) m_crashees.Add(obj);
	}

	public void Update()
	{
		for (int j = 0; j < m_crashees.Count; ++j)
		{
			for (int i = 0; i < m_crashers.Count; ++i)
			{
				UniversalKillTag crashee = (UniversalKillTag) m_crashees[j];
				UniversalKillTag crasher = (UniversalKillTag) m_crashers[i];
		
				// An object in both lists is never tested against itself.
				if (!crasher.Equals(crashee))
				{
					if (ShouldCrashed(crashee, crasher))
					{
						Crash(crashee, crasher);
						// Crash removed the crashee from m_crashees, so index j now holds the next
						// entry; --j together with the loop's ++j retests that slot, and break
						// stops testing the removed crashee.
						--j;
						break;
					}
				}
			}
		}
	}

	bool ShouldCrashed(UniversalKillTag crashee, UniversalKillTag crasher)
	{
		//box can't crash into each other
		if(crashee.tag == "Box" 
			&& crasher.tag == "Box")
		{
			return false;
		}
		
		
		Bounds crasheeBounds = crashee.collider.bounds;
		Bounds crasherBounds = crasher.collider.bounds;

		if (crasheeBounds.Intersects(crasherBounds))
		{
			//find out the overlapped box
			float overlapMinX = (crasheeBounds.min.x < crasherBounds.min.x ? crasherBounds.min.x : crasheeBounds.min.x);
			float overlapMaxX = (crasheeBounds.max.x > crasherBounds.max.x ? crasherBounds.max.x : crasheeBounds.max.x);
		
			float overlapMinY = (crasheeBounds.min.y < crasherBounds.min.y ? crasherBounds.min.y : crasheeBounds.min.y);
			float overlapMaxY = (crasheeBounds.max.y > crasherBounds.max.y ? crasherBounds.max.y : crasheeBounds.max.y);

			float fOverlappedWidth = overlapMaxX - overlapMinX;
			float fOverlappedHeight = overlapMaxY - overlapMinY;

			//the narrower side of the overlap decides which endurance is checked
			if (fOverlappedWidth < fOverlappedHeight)
			{
				// A narrower horizontal overlap means a side hit, so only the x endurance is
				// checked.
				return (fOverlappedWidth > crashee.m_endureX);
			}
			else
			{
				//player hits a box from below
				if(crashee.tag == "Player"
					&& crasher.tag == "Box"
					&& crasherBounds.max.y > crasheeBounds.max.y)
				{
					// A Box crasher whose top is above the player's top crashes the player
					// whatever the vertical endurance.
					return true;
				}

				return (fOverlappedHeight > crashee.m_endureY);
			}
		}

		return false;
	}

	void Crash(UniversalKillTag crashee, UniversalKillTag crasher)
	{
		m_crashers.Remove(crashee);
		m_crashees.Remove(crashee);

		//destroy player
		if (crashee.tag == "Player")
		{
			// Kills through the player that GameManager holds, not through the crashee object.
			GameManager.Instance.GetPlayer().GetComponent<PlayerController>().Kill();
		}
		else //make it invisible for others
		{
			if (crashee.m_crashParticle != null)
			{
				Instantiate(crashee.m_crashParticle, crashee.transform.position, Quaternion.identity);
			}

			// Other crashees are deactivated rather than destroyed.
			crashee.gameObject.SetActiveRecursively(false);

			//resets world object reference
			WorldManager.Instance.ResetReferences();
		}

		print(crashee + " has been crashed by " + crasher + "!!!!!!!!!!!!!!!");
	}
}
