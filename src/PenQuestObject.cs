/*
 * Runs one tap-to-clear quest. ActivateQuest shows and hides scene objects and spawns clones of
 * template objects as tappables, and each clone reports back through TappedObjective once it is
 * tapped out. The last removal triggers CompleteQuest, while EndQuest makes the same scene changes
 * without marking the quest complete. ActivateQuest must run before the other methods, because it
 * creates the list they read.
 */
using UnityEngine;
using System.Collections.Generic;

public class PenQuestObject : MonoBehaviour
{
	public int questID;
	public GameObject[] toggleObjectsOn;
	public GameObject[] toggleObjectsOff;
	public GameObject[] spawnPrefabs;
	/// <summary>
	/// Holds only the live clones; entries leave as they are tapped, so an empty list means the
	/// quest is done.
	/// </summary>
	private List<PenQuestTappable> tappables;
	public bool questComplete;

	public void ActivateQuest()
	{
		questComplete = false;
		foreach (GameObject _go in toggleObjectsOn)
		{
			_go.SetActive(true);
		}
		
		foreach (GameObject _go in toggleObjectsOff)
		{
			_go.SetActive(false);
		}
		
		tappables = new List<PenQuestTappable>();
		foreach (GameObject _go in spawnPrefabs)
		{
			// The template stays hidden; only its clone is shown and tapped.
			_go.SetActive(false);
			GameObject _spawned = GameObject.Instantiate(_go, _go.transform.position, _go.transform.rotation) as GameObject;
			_spawned.transform.parent = _go.transform.parent;
			// Reparenting keeps world scale, so the template's local scale is copied back
			// afterwards to match it.
			_spawned.transform.localScale = _go.transform.localScale;
			_spawned.SetActive(true);
			PenQuestTappable penQuestTappable = _spawned.GetComponent<PenQuestTappable>();
			penQuestTappable.questParent = this;
			tappables.Add(penQuestTappable);
		}
	}

	public void CompleteQuest()
	{
		foreach (PenQuestTappable _pqt in tappables)
		{
			Destroy(_pqt.gameObject, 0.01f);
		}

		foreach (GameObject _go in toggleObjectsOn)
		{
			_go.SetActive(false);
		}
		
		foreach (GameObject _go in toggleObjectsOff)
		{
			_go.SetActive(true);
		}

		questComplete = true;
	}
	
	public void TappedObjective(PenQuestTappable _tapped)
	{
		tappables.Remove(_tapped);
		Destroy(_tapped.gameObject);
		
		if (tappables.Count < 1)
		{
			CompleteQuest();
		}
	}

	public void EndQuest()
	{
		foreach (PenQuestTappable _pqt in tappables)
		{
			Destroy(_pqt.gameObject, 0.01f);
		}
		
		foreach (GameObject _go in toggleObjectsOn)
		{
			_go.SetActive(false);
		}
		
		foreach (GameObject _go in toggleObjectsOff)
		{
			_go.SetActive(true);
		}
	}
}
