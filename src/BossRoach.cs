/*
 * Declares a boss type that adds nothing to the Boss base class.
 */
using UnityEngine;

public class BossRoach : Boss
{
}
