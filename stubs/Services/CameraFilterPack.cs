// Stand-in for the camera filter pack's night-vision effect: a component switched on and off.
using UnityEngine;

public class CameraFilterPack_NightVisionFX : MonoBehaviour { }
