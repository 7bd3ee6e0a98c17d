/*
 * Calls the voice manager's ResetOneLiner every five seconds for as long as this coroutine runs.
 */
using System.Collections;

using UnityEngine;

public class NoIdleLinesWhileAlive : MonoBehaviour
{
    VoiceManager vm => PlayerReferences.instance.voiceManager;
    
    IEnumerator Start()
    {
        while (true)
        {
            vm.ResetOneLiner();
            yield return new WaitForSeconds(5f);
        }
    }
}
