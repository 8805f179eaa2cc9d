// Stands in for DepthOfFieldScatter, the Standard Assets depth-of-field image effect (a renderer effect, not rebuilt):
// it only holds the aperture the menu drives, and its enabled state.
using UnityEngine;

public class DepthOfFieldScatter : MonoBehaviour
{
	public float aperture;
}
