// Stand-in for Unity Standard Assets' VignetteAndChromaticAberration camera effect: its settings only.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class VignetteAndChromaticAberration : MonoBehaviour
	{
		public float intensity = 0.036f;
		public float chromaticAberration = 0.2f;
	}
}
