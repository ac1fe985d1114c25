/*
 * A cursor tool that adds nothing to HOToolCursor's behaviour.
 */
using UnityEngine;

public class HOSpray:HOToolCursor
{
}
