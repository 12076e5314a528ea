using UnityEngine;

// Sits on the animated child; Player.Dead disables it with the animation.
public class AnimationProxy : MonoBehaviour
{
}
