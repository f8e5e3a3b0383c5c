/*
 * A UbhBaseShot whose Shot override does nothing, so triggering it fires nothing.
 */
using UnityEngine;

public class TestShotPattern : UbhBaseShot
{
    public override void Shot()
    {
    }
}
