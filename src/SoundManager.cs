using UnityEngine;

/// <summary>
/// Plays the game's sound effects by name: one-shots through oneShotSource and looped sounds
/// (the sea, the bees) through repeatingSource. clips is indexed by SoundClips.
/// </summary>
public class SoundManager : MonoBehaviour
{
	public enum SoundClips {
		ACHIEVEMENT_COMPLETE,
		ALERT,
		ANIMAL_BRUSHING,
		BEE_BRUSH_COMPLETE,
		BEE_FED,
		BEE_NOTE_1,
		BEE_NOTE_2,
		BEE_NOTE_3,
		BUG_RESEARCH_COMPLETE,
		CHICKEN_FEED_BRUSH_COMPLETE,
		COIN_REWARD,
		COIN_REWARD_02,
		COW_BRUSH_COMPLETE,
		CUSTOMER_STORE_PURCHASE,
		FRUIT_PICK,
		GEM_REWARD,
		MISSION_ACHIEVEMENT_COMPLETE,
		PIG_BRUSH_COMPLETE,
		PIG_FED,
		PLANE_LAND,
		PRODUCE_START_ITEM,
		TAP_ON_SEA_1,
		TAP_ON_SEA_2,
		UPGRADE_BARN_SILO,
	};

	public static SoundManager Instance { get; private set; }

	public AudioClip[] clips;
	public AudioSource oneShotSource;
	public AudioSource repeatingSource;

	void Awake()
	{
		Instance = this;
	}

	public AudioClip GetClip(SoundClips clip)
	{
		return clips[(int)clip];
	}

	public void PlayOnShotClip(SoundClips clip)
	{
		oneShotSource.PlayOneShot(GetClip(clip));
	}

	public void PlayLooped(SoundClips clip)
	{
		repeatingSource.clip = GetClip(clip);
		repeatingSource.loop = true;
		repeatingSource.Play();
	}
}
