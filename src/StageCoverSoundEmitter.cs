/*
 * Plays its sound bank whenever any StageCover starts moving, and can optionally survive scene
 * loads; it unhooks the static event on destroy.
 */
using AudioTool;
using UnityEngine;

public class StageCoverSoundEmitter : MonoBehaviour
{
    public AudioBankField AudioBank;
    public bool DoNotDestroyOnLoad;

    private void Awake()
    {
        if (DoNotDestroyOnLoad)
        {
            DontDestroyOnLoad(gameObject);
        }
        StageCover.WillMove += EmitSound;
    }

    private void OnDestroy()
    {
        StageCover.WillMove -= EmitSound;
    }

    private void EmitSound()
    {
        if (AudioBank != null)
        {
            AudioBank.PlayDefaultEvent();
        }
    }
}
