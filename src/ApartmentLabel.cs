using UnityEngine;

// Marks an apartment's label: a click on it is the label button's, not a walk (Player.Interact).
public class ApartmentLabel : MonoBehaviour
{
}
