/*
 * Tapping the sea switches the looped sound. If TAP_ON_SEA_1 is playing, TAP_ON_SEA_2 starts; any
 * other clip, or none, starts TAP_ON_SEA_1.
 */
using UnityEngine;

public class Sea : MonoBehaviour 
{
	public ButtonHandler seaClick;


    void Awake()
    {
		seaClick.buttonClickEventCustom += playSeaSound;
    }


    void playSeaSound(int buttonID)
    {
        if(SoundManager.Instance.repeatingSource.clip == SoundManager.Instance.GetClip(SoundManager.SoundClips.TAP_ON_SEA_1))
		{
			SoundManager.Instance.PlayLooped (SoundManager.SoundClips.TAP_ON_SEA_2);
		}
		else
		{
			SoundManager.Instance.PlayLooped (SoundManager.SoundClips.TAP_ON_SEA_1);
		}
    }
}
