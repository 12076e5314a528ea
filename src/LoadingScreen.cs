/*
 * Shows progress from 0 to 1 as a truncated percent; for example, 0.456 shows as 45%.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingScreen : MonoBehaviour
{
	public Text m_Progress;

	public void SetProgress(float progress)
	{
		m_Progress.text = (int)(progress * 100f) + "%";
	}
}
