using UnityEngine;

public delegate void CameraChange(Vector3 direction,float speed, float timeToChange);
