/*
 * Declares SleepCreature as a GeneralCreature that adds no members.
 */
using UnityEngine;

public class SleepCreature : GeneralCreature
{
}
