/*
 * A MonoBehaviour base class that adds no members of its own.
 */
using UnityEngine;

public class BaseBehaviour : MonoBehaviour
{
}
