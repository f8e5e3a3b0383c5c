/*
 * Serializable data holder pairing a BehaviorScript and WaveType with an integer percento.
 */
using System;
[Serializable]
public class RandomBehavior
{
    public BehaviorScript behaviorScript;
    public int percento;
    public WaveType waveType;
}
