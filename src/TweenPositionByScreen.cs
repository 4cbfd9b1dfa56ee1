/*
 * Each frame sweeps PositionByScreen.positionByX between minX and maxX and back, taking 1/speed
 * seconds for each direction.
 */
using UnityEngine;

[RequireComponent(typeof(PositionByScreen))]
public class TweenPositionByScreen : MonoBehaviour
{
	PositionByScreen myPositioner;
	public float minX;
	public float maxX;
	public float speed;
	
	void Start()
	{
		myPositioner = GetComponent<PositionByScreen>();
	}
	
	void Update()
	{
		myPositioner.positionByX = Mathf.Lerp(minX,maxX,Mathf.PingPong(Time.time*speed,1));
	}
}
