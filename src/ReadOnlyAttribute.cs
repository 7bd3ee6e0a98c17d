/*
 * A marker attribute with no members, used to tag serialized fields.
 */
using UnityEngine;

public class ReadOnlyAttribute : PropertyAttribute
{

}
