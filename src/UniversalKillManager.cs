using UnityEngine;
using System.Collections;

/// <summary>
/// Checks each frame whether any crasher overlaps any crashee enough to crush it.
/// </summary>
public class UniversalKillManager : MonoBehaviour 
{
	ArrayList m_crashers = new ArrayList();
	ArrayList m_crashees = new ArrayList();

	public void Add(UniversalKillTag obj)
	{
		if (obj.m_crasher) m_crashers.Add( (object)obj);
		if (obj.m_crashee) m_crashees.Add( (object)obj);
	}

	public void Update()
	{
		for (int j = 0; j < m_crashees.Count; ++j)
		{
			for (int i = 0; i < m_crashers.Count; ++i)
			{
				UniversalKillTag B = (UniversalKillTag) m_crashees[j];
				UniversalKillTag A = (UniversalKillTag) m_crashers[i];
		
				if (!A.Equals(B))
				{
					if (ShouldCrashed(B, A))
					{
						Crash(B, A);
						// The crashed object is removed from both lists, so the index steps back
						// to revisit the entry that shifted into this slot.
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
		
		
		Bounds boundsA = crashee.collider.bounds;
		Bounds boundsB = crasher.collider.bounds;

		if (boundsA.Intersects(boundsB))
		{
			//find out the overlapped box
			float x = (boundsA.min.x < boundsB.min.x ? boundsB.min.x : boundsA.min.x);
			float y = (boundsA.max.x > boundsB.max.x ? boundsB.max.x : boundsA.max.x);
		
			float x2 = (boundsA.min.y < boundsB.min.y ? boundsB.min.y : boundsA.min.y);
			float y2 = (boundsA.max.y > boundsB.max.y ? boundsB.max.y : boundsA.max.y);

			// Width and height of the overlap rectangle on the X and Y axes.
			float fOverlappedWidth =  y - x;
			float fOverlappedHeight = y2 - x2;

			//only when width overlap with HB (MaxHBWidth) go into collision detection
			if (fOverlappedWidth < fOverlappedHeight)
			{
				return (fOverlappedWidth > crashee.m_endureX);
			}
			else
			{
				//player hits a box from below
				if(crashee.tag == "Player"
					&& crasher.tag == "Box"
					&& boundsB.max.y > boundsA.max.y)
				{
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
			// The player is killed via the game manager's player, not the crashee object.
			GameManager.Instance.GetPlayer().GetComponent<PlayerController>().Kill();
		}
		else //make it invisible for others
		{
			if (crashee.m_crashParticle != null)
			{
				Instantiate(crashee.m_crashParticle, crashee.transform.position, Quaternion.identity);
			}

			crashee.gameObject.SetActiveRecursively(false);

			//resets world object reference
			WorldManager.Instance.ResetReferences();
		}

		print(crashee + " has been crashed by " + crasher + "!!!!!!!!!!!!!!!");
	}
}
