// Stand-in for Unity's UnityEngine.CanvasRenderer (kept with the UI): holds the alpha it is given.
namespace UnityEngine
{
	public sealed class CanvasRenderer : Component
	{
		float m_Alpha = 1f;
		public void SetAlpha(float alpha) => m_Alpha = alpha;
		public float GetAlpha() => m_Alpha;
	}
}
