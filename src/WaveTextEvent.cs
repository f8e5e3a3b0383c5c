/*
 * Forwards four parameterless hooks to the shared sound instance, turning the wave-text sound and
 * the boss warning sound on or off.
 */
using UnityEngine;

public class WaveTextEvent : MonoBehaviour
{
    void PlayWaveIn()
    {
        InGameSound.Instance.TextInOut(true);
    }

    void PlayWaveOut()
    {
        InGameSound.Instance.TextInOut(false);
    }

    void WarningOn()
    {
        InGameSound.Instance.BossWarningSound(true);
    }

    void WarningOff()
    {
        InGameSound.Instance.BossWarningSound(false);
    }
}
