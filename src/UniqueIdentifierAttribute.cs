/*
 * A marker attribute for inspector fields; it derives from PropertyAttribute and adds no members.
 */
using UnityEngine;

public class UniqueIdentifierAttribute : PropertyAttribute
{
 
}
