/*
 * Shows tap hints for the cover, book and digital toy, and steps through a list of data nodes.
 * Awake publishes the instance in i, clears the static tapped flags and, unless dataNodesOnly is
 * set, shows every hint group. Each Tapped method hides its group once. GetNextNode and
 * GetLastNode step cyclically through dataNodes.
 */
using UnityEngine;
using System.Collections.Generic;

public class TapMeBookMode : MonoBehaviour {

    /// <summary>
    /// Set in Awake to the most recently awoken instance.
    /// </summary>
    public static TapMeBookMode i = null;

    public GameObject coverTapMe;
    public GameObject coverTapMePuzzle;
    public GameObject[] bookTapMes;
    public GameObject[] digitalToyTapMes;
    /// <summary>
    /// The tapped flags are static, so every instance shares them.
    /// </summary>
    static bool covertapped;
    static bool bookTapped;
    static bool digitalToyTapped;
    public List<DataNode> dataNodes;
    public List<DataNode> otherDataNodes;
    public bool dataNodesOnly; // remove taps from Cover and Book objects

    /// <summary>
    /// Steps forward through dataNodes with wrap-around. A node from otherDataNodes uses its index
    /// there as its position in dataNodes, so otherDataNodes[2] gives dataNodes[3]. A node in
    /// neither list gets IndexOf -1 and yields dataNodes[0].
    /// </summary>
    public DataNode GetNextNode(DataNode _node)
    {
        int newIndex = 0;

        if (dataNodes.Contains(_node))
        {
            newIndex = dataNodes.IndexOf(_node);
        }
        else
        {
            newIndex = otherDataNodes.IndexOf(_node);
        }

        newIndex++;

        // With 5 nodes, index 4 steps to 5 and wraps to 0; dataNodes must hold at least one node
        // for the lookup below.
        if (newIndex >= dataNodes.Count) newIndex = 0;

        return dataNodes[newIndex];
    }

    /// <summary>
    /// Steps backward the same way: index 0 wraps to the last node, and a node in neither list gets
    /// -1, then -2, and also yields the last node.
    /// </summary>
    public DataNode GetLastNode(DataNode _node)
    {
        int newIndex = 0;

        if (dataNodes.Contains(_node))
        {
            newIndex = dataNodes.IndexOf(_node);
        }
        else
        {
            newIndex = otherDataNodes.IndexOf(_node);
        }

        newIndex--;

        if (newIndex < 0) newIndex = dataNodes.Count - 1;

        return dataNodes[newIndex];
    }

    void Awake()
	{
        i = this;
        
		// Clearing the flags on every Awake means each load starts with every hint group shown,
		// unless dataNodesOnly is set.
		covertapped = false;
		bookTapped = false;
		digitalToyTapped = false;

        if (dataNodesOnly) return;

		if(covertapped)
		{
			coverTapMe.SetActive(false);
			coverTapMePuzzle.SetActive(false);
		}
		else
		{
			coverTapMe.SetActive(true);
			coverTapMePuzzle.SetActive(true);
		}
		
		if(bookTapped)
		{
			foreach(GameObject go in bookTapMes)
			{
				go.SetActive(false);
			}
		}
		else
		{
			foreach(GameObject go in bookTapMes)
			{
				go.SetActive(true);
			}
		}

		if(digitalToyTapped)
		{
			foreach(GameObject go in digitalToyTapMes)
			{
				go.SetActive(false);
			}
		}
		else
		{
			foreach(GameObject go in digitalToyTapMes)
			{
				go.SetActive(true);
			}
		}
	}
	
	/// <summary>
	/// The static flag makes repeated taps hide the cover hints only once.
	/// </summary>
	public void CoverTapped()
	{
		if(covertapped) return;
		
		covertapped = true;
		
		coverTapMe.SetActive(false);
		coverTapMePuzzle.SetActive(false);
	}
	
	public void BookTapped()
	{
		if(bookTapped) return;
		
		bookTapped = true;
		
		foreach(GameObject go in bookTapMes)
		{
			go.SetActive(false);
		}
	}
	
	public void DigitalToyTapped()
	{
		if(digitalToyTapped) return;
		
		digitalToyTapped = true;
		
		foreach(GameObject go in digitalToyTapMes)
		{
			go.SetActive(false);
		}
	}
}
