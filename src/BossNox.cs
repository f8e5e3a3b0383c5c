/*
 * Declares a Boss subclass that adds no members of its own.
 */
using UnityEngine;

public class BossNox : Boss
{
}
