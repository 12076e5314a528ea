using UnityEngine;

public class WorktableTutorial : BehaviourSingleton<WorktableTutorial>
{
	public enum Steps
	{
		ReportInfo,
		ReportMoveEvidence,
		ReportSend,
		WorktableResult
	}

	// One object per step, in the order of Steps.
	public GameObject[] m_Steps = new GameObject[0];

	public void EnableStep(Steps step)
	{
		m_Steps[(int)step].SetActive(true);
	}

	public void DisableStep(Steps step)
	{
		m_Steps[(int)step].SetActive(false);
	}
}
