using UnityEngine;

public class Police : BehaviourSingleton<Police>
{
	// The player's walk out of the apartment; Callback stays null.
	public PlayerAction PlayerEscortAction = new PlayerAction();

	public void StartPenaltyPlayer(Apartment apartment)
	{
		Player.instance.MoveFromApartment(apartment);
	}
}
