/*
 * Plays the step sound bank at a fixed interval while its animator state is active.
 */
using AudioTool;
using UnityEngine;

public class SMB_PlayerWalking : StateMachineBehaviour
{
    public AudioBankField AudioBank = new AudioBankField();
    public float StepSoundInterval = 0.0f;
    public bool WaitFirstTimer = false;

    private float stepSoundTimer = 0.0f;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Without this, the timer keeps its previous value, so the first step can sound on the
        // first update; with it, a full interval passes first.
        if (WaitFirstTimer)
        {
            stepSoundTimer = StepSoundInterval;
        }
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        stepSoundTimer -= Time.deltaTime;
        if (stepSoundTimer <= 0.0f)
        {
            stepSoundTimer = StepSoundInterval;
            AudioBank.PlayDefaultEvent();
        }
    }
}
