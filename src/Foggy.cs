/*
 * Overrides the global fog setting only while this camera renders: OnPreRender saves the current
 * value and applies enableFog, and OnPostRender restores it so other cameras see the original
 * setting.
 */
using UnityEngine;

public class Foggy : MonoBehaviour
{
	private bool previousFogState;
	[SerializeField]
	private bool enableFog = true;

	void OnPreRender()
	{
		previousFogState = RenderSettings.fog;
		RenderSettings.fog = enableFog;
	}

	void OnPostRender()
	{
		RenderSettings.fog = previousFogState;
	}
}
