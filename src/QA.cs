/*
 * Plain data holder for one question, its hint and its answer strings.
 */
using UnityEngine;

public class QA {
	public string question, hint;
	public string[] answers;
	public bool setOrder;
}
