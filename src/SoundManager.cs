using UnityEngine;

/// <summary>
/// Sound manager.
/// </summary>
public class SoundManager : MonoBehaviour
{
    /// <summary>
    /// Singleton
    /// </summary>
    private static SoundManager _instance;

    /// <summary>
    /// The BGM sources.
    /// </summary>
    public AudioSource[] asBGM;

    /// <summary>
    /// The SE sources.
    /// </summary>
    public AudioSource[] asSE;

    /// <summary>
    /// The iS esound play number.
    /// </summary>
    private int iSESoundPlayNum;

    /// <summary>
    /// The f button sound delay time.
    /// </summary>
    private float fButtonSoundDelayTime;

    /// <summary>
    /// The si.
    /// </summary>
    private int si;

    /// <summary>
    /// Singleton Instance
    /// </summary>
    public static SoundManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(SoundManager)) as SoundManager;

                if (_instance == null)
                {
                    _instance = new GameObject("SoundManager").AddComponent<SoundManager>();
                }
            }

            return _instance;
        }
    }

    /// <summary>
    /// Update is called once per frame.
    /// </summary>
    void Update ()
	{
		// Accumulates without reset here; nothing in this class reads it.
		fButtonSoundDelayTime += Time.deltaTime;
	}

    /// <summary>
    /// Sounds the play SE.
    /// </summary>
    /// <param name="name">Name.</param>
    public void SoundPlaySE(string name)
	{
		if( DataManager.Instance.saveInfo.bSE )
		{
			// The last SE source is left out of the pool, so it is only reached through the
			// indexed overload.
			for( si = 0; si < asSE.Length - 1 ; si++ )
			{
				// If the same clip is already playing, that source restarts it instead of taking
				// another source.
				if( asSE[si].clip != null && asSE[si].clip.name.Equals( name ) && asSE[si].isPlaying )
				{
					asSE[si].clip = null;
					asSE[si].clip = Resources.Load( GameManager.instance.GetString( "Sound/" , name ) ) as AudioClip;
					asSE[si].Play();
					
					return;
				}
			}

			// Otherwise sources take turns; with 4 sources the index cycles 0, 1, 2 and wraps
			// before 3.
			asSE[iSESoundPlayNum].clip = null;
			asSE[iSESoundPlayNum].clip = Resources.Load( GameManager.instance.GetString( "Sound/" , name ) ) as AudioClip;
			asSE[iSESoundPlayNum].Play();

			if( ++iSESoundPlayNum >= asSE.Length - 1 )
				iSESoundPlayNum = 0;
		}
	}

    /// <summary>
    /// Sounds the play SE.
    /// </summary>
    /// <param name="name">Name.</param>
    /// <param name="index">Index.</param>
    public void SoundPlaySE(string name, int index)
	{
		if( DataManager.Instance.saveInfo.bSE )
		{
			if( asSE[index].clip != null )
			{
				// Same clip idle plays again without reloading; same clip playing is left alone,
				// so the sound never restarts.
				if( asSE[index].clip.name.Equals( name ) && !asSE[index].isPlaying )
				{
					asSE[index].Play();
				
					return;
				}
				else if( asSE[index].clip.name.Equals( name ) && asSE[index].isPlaying )
				{
					return;
				}
			}
		
			asSE[index].clip = null;
			asSE[index].clip = Resources.Load( GameManager.instance.GetString( "Sound/" , name ) ) as AudioClip;
			asSE[index].Play();
		}
	}

    /// <summary>
    /// Sounds the play BGM.
    /// </summary>
    /// <param name="name">Name.</param>
    /// <param name="index">Index.</param>
    public void  SoundPlayBGM(string name,int index = 0)
	{
		if( DataManager.Instance.saveInfo.bBGM )
		{
			asBGM[index].clip = null;
			asBGM[index].clip = Resources.Load( GameManager.instance.GetString( "Sound/" , name ) ) as AudioClip;
			asBGM[index].Play();
		}
	}

	/// <summary>
	/// Determines whether this instance is sound play BGM the specified name.
	/// </summary>
	/// <returns><c>true</c> if this instance is sound play BGM the specified name; otherwise, <c>false</c>.</returns>
	/// <param name="name">Name.</param>
	public bool IsSoundPlayBGM(string name)
	{
		for(int i = 0; i < asBGM.Length; i++)
		{
			if( asBGM[i].clip != null && asBGM[i].clip.name.Equals( name ) && asBGM[i].isPlaying )
			{
				return true;
			}
		}

		return false;
	}

    /// <summary>
    /// Sounds the pause BGM.
    /// </summary>
    public void  SoundPauseBGM()
	{
		for( int i = 0 ; i < asBGM.Length ; i++ )
		{
			if( asBGM[i].clip != null )
				asBGM[i].Pause();
		}
	}

    /// <summary>
    /// Sounds the resume BGM.
    /// </summary>
    public void  SoundResumeBGM()
	{
		for( int i = 0 ; i < asBGM.Length ; i++ )
		{
			// Play restarts a stopped clip from the start but continues one that was paused.
			if( asBGM[i].clip != null )
				asBGM[i].Play();
		}
	}

    /// <summary>
    /// Sounds the stop.
    /// </summary>
    /// <param name="type">Type.</param>
    public void  SoundStop(SOUND type)
	{
		if(type == SOUND.SE)
		{
			// Like the pool, the last SE source is excluded, so a sound started on it by index
			// keeps playing.
			for( int i = 0; i < asSE.Length - 1 ; i++ )
			{
				if( asSE[i].clip != null )
				{
					asSE[i].Stop();
					asSE[i].clip = null;
				}
			}
		}
		else
		{
			for( int i = 0 ; i < asBGM.Length ; i++ )
			{
				if( asBGM[i].clip != null )
				{	
					asBGM[i].Stop();
					asBGM[i].clip = null;
				}
			}
		}
	}

    /// <summary>
    /// Sounds the stop.
    /// </summary>
    /// <param name="type">Type.</param>
    /// <param name="index">Index.</param>
    public void  SoundStop(SOUND type , int index)
	{
		// The indexed stop keeps the clip assigned, unlike the full stop, so it can be played
		// again.
		if( type == SOUND.BGM )
		{
			if( asBGM[index].clip != null ){
				asBGM[index].Stop();
			}
		}
		else
		{
			if( asSE[index].clip != null ){
				asSE[index].Stop();
			}
		}
	}

	/// <summary>
	/// Plays the vib.
	/// </summary>
	public void VibPlay()
	{
		if( DataManager.Instance.saveInfo.bVib )
			Handheld.Vibrate();
	}
}

public enum SOUND
{
	BGM, SE
}
