/*
 * Mini-boss type that adds nothing to the behaviour inherited from MiniBoss.
 */
using UnityEngine;
using DG.Tweening;

public class Magbolt : MiniBoss
{
}
