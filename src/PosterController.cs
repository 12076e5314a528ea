using UnityEngine;

// A wall place for one poster; the scene may hang one at start.
public class PosterController : MonoBehaviour
{
	public InventoryItemFurniture m_Poster;

	public bool IsEmpty()
	{
		return m_Poster == null;
	}

	public InventoryItemFurniture TakePoster()
	{
		var poster = m_Poster;
		m_Poster = null;
		return poster;
	}

	public void AddPoster(InventoryItemFurniture poster)
	{
		m_Poster = poster;
	}
}
