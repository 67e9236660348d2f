using UnityEngine;

/// <summary>
/// Plays the sound effects and the music; silent while the session's audio (effects) or music is
/// switched off.
/// </summary>
public class AudioManager : MonoBehaviour
{
	public enum SoundEffect
	{
		ButtonHit,
		Alert,
		Coin,
		Gem,
		Pickup,
		CoinLoop
	}

	/// <summary>
	/// Indexed by SoundEffect.
	/// </summary>
	[SerializeField]
	private AudioClip[] m_Effects;

	[SerializeField]
	private AudioSource m_EffectSource;

	[SerializeField]
	private AudioSource m_LoopSource;

	[SerializeField]
	private AudioSource m_MusicSource;

	public static AudioManager instance { get; private set; }

	private void Awake()
	{
		instance = this;
	}

	private void Start()
	{
		EnableMusic(GameSession.instance.musicOn);
	}

	public void PlayEffect(SoundEffect effect)
	{
		if(GameSession.instance.audioOn)
		{
			m_EffectSource.PlayOneShot(m_Effects[(int)effect]);
		}
	}

	public void PlayLoopingEffect(SoundEffect effect)
	{
		if(GameSession.instance.audioOn)
		{
			m_LoopSource.clip = m_Effects[(int)effect];
			m_LoopSource.loop = true;
			m_LoopSource.Play();
		}
	}

	public void StopLoopingEffect()
	{
		m_LoopSource.Stop();
	}

	public void EnableMusic(bool enable)
	{
		if(enable && GameSession.instance.musicOn)
		{
			m_MusicSource.loop = true;
			m_MusicSource.Play();
		}
		else
		{
			m_MusicSource.Stop();
		}
	}
}
